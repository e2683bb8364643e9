/*
 * Copies the store fields of one GoogleSkuInfo into a product record. Only price has a public
 * setter, which PurchaseDataCollector uses to replace the display price with a plain decimal
 * string built from price_amount_micros.
 */
using UnityEngine;

namespace Prime31
{
    public class IAPProduct
    {
        public string productId { get; private set; }
        public string title { get; private set; }
        public string price { get; set; }
        public string description { get; private set; }
        public string currencyCode { get; private set; }

        /// <summary>
        /// Price in millionths of the currency unit; e.g. 1990000 stands for 1.99.
        /// </summary>
        public long price_amount_micros { get; private set; }

        public IAPProduct(GoogleSkuInfo prod)
        {
            productId = prod.productId;
            title = prod.title;
            price = prod.price;
            description = prod.description;
            currencyCode = prod.priceCurrencyCode;
            price_amount_micros = prod.priceAmountMicros;
        }

        public override string ToString() 
        {
            return string.Format("[IAPProduct[: productId: {0}, title: {1}, price: {2}, description: {3}, priceCurrencyCode: {4}]", productId, title, price, description, currencyCode);
        }
    }
}
