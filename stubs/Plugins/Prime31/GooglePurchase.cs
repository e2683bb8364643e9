// Stand-in for Prime31 Google In-App Billing: GooglePurchase and GoogleSkuInfo, what the store reports.
namespace Prime31
{
	/// <summary>A purchase as the store reports it: the receipt JSON and its signature.</summary>
	public class GooglePurchase
	{
		public string productId;
		public string originalJson;
		public string signature;
	}

	/// <summary>A product as the store lists it; priceAmountMicros is the price in millionths.</summary>
	public class GoogleSkuInfo
	{
		public string productId;
		public string title;
		public string description;
		public string price;
		public long priceAmountMicros;
		public string priceCurrencyCode;
	}
}
