/*
 * Runs one node of a character's skill tree in the selection menu. InitByChar sets up each node
 * once: it finds parent skills among its siblings, gathers its arrow sprites, adds the skill
 * prefab and hooks click and drag events. All nodes share a static registry and a static selected
 * element. SelectElement stores the choice and calls TotalUpdate, which redraws the current
 * character's nodes, the description and the upgrade button shader, then the skill anchors. The
 * upgrade rules sit in CheckUpgradeError, which the skill window also calls.
 */
using System.Collections.Generic;
using UnityEngine;
using GameCore.Tools;
using GameCore.Data;
using Galvaro.Tools;
using GameCore.Common.AudioSystem;

namespace GameCore.UI.CharacterSelection
{
    // Элемент выбора скиллов в Меню выбора персонажа
    
    public class UICharacterSelection_SkillElement : MonoBehaviour
    {
        /// <summary>
        /// Shared by every node. Null means nothing is selected, and TotalUpdate then shows the
        /// upgrade button gray.
        /// </summary>
        public static UICharacterSelection_SkillElement selectedElement;
        /// <summary>
        /// Set while a node's icon is being dragged, from drag start until drag end.
        /// </summary>
        public static UICharacterSelection_SkillElement draggingElement;
        static Color colorFrameGreen = new Color(72f / 255f, 90f / 255f, 56f / 255f);

        /// <summary>
        /// Holds the sibling nodes that StoragePlayerDataOperations marks as parents of this skill.
        /// It is filled once in InitByChar and read by CheckUpgradeError.
        /// </summary>
        [System.NonSerialized]
        List<UICharacterSelection_SkillElement> listOfParents = new List<UICharacterSelection_SkillElement>();

        /// <summary>
        /// Holds the child sprites whose names contain "Arrow"; UpdateLineState recolors them.
        /// </summary>
        [System.NonSerialized]
        List<UI2DSprite> listOfLines = new List<UI2DSprite>();

        public int skillID;

        /// <summary>
        /// Read from saved data for the currently selected character, not for this node's own
        /// charId, so it only fits nodes that pass CheckChar.
        /// </summary>
        public int skillLevel
        {
            get
            {
                return StoragePlayerDataOperations.GetSkillLevel(UICharacterSelection.characterSelected.charId, skillID);
            }
        }

        /// <summary>
        /// Found by path on every read rather than cached.
        /// </summary>
        public UI2DSprite sprIco
        {
            get
            {
                return transform.Find("SkillFramePrefab/Ico").GetComponent<UI2DSprite>();
            }
        }

        public UI2DSprite sprFrame
        {
            get
            {
                return transform.Find("SkillFramePrefab/Frame").GetComponent<UI2DSprite>();
            }
        }
        
        /// <summary>
        /// Registry of nodes for all characters. InitByChar and SelectElement add to it and nothing
        /// removes from it, so every pass over it filters by CheckChar.
        /// </summary>
        static List<UICharacterSelection_SkillElement> listOfElements = new List<UICharacterSelection_SkillElement>();
        

        // выбрать элемент для отображения справа в поле 
        public static void SelectElement(UICharacterSelection_SkillElement item)
        {
            // A null item clears the selection; only non-null items are added to the registry, and
            // never twice.
            selectedElement = item;
            if (item != null && !listOfElements.Contains(item))
            {
                listOfElements.Add(item);
            }
            TotalUpdate();
        }

