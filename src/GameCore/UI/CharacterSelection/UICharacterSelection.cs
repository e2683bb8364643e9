/*
 * Drives the character-selection panel. It clones seven character frames and a 4x4 inventory grid
 * from template widgets once, wires the menu and admin buttons, and keeps the title, experience
 * line, portrait, skill tree, skill description and gold label matched to the chosen character.
 * InitScreen is the entry point: it runs the one-time setup through Awake, sets the static maniac
 * flag, picks the stored character and refreshes everything through UpdateAll. The selected frame,
 * the frame list and the maniac flag are static, so helper classes and the static DeselectSkill
 * can read them without a reference to the panel. SelectCharacter both updates the view and writes
 * the choice back to player storage.
 */
using System;
using System.Collections.Generic;
using GameCore.Common;
using GameCore.Common.AudioSystem;
using GameCore.Data;
using GameCore.Tools;
using GameCore.UI.LevelUp;
using Galvaro.Tools;
using UnityEngine;
using Random = UnityEngine.Random;
using GameCore.Common.Game.Items;

namespace GameCore.UI.CharacterSelection
{
    public class UICharacterSelection : MonoBehaviour, GameCore.UI.Common.UIRootNode
    {
        /// <summary>
        /// Resolves the panel through the state machine's panel pool on every access instead of
        /// caching it.
        /// </summary>
        public static UICharacterSelection instance
        {
            get
            {
                return StateMachine.PanelPool.Get<UICharacterSelection>();
            }
        }
        #region static
        /// <summary>
        /// Chooses between the maniac and survivor rosters; being static, it keeps its value
        /// between openings, so the parameterless InitScreen reuses the last side.
        /// </summary>
        private static bool isPlayerManiak = false;
        /// <summary>
        /// Filled by InitFramesElements; index 0 is the template frame itself, not a clone.
        /// </summary>
        private static List<UICharacterSelection_CharacterFrame> listOfCharFrames = new List<UICharacterSelection_CharacterFrame>();

        public static UICharacterSelection_CharacterFrame characterSelected;
        /// <summary>
        /// Returns -1 when no character or no skill element is selected, otherwise the selected
        /// element's skill id; PrepareSkillDescription treats any negative id as nothing to
        /// describe.
        /// </summary>
        public static int currentSkillId
        {
            get
            {
                if (characterSelected == null)
                {
                    return -1;
                }
                if (UICharacterSelection_SkillElement.selectedElement == null)
                {
                    return -1;
                }
                return UICharacterSelection_SkillElement.selectedElement.skillID;
            }
        }

        /// <summary>
        /// Expresses the item's position in this panel's local space, so items under different
        /// parents can be compared.
        /// </summary>
        public static Vector3 GetRelativeLocalPosition(Transform item)
        {
            return GalvaroComonTool.GetRelativeLocalPosition(item, instance.transform);
        }
        /// <summary>
        /// True when the two items are at most nearDistance (100) units apart in panel space; a
        /// distance of exactly 100 counts as near.
        /// </summary>
        public static bool CheckNearDistance(Transform item_1, Transform item_2)
        {
            return Vector3.Distance(GetRelativeLocalPosition(item_1), GetRelativeLocalPosition(item_2)) <= nearDistance;
        }

        #endregion //static

        public Shader shaderColored
        {
            get
            {
                return ResourceCollection.ShadersCollection.inst.shaderColored;
            }
        }
        public Shader shaderGray
        {
            get
            {
                return ResourceCollection.ShadersCollection.inst.shaderGray;
            }
        }

        #region Oth
        /// <summary>
        /// Number of character frames built, the template included.
        /// </summary>
        private const int framesCharacterCount = 7;
        #endregion //params
        #region Visuals
        /// <summary>
        /// These are NGUI color tags; the "[-]" written after the name in the title ends the gray
        /// run.
        /// </summary>
        const string colorGrayName = "[8d8d8b]";
        const string colorGraySkillDescription = "[b7b7b7]";
        const string colorOrangeSkillDescription = "[ff823e]";
        const string colorGraySkillCounter = "[787979]";
        const string colorGreenSkillCounter = "[00f202]";
        /// <summary>
        /// Threshold used by CheckNearDistance.
        /// </summary>
        public const float nearDistance = 100f;

