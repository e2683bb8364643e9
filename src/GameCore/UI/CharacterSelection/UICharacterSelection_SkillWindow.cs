/*
 * Drives the popup that shows the selected skill's name, description, icon and upgrade button.
 * Init takes the skill id from UICharacterSelection, fills the texts and price through
 * UpdateMainInfo, styles the button through UpdateUpgradeButton and shows the panel. Upgrade
 * re-checks the selected skill node with CheckUpgradeError, cost included. On failure it plays an
 * error sound and shows a tooltip. On success it stores the upgrade, refreshes the description,
 * title and every skill node, and hides the popup.
 */
using UnityEngine;
using GameCore.Tools;
using GameCore.Data;
using Galvaro.Tools;
using GameCore.Common.AudioSystem;

namespace GameCore.UI.CharacterSelection
{
    // Окно с информацией об умении (название умения, описание и кнопка внизу для его улучшения)

    public class UICharacterSelection_SkillWindow : MonoBehaviour
    {
        public UILabel labelTitle;
        public UILabel labelLevel;
        public UILabel labelDescription;
        public UILabel labelPrice;
        public UILabel labelBuy;
        public GameObject panel;
        public UI2DSprite sprIco;
        public GalvaroSimpleButton btnUpgrade;
        public GalvaroSimpleButton btnClose;
        public GalvaroSimpleButton btnCloseBackGround;
        public GalvaroPopupAnimator popup;


        public Color colorGray;
        public Color colorGreen;

        /// <summary>
        /// Not a stored singleton: each read fetches this component from the object that holds
        /// UICharacterSelection.instance.
        /// </summary>
        public static UICharacterSelection_SkillWindow instance
        {
            get
            {
                return UICharacterSelection.instance.GetComponent<UICharacterSelection_SkillWindow>();
            }
        }

        /// <summary>
        /// Both close buttons, the background one included, go through Close.
        /// </summary>
        void Awake()
        {
            EventDelegate.Add(btnUpgrade.onClick, () =>
            {
                Upgrade();
            });

            EventDelegate.Add(btnClose.onClick, () =>
            {
                AudioManager.Play(AudioList.MenuClick);
                Close();
            });

            EventDelegate.Add(btnCloseBackGround.onClick, () =>
            {
                AudioManager.Play(AudioList.MenuClick);
                Close();
            });
        }

        /// <summary>
        /// Returns -1 when no character is selected.
        /// </summary>
        int charId
        {
            get
            {
                if (UICharacterSelection.characterSelected == null)
                {
                    return -1;
                }
                return UICharacterSelection.characterSelected.charId;
            }
        }

        /// <summary>
        /// Cost of the next level, set to lvl + 1 by UpdateMainInfo.
        /// </summary>
        int price;

        int lvl;
        string skillName;
        string skillDescr;
        int skillId;

        public void Init()
        {
            // Each guard returns silently and leaves the panel as it was.
            if (UICharacterSelection_SkillElement.selectedElement == null)
            {
                return;
            }

            if (UICharacterSelection.characterSelected == null)
            {
                return;
            }

            // The skill shown comes from UICharacterSelection.currentSkillId, while Upgrade acts
            // on the selected node's skillID.
            skillId = UICharacterSelection.currentSkillId;
            if (skillId < 0)
            {
                return;
            }
            // UpdateMainInfo must run first, because UpdateUpgradeButton reads the lvl and price
            // it sets.
            UpdateMainInfo();
            UpdateUpgradeButton();
            GameTools.SetObjActive(panel);
        }

        void Close()
        {
            AudioManager.Play(AudioList.MenuClick);
            popup.Hide();
        }

        void Upgrade()
        {
            // Passing false makes skill points count, unlike the check behind the button shader in
            // TotalUpdate.
            string error = UICharacterSelection_SkillElement.selectedElement.CheckUpgradeError(false);
            if (error != null){
                AudioManager.Play(AudioList.MenuClickError);
                TooltipManager.instance.SetSpeachText(btnUpgrade.gameObject, error, 2f, TooltipManager.BubbleDir.Up_HorizontalAuto, Vector3.up * 50);
                return;
            }
            
            AudioManager.Play(AudioList.SkillUpgrade);
            
            int skillId = UICharacterSelection_SkillElement.selectedElement.skillID;


            StoragePlayerDataOperations.SkillUpgrade(charId, skillId);

            // After saving, the description, title and all nodes are refreshed so that markers and
            // shaders show the new level before the popup closes.
            UICharacterSelection.instance.PrepareSkillDescription();
            UICharacterSelection.instance.UpdateCharacterTitle();
            UICharacterSelection_SkillElement.TotalUpdate();
            popup.Hide();
        }