        // пересчитает состояние абсолютно всех элементов
        public static void TotalUpdate()
        {
            // Nodes of other characters stay registered but are skipped. Only the selected node
            // gets its frame shown.
            foreach (UICharacterSelection_SkillElement e in listOfElements)
            {
                if(e.CheckChar())
                    e.UpdateState(e == selectedElement);
            }

            UICharacterSelection.instance.PrepareSkillDescription();
            // The button goes gray when nothing is selected or when the skill is blocked by the
            // level cap or its parents. Passing true ignores the skill-point cost here.
            if (selectedElement == null || selectedElement.CheckUpgradeError(true) != null)
            {
                UICharacterSelection.instance.btnSkillUpgrade.gameObject.GetComponent<UI2DSprite>().shader = UICharacterSelection.instance.shaderGray;
            }
            else {
                UICharacterSelection.instance.btnSkillUpgrade.gameObject.GetComponent<UI2DSprite>().shader = UICharacterSelection.instance.shaderColored;
            }
            UICharacterSelection_SkillAnchor.TotalUpdate();
        }
        
        public static UICharacterSelection_SkillElement GetElementWithId(int id)
        {
            foreach(UICharacterSelection_SkillElement o in listOfElements)
            {
                if (o.CheckChar() && o.skillID == id)
                    return o;
            }
            // Falls back to the first registered node when no node of the current character has
            // this id, so at least one node must be registered.
            return listOfElements[0];
        }

        // принадлежит ли элемент выбранному сейчас персонажу
        bool CheckChar()
        {
            return charId == UICharacterSelection.characterSelected.charId;
        }

        int charId;
        bool isInited;

        public void InitByChar(int charIdValue)
        {
            // Setup runs only on the first call. Later calls keep the first charId and go straight
            // to clearing the selection.
            if (!isInited)
            {
                isInited = true;
                charId = charIdValue;
           
                listOfParents.Clear();
                // Parents are searched only among siblings under the same transform. A sibling
                // counts as a parent when CheckSkillParent(charId, this skill, sibling skill)
                // holds.
                foreach(Transform t in transform.parent)
                {
                    if (t == transform) continue;
                    UICharacterSelection_SkillElement es = t.GetComponent<UICharacterSelection_SkillElement>();
                    if (es == null) continue;
                    if(StoragePlayerDataOperations.CheckSkillParent(charId, skillID, t.GetComponent<UICharacterSelection_SkillElement>().skillID))
                    {
                        listOfParents.Add(t.GetComponent<UICharacterSelection_SkillElement>());
                    }
                }
              
                foreach (Transform t in transform)
                {
                    if (t.name.IndexOf("Arrow") >= 0)
                    {
                        listOfLines.Add(t.GetComponent<UI2DSprite>());
                    }
                }
                // PrepareSkillPrefab comes before UpdateState and the drag hooks, since both reach
                // the icon through sprIco.
                PrepareSkillPrefab();
                UpdateState(false);
                if (!listOfElements.Contains(this))
                {
                    listOfElements.Add(this);
                }

                // Starting a drag selects this node first, so the description and anchors refer to
                // the dragged skill.
                EventDelegate.Add(sprIco.GetComponent<Galvaro_SimpleDragObject>().onDragStart, () =>
                {
                    if (selectedElement != this)
                    {
                        SelectElement(this);
                    }
                    draggingElement = this;
                });
                // Ending a drag always cancels the pending drop on the anchors and clears
                // draggingElement.
                EventDelegate.Add(sprIco.GetComponent<Galvaro_SimpleDragObject>().onDragEnd, () =>
                {
                    UICharacterSelection_SkillAnchor.OnCancelDragSkill();
                    draggingElement = null;
                });
            }
            // Runs on every call, clearing the selection and forcing a full TotalUpdate.
            SelectElement(null);
        }

        void PrepareLineFromItem(UICharacterSelection_SkillElement item)
        {
           
        }

        void PrepareSkillPrefab()
        {
            GameObject objSkillIcon = NGUITools.AddChild(gameObject, UICharacterSelection.instance.objPrefabSkillElement);
            // The icon starts at level 0; UpdateState reloads it at the real level.
            ResourceCollection.CharactersCollection.GetSkill_Icon(UICharacterSelection.characterSelected.charId, skillID, 0, sprIco);
            EventDelegate.Add(sprIco.GetComponent<GalvaroSimpleButton>().onClick, () =>
            {             
                OnPress();
            });
        }//PrepareSkillPrefab

