/*
 * Awake rebuilds one static item list from two CSV texts, the built-in TextAssets when Cheats asks
 * for local data or disabled account features, else the sStoreData strings, and only then overlays
 * the saved per-item state, so the static members hold data only after Awake. Update polls every
 * item each frame and collects the ready ones, granting energy or hard cash and saving both store
 * state and player info. Each purchase and each collect rewrites the whole state file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Purchasing;
using GalviVia;

// The store items of the store data (Store and Store_Tickets, same columns); buys hard-cash items at once and
// real-money items through billing; collects the subscriptions; keeps the items' state in StoreState.xml.
public class StoreManager : MonoBehaviour
{
	/// <summary>
	/// Exact header row each store CSV must carry; the CsvDocument constructor throws a
	/// FormatException on any difference in names or order.
	/// </summary>
	private static readonly string[] fields = {
		"ID", "IconID", "RealMoneyPurchase", "AppleProductID", "GoogleProductID", "HardCashCost",
		"IsSinglePurchase", "ActivationDate", "ActivationTime", "DeactivationDate", "DeactivationTime",
		"DurationOfRelativeActivation", "IsExpirable", "Resource", "Amount", "SpecialDisplay", "DisableAds",
		"CollectCount", "SubscriptionPeriod", "DisplaySpecialsPopUp"
	};

	public TextAsset StoreData;
	public TextAsset StoreTicketsData;
	[HideInInspector]
	public string sStoreData;
	[HideInInspector]
	public string sStoreTicketsData;

	private static List<StoreItem> storeItems = new List<StoreItem>();

	public static IEnumerable<StoreItem> StoreItems
	{
		get { return storeItems; }
	}

	public static IEnumerable<StoreItem> ActiveStoreItems
	{
		get { return storeItems.Where(item => item.IsActive); }
	}

	private static string StatePath
	{
		get { return Application.persistentDataPath + "/StoreState.xml"; }
	}

	void Awake()
	{
		bool local = Cheats.UseLocalData || Cheats.DisableAccountFeatures;
		storeItems = new List<StoreItem>();
		// Tickets load into the same list after the store items, and LoadState runs last so saved
		// state can find its items by ID.
		LoadItems(local ? StoreData.text : sStoreData);
		LoadItems(local ? StoreTicketsData.text : sStoreTicketsData);
		LoadState();
	}

	void Update()
	{
		foreach (StoreItem item in storeItems)
		{
			if (item.IsNextCollectReady)
			{
				Collect(item);
			}
		}
	}

	public static void BuyProduct(string id, Action<bool> result)
	{
		StoreItem item = storeItems.Find(i => i.ID == id);
		if (item.RealMoneyPurchase)
		{
			// result runs from the billing callback, after Deliver when paid, so the caller learns
			// the outcome only when billing answers.
			Billing.Purchase(item.GoogleProductID, paid =>
			{
				if (paid)
				{
					Deliver(item);
				}
				result(paid);
			});
		}
		else if (MetaWorldScript.instance.sPlayerInfoGO.playerinfo[0].HardCash >= item.HardCashCost)
		{
			Deliver(item);
			result(true);
		}
		else
		{
			result(false);
		}
	}

	// The store data's dates and times are UTC.
	public static DateTime StoreTimeToLocalTime(DateTime storeTime)
	{
		return DateTime.SpecifyKind(storeTime, DateTimeKind.Utc).ToLocalTime();
	}

	// A real-money item's price, in cents, is in its HardCashCost column; the other items have no billing product.
	private static void LoadItems(string text)
	{
		using (CsvDocument csv = new CsvDocument(text, fields))
		{
			CsvRecord record;
			while ((record = csv.ReadRecord()) != null)
			{
				StoreItem item = new StoreItem(record);
				// Example: a HardCashCost of 499 gives a product priced 4.99; the m literal makes
				// the division decimal, so the cents are kept.
				item.Setup(item.RealMoneyPurchase ? new Product(item.HardCashCost / 100m) : null);
				storeItems.Add(item);
			}
		}
	}

	private static void Deliver(StoreItem item)
	{
		item.Purchase();
		SaveState();
	}

	private static void Collect(StoreItem item)
	{
		if (item.Resource == "Energy")
		{
			TransactionManager.DoTransaction(ResourceType.Energy, item.EnergyAmountPerCollect);
		}
		else
		{
			TransactionManager.DoTransaction(ResourceType.HardCash, item.HardCashAmountPerCollect);
		}
		item.Collect();
		SaveState();
		MetaWorldScript.instance.TopHUD_Update(true);
		MetaWorldScript.instance.SavePlayerInfo("StoreItem Collect");
	}

	private static void LoadState()
	{
		if (!File.Exists(StatePath))
		{
			return;
		}

		StoreState saved;
		using (FileStream file = File.OpenRead(StatePath))
		{
			saved = (StoreState)new XmlSerializer(typeof(StoreState)).Deserialize(file);
		}
		foreach (StoreItemState state in saved.StoreItemStates)
		{
			// Saved entries whose ID matches no loaded item are skipped; items with no saved entry
			// keep their freshly loaded state.
			StoreItem item = storeItems.Find(i => i.ID == state.ID);
			if (item != null)
			{
				item.SetState(state);
			}
		}
	}

	private static void SaveState()
	{
		StoreState state = new StoreState();
		foreach (StoreItem item in storeItems)
		{
			state.StoreItemStates.Add(item.GetState());
		}
		// File.Create truncates any old file, so the file always holds every item's current state
		// and nothing else.
		using (FileStream file = File.Create(StatePath))
		{
			new XmlSerializer(typeof(StoreState)).Serialize(file, state);
		}
	}
}