        public UIButton btnBack;
        public UIButton btnStartGame;
        public GalvaroSimpleButton btnBackgroundDeselectAll;
        public UIWidget wgtFrameSelection;
        public UILabel labelTitleText;
        public UI2DSprite sprCharacter;
        public UILabel expValue;
        public UILabel goldValue;

        [Header(" == АДМИНСКИЕ КНОПКИ == ", order = 1)]
        public GalvaroSimpleButton btnAdminLevelUp;
        public GalvaroSimpleButton btnAdminCharReset;
        public GalvaroSimpleButton btnAdminAdditem;
        public GalvaroSimpleButton btnAdminInventoryClear;
        public GalvaroSimpleButton btnAdminSave;

        [Header(" == Переменные для экрана умений == ", order = 1)]
        public UILabel labelSkillDescription;
        public UILabel labelSkillPoints;
        public Transform anchorSkillTree;
        public GalvaroSimpleButton btnSkillUpgrade;
        public UICharacterSelection_SkillAnchor mainSkillAnchor;

        [Header(" == Переменные для экрана инвентаря == ", order = 1)]
        public GameObject objItemFrameElement;

        [Header(" == Префабы == ", order = 1)]
        public GameObject objPrefabSkillElement;
        public GameObject objPrefabSkillLine;
        public GameObject objPrefabItemElement;

        [Header(" == Цвета == ", order = 1)]
        public Color colorSkillGreen;

        bool isAwaked;
        /// <summary>
        /// InitScreen also calls this, so the isAwaked guard keeps frames from being cloned and
        /// button handlers from being added a second time.
        /// </summary>
        void Awake()
        {
            if (isAwaked)
            {
                return;
            }
            isAwaked = true;
            InitFramesElements();
            InitButtons();
            PrepareSkillDescription();
            mainSkillAnchor.Awake();
        }

        public void InitScreen()
        {
            InitScreen(isPlayerManiak);
        }
        /// <summary>
        /// Order matters: set the flag, make sure setup ran, re-init each frame with its index,
        /// select the stored character (which already runs UpdateAll), switch the game state, hide
        /// the skill window, lay out the category tabs, build the inventory grid once, then refresh
        /// again so the new grid is filled.
        /// </summary>
        public void InitScreen(bool isPlayerManiakValue)
        {
            isPlayerManiak = isPlayerManiakValue;
            Awake();
            for (int i = 0; i < listOfCharFrames.Count; i++)
            {
                listOfCharFrames[i].Init(isPlayerManiak, i);
            }

            if (isPlayerManiakValue)
            {
                // SelectCharacter by id falls back to the first frame when the stored id matches
                // none.
                SelectCharacter(StoragePlayerData.inst.selectedManiak);
            }
            else
            {
                SelectCharacter(StoragePlayerData.inst.selectedSurvival);
            }

            StateMachine.State = StateMachine.GameState.CharacterSelection;
            GameTools.SetObjActive(UICharacterSelection_SkillWindow.instance.panel, false);
            UICharacterSelection_CategorySwitcher.instance.PrepareButtons(isPlayerManiakValue);
            PrepareInventoryFrame();
            UpdateAll();
        }
        /// <summary>
        /// Refreshes the skill tree, inventory and item anchors, highlights only the frame that
        /// equals characterSelected, and shows the gold amount; the positioner is forced to update
        /// so its layout is recomputed after the text changes.
        /// </summary>
        public void UpdateAll()
        {
            UpdateSkillFrame();

            UICharacterSelection_InventoryElement.UpdateInventory();
            UICharacterSelection_ItemAnchor.TotalUpdate();

            for (int i = 0; i < listOfCharFrames.Count; i++)
            {
                listOfCharFrames[i].SetActivatedState(listOfCharFrames[i] == characterSelected);
            }
            goldValue.text = StoragePlayerData.inst.gold.ToString();
            goldValue.transform.parent.GetComponent<GalvaroWidgetPositioner>().ForceUpdate();
        }

        /// <summary>
        /// Builds the same title as SelectCharacter: the gray name, the closing tag, then the
        /// frame's level label text.
        /// </summary>
        public void UpdateCharacterTitle()
        {
            labelTitleText.text = colorGrayName + CharactersStorage.Characters[characterSelected.charId].name + " [-]" + characterSelected.labelLevel.text + " уровень";
        }