        public void OnPress()
        {
            AudioManager.Play(AudioList.MenuClick);
            // Clicking the node that is already selected only plays the click sound.
            if (selectedElement == this)
            {
            }
            else {
                SelectElement(this);
            }
        }

        /// <summary>
        /// для данного элемента скилла вернёт null если можно улучшить или строку ошибки если нет
        /// </summary>
        public string CheckUpgradeError(bool ignoreSkillCost)
        {
            // Level 3 is the cap. For example, a level-3 skill always gets the max-level message,
            // whatever its parents or points.
            if (skillLevel >= 3)
            {
                return "Умение уже имеет максимальный уровень";
            }
            bool isOk = true;
            // A node with no parents passes. A node with parents needs at least one parent above
            // its own level. For example, a skill at level 1 with parents at 1 and 2 passes
            // because 2 > 1; with both parents at 1 it fails.
            if (listOfParents.Count > 0)
            {
                isOk = false;
                foreach (UICharacterSelection_SkillElement e in listOfParents)
                {
                    if (e.skillLevel > this.skillLevel)
                    {
                        isOk = true;
                        break;
                    }
                }
            }
            if (!isOk)
            {
                return "Улучшите все предыдущие умения до уровня " + (this.skillLevel + 1);
            }

            // The next level costs level + 1 skill points, so raising a level-1 skill needs 2
            // points.
            if (!ignoreSkillCost && StoragePlayerDataOperations.GetSkillPoint(UICharacterSelection.characterSelected.charId) < skillLevel + 1)
            {
                return "Недостаточно очков мастерства";
            }
            return null;
        }

        void UpdateState(bool isSelected)
        {
            if (isSelected)
            {
                GameTools.SetObjActive(sprFrame.gameObject, true);
                sprFrame.color = Color.white;
            }
            else
            {
                GameTools.SetObjActive(sprFrame.gameObject, false);
            }

            // The Upgrade marker shows only when the upgrade is fully possible, skill points
            // included.
            GameTools.SetObjActive(transform.Find("SkillFramePrefab/Upgrade").gameObject, CheckUpgradeError(false) == null);

            // Only learned skills, those above level 0, can be dragged.
            sprIco.GetComponent<UIDragObject>().enabled = skillLevel > 0;
            sprIco.GetComponent<Galvaro_SimpleDragObject>().enabled = skillLevel > 0;
            ResourceCollection.CharactersCollection.GetSkill_Icon(UICharacterSelection.characterSelected.charId, skillID, skillLevel, sprIco);
            sprIco.shader = skillLevel <= 0 ? UICharacterSelection.instance.shaderGray : UICharacterSelection.instance.shaderColored;
            bool isSkillInSpot = false;
            // The Selected marker shows when the skill id is in any of the character's three skill
            // slots, and it is tinted by skill level.
            for (int i = 0; i < 3; i++)
            {
                if (StoragePlayerData.inst.dictionaryCharacters[UICharacterSelection.characterSelected.charId].skillSlots[i] == skillID)
                {
                    isSkillInSpot = true;
                    break;
                }
            }
            GameTools.SetObjActive(transform.Find("SkillFramePrefab/Selected").gameObject, isSkillInSpot);
            transform.Find("SkillFramePrefab/Selected").GetComponent<UI2DSprite>().color = ResourceCollection.ColorCollection.inst.GetSkillLevelColor(skillLevel);
            UpdateLineState();
        }

        void UpdateLineState()
        {
            // All arrows of a node share one color: green once the skill is learned, gray
            // otherwise. Their depth is reset to 195 each time.
            bool isActive = skillLevel > 0;
            foreach (UI2DSprite spr in listOfLines)
            {
                spr.color = isActive ? ResourceCollection.ColorCollection.inst.colorArrowGreen
                                         : ResourceCollection.ColorCollection.inst.colorArrowGray;
                spr.depth = 195;
            }
        }

    }//class
}//namespace
