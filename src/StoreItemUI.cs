/*
 * Fills one store tile's text and icon from a StoreItem and sends a purchase request for it when
 * OnPurchase runs. Setup must be called first, because OnPurchase and its result callback read the
 * stored item.
 */
using UnityEngine;
using Blaze;
using UnityEngine.UI;
using UI.Sources;

public class StoreItemUI : MonoBehaviour {
	[SerializeField]
	private Text title;

	[SerializeField]
	private Image icon;

	[SerializeField]
	private TextWithIcon description;
	
	[SerializeField]
	private Image descriptionIcon;
	
	[SerializeField]
	private Text bonus;

	[SerializeField]
	private Text hardCashAmount;

	StoreItem storeItem;
	static readonly string imagePath = "StoreIcons";

	public void Setup(StoreItem storeItem)
	{
		this.storeItem = storeItem;

		var tier = new System.Tuple<int,int> (storeItem.HardCashAmountPerCollect, storeItem.CollectCount);

		title.text = Localization.Get (storeItem.ID, tier);

		// Icons load from Resources/StoreIcons by IconID. The sprite spans the whole texture with
		// a bottom-left pivot.
		var texture = Resources.Load<Texture2D>(imagePath + "/" + storeItem.IconID);
		icon.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);

		// Real-money items show the store's localized price and hide the currency icon. Other
		// items show the numeric HardCashCost beside that icon.
		if (storeItem.RealMoneyPurchase) {

			descriptionIcon.gameObject.SetActive(false);
			hardCashAmount.text = storeItem.LocalizedPriceString;

		} else {

			descriptionIcon.gameObject.SetActive(true);
			hardCashAmount.text = storeItem.HardCashCost.ToString ();
		}

		description.text = storeItem.Amount.ToString();
		bonus.text = storeItem.SpecialDisplay;
	}

	public void OnPurchase()
	{
		DEV_Log("Purchasing: {0}", storeItem.ID);
		// The result callback only logs the outcome.
		StoreManager.BuyProduct(storeItem.ID, OnPurchaseResult);
	}

	private void OnPurchaseResult(bool success)
	{
		DEV_Log("Purchase result for {0}: {1}", storeItem.ID, success);
	}

	static private void DEV_Log(string text, params object[] args)
	{
		Logger.DEV_Log("[StoreItemUI] " + text, args);
	}
}