        /// <summary>
        /// Linear search by charId that stops at the first match; with no match it selects frame 0,
        /// so the frame list must not be empty.
        /// </summary>
        public void SelectCharacter(int selectedTag)
        {

            for (int i = 0; i < listOfCharFrames.Count; i++)
            {
                if (listOfCharFrames[i].charId == selectedTag)
                {
                    SelectCharacter(listOfCharFrames[i]);
                    return;
                }
            }
            SelectCharacter(listOfCharFrames[0]);
        }

        public void SelectCharacter(UICharacterSelection_CharacterFrame selectThis)
        {
            characterSelected = selectThis;
            labelTitleText.text = colorGrayName + CharactersStorage.Characters[characterSelected.charId].name + " [-]" + characterSelected.labelLevel.text + " уровень";
            int level = StoragePlayerData.inst.dictionaryCharacters[characterSelected.charId].level;
            // The target shown is the experience entry for the next level; at level 3 the key 4 is
            // read, and when that key is missing, int.MaxValue is shown.
            int exp = CharactersStorage.LevelExperience.ContainsKey(level + 1) ? CharactersStorage.LevelExperience[level + 1] : int.MaxValue;
            expValue.text = "[EXP " + StoragePlayerData.inst.dictionaryCharacters[characterSelected.charId].exp + "/" + exp + "]";

            ResourceCollection.CharactersCollection.GetCharacterImageHd(characterSelected.charId, sprCharacter);


            // UpdateAll runs after characterSelected is assigned, so the skill tree and the frame
            // highlight follow the new choice.
            UpdateAll();
            if (isPlayerManiak)
            {
                StoragePlayerData.inst.selectedManiak = characterSelected.charId;
                // Adding (-x - 600) leaves x at exactly -600 whatever it was; for example, x =
                // -200 gets -400 added. Survivors land at -400 the same way.
                sprCharacter.transform.localPosition += Vector3.right * (-sprCharacter.transform.localPosition.x - 600f);
            }
            else
            {
                StoragePlayerData.inst.selectedSurvival = characterSelected.charId;
                sprCharacter.transform.localPosition += Vector3.right * (-sprCharacter.transform.localPosition.x - 400f);
            }
        }

        #endregion //visuals
        #region init

        private void InitFramesElements()
        {
            // Frame 0 reuses the template widget; each other frame is a clone under the same
            // parent, shifted right by i widget widths, so with width 150 frame 3 sits 450 units
            // right of the template.
            for (int i = 0; i < framesCharacterCount; i++)
            {
                UIWidget wgt = wgtFrameSelection;
                if (i != 0)
                {
                    wgt = NGUITools.AddChild(wgtFrameSelection.transform.parent.gameObject, wgtFrameSelection.gameObject).GetComponent<UIWidget>();
                }
                if (i != 0)
                {
                    wgt.transform.localPosition = wgtFrameSelection.transform.localPosition + (Vector3.right * i * wgtFrameSelection.width);
                }
                listOfCharFrames.Add(wgt.GetComponent<UICharacterSelection_CharacterFrame>());
            }
        }

