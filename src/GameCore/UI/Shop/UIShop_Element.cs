/*
 * One shop slot: hides itself for null data; otherwise it shows the product id, the price and a
 * gold description, and wires the buy button to request a purchase of that product id.
 */
using UnityEngine;
using GameCore.Tools;
using Galvaro.Tools;
using GameCore.Data;
using Prime31;

namespace GameCore.UI.Shop
{
    public class UIShop_Element : MonoBehaviour
    {
        public UILabel labelId;
        public UILabel labelPrice;
        public UILabel labelDescription;
        public GalvaroSimpleButton btnBuy;

        public void Init(UIShop.ProductDataShop data)
        {
            if (data == null)
            {
                gameObject.SetObjActive(false);
                return;
            }

            gameObject.SetObjActive();

            labelPrice.text = data.price;
            labelId.text = data.id;
            labelDescription.text = "Вы получите " + data.goldCount + " золота, которое сможете потратить на разные иштяки!";
            // Cleared first because Init runs on every refresh; otherwise each refresh would add
            // another handler, and one click would request the purchase several times.
            btnBuy.onClick.Clear();
            EventDelegate.Add(btnBuy.onClick, delegate () {
                UILogList.Log("BUY = " + data.id, UILogList.Tag.Purchase, true);
                IAPModule_v02.PurchaseProduct(data.id, string.Empty);
            });
        }
    }
}
