// Stands in for Unity IAP (billing, namespace UnityEngine.Purchasing): products carry the price that the
// store data gives them; every purchase answers unpaid (fails) unless a test's own call sets AnswerPaid.
using System;
using System.Globalization;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}

	public class ProductMetadata
	{
		public decimal localizedPrice;
		public string localizedPriceString;
	}

	public class Product
	{
		public ProductMetadata metadata = new ProductMetadata();

		public Product(decimal price)
		{
			metadata.localizedPrice = price;
			metadata.localizedPriceString = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
		}
	}

	public static class Billing
	{
		// Only a test sets this.
		public static bool AnswerPaid;

		public static void Purchase(string productId, Action<bool> result)
		{
			Debug.Log("[Billing] purchase " + productId + ": " + (AnswerPaid ? "paid" : "unpaid"));
			result(AnswerPaid);
		}
	}
}