        private void InitButtons()
        {
            btnBack.onClick.Add(new EventDelegate(() =>
            {
                AudioManager.Play(AudioList.MenuClick);
                StateMachine.State = StateMachine.GameState.MainMenu;
                DeselectSkill();
            }));

            // Saves character storage before handing the maniac flag to the lobby screen.
            btnStartGame.onClick.Add(new EventDelegate(() =>
            {
                AudioManager.Play(AudioList.MenuClick);
                
                CharactersStorage.Save();
                GameCore.UI.Lobby.UILobby.instance.InitScreen(isPlayerManiak);
                DeselectSkill();
            }));

            btnBackgroundDeselectAll.onClick.Add(new EventDelegate(() =>
            {
                DeselectSkill();
            }));

            // Admin buttons are optional; each one is wired only when it is assigned.
            if (btnAdminLevelUp != null)
            {
                btnAdminLevelUp.onClick.Add(new EventDelegate(() =>
                {
                    AudioManager.Play(AudioList.MenuClick);
                    DeselectSkill();
                    StoragePlayerDataOperations.LevelUp(characterSelected.charId);
                    // The level label is refreshed before SelectCharacter, because the title
                    // is built from that label's text.
                    characterSelected.labelLevel.text = StoragePlayerDataOperations.GetCharLevel(characterSelected.charId).ToString();
                    // Rebuilds the skill description and point count for the new level before the
                    // character is reselected.
                    instance.PrepareSkillDescription();
                    instance.SelectCharacter(characterSelected);
                    UICharacterSelection_SkillElement.TotalUpdate();
                    UILevelUp.instance.Init(characterSelected.charId);
                }));
            }
            if (btnAdminCharReset != null)
            {
                btnAdminCharReset.onClick.Add(new EventDelegate(() =>
                {
                    AudioManager.Play(AudioList.MenuClick);
                    DeselectSkill();
                    // Resets the character's stored data through SetNull, then refreshes the level
                    // label, title and skill widgets as level-up does, and also resets every skill
                    // anchor.
                    StoragePlayerDataOperations.SetNull(characterSelected.charId);
                    characterSelected.labelLevel.text = StoragePlayerDataOperations.GetCharLevel(characterSelected.charId).ToString();
                    instance.PrepareSkillDescription();
                    instance.SelectCharacter(characterSelected);
                    UICharacterSelection_SkillElement.TotalUpdate();
                    UICharacterSelection_SkillAnchor.TotalReset();
                }));
            }
            if (btnAdminAdditem != null)
            {
                btnAdminAdditem.onClick.Add(new EventDelegate(() =>
                {
                    AudioManager.Play(AudioList.MenuClick);
                    DeselectSkill();
                    ItemData item = CharactersStorage.GetRandomItem();
                    // When CheckItemUsefullProgress holds, half the rolls store a value between
                    // 0.5 and 0.9 instead of 1. The inventory key is the item name followed by its
                    // level, so name "X" at level 2 gives "X2".
                    if (CharactersStorage.CheckItemUsefullProgress(item.id) && Random.value < 0.5f)
                    {
                        StoragePlayerDataOperations.AddInventoryItem(item.name + item.level.ToString(), 0.5f + Random.value * 0.4f);
                    }
                    else
                    {
                        StoragePlayerDataOperations.AddInventoryItem(item.name + item.level.ToString(), 1f);
                    }
                    UICharacterSelection_InventoryElement.UpdateInventory();
                }));

            } 
            if (btnAdminInventoryClear != null)
            {
                btnAdminInventoryClear.onClick.Add(new EventDelegate(() =>
                {
                    AudioManager.Play(AudioList.MenuClick);
                    DeselectSkill();
                    // Clears the inventory stored under id -1 as well as the selected character's.
                    StoragePlayerDataOperations.ClearAllInventory(-1);
                    StoragePlayerDataOperations.ClearAllInventory(characterSelected.charId);
                    UICharacterSelection_InventoryElement.UpdateInventory();
                    UICharacterSelection_ItemAnchor.TotalUpdate();
                }));
            }
            if (btnAdminSave != null)
            {
                btnAdminSave.onClick.Add(new EventDelegate(() =>
                {
                    AudioManager.Play(AudioList.MenuClick);
                    DeselectSkill();
                    CharactersStorage.Save();
                }));
            }
            btnSkillUpgrade.onClick.Add(new EventDelegate(() =>
            {
                UpgradeSkillButton();
            }));
        }

        /// <summary>
        /// Shows only the child of anchorSkillTree whose name equals the selected charId as text
        /// ("3" for id 3), hides the rest, and initializes every skill element under it for that
        /// character.
        /// </summary>
        void UpdateSkillFrame()
        {
            UICharacterSelection_SkillElement firstElement = null;
            foreach (Transform anchor in anchorSkillTree)
            {
                if (string.Compare(anchor.gameObject.name, characterSelected.charId.ToString()) == 0)
                {
                    GameTools.SetObjActive(anchor, true);
                    UICharacterSelection_SkillElement element;
                    foreach (Transform item in anchor)
                    {
                        element = item.GetComponent<UICharacterSelection_SkillElement>();
                        if (element != null)
                        {
                            element.InitByChar(characterSelected.charId);
                        }
                        if (firstElement == null)
                        {
                            firstElement = element;
                        }
                    }
                }
                else
                {
                    GameTools.SetObjActive(anchor, false);
                }
            }

            // Auto-selects the first child carrying a skill element only when nothing is selected;
            // an existing selection is kept, even after switching characters.
            if (UICharacterSelection_SkillElement.selectedElement == null && firstElement != null)
            {
                UICharacterSelection_SkillElement.SelectElement(firstElement);
            }
        }

