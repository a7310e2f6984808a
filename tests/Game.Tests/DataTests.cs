using System;
using System.IO;
using System.Linq;
using Blaze;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The rules the own classes carry: CSV reading, localization, store data, popup queue.
public class DataTests
{
	public DataTests()
	{
		Engine.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "gv-data-" + Guid.NewGuid().ToString("N"));
		Scene.LocalCheats();
	}

	[Fact]
	public void CsvReadsQuotedEmptyAndMissingFieldsAndChecksTheHeader()
	{
		string text = "ID,Name,Power\r\n1,\"Fire, \"\"big\"\"\nball\",12.5\r\n\r\n2,,\n";
		using (CsvDocument csv = new CsvDocument(text, new[] { "ID", "Name", "Power" }))
		{
			CsvRecord r = csv.ReadRecord();
			Assert.Equal(1, r.NextField<int>());
			Assert.Equal("Fire, \"big\"\nball", r.NextField());
			Assert.Equal(12.5f, r.NextField<float>());
			Assert.Equal("", r.NextField());
			r = csv.ReadRecord();
			Assert.Equal("2", r.NextField());
			Assert.Equal(7, r.NextField(7));
			Assert.Equal("", r.NextField());
			Assert.Null(csv.ReadRecord());
		}
		Assert.True(new CsvDocument("TRUE,FALSE").ReadRecord().NextField<bool>());
		Assert.Throws<FormatException>(() => new CsvDocument(text, new[] { "ID", "Power" }));
	}

	[Fact]
	public void LocalizationReadsTheLocaleColumnAndFormats()
	{
		GameObject go = new GameObject("Meta");
		go.SetActive(false);
		Localization loc = go.AddComponent<Localization>();
		loc.LocalizationFile = new TextAsset("Key,English,French\nHello,Hello,Bonjour\nPage,Page {0} of {1},Page {0} sur {1}\n");
		go.SetActive(true);
		Assert.Equal("Hello", Localization.Get("Hello"));
		Localization.Locale = "French";
		Assert.Equal("Bonjour", Localization.Get("Hello"));
		Assert.Equal("Page 2 sur 5", Localization.Get("Page", new cl<int, int>(2, 5)));
		Assert.Equal("NoSuchKey", Localization.Get("NoSuchKey"));
		Localization.Locale = "English";
	}

	const string StoreHeader = "ID,IconID,RealMoneyPurchase,AppleProductID,GoogleProductID,HardCashCost,IsSinglePurchase,ActivationDate,ActivationTime,DeactivationDate,DeactivationTime,DurationOfRelativeActivation,IsExpirable,Resource,Amount,SpecialDisplay,DisableAds,CollectCount,SubscriptionPeriod,DisplaySpecialsPopUp\n";

	[Fact]
	public void StoreRowsBecomeItemsAndRealMoneyAnswersUnpaid()
	{
		GameObject go = new GameObject("Meta");
		go.SetActive(false);
		StoreManager store = go.AddComponent<StoreManager>();
		store.StoreData = new TextAsset(StoreHeader
			+ "gems_small,Gems,TRUE,apple.gems,google.gems,199,FALSE,2016-01-01,12:00:00 AM,2099-01-01,12:00:00 AM,,FALSE,HardCash,100,,FALSE,,,FALSE\n"
			+ "energy_later,Energy,FALSE,,,10,FALSE,2098-01-01,12:00:00 AM,2099-01-01,12:00:00 AM,,FALSE,Energy,5,,FALSE,,,FALSE\n");
		store.StoreTicketsData = new TextAsset(StoreHeader
			+ "ticket_pack,Ticket,FALSE,,,30,FALSE,2016-01-01,12:00:00 AM,2099-01-01,12:00:00 AM,,FALSE,Ticket,1,,FALSE,,,FALSE\n");
		go.SetActive(true);
		Assert.Equal(new[] { "gems_small", "energy_later", "ticket_pack" }, StoreManager.StoreItems.Select(i => i.ID));
		Assert.Equal(new[] { "gems_small", "ticket_pack" }, StoreManager.ActiveStoreItems.Select(i => i.ID));
		StoreItem gems = StoreManager.StoreItems.First();
		Assert.Equal("$1.99", gems.LocalizedPriceString);
		bool? answer = null;
		StoreManager.BuyProduct("gems_small", paid => answer = paid);
		Assert.False(answer);
		Assert.Equal(0, gems.NumberOfPurchases);
	}

	static T Popup<T>(Transform parent, string name) where T : PopupBase
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	static T Child<T>(Component parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}

	[Fact]
	public void PopupsShowByPriorityAndTheNextAfterADismiss()
	{
		GameObject canvas = new GameObject("Canvas");
		canvas.AddComponent<PopupManager>();
		GenericPopup generic = Popup<GenericPopup>(canvas.transform, "GenericPopup");
		foreach (string f in new[] { "title", "message", "button1Label", "button2Label" }) Player.Kit.Set(generic, f, Child<Text>(generic, f));
		generic.button1 = Child<Button>(generic, "b1");
		generic.button2 = Child<Button>(generic, "b2");
		generic.image = Child<Image>(generic, "icon");
		MyCustomPopup2 custom = Popup<MyCustomPopup2>(canvas.transform, "MyCustomPopup2");
		custom.NumberLabel = new GameObject("n").AddComponent<Text>();

		custom.Show(567);
		Assert.True(custom.gameObject.activeSelf);
		bool confirmed = false;
		PopupManager.Instance.ShowGeneric("Title", "Body", "Yes", () => confirmed = true, "No", null);
		GenericPopup shownGeneric = canvas.GetComponentsInChildren<GenericPopup>(true).Last();
		Assert.False(shownGeneric.gameObject.activeSelf);
		PopupManager.Instance.ShowError("Error", "Panic!", null);
		GenericPopup error = canvas.GetComponentsInChildren<GenericPopup>().Single();
		Assert.Equal("Panic!", error.message.text);
		Assert.False(custom.gameObject.activeSelf);

		error.OnButton1Pressed();
		Assert.True(custom.gameObject.activeSelf);
		custom.Dismiss();
		Assert.True(shownGeneric.gameObject.activeSelf);
		Assert.Equal("Body", shownGeneric.message.text);
		shownGeneric.OnButton1Pressed();
		Assert.True(confirmed);
		Assert.Empty(canvas.GetComponentsInChildren<PopupBase>());
	}
}
