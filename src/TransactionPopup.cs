/*
 * Builds and runs a popup offering ways to cover a missing amount of energy or hard cash. Show
 * fills in the texts, chooses a Facebook reward offer and a buy offer, makes the buttons
 * interactable and toggles the popup on. The buy offer is a BuyAction: either a direct
 * hard-cash-for-energy trade or the cheapest eligible non-subscription store item. Each button
 * handler first disables the CanvasGroup. A handler reports true to the callback given to Show
 * when its action completes, or false on cancel, while a failed action re-enables the buttons
 * without calling back. Show must run before any handler, because it sets canvasGroup,
 * resultCallback and buyAction.
 */
using UI.Sources;

public class TransactionPopup : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Lets DetermineBuyAction pick the energy or hard-cash eligibility check once and apply it to
	/// every store item.
	/// </summary>
	private delegate BuyStoreItemAction TryCreateDelegate(MetaWorldScript sMeta, int energyCost,
	                                                      StoreItem storeItem);

	/// <summary>
	/// Connect rewards are shown by DetermineFacebookAction and granted by OnConnectResult.
	/// </summary>
	private const int FacebookConnectReward_Energy = 100;
	private const int FacebookConnectReward_HardCash = 10;
	/// <summary>
	/// Like rewards are shown by DetermineFacebookAction and granted directly in OnFacebook.
	/// </summary>
	private const int FacebookLikeReward_Energy = 200;
	private const int FacebookLikeReward_HardCash = 20;
	
	private MetaWorldScript meta;
	private TransactionPopupResultDelegate resultCallback;
	private UnityEngine.CanvasGroup canvasGroup;
	private BuyAction buyAction;
	
	[UnityEngine.SerializeField] private UnityEngine.UI.Text title;
	[UnityEngine.SerializeField] private UnityEngine.UI.Image icon;
	[UnityEngine.SerializeField] private UnityEngine.UI.Text body;
	
	[UnityEngine.SerializeField] private UnityEngine.UI.Button facebookButton;
	[UnityEngine.SerializeField] private UnityEngine.UI.Image facebookEnergyIcon;
	[UnityEngine.SerializeField] private UnityEngine.UI.Image facebookHardCashIcon;
	[UnityEngine.SerializeField] private UnityEngine.UI.Text facebookCaption;
	[UnityEngine.SerializeField] private UnityEngine.UI.Image facebookIcon;
	[UnityEngine.SerializeField] private UnityEngine.Sprite facebookLoginIcon;
	[UnityEngine.SerializeField] private UnityEngine.Sprite facebookLikeIcon;
	
	[UnityEngine.SerializeField] private UnityEngine.UI.Text buyCaption;
	[UnityEngine.SerializeField] private UnityEngine.UI.Image buyEnergyIcon;
	[UnityEngine.SerializeField] private UnityEngine.UI.Image buyHardCashIcon;

	public void Show(ResourceType resourceType, int cost,
	                 string title, string body, UnityEngine.Sprite icon,
	                 TransactionPopupResultDelegate resultCallback) {
		// Fetched on the first Show. EnableButtons dereferences it, so the button handlers depend
		// on Show having run.
		if (canvasGroup == null) {
			canvasGroup = GetComponent<UnityEngine.CanvasGroup>();
		}

		this.title.text = title;
		this.body.text = body;
		this.icon.sprite = icon;
		this.resultCallback = resultCallback;
		DetermineFacebookAction(resourceType, cost);
		DetermineBuyAction(resourceType, cost);
		EnableButtons(true);
		sMeta.Toggle(this.gameObject, 0f);
	}

	public void Hide() {
		// Skipped when the popup is already inactive.
		if (gameObject.activeSelf) {
			sMeta.ToggleInvisible(gameObject);
		}
	}

	/// <summary>
	/// Finds the object tagged "Meta" on first use and caches its MetaWorldScript, so such an
	/// object must exist by then.
	/// </summary>
	private MetaWorldScript sMeta {
		get {
			if (meta == null) {
				var metaGO = UnityEngine.GameObject.FindGameObjectWithTag("Meta");
				meta = metaGO.GetComponent<MetaWorldScript>();
			}
			
			return meta;
		}
	}
	
	private void EnableButtons(bool enable) {
		canvasGroup.interactable = enable;
	}

	private void DetermineFacebookAction(ResourceType resourceType, int cost) {
		bool doAction = false;
		int energyReward = 0;
		int hardCashReward = 0;
		
		// The connect offer takes priority over the like offer. Once both are done, the Facebook
		// button is hidden.
		if (!Blaze.AccountManager.WasConnectedToFacebook) {
			doAction = true;
			facebookIcon.sprite = facebookLoginIcon;
			energyReward = FacebookConnectReward_Energy;
			hardCashReward = FacebookConnectReward_HardCash;
		} else if (!Blaze.AccountManager.WasFacebookLiked) {
			doAction = true;
			facebookIcon.sprite = facebookLikeIcon;
			energyReward = FacebookLikeReward_Energy;
			hardCashReward = FacebookLikeReward_HardCash;
		}
		
		if (doAction) {
			// With the connect rewards this yields placeholder, 100, " & ", placeholder, 10, and
			// each placeholder is meant to be drawn as an icon.
			facebookCaption.text = string.Format("{0}{1} & {2}{3}",
			                                     TextWithIcon.Placeholder,
			                                     energyReward,
			                                     TextWithIcon.Placeholder,
			                                     hardCashReward);
			facebookEnergyIcon.gameObject.SetActive(true);
			facebookHardCashIcon.gameObject.SetActive(true);
			facebookButton.gameObject.SetActive(true);
		} else {
			facebookButton.gameObject.SetActive(false);
		}
	}

	private void DetermineBuyAction(ResourceType resourceType, int cost) {
		// Cleared so that an action chosen in an earlier Show is not reused.
		buyAction = null;
		TryCreateDelegate concreteTryCreator = null;
		
		// For energy, the direct trade is tried first and store items are searched only if it is
		// not affordable. Hard cash always goes through the store.
		if (resourceType == ResourceType.Energy) {
			buyAction = TradeHardCashForEnergyAction.TryCreate(sMeta, cost);
			concreteTryCreator = BuyStoreItemAction.TryCreateForEnergy;
		} else {
			concreteTryCreator = BuyStoreItemAction.TryCreateForHardCash;
		}
		
		if (buyAction == null) {
			// Keeps the eligible item with the lowest LocalizedPrice. The comparison is strict, so
			// on a tie the first item found wins.
			decimal lowestPrice = decimal.MaxValue;
			
			foreach (var storeItem in StoreManager.ActiveStoreItems) {
				if (storeItem.IsSubscription) {
					continue;
				}
				
				var candidate = concreteTryCreator(sMeta, cost, storeItem);
				
				if (candidate == null) {
					continue;
				}
				
				if (lowestPrice > storeItem.LocalizedPrice) {
					buyAction = candidate;
					lowestPrice = storeItem.LocalizedPrice;
				}
			}
		}
		
		buyAction.SetCaption(buyCaption,
		                     buyEnergyIcon.gameObject,
		                     buyHardCashIcon.gameObject);
	}
	
	public void OnCancel() {
		EnableButtons(false);
		resultCallback(false);
	}

	/// <summary>
	/// The buttons stay disabled until OnBuyResult either reports success or re-enables them.
	/// </summary>
	public void OnBuy() {
		EnableButtons(false);
		buyAction.DoAction(OnBuyResult);
	}
	
	private void OnBuyResult(bool success) {
		if (success) {
			resultCallback(true);
		} else {
			// A failed purchase leaves the popup open and usable, so the player can retry or
			// cancel, and the callback is not invoked.
			EnableButtons(true);
		}
	}

	public void OnFacebook() {
		EnableButtons(false);
		
		// Mirrors the branch in DetermineFacebookAction. The like branch grants its rewards right
		// after calling FacebookLike, without waiting for any result.
		if (!Blaze.AccountManager.WasConnectedToFacebook) {
			Blaze.AccountManager.ConnectToFacebook(OnConnectResult);
		} else {
			Blaze.AccountManager.FacebookLike();
			TransactionManager.DoTransaction(ResourceType.Energy,
			                                 FacebookLikeReward_Energy);
			TransactionManager.DoTransaction(ResourceType.HardCash,
			                                 FacebookLikeReward_HardCash);
			resultCallback(true);
		}
	}

	private void OnConnectResult(bool success) {
		// Rewards are granted only when the connection succeeds. Otherwise the buttons come back.
		if (success) {
			TransactionManager.DoTransaction(ResourceType.Energy,
			                                 FacebookConnectReward_Energy);
			TransactionManager.DoTransaction(ResourceType.HardCash,
			                                 FacebookConnectReward_HardCash);
			resultCallback(true);
		} else {
			EnableButtons(true);
		}
	}

	/// <summary>
	/// SetCaption writes the offer text and sets the visibility of the two icons. DoAction performs
	/// the offer and reports success through its callback.
	/// </summary>
	private abstract class BuyAction
	{
		public abstract void SetCaption(UnityEngine.UI.Text caption,
		                                UnityEngine.GameObject energyIcon,
		                                UnityEngine.GameObject hardCashIcon);
		public abstract void DoAction(System.Action<bool> actionResultCallback);
	}

	private class TradeHardCashForEnergyAction : BuyAction
	{
		private int missingEnergy;
		private int hardCashCost;
		
		/// <summary>
		/// Example: a cost of 30, energy 10 and a rate of 2 give missingEnergy 20 and hardCashCost
		/// 40, so the trade exists only if the player holds at least 40. If energy already covers
		/// the cost, both values are zero or negative.
		/// </summary>
		public static TradeHardCashForEnergyAction TryCreate(MetaWorldScript sMeta,
		                                                      int energyCost) {
			var energy = sMeta.sPlayerInfoGO.playerinfo[0].Energy;
			var hardCash = sMeta.sPlayerInfoGO.playerinfo[0].HardCash;
			var missingEnergy = energyCost - energy;
			var exchangeRate = sMeta.sGlobalParameters.Energy_HardCashPerPoint;
			var hardCashCost = missingEnergy * exchangeRate;
			
			if (hardCash >= hardCashCost) {
				return new TradeHardCashForEnergyAction{
					missingEnergy = missingEnergy,
					hardCashCost = hardCashCost,
				};
			} else {
				return null;
			}
		}

		public override void SetCaption(UnityEngine.UI.Text caption,
		                                UnityEngine.GameObject energyIcon,
		                                UnityEngine.GameObject hardCashIcon) {
			// For the example above the caption reads placeholder, 40, " for ", placeholder, 20.
			caption.text = string.Format("Trade {0}{1} for {2}{3}",
			                              TextWithIcon.Placeholder, hardCashCost,
			                              TextWithIcon.Placeholder, missingEnergy);
			energyIcon.SetActive(true);
			hardCashIcon.SetActive(true);
		}

		public override void DoAction(System.Action<bool> actionResultCallback) {
			// Adds the energy, subtracts the hard cash and reports success at once.
			TransactionManager.DoTransaction(ResourceType.Energy, missingEnergy);
			TransactionManager.DoTransaction(ResourceType.HardCash, -hardCashCost);
			actionResultCallback(true);
		}
	}

	private class BuyStoreItemAction : BuyAction
	{
		private StoreItem storeItem;

		/// <summary>
		/// An item qualifies if its Amount alone covers the missing energy. Otherwise it qualifies
		/// if owned hard cash plus Amount can buy the remainder at the exchange rate. Example: a
		/// cost of 50 with energy 10 leaves 40 missing. An item with Amount 25 leaves 15, which
		/// costs 30 at rate 2, and hard cash of 10 plus 25 gives 35, so the item qualifies.
		/// </summary>
		public static BuyStoreItemAction TryCreateForEnergy(MetaWorldScript sMeta,
		                                                    int energyCost,
		                                                    StoreItem storeItem) {
			var energy = sMeta.sPlayerInfoGO.playerinfo[0].Energy;
			var missingEnergy = energyCost - energy;
			
			if (storeItem.Amount >= missingEnergy) {
				return new BuyStoreItemAction{storeItem = storeItem};
			}
			
			var hardCash = sMeta.sPlayerInfoGO.playerinfo[0].HardCash;
			var totalHardCash = hardCash + storeItem.Amount;
			var missingHardCash = missingEnergy - storeItem.Amount;
			var exchangeRate = sMeta.sGlobalParameters.Energy_HardCashPerPoint;
			var hardCashCost = missingHardCash * exchangeRate;
			
			if (totalHardCash >= hardCashCost) {
				return new BuyStoreItemAction{storeItem = storeItem};
			}
			
			return null;
		}

		/// <summary>
		/// An item qualifies when owned hard cash plus the item's Amount reaches the cost.
		/// </summary>
		public static BuyStoreItemAction TryCreateForHardCash(MetaWorldScript sMeta,
		                                                      int hardCashCost,
		                                                      StoreItem storeItem) {
			var hardCash = sMeta.sPlayerInfoGO.playerinfo[0].HardCash;
			var totalHardCash = hardCash + storeItem.Amount;
			
			if (totalHardCash >= hardCashCost) {
				return new BuyStoreItemAction{storeItem = storeItem};
			}
			
			return null;
		}

		public override void SetCaption(UnityEngine.UI.Text caption,
		                                UnityEngine.GameObject energyIcon,
		                                UnityEngine.GameObject hardCashIcon) {
			// An Amount of zero gets a caption with only the hard cash icon showing. Otherwise
			// Amount is shown as both energy and hard cash, matching how TryCreateForEnergy counts
			// it.
			if (storeItem.Amount == 0) {
				caption.text = string.Format("Buy {0}{1} for {2}",
				                             TextWithIcon.Placeholder, storeItem.Amount,
				                             storeItem.LocalizedPriceString);
				energyIcon.SetActive(false);
				hardCashIcon.SetActive(true);
				return;
			}
			
			caption.text = string.Format("Buy {0}{1} & {2}{3} for {4}",
			                             TextWithIcon.Placeholder, storeItem.Amount,
			                             TextWithIcon.Placeholder, storeItem.Amount,
			                             storeItem.LocalizedPriceString);
			energyIcon.SetActive(true);
			hardCashIcon.SetActive(true);
		}

		public override void DoAction(System.Action<bool> actionResultCallback) {
			// The store reports the purchase outcome through the given callback, which OnBuy
			// passes in as OnBuyResult.
			StoreManager.BuyProduct(storeItem.ID, actionResultCallback);
		}
	}
}
