/*
 * Builds a store entry from one CSV record, reading its columns in a fixed order, and keeps
 * everything that changes during play (purchase count, activation window, subscription collects)
 * in a separate StoreItemState that GetState and SetState hand in and out for saving. Setup
 * attaches platform product data, or with null gives a dummy price worked out from Amount.
 * Purchase counts the buy, then either starts a subscription or applies resource transactions,
 * refreshes the HUD, hides the store panel and saves player info. A subscription then pays out
 * through Collect while IsNextCollectReady holds. StoreState holds the list of item states and
 * keeps XML elements it does not recognise.
 */
using Blaze;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using UnityEngine.Purchasing;
using UnityEngine;

public class StoreItem
{
	/// <summary>
	/// Format for the combined date and time columns: a 12-hour clock with an AM/PM marker, parsed
	/// with the invariant culture.
	/// </summary>
	private const string dateTimeFormat = "yyyy-MM-dd h:mm:ss tt";

	/// <summary>
	/// Replaced as a whole by SetState, so every property that reads through it sees the loaded
	/// state from then on.
	/// </summary>
	private StoreItemState state = new StoreItemState();
	
	public string IconID;
	public bool RealMoneyPurchase;
	public string AppleProductID;
	public string GoogleProductID;
	public int HardCashCost;
	public bool IsSinglePurchase;
	public bool IsExpirable;
	public bool DisableAds;
	public string Resource;
	public int Amount;
	public string SpecialDisplay;
	public float DurationOfRelativeActivation;
	public int CollectCount;
	public float SubscriptionPeriod;
	public bool DisplaySpecialsPopUp;

	/// <summary>
	/// Set only by Setup when no product data is given, and read through .Value, so the price
	/// properties need Setup(null) to have run first.
	/// </summary>
	private decimal? DEV_dummyPrice;

	/// <summary>
	/// Null means no platform product was matched, and the item falls back to the dummy price.
	/// </summary>
	internal Product productStoreData;

	public StoreItem(CsvRecord record)
	{
		// Fields are read in column order, so moving any of these lines shifts every column after
		// it.
		state.ID = record.NextField();
		IconID = record.NextField();
		RealMoneyPurchase = record.NextField<bool>();
		AppleProductID = record.NextField();
		GoogleProductID = record.NextField();
		HardCashCost = record.NextField<int>();
		IsSinglePurchase = record.NextField<bool>();

		string activationDate = record.NextField();
		string activationTime = record.NextField();
		string deactivationDate = record.NextField();
		string deactivationTime = record.NextField();
		DurationOfRelativeActivation = record.NextField<float>(0);
		// Relative items begin with a MaxValue window, so IsActive stays false until Activate sets
		// real times.
		if (this.IsRelativeActivation)
		{
			state.ActivationTime = DateTime.MaxValue;
			state.DeactivationTime = DateTime.MaxValue;
		}
		else
		{
			// The absolute window is parsed as store time and then converted to local time.
			state.ActivationTime = ParseDate(activationDate, activationTime);
			state.DeactivationTime = ParseDate(deactivationDate, deactivationTime);
		}

		IsExpirable = record.NextField<bool>();
		Resource = record.NextField();
		Amount = record.NextField<int>();
		SpecialDisplay = record.NextField();
		DisableAds = record.NextField<bool>();
		CollectCount = record.NextField<int>(0);
		SubscriptionPeriod = record.NextField<float>(0);
		DisplaySpecialsPopUp = record.NextField<bool>();
	}

	#region IStoreItemData

	public string ID
	{
		get { return state.ID; }
	}

	public string LocalizedName
	{
		get
		{
			string name = Localization.Get(ID);
			// The asterisk marks items without platform product data, such as dummy items.
			if (productStoreData == null)
				name += "*";
			return name;
		}
	}

	public decimal LocalizedPrice
	{
		get { return productStoreData != null ? productStoreData.metadata.localizedPrice : DEV_dummyPrice.Value; }
	}

	public string LocalizedPriceString
	{
		get { return productStoreData != null ? productStoreData.metadata.localizedPriceString : "$" + DEV_dummyPrice.Value; }
	}

	public ProductType ProductType
	{
		// Every item reports Consumable, and single purchase is enforced through the purchase
		// count instead.
		get { return ProductType.Consumable ; }
	}

