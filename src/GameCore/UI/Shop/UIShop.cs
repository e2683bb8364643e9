/*
 * Shop window listing gold packs. listOfProducts is a public list that this panel only reads:
 * UpdateVisiability shows the frame list when products exist and a waiting anchor otherwise, and
 * gives each slot its product or null. The background button closes the popup, and the update
 * button asks PurchaseDataCollector to collect the data again.
 */
using UnityEngine;
using GameCore.Tools;
using System.Collections.Generic;
using Galvaro.Tools;
using MiniJSON;
using GameCore.UI.CharacterSelection;
using GameCore.UI.Common;
using Prime31;
using GameCore.Common.AudioSystem;

namespace GameCore.UI.Shop
{
    public class UIShop : MonoBehaviour, UIRootNode
    {
        public GalvaroPopupAnimator mainPanel;
        public GalvaroSimpleButton btnBackground;
        public GalvaroSimpleButton btnUpdate;

        public List<UIShop_Element> elements;
        public GameObject objFramesList;
        public GameObject objWaitAnchor;
        public List<ProductDataShop> listOfProducts = new List<ProductDataShop>();

        public class ProductDataShop
        {

            public string id;
            public string price;
            public string goldCount;

            /// <summary>
            /// Each field is read from the JSON object by key; the price joins the price and
            /// currency strings with a space, so "4.99" and "USD" give "4.99 USD".
            /// </summary>
            public ProductDataShop(JSONObject response)
            {
                id = response.GetString("id");
                price = response.GetString("price") + " " + response.GetString("currency");
                goldCount = response.GetString("gold");
            }
        }

        public static UIShop instance
        {
            get
            {
                return GameCore.Common.StateMachine.PanelPool.Get<UIShop>();
            }
        }

        public void Init()
        {
            gameObject.SetObjActive();
            UpdateVisiability();
        }

        public void UpdateVisiability()
        {
            objFramesList.SetObjActive(listOfProducts.Count > 0);
            // The wait anchor is set to the opposite of the list's activeSelf just set above, so
            // exactly one of the two shows.
            objWaitAnchor.SetObjActive(!objFramesList.activeSelf);
            // Slots beyond the product count are hidden through Init(null); products beyond the
            // slot count are not shown.
            for (int i = 0; i < elements.Count; i++)
            {
                if (listOfProducts.Count > i)
                    elements[i].Init(listOfProducts[i]);
                else
                    elements[i].Init(null);
            }
        }

        public void Hide()
        {
            mainPanel.Hide();
        }

        /// <summary>
        /// The handlers are added in Awake, so each instance registers them once.
        /// </summary>
        void Awake()
        {
            EventDelegate.Add(btnBackground.onClick, delegate () {
                AudioManager.Play(AudioList.WindowOpenWind);
                Hide();
            });

            EventDelegate.Add(btnUpdate.onClick, delegate () {
                AudioManager.Play(AudioList.MenuClick);
                PurchaseDataCollector.CollectDataStatic();
            });
        }
    }
}
