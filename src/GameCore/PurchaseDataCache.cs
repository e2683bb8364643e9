/*
 * Stores product prices in PlayerPrefs as one JSON string and reads them back. Put writes an
 * object that maps each product id to {"p": price}, plus a "c" entry with the shared currency
 * code. Get parses that string, restores the currency code into the static field, and returns a
 * new dictionary, or null when anything is missing or malformed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameCore
{
    public class PurchaseDataCache
    {
        const string key = "PRICE_DATA";

        const string json_key_price = "p";
        const string json_key_currency = "c";

        public PurchaseDataCache() { }

        public void Put(Dictionary<string, PurchaseDataCollector.ProductData> data)
        {
            // Empty input leaves any earlier saved string untouched.
            if (data == null || data.Count == 0) return;

            var json_data = new Dictionary<string, object>();
            foreach (var key in data.Keys)
            {
                var dictionary = new Dictionary<string, object>();
                var productData = data[key];
                dictionary.Add(json_key_price, productData.price);
                json_data.Add(key, dictionary);
            }
            // Added after the products, so a product id equal to "c" makes this Add throw; Get
            // also skips that key when reading.
            json_data.Add(json_key_currency, PurchaseDataCollector.ProductData.currency_code);

            var json = MiniJSON.Json.Serialize(json_data);
            // Here key is the const PRICE_DATA again, since the loop variable of the same name is
            // out of scope.
            PlayerPrefs.SetString(key, json);
            Debug.Log("PurchaseDataCache.Set json = " + json);
        }

        public Dictionary<string, PurchaseDataCollector.ProductData> Get()
        {
            try
            {
                Debug.Log("PurchaseDataCache.Get");
                if (!PlayerPrefs.HasKey(key))
                    return null;
                var json_string = PlayerPrefs.GetString(key, string.Empty);
                if (string.IsNullOrEmpty(json_string))
                    return null;

                Debug.Log("PurchaseDataCache.Get json = " + json_string);
                MiniJSON.JSONObject jsonObject = MiniJSON.JSONObject.Parse(json_string);
                if (jsonObject == null) return null;

                if (!jsonObject.ContainsKey(json_key_currency)) return null;

                Dictionary<string, PurchaseDataCollector.ProductData> dic = new Dictionary<string, PurchaseDataCollector.ProductData>();
                // Side effect: the saved currency replaces the static code that every ProductData
                // shares.
                PurchaseDataCollector.ProductData.currency_code = jsonObject.GetString(json_key_currency);

                foreach (var json_obj in jsonObject)
                {
                    if (string.IsNullOrEmpty(json_obj.Key)) continue;
                    if (json_obj.Key.Equals(json_key_currency)) continue;

                    var data = new PurchaseDataCollector.ProductData();
                    var price_data = jsonObject.GetObject(json_obj.Key);
                    // One bad entry discards the whole result rather than returning a partial
                    // dictionary.
                    if (price_data == null) return null;
                    if (!price_data.ContainsKey(json_key_price)) return null;

                    data.price = (float)price_data.GetNumber(json_key_price);
                    dic.Add(json_obj.Key, data);
                }
                return dic;

            }
            catch (System.Exception)
            {
                // Parse and cast failures also come back as null, so callers need only check for
                // null.
                return null;
            }
        }
    }
}