	public int NumberOfPurchases
	{
		get { return state.NumberOfPurchases; }
		private set { state.NumberOfPurchases = value; }
	}

	public bool WasNonConsumablePurchased
	{
		get { return this.IsSinglePurchase && state.NumberOfPurchases > 0; }
	}

	public bool IsRelativeActivation
	{
	  get	{ return DurationOfRelativeActivation > 0; }
	}

	public DateTime ActivationTime
	{
		get { return state.ActivationTime; }
		private set { state.ActivationTime = value; }
	}

	public DateTime DeactivationTime
	{
		get { return state.DeactivationTime; }
		set { state.DeactivationTime = value; }
	}

	public bool IsActive
	{
		get
		{
			DateTime now = DateTime.Now;
			// Both bounds are inclusive, and a single-purchase item stops being active once it has
			// been bought.
			return this.ActivationTime <= now && now <= this.DeactivationTime && ! WasNonConsumablePurchased;
		}
	}

	#endregion

	public void Setup(Product productStoreData)
	{
		this.productStoreData = productStoreData;
		if (productStoreData == null)
		{
			DEV_Log("Dummy Item: {0}", ID);
			// The dummy price is Amount in hundredths, so Amount 499 gives 4.99, which
			// LocalizedPriceString shows as "$4.99".
			DEV_dummyPrice = (decimal) Amount / 100;
		}
	}

	#region IStoreItemData State

	public StoreItemState GetState()
	{
		return state;
	}

	public void SetState(StoreItemState state)
	{
		// Keeps the given object itself, so later changes to this item are written into it.
		this.state = state;
	}

	#endregion

	/// <summary>
	/// This method is responsible to activate pop-up display related items.
	/// </summary>
	public void Activate()
	{
		// Relative activation time, from current time on.
		state.ActivationTime = DateTime.Now;
		// A duration of 1.5 gives a window ending 36 hours after now.
		state.DeactivationTime = this.ActivationTime.AddDays(this.DurationOfRelativeActivation);
	}

	/// <summary>
	/// This method is responsible to do actions when the item is purchased.
	/// </summary>
	public void Purchase()
	{
		// Store data
		NumberOfPurchases++;

		// A subscription grants no resources here and pays out later through Collect.
		if (this.IsSubscription)
		{
			// Note: "NextCollectTime" is setted to current time to trigger collect once right after subscription is activated.
			// "CollectsRemaining" is setted to "CollectCount" to mean that there is some "collects" remaining.
			NextCollectTime = DateTime.Now;
			CollectsRemaining = this.CollectCount;
		}
		else
		{
			// Give out the rewards
			if (this.Resource == "HardCash")
			{
				TransactionManager.DoTransaction(ResourceType.HardCash, this.Amount);
			}
			else if (this.Resource == "SoftCash")
			{
				TransactionManager.DoTransaction(ResourceType.HardCash, -HardCashCost);
				TransactionManager.DoTransaction(ResourceType.SoftCash, this.Amount);
			}
			else if (this.Resource == "Energy")
			{
				TransactionManager.DoTransaction(ResourceType.HardCash, -HardCashCost);
				TransactionManager.DoTransaction(ResourceType.Energy, this.Amount);
			}
            else if (this.Resource == "Ticket")
            {
                TransactionManager.DoTransaction(ResourceType.HardCash, -HardCashCost);
                TransactionManager.DoTransaction(ResourceType.Ticket, this.Amount);
            }
		}

		MetaWorldScript metaWorldScript = GameObject.FindGameObjectWithTag("Meta").GetComponent<MetaWorldScript>();
		HUDTopRight hud = UnityEngine.Object.FindObjectOfType<HUDTopRight>();
		Vector3 eg =  GameObject.Find("HUD_TopRight/Energy").transform.position;
		Vector3 c  = GameObject.Find("HUD_TopRight/Elixir").transform.position;
		Vector3 l = GameObject.Find("HUD_TopRight/Crystal").transform.position;

		// Refreshes the HUD totals from player info after the transactions have run.
		hud.UpdateInfos(MetaWorldScript.instance.sPlayerInfoGO.playerinfo[0].SoftCash,
						MetaWorldScript.instance.sPlayerInfoGO.playerinfo[0].HardCash,
						MetaWorldScript.instance.sPlayerInfoGO.playerinfo[0].Energy,
						MetaWorldScript.instance.sGlobalParameters.Energy_FreeMax,
						MetaWorldScript.instance.sPlayerInfoGO.playerinfo[0].Crowns);

		if (this.Resource == "Energy" && this.Amount > 0) {
			// A -1 offset on the crystal position marks spending and +1 marks gaining.
			hud.UpdateHardCash(true, l+new Vector3(0,-1,0));
			hud.UpdateEnergy(true, eg+new Vector3(0,1,0));
		}

		if (this.Resource == "SoftCash" && this.Amount > 0) {
			hud.UpdateHardCash(true, l+new Vector3(0,-1,0));
			hud.UpdateSoftCash(true, c+new Vector3(0,1,0));
		}

		if (this.Resource == "HardCash" && this.Amount > 0) {
			hud.UpdateHardCash(true, l+new Vector3(0,1,0));
		}

		if (this.Resource == "Ticket" && this.Amount > 0) {
			hud.UpdateHardCash(true, l+new Vector3(0,-1,0));
		}

		GameObject.FindGameObjectWithTag("Canvas").GetComponent<UIWrapperScript>().
		wToggleInvisible((GameObject.Find("Store_Center") ?? GameObject.Find("TicketsStore_Center")).gameObject);
		// Saves after the purchase count and balances have changed.
		metaWorldScript.SavePlayerInfo("StoreItem Purchase");
	}



