/*
 * Lays out the four category tabs of the character-selection panel and switches which content
 * group is visible. UICharacterSelection.InitScreen calls PrepareButtons, which hides the items
 * tab and starts on skills for the maniac side, and otherwise starts on items. The private state
 * setter alone toggles the item and skill element lists and swaps tab sprites, and Awake wires the
 * items and skills tabs to it. The clothes and shop tabs only show a tooltip and never change the
 * state.
 */
using System.Collections.Generic;
using Galvaro.Tools;
using UnityEngine;
using GameCore.Common.AudioSystem;
using GameCore.Tools;

namespace GameCore.UI.CharacterSelection
{
    public class UICharacterSelection_CategorySwitcher : MonoBehaviour
    {
        /// <summary>
        /// Found as a component on the same object as the character-selection panel.
        /// </summary>
        public static UICharacterSelection_CategorySwitcher instance
        {
            get
            {
                return UICharacterSelection.instance.GetComponent<UICharacterSelection_CategorySwitcher>();
            }
        }
#region visuals
        [Header(" == Кнопки категорий == ", order = 1)]
        public GalvaroSimpleButton btnItems;
        public GalvaroSimpleButton btnSkills;
        public GalvaroSimpleButton btnClothes;
        public GalvaroSimpleButton btnShop;

        [Header(" == Спрайты == ", order = 1)]
        public UI2DSprite sprFolderActive;
        public UI2DSprite sprFolderDisactive;
        public UI2DSprite sprFolderSpecialActive;
        public UI2DSprite sprFolderSpecialDisactive;
        const float positionY = 55f;
        const float positionLeftX = -375f;
        const float positionRightX = 375f;
        const float positionDiv = 175f;

        /// <summary>
        /// Tabs are placed left to right from -375 in steps of 175 at height 55. With items shown
        /// they sit at -375, -200, -25 and 150; with items hidden, the other three move left to
        /// -375, -200 and -25.
        /// </summary>
        public void PrepareButtons(bool isItemsHide)
        {
            float posCurr = positionLeftX;
            if (isItemsHide)
            {
                GameTools.SetObjActive(GetBtnObj(btnItems), false);
                // Assigning state here runs the setter, which shows the matching element group.
                state = States.Skills;
            }
            else
            {
                GameTools.SetObjActive(GetBtnObj(btnItems), true);
                SetBtnPos(btnItems, posCurr);
                posCurr += positionDiv;
                state = States.Items;
            }
           
                
            
            SetBtnPos(btnSkills, posCurr);
            posCurr += positionDiv;

            SetBtnPos(btnClothes, posCurr);
            posCurr += positionDiv;

            SetBtnPos(btnShop, posCurr);
        }
#endregion //visuals

#region logic
        [Header(" == Списки элементов == ", order = 1)]
        public List<GameObject> listElementsItems = new List<GameObject>();
        public List<GameObject> listElementsSkills = new List<GameObject>();

        /// <summary>
        /// None is the starting value, so the first assignment from PrepareButtons always does the
        /// setter's work.
        /// </summary>
        enum States
        {
            None,
            Items,
            Skills,
            Clothes,
            Shop
        }
        States stateValue;
        States state
        {
            get
            {
                return stateValue;
            }
            // Assigning the current value does nothing, not even refreshing sprites. Otherwise
            // both lists are hidden first and only the new state's group is shown; Clothes and
            // Shop have no group, so nothing stays visible. Each tab then shows the active sprite
            // only for the new state.
            set
            {
                if (value == stateValue)
                {
                    return;
                }
                stateValue = value;

                foreach (GameObject obj in listElementsItems)
                {
                    GameTools.SetObjActive(obj, false);
                }
                foreach (GameObject obj in listElementsSkills)
                {
                    GameTools.SetObjActive(obj, false);
                }

                switch (stateValue)
                {
                    case States.Items:
                        foreach (GameObject obj in listElementsItems)
                        {
                            GameTools.SetObjActive(obj);
                        }
                        break;
                    case States.Skills:
                        foreach (GameObject obj in listElementsSkills)
                        {
                            GameTools.SetObjActive(obj);
                        }
                        break;
                }

                SetBtnState(btnItems,       stateValue == States.Items);
                SetBtnState(btnSkills,      stateValue == States.Skills);
                SetBtnState(btnClothes,     stateValue == States.Clothes);
                SetBtnState(btnShop,        stateValue == States.Shop);
            }
        }

        /// <summary>
        /// Tabs are moved, hidden and recolored through their parent object, which holds the folder
        /// sprite.
        /// </summary>
        private void SetBtnPos(GalvaroSimpleButton btn, float x)
        {
            btn.transform.parent.localPosition = Vector3.right * x + Vector3.up * positionY;
        }
        private GameObject GetBtnObj(GalvaroSimpleButton btn)
        {
            return btn.transform.parent.gameObject;
        }
        private void SetBtnState(GalvaroSimpleButton btn, bool isActive)
        {
            // Only the regular active and inactive folder sprites are used here.
            btn.transform.parent.GetComponent<UI2DSprite>().sprite2D = isActive ? sprFolderActive.sprite2D : sprFolderDisactive.sprite2D;
        }

        /// <summary>
        /// Every tab handler clears the item selection through DeselectSkill after its own action.
        /// </summary>
        void Awake()
        {
            btnItems.onClick.Add(new EventDelegate(() =>
            {
                AudioManager.Play(AudioList.MenuClick);
                state = States.Items;
                UICharacterSelection.DeselectSkill();
            }));

            btnSkills.onClick.Add(new EventDelegate(() =>
            {
                AudioManager.Play(AudioList.MenuClick);
                state = States.Skills;
                UICharacterSelection.DeselectSkill();
            }));
            btnClothes.onClick.Add(new EventDelegate(() =>
            {
                AudioManager.Play(AudioList.MenuClickError);
                TooltipManager.instance.SetSpeachText(btnClothes.gameObject, "Одежда доступна с 15 уровня", 2f, TooltipManager.BubbleDir.Down_HorizontalAuto, Vector3.up * -60f);
                UICharacterSelection.DeselectSkill();
            }));
            btnShop.onClick.Add(new EventDelegate(() =>
            {
                AudioManager.Play(AudioList.MenuClickError);
                TooltipManager.instance.SetSpeachText(btnShop.gameObject, "Магазин откроется позже", 2f, TooltipManager.BubbleDir.Down_HorizontalAuto, Vector3.up * -60f);
                UICharacterSelection.DeselectSkill();
            }));
        }
#endregion // logic

    }
}