        /// <summary>
        /// When the skill is not found for the character, name and tooltip stay empty, so only the
        /// line break and the gray tag are written.
        /// </summary>
        public void PrepareSkillDescription()
        {
            int id = currentSkillId;

            if (id < 0)
            {
                labelSkillDescription.text = string.Empty;
            }
            else
            {
                string name = string.Empty;
                string tooltip = string.Empty;

                int level = 0;
                GameCore.Common.Game.Skills.SkillData active = CharactersStorage.GetSkill(characterSelected.charId, UICharacterSelection_SkillElement.selectedElement.skillID);
                if (active != null)
                {
                    level = StoragePlayerDataOperations.GetSkillLevel(characterSelected.charId, UICharacterSelection_SkillElement.selectedElement.skillID);
                    name = active.GetNameWithLevelAndActiveState(level);
                    tooltip = active.GetDescriptionForTree(level);
                }
                labelSkillDescription.text = name + "\n" + colorGraySkillDescription + tooltip;
            }

            // The skill point label is emptied when no character is selected.
            if (characterSelected == null)
            {
                labelSkillPoints.text = string.Empty;
            }
            else
            {
                labelSkillPoints.text = StoragePlayerDataOperations.GetSkillPoint(characterSelected.charId).ToString();
            }
        }

        /// <summary>
        /// Without a selected skill element, plays the error sound and shows a speech bubble above
        /// the button; otherwise opens the skill window.
        /// </summary>
        public void UpgradeSkillButton()
        {
            if (UICharacterSelection_SkillElement.selectedElement == null)
            {
                AudioManager.Play(AudioList.MenuClickError);
                TooltipManager.instance.SetSpeachText(btnSkillUpgrade.gameObject, "Выберите умение для улучшения", 2f, TooltipManager.BubbleDir.Up_HorizontalAuto, Vector3.up * 60f);
                return;
            }
            AudioManager.Play(AudioList.MenuClick);
            UICharacterSelection_SkillWindow.instance.Init();
        }

        /// <summary>
        /// Despite its name, this clears the selection of inventory elements and item anchors; the
        /// skill element selection is left untouched.
        /// </summary>
        public static void DeselectSkill()
        {
            UICharacterSelection_InventoryElement.SelectElement(null);
            UICharacterSelection_ItemAnchor.SelectElement(null);
        }
        bool isItemsInited;
        /// <summary>
        /// Builds the grid once. The template is cell 0, and the 15 clones are numbered y*4+x,
        /// spaced 153 units right per column and 150 down per row; for example, y = 2 and x = 1
        /// gives cell 9, placed 153 right and 300 down of the template.
        /// </summary>
        public void PrepareInventoryFrame()
        {
            if (isItemsInited)
            {
                return;
            }
            isItemsInited = true;
            for (int yCount = 0; yCount < 4; yCount++)
            {
                for (int xCount = 0; xCount < 4; xCount++)
                {
                    // Cell (0,0) is skipped because the template occupies it.
                    if ((yCount + xCount) > 0)
                    {
                        GameObject obj = NGUITools.AddChild(objItemFrameElement.transform.parent.gameObject, objItemFrameElement);
                        obj.transform.localPosition = objItemFrameElement.transform.localPosition + Vector3.right * 153 * xCount + Vector3.down * 150 * yCount;
                        obj.GetComponent<UICharacterSelection_InventoryElement>().InitByNum(yCount * 4 + xCount);
                    }
                }
            }
            // The template is numbered after cloning, so the clones copy it uninitialized.
            objItemFrameElement.GetComponent<UICharacterSelection_InventoryElement>().InitByNum(0);
        }
        #endregion
    }

}