	#region DEV

	public static List<StoreItem> DEV_GetDummyStoreItems(List<StoreItem> storeItemDefinitions)
	{
		var dummyStoreItems = new List<StoreItem>();
		return dummyStoreItems;
	}

	public override string ToString()
	{
		return ID;
	}

	private static void DEV_Log(string text, params object[] args)
	{
		Logger.DEV_Log("[StoreItem] " + text, args);
	}

	#endregion

	#region Subscription

	public bool IsSubscription
	{
		get {
            // Only an item with more than one collect counts as a subscription.
            if (CollectCount > 1)
                return true;
            else
                return false;
        }
	}

    public int EnergyAmountPerCollect
    {
        get
        {
            // Integer division, so Amount 100 with CollectCount 3 gives 33 per collect and drops
            // the remaining 1. HardCashAmountPerCollect computes the same value.
            return Amount / CollectCount;
        }
    }

    public int HardCashAmountPerCollect
    {
        get
        {
            return Amount / CollectCount;
        }
    }

    public int CollectsRemaining
	{
		get { return state.CollectsRemaining; }
		private set { state.CollectsRemaining = value; }
	}

	public DateTime NextCollectTime
	{
		get { return state.NextCollectTime; }
		private set { state.NextCollectTime = value; }
	}

	public bool IsNextCollectReady
	{
		get
		{
			// Requires an actual purchase and a collect left, and the time must have reached
			// NextCollectTime, which Purchase sets to now so the first collect is ready at once.
			return IsSubscription
				&& NumberOfPurchases > 0
				&& CollectsRemaining > 0
				&& DateTime.Now >= this.NextCollectTime;
		}
	}

	public void Collect()
	{
		// Decrements without a check of its own, so IsNextCollectReady is what keeps the count
		// from going below zero.
		CollectsRemaining--;
		// A period of 24 puts the next collect one day later.
		NextCollectTime = DateTime.Now.AddHours(this.SubscriptionPeriod);
	}

	#endregion

	private static DateTime ParseDate(string date, string time)
	{
		// ParseExact throws FormatException when the joined text does not match dateTimeFormat.
		DateTime parsedDate = DateTime.ParseExact(date + " " + time, dateTimeFormat, CultureInfo.InvariantCulture);
		return StoreManager.StoreTimeToLocalTime(parsedDate);
	}


}

public class StoreState
{
	public List<StoreItemState> StoreItemStates = new List<StoreItemState>();

	/// <summary>
	/// XmlAnyElement holds elements the serializer does not recognise on load, so they are written
	/// out again on save.
	/// </summary>
	[XmlAnyElement]
	public System.Xml.XmlElement[] UnknownElements;
}
