// Meta1's windows: spirits, shaman, team, evolve, rewards, level up, energy, debug menu, settings,
// the stores and the transaction and share popups; then the HUD buttons that open them.
using System;
using Blaze;
using UI.Sources;
using UnityEngine;
using static Player.Kit;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
	static partial class Meta1
	{
		/// <summary>
		/// Element keys, index-aligned with the shaman kinds below: Ranged opens the spirit window
		/// with Factor_Element_Fire, Melee with Factor_Element_Water, and Support with
		/// Factor_Element_Grass.
		/// </summary>
		static readonly string[] Elements = { "Factor_Element_Fire", "Factor_Element_Water", "Factor_Element_Grass" };

		/// <summary>
		/// Builds every window first and wires the HUD buttons last. Those listeners need the
		/// settings, store, debug and team objects to exist already, and the HUD itself comes from
		/// Hud, which Canvas runs before this method. Windows that refer to one another are built
		/// in dependency order too: the shaman window exists before the team buttons that toggle
		/// it.
		/// </summary>
		static void Windows(Transform c, UIWrapperScript ui)
		{
			GameObject spirit = Window("Spirit_Center", c);
			Transform s = spirit.transform;
			Img("TypeImage", s);
			Button("Equip", s, ui.wSpirit_Equip, "Text");
			Transform stats = Txt("SpiritStats", s).transform;
			foreach (string name in new[] { "SpiritName", "Element", "Power", "Area", "Effect" }) Txt(name, stats);
			// The Element text is found by the name given just above, so renaming it breaks this
			// lookup.
			Img("TypeIcon", stats.Find("Element"));
			Img("PlaceHolderLeft", s);
			Kit.UI("Evolve", s);
			// The caption starts at the first option, here "All". Choice drops the chosen index,
			// so the handler receives no value.
			Choice("Dropdown Filter", s, ui.wSpirit_FilterDropDown, "All", "1-2 Stars", "3-5 Stars", "Available", "Levelled");
			Choice("Dropdown Sorting", s, ui.wSpirit_SortingDropDown, "Recent", "Power", "Level", "Name");
			Txt("PageNumber", s);
			Txt("SpiritLevel", s);
			Button("SpiritEvolveButton", s, ui.wSpirit_Evolve, "EvolveText");
			Img("EvolveImage", s);
			Img("EvolveImage2", s);
			Kit.Button("PreviousCards", s, ui.wSpirit_PreviousCards);
			Kit.Button("NextCards", s, ui.wSpirit_NextCards);
			Txt("EvolveInfo", s);
			CardFrame("FrameLeft", s);
			for (int i = 0; i < 6; i++)
			{
				// A copy made per iteration, so PlaceHolder0 to PlaceHolder5 each select their own
				// card, 0 to 5.
				int card = i;
				Kit.Button("PlaceHolder" + i, s, () => ui.wSpirit_SelectCard(card));
				CardFrame("Frame" + i, s);
				Img("Selected" + i, s);
			}
			// back to the shaman, or to the map when opened from the HUD evolve shortcut
			Kit.Button("Close", s, () => { ui.wToggleInvisible(spirit); ui.wShaman_Open(); });

			GameObject warning = Window("Evolve_Warning", c);
			Txt("Text", warning.transform);
			Txt("Text2", warning.transform);
			Button("Ok", warning.transform, () => ui.wToggleInvisible(warning));

			GameObject result = Window("Evolve_Result", c);
			Transform r = result.transform;
			EvolveScript evolve = result.AddComponent<EvolveScript>();
			evolve.Title = Txt("Title", r);
			// Each animated part is made by Anim with the component it needs, then read back with
			// GetComponent to fill the EvolveScript's fields.
			evolve.LevelTitle = Anim("LevelTitle", r, typeof(Text)).GetComponent<Text>();
			evolve.PreviousLevel = Anim("PreviousLevel", r, typeof(Text)).GetComponent<Text>();
			evolve.LevelArrow = Anim("LevelArrow", r, typeof(Image)).GetComponent<Image>();
			evolve.NextLevel = Anim("NextLevel", r, typeof(Text)).GetComponent<Text>();
			evolve.PowerTitle = Anim("PowerTitle", r, typeof(Text)).GetComponent<Text>();
			evolve.PreviousPower = Anim("PreviousPower", r, typeof(Text)).GetComponent<Text>();
			evolve.PowerArrow = Anim("PowerArrow", r, typeof(Image)).GetComponent<Image>();
			evolve.NextPower = Anim("NextPower", r, typeof(Text)).GetComponent<Text>();
			evolve.SpiritImageLeft = Img("SpiritImageLeft", r);
			evolve.SpiritFrame = CardFrame("EvolveSpiritFrame", r);
			evolve.OkButton = Anim("OkButton", r, typeof(Image), typeof(Button));
			evolve.OkButton.GetComponent<Button>().onClick.AddListener(() => ui.wToggleInvisible(result));
			evolve.OkButtonText = Txt("Text", evolve.OkButton.transform);

			GameObject shaman = Window("Shaman_Center", c);
			Transform sh = shaman.transform;
			string[] kinds = { "Ranged", "Melee", "Support" };
			for (int i = 0; i < 3; i++)
			{
				// Copied per iteration. Capturing i instead would make every shaman button read
				// Elements[3] after the loop ends, which is out of range.
				string element = Elements[i];
				Button(kinds[i], sh, () => ui.wSpirit_Open(element));
				Anim(kinds[i] + "Card", sh, typeof(Image));
				CardFrame(kinds[i] + "Frame", sh);
			}
			foreach (string name in new[] { "Buff", "Debuff", "Counter" }) Txt(name + "Text", Kit.UI(name, sh).transform);
			GameObject autoEquip = Kit.UI("AutoEquip", sh, typeof(Slider));
			autoEquip.GetComponent<Slider>().wholeNumbers = true;
			// The slider moves in whole steps, and its value is ignored: wShaman_AutoEquip is
			// called on every change.
			autoEquip.GetComponent<Slider>().onValueChanged.AddListener(v => ui.wShaman_AutoEquip());
			Txt("Text", Kit.UI("Handle", Kit.UI("Handle Slide Area", autoEquip.transform).transform).transform);
			Img("ShamanImage", sh);
			Kit.Button("Close", sh, () => ui.wToggleInvisible(shaman));

			GameObject auto = Window("AutoEquip_Center", c);
			Txt("Title", auto.transform);
			Txt("Description", auto.transform);
			Button("Continue", auto.transform, () => { ui.wAutoEquipContinue(); ui.wToggleInvisible(auto); });
			// Passing true to GetComponentInChildren also finds a Text on an inactive child when
			// the Cancel caption is set.
			Button("Cancel", auto.transform, () => { ui.wAutoEquipCancel(); ui.wToggleInvisible(auto); }).GetComponentInChildren<Text>(true).text = "Cancel";

			GameObject team = Window("Team_Center", c);
			Transform t = team.transform;
			Txt("TeamTitle", t);
			for (int i = 1; i <= 3; i++)
			{
				// The slot is 0-based, so TeamDetails1 sets unit 0. Each click toggles the shaman
				// window, sets the unit, then opens the shaman, in that order.
				int slot = i - 1;
				Txt("ShamanName" + i, t);
				Img("TeamShaman" + i, Kit.UI("TeamShamanWindow" + i, t).transform);
				Button("TeamDetails" + i, t, () => { ui.wToggle(shaman); ui.wTeam_SetUnit(slot); ui.wShaman_Open(); });
			}
			for (int i = 1; i <= 2; i++)
			{
				Txt("TeamText" + i, t);
				Img("TeamLock" + i, t);
			}
			Kit.Button("Close", t, () => ui.wToggleInvisible(team));

			Rewards(c, ui);
			Window("Card_Result", c);

			GameObject levelUp = Window("LevelUpR", c);
			Transform l = levelUp.transform;
			LevelUpR up = levelUp.AddComponent<LevelUpR>();
			up.LevelUpTitle = Txt("Title", l);
			up.LevelUpLevel = Anim("Level", l, typeof(Text)).GetComponent<Text>();
			up.PreviousLevel = Anim("PreviousLevel", l, typeof(Text)).GetComponent<Text>();
			up.LevelArrow = Anim("LevelArrow", l, typeof(Image)).GetComponent<Image>();
			up.NextLevel = Anim("NextLevel", l, typeof(Text)).GetComponent<Text>();
			up.LevelUpShamanHealth = Anim("ShamanHealth", l, typeof(Text)).GetComponent<Text>();
			up.PreviousHealth = Anim("PreviousHealth", l, typeof(Text)).GetComponent<Text>();
			up.HealthArrow = Anim("HealthArrow", l, typeof(Image)).GetComponent<Image>();
			up.NextHealth = Anim("NextHealth", l, typeof(Text)).GetComponent<Text>();
			up.OkButton = Anim("OkButton", l, typeof(Image), typeof(Button));
			up.OkButton.GetComponent<Button>().onClick.AddListener(() => ui.wToggleInvisible(levelUp));
			up.LevelUpOK = Txt("Text", up.OkButton.transform);
			// The same open and close pair of ActivateComponents as on the mission complete popup.
			up.openPopup = levelUp.AddComponent<ActivateComponents>();
			up.closePopup = levelUp.AddComponent<ActivateComponents>();

			GameObject energy = Window("Energy_Center", c);
			Txt("Text3", energy.transform);
			// The EnergyButton is wired further down, once the store it opens exists.
			Txt("EnergyButtonText", Kit.UI("EnergyButton", energy.transform, typeof(Image), typeof(Button)).transform);
			Kit.Button("Close", energy.transform, () => ui.wToggleInvisible(energy));

			GameObject debug = Window("Debug_Menu", c);
			Debug_Menu menu = debug.AddComponent<Debug_Menu>();
			// The field handlers receive no text; the Debug_Menu holds each field so that the
			// field's contents stay reachable.
			menu.SoftCashField = Field("SoftCashField", debug.transform, ui.wSetSoftCash);
			menu.EnergyField = Field("EnergyField", debug.transform, ui.wEnergy);
			menu.XPField = Field("XPField", debug.transform, ui.wXP);
			menu.HCField = Field("HCField", debug.transform, ui.wHardCash);
			Choice("LanguageDD", debug.transform, ui.wLanguage, "Default", "English", "French");
			Kit.Button("AddCard", debug.transform, ui.wSpirit_AddCard);
			Kit.Button("Close", debug.transform, () => ui.wToggleInvisible(debug));

			GameObject settings = Window("Settings_Center", c);
			SettingsPopup popup = settings.AddComponent<SettingsPopup>();
			Txt("Title", settings.transform);
			// Each switch starts on and is stored in the popup beside the popup's own handler for
			// it.
			popup.SoundSwitch = Switch("SoundSwitch", settings.transform, popup.OnSoundSwitch);
			popup.MusicSwitch = Switch("MusicSwitch", settings.transform, popup.OnMusicSwitch);
			popup.NotificationsSwitch = Switch("NotificationsSwitch", settings.transform, popup.OnNotificationsSwitch);
			popup.FacebookSwitch = Switch("FacebookSwitch", settings.transform, popup.OnFacebookSwitch);
			popup.GPSwitch = Switch("GPSwitch", settings.transform, popup.OnGPSwitch);
			// Closing the settings also calls wSaveGame with "Settings".
			Kit.Button("Close", settings.transform, () => { ui.wToggleInvisible(settings); ui.wSaveGame("Settings"); });
			settings.SetActive(false);

			// One item template is shared by both stores.
			GameObject item = StoreItemPrefab();
			GameObject store = Store<Store_Center>("Store_Center", c, item, ui);
			GameObject tickets = Store<TicketsStore_Center>("TicketsStore_Center", c, item, ui);
			// the energy window's "Get energy" opens the store
			On(energy.transform.Find("EnergyButton"), () => { ui.wToggleInvisible(energy); ui.wToggle(store); });
			// Needs the TransactionManager that Canvas added to c.
			Popups(c);
			GameObject storeWarning = Window("Store_Warning", c);
			Kit.Button("Close", storeWarning.transform, () => ui.wToggleInvisible(storeWarning));

			Transform hud = c.Find("HUD_TopRight");
			On(hud.Find("Settings"), () => { ui.wToggle(settings); ui.wRefresh(settings); });
			// Resource made the crystal icon only an Image, so a Button is added to it here to
			// open the store.
			hud.Find("Crystal").gameObject.AddComponent<Button>().onClick.AddListener(() => ui.wToggle(store));
			// The debug button is added to the top-right HUD here, not in Hud.
			Kit.Button("DebugButton", hud, () => ui.wToggle(debug));
			Transform bottom = c.Find("HUD_BottomRight");
			On(bottom.Find("TeamButton"), () => { ui.wToggle(team); ui.wTeam_Open(); });
			On(bottom.Find("SpiritsShopButton"), () => ui.wToggle(tickets));
		}

		static void Rewards(Transform c, UIWrapperScript ui)
		{
			GameObject reward = Window("Reward_Center", c);
			Transform r = reward.transform;
			Txt("Title", r);
			for (int i = 1; i <= 2; i++)
			{
				// The shaman choice is 1-based: Choose1 unlocks with 1 and Choose2 with 2. Each
				// choice unlocks, hides the window, updates missions, then calls
				// wCollectMissionReward_P2, in that order.
				int choice = i;
				Txt("RewardName" + i, r);
				Txt("RewardDescription" + i, r);
				Img("RewardImage" + i, r);
				Button("Choose" + i, r, () =>
				{
					ui.wUnlock_Shaman(choice);
					ui.wToggleInvisible(reward);
					ui.wUpdateActiveMissions();
					ui.wCollectMissionReward_P2();
				}, "Text");
				Txt("RewardStats" + i, r);
			}

			GameObject tickets = Window("Ticket_Reward_Center", c);
			Transform t = tickets.transform;
			Txt("Title", t);
			for (int i = 1; i <= 3; i++)
			{
				// Packs are 0-based, so Details1 selects pack 0. The same update-missions and
				// collect calls follow the selection, with wMoveInHUD between them.
				int pack = i - 1;
				Button("Details" + i, t, () =>
				{
					ui.wTicketSelection(pack);
					ui.wUpdateActiveMissions();
					ui.wMoveInHUD();
					ui.wCollectMissionReward_P2();
				});
				Txt("SpiritName", Kit.UI("Ticket_Frame" + i, t).transform);
				Img("Ticket" + i, t);
			}
		}

		// A card frame: one child per rarity (named by its digit), the level (Image/Text), the card
		// count, the name and the team logo.
		static GameObject CardFrame(string name, Transform parent)
		{
			Transform frame = Kit.UI(name, parent).transform;
			// Adds rarity children named by their digit, "1" to "5", then an Image that has the
			// level Text as its child.
			for (int r = 1; r <= 5; r++) Img(r.ToString(), frame);
			Txt("Text", Img("Image", frame).transform);
			Txt("SpiritEvolve", frame);
			Txt("SpiritName", frame);
			Img("SpiritCardTeamLogo", frame);
			return frame.gameObject;
		}

		static void Choice(string name, Transform parent, UnityAction onChange, params string[] options)
		{
			Dropdown dd = Kit.UI(name, parent, typeof(Dropdown)).GetComponent<Dropdown>();
			foreach (string option in options) dd.options.Add(new Dropdown.OptionData(option));
			// options[0] sets the starting caption, so every call needs at least one option; all
			// callers here pass three or more.
			dd.captionText = Txt("Label", dd.transform, options[0]);
			// The chosen index v is dropped before the handler runs.
			dd.onValueChanged.AddListener(v => onChange());
		}

		static InputField Field(string name, Transform parent, UnityAction onEndEdit)
		{
			InputField field = Kit.UI(name, parent, typeof(InputField)).GetComponent<InputField>();
			// The edited text is dropped, so the handler is called with no arguments.
			field.onEndEdit.AddListener(text => onEndEdit());
			return field;
		}

		static Switch Switch(string name, Transform parent, UnityAction onChange)
		{
			GameObject go = Kit.UI(name, parent, typeof(Toggle));
			// isOn is set before the listener is added, so setting this starting value does not
			// fire onChange.
			go.GetComponent<Toggle>().isOn = true;
			go.GetComponent<Toggle>().onValueChanged.AddListener(on => onChange());
			Txt("Label", go.transform);
			// Returns the Switch component added last to the toggle's object.
			return go.AddComponent<Switch>();
		}

		static void On(Transform button, UnityAction onClick)
		{
			// Expects the transform to carry a Button already; the callers pass objects made by
			// Kit.Button, or by Anim or Kit.UI with typeof(Button).
			button.GetComponent<Button>().onClick.AddListener(onClick);
		}

		// The store's item template; its button is wired to the item's own OnPurchase so that each copy buys its item.
		static GameObject StoreItemPrefab()
		{
			GameObject go = Kit.Prefab("StoreItem");
			go.AddComponent<RectTransform>();
			go.AddComponent<Image>();
			StoreItemUI item = go.AddComponent<StoreItemUI>();
			Kit.Set(item, "title", Txt("Title", go.transform));
			Kit.Set(item, "icon", Img("Icon", go.transform));
			// The description text also gets a TextWithIcon, and that component, not the Text, is
			// what gets linked.
			Kit.Set(item, "description", Txt("Description", go.transform).gameObject.AddComponent<TextWithIcon>());
			Kit.Set(item, "descriptionIcon", Img("DescriptionIcon", go.transform));
			Kit.Set(item, "bonus", Txt("Bonus", go.transform));
			Kit.Set(item, "hardCashAmount", Txt("Price", go.transform));
			// The Button is added last, on the item root, and listens to that item's OnPurchase.
			go.AddComponent<Button>().onClick.AddListener(item.OnPurchase);
			return go;
		}

		// A store window, shut until opened: its Start lists the items then.
		static GameObject Store<T>(string name, Transform c, GameObject item, UIWrapperScript ui) where T : MonoBehaviour
		{
			GameObject store = Window(name, c);
			T list = store.AddComponent<T>();
			// T must have fields named itemContainer and itemPrefab. The container is the
			// RectTransform of the window's "Items" child.
			Kit.Set(list, "itemContainer", Kit.UI("Items", store.transform).GetComponent<RectTransform>());
			Kit.Set(list, "itemPrefab", item);
			Kit.Button("Close", store.transform, () => ui.wToggleInvisible(store));
			store.SetActive(false);
			return store;
		}

		/// <summary>
		/// Builds the transaction and share popups, both switched off until opened. The transaction
		/// popup is linked into the canvas's TransactionManager as transactionPopup.
		/// </summary>
		static void Popups(Transform c)
		{
			GameObject go = Window("TransactionPopup", c);
			Transform t = go.transform;
			TransactionPopup popup = go.AddComponent<TransactionPopup>();
			Kit.Set(popup, "title", Txt("Title", t));
			Kit.Set(popup, "icon", Img("Icon", t));
			Kit.Set(popup, "body", Txt("Body", t));
			GameObject facebook = Kit.Button("FacebookButton", t, popup.OnFacebook);
			Kit.Set(popup, "facebookButton", facebook.GetComponent<Button>());
			Kit.Set(popup, "facebookEnergyIcon", Img("EnergyIcon", facebook.transform));
			Kit.Set(popup, "facebookHardCashIcon", Img("HardCashIcon", facebook.transform));
			Kit.Set(popup, "facebookCaption", Txt("Text", facebook.transform));
			Kit.Set(popup, "facebookIcon", Img("Icon", facebook.transform));
			// The login and like sprites are loaded from Art by name rather than placed in the
			// hierarchy.
			Kit.Set(popup, "facebookLoginIcon", Art.Sprite("FacebookLogin"));
			Kit.Set(popup, "facebookLikeIcon", Art.Sprite("FacebookLike"));
			GameObject buy = Kit.Button("BuyButton", t, popup.OnBuy);
			Kit.Set(popup, "buyCaption", Txt("Text", buy.transform));
			Kit.Set(popup, "buyEnergyIcon", Img("EnergyIcon", buy.transform));
			Kit.Set(popup, "buyHardCashIcon", Img("HardCashIcon", buy.transform));
			Kit.Button("CancelButton", t, popup.OnCancel);
			Kit.Set(c.GetComponent<TransactionManager>(), "transactionPopup", popup);
			go.SetActive(false);

			GameObject share = Window("SharePopup", c);
			Transform s = share.transform;
			SharePopup sharePopup = share.AddComponent<SharePopup>();
			Kit.Set(sharePopup, "title", Txt("Title", s));
			Kit.Set(sharePopup, "icon", Img("Icon", s));
			Kit.Set(sharePopup, "body", Txt("Body", s));
			Kit.Button("CollectButton", s, sharePopup.OnCollect);
			// The CollectAndShare button's own Text child is linked as the popup's caption.
			Kit.Set(sharePopup, "collectAndShareCaption", Txt("Text", Kit.Button("CollectAndShareButton", s, sharePopup.OnCollectAndShare).transform));
			share.SetActive(false);
		}
	}
}