        void UpdateUpgradeButton()
        {
            bool isColorGray = false;
            // At level 3 the button shows MAX, hides the price, turns half transparent and goes
            // gray.
            if (lvl >= 3)
            {
                labelBuy.text = "MAX";
                GameTools.SetObjActive(labelPrice.gameObject, false);
                btnUpgrade.GetComponent<UIWidget>().alpha = 0.5f;
                isColorGray = true;
            }
            else
            {
                if (lvl == 0)
                {
                    labelBuy.text = "Открыть за ";
                }
                else
                {
                    labelBuy.text = "Улучшить за ";
                }

                labelPrice.text = price.ToString();
                GameTools.SetObjActive(labelPrice.gameObject);
                btnUpgrade.GetComponent<UIWidget>().alpha = 1;
                // The positioner on the label's parent is forced to run again after the text
                // changes.
                labelBuy.transform.parent.GetComponent<GalvaroWidgetPositioner>().ForceUpdate();
                // Below the cap, the button still goes gray when the upgrade is blocked by parents
                // or points.
                string error = UICharacterSelection_SkillElement.selectedElement.CheckUpgradeError(false);
                if (error != null)
                {
                    isColorGray = true;
                }
            }

            Shader shColoredNow = ResourceCollection.ShadersCollection.inst.shaderColored;
            Color cColorNow = colorGreen;
            if (isColorGray)
            {
                shColoredNow = ResourceCollection.ShadersCollection.inst.shaderGray;
                cColorNow = colorGray;
            }
            UpdateChildsShader(shColoredNow, cColorNow, btnUpgrade.transform);
        }

        /// <summary>
        /// Walks the subtree depth first. A sprite gets the shader, a label gets the color, and an
        /// object with both gets both.
        /// </summary>
        void UpdateChildsShader(Shader sh, Color c, Transform tr)
        {
            UI2DSprite spr = tr.GetComponent<UI2DSprite>();
            if (spr != null)
            {
                spr.shader = sh;
            }
            UILabel label = tr.GetComponent<UILabel>();
            if (label != null)
            {
                label.color = c;
            }
            foreach (Transform childTransform in tr)
            {
                UpdateChildsShader(sh, c, childTransform);
            }
        }

        void UpdateMainInfo()
        {
            lvl = StoragePlayerDataOperations.GetSkillLevel(charId, skillId);
            skillName = CharactersStorage.GetSkill(charId, skillId).GetNameWithLevel(lvl);
            // The text uses NGUI color tags: everything after this prefix is gray unless a tag
            // changes it.
            skillDescr = "[B7B7B7FF]" + CharactersStorage.GetSkill(charId, skillId).description_dialog;
            if (skillDescr[skillDescr.Length - 1] != '.')
            {
                skillDescr += ".";
            }
            if (CharactersStorage.GetSkill(charId, skillId).isActive)
            {
                skillDescr += " Активное умение.";
            }
            else
            {
                skillDescr += " Пассивное умение.";
            }

            skillDescr += "\n";
            for (int i = 0; i < 3; ++i)
            {
                if (i + 1 == lvl)
                {
                    skillDescr += "[-]";
                }
                skillDescr += "\n" + string.Format("{0} уровень - {1}", i+1, CharactersStorage.GetSkill(charId, skillId).GetDescriptionForLevel(i+1));
                if (i + 1 == lvl)
                {
                    skillDescr += "[B7B7B7FF]";
                }
            }
            // This is the same amount CheckUpgradeError compares with skill points: a level-0
            // skill opens for 1, and a level-2 skill upgrades for 3.
            price = lvl + 1;


            labelTitle.text = skillName;
            labelDescription.text = skillDescr;
            ResourceCollection.CharactersCollection.GetSkill_Icon(
                CharactersStorage.GetSkill(charId, skillId).id,
                lvl,
                sprIco);
        }

    }
}
