// Meta1's canvas: the UIWrapperScript and the cloud animations, the start screen, the system popup,
// the HUD, the mission windows, the developer log, the fade and the clouds; the other windows are in
// Meta1.Windows.cs.
using System;
using Blaze;
using GalviVia;
using UnityEngine;
using static Player.Kit;
using UnityEngine.UI;

namespace Player
{
	static partial class Meta1
	{
		/// <summary>
		/// Builds the whole meta canvas under one root and returns it. The order of calls matters.
		/// Hud must run before Windows, because Windows finds "HUD_TopRight" and "HUD_BottomRight"
		/// by name under c to wire their buttons. The TransactionManager must also be on the canvas
		/// before Windows reaches Popups, which reads it with GetComponent. Map likewise takes the
		/// UIWrapperScript and HUD objects from this canvas, so the canvas has to be built first.
		/// </summary>
		static GameObject Canvas(GameObject meta)
		{
			GameObject canvas = Root("Canvas", "Canvas");
			Transform c = canvas.transform;
			// This single UIWrapperScript is what every button callback in Meta1 calls into; Map
			// gets it back with c.GetComponent.
			UIWrapperScript ui = canvas.AddComponent<UIWrapperScript>();
			// show clouds from the top, hide them to the bottom, show from the bottom, hide to the top
			Animation clouds = canvas.AddComponent<Animation>();
			foreach (string clip in new[] { "CloudsShowFromTop", "CloudsHideToBottom", "CloudsShowFromBottom", "CloudsHideToTop" })
			{
				// Four OnEnableStartAnimation components share the one Animation. Each is disabled
				// as soon as it is added, so Unity runs none of their OnEnable while the canvas is
				// built.
				OnEnableStartAnimation anim = canvas.AddComponent<OnEnableStartAnimation>();
				anim.animationComponent = clouds;
				// A bare clip that carries only its name and has no curves.
				anim.animationClip = new AnimationClip { name = clip };
				anim.enabled = false;
			}
			// Popups, reached through the Windows call below, looks this component up on the
			// canvas to link the transaction popup into it, so it has to be added before that
			// call.
			canvas.AddComponent<TransactionManager>();

			// The start screen is itself a button that hands its clicks to ui.wStartScreenOnClick;
			// its Instructions text starts as "Loading...".
			GameObject start = Kit.Button("StartScreen", c, ui.wStartScreenOnClick);
			start.AddComponent<SplashScreen>();
			Txt("Instructions", start.transform, "Loading...");
			Txt("Copyright", start.transform);

			GameObject popup = Window("SystemPopup", c);
			SystemPopup system = popup.AddComponent<SystemPopup>();
			Txt("Title", popup.transform);
			Txt("Instructions", popup.transform);
			// The popup's StartButton retries through the SystemPopup added to the same window
			// just above.
			Button("StartButton", popup.transform, system.Retry, "Text");
			Img("SystemShade", c);
			Txt("InProgressText", c).gameObject.AddComponent<InProgress>();

			Hud(c, ui);
			Missions(c, ui);
			Windows(c, ui);

			DevLog(c);
			Anim("FadeToBlackScreenMeta", c, typeof(Image));
			Transform cloudsReward = Kit.UI("TransitionCloudsReward", c).transform;
			// Three cloud images, Cloud0 to Cloud2, each switched off as it is made.
			for (int i = 0; i < 3; i++) Img("Cloud" + i, cloudsReward).gameObject.SetActive(false);
			return canvas;
		}

		// The on-screen developer log (Logger.DEV_Log: store purchases and their results), shut until its button opens it.
		static void DevLog(Transform c)
		{
			// The Image created with the log object doubles as the logger's background.
			GameObject log = Kit.UI("DevLog", c, typeof(Image));
			Logger logger = log.AddComponent<Logger>();
			Kit.Set(logger, "background", log.GetComponent<Image>());
			Kit.Set(logger, "text", Txt("Text", log.transform));
			Toggle ghost = Kit.UI("Ghost", log.transform, typeof(Toggle)).GetComponent<Toggle>();
			// The toggle passes its new bool to ToggleGhost, and the same toggle is linked into
			// the logger as ghostToggle.
			ghost.onValueChanged.AddListener(logger.ToggleGhost);
			Kit.Set(logger, "ghostToggle", ghost);
			Kit.Button("Clear", log.transform, logger.Clear);
			Kit.Button("Hide", log.transform, logger.Hide);
			// The LogButton is made under the canvas rather than under the log. Switching the log
			// off below hides all of the log's children, but this button stays clickable.
			Kit.Set(logger, "logButton", Kit.Button("LogButton", c, logger.ToggleVisibility));
			log.SetActive(false);
		}

		static void Hud(Transform c, UIWrapperScript ui)
		{
			GameObject topRight = Kit.UI("HUD_TopRight", c);
			HUDTopRight hud = topRight.AddComponent<HUDTopRight>();
			Anim("Settings", topRight.transform, typeof(Image), typeof(Button));
			// Each Resource call returns the amount text and writes the icon straight into the
			// hud's image field through its out parameter.
			hud.HUD_TopRight_SoftCash = Resource("Elixir", topRight.transform, out hud.softCashImage);
			hud.HUD_TopRight_HardCash = Resource("Crystal", topRight.transform, out hud.hardCashImage);
			hud.HUD_TopRight_Energy = Resource("Energy", topRight.transform, out hud.energyImage);
			hud.HUD_TopRight_EnergyTimer = Txt("HUD_TopRight_EnergyTimer", topRight.transform);
			// Only soft cash, hard cash and energy are paired with their icons; the crown icon set
			// further down is not in this list.
			hud.imagesAndTypes.Add(new RewardTypeAndImage { rewardType = RewardType.SoftCash, imageAssociated = hud.softCashImage });
			hud.imagesAndTypes.Add(new RewardTypeAndImage { rewardType = RewardType.HardCash, imageAssociated = hud.hardCashImage });
			hud.imagesAndTypes.Add(new RewardTypeAndImage { rewardType = RewardType.Energy, imageAssociated = hud.energyImage });
			// The curve runs linearly from 1 at time 0 to 0 at time 1, so halfway through it
			// yields 0.5.
			hud.fadeOutCurve = AnimationCurve.Linear(0, 1, 1, 0);
			hud.resourceCollectAnimationDuration = 0.5f;
			hud.distanceToMoveIn = 50;

			GameObject topLeft = Kit.UI("HUD_TopLeft", c);
			HUDTopLeft left = topLeft.AddComponent<HUDTopLeft>();
			left.HUD_TopLeft_Name = Txt("Name", topLeft.transform);
			left.HUD_TopLeft_Level = Txt("Level", topLeft.transform);
			left.HUD_TopLeft_XP = Txt("XP", topLeft.transform);
			// The crown sits under the top-left HUD but is held by the top-right HUDTopRight
			// component.
			hud.HUD_TopLeft_Crown = Resource("Crown", topLeft.transform, out hud.crownImage);

			GameObject missions = Anim("HUD_Left", c);
			missions.tag = "HUD_Left";
			for (int i = 0; i < MissionSlots; i++)
			{
				// Copies i so each lambda keeps its own slot. Capturing the loop variable itself
				// would make every mission button pass MissionSlots, which is the value i has
				// after the loop ends.
				int slot = i;
				GameObject icon = Kit.Button("Mission" + i, missions.transform, () => ui.wMission_ToggleVisible(slot));
				icon.AddComponent<Animatable>().Curves();
				Img("MissionIcon", icon.transform);
				Anim("NewSymbol", icon.transform, typeof(Image));
				Anim("Text", Anim("UpdateArrow", icon.transform, typeof(Image)).transform, typeof(Text));
				Txt("TimerText", icon.transform);
			}

			Transform bottom = Anim("HUD_BottomRight", c).transform;
			// Each of the five buttons gets a "Text" child. The Find calls below, and those in
			// Windows and Map, rely on these exact button names.
			foreach (string name in new[] { "TeamButton", "SingleAttackButton", "EventsButton", "GuildsButton", "SpiritsShopButton" })
				Txt("Text", Kit.UI(name, bottom, typeof(Image), typeof(Button)).transform);
			Txt("TextLevel", bottom.Find("EventsButton"));
			Txt("TextLevel", bottom.Find("GuildsButton"));
			Kit.Button("EvolveButton", bottom, () => ui.wSpirit_Open("Priority_Evolve"));
		}

		// A resource of the top HUD: its icon and, as a child, its amount.
		static Text Resource(string name, Transform parent, out Image icon)
		{
			// The icon takes the resource's name and the amount is its child "Text". Windows adds
			// a Button to "Crystal" and Map finds "HUD_TopRight/Energy" through these names.
			icon = Img(name, parent);
			return Txt("Text", icon.transform);
		}

		static void Missions(Transform c, UIWrapperScript ui)
		{
			GameObject mission = Window("Mission_Center", c, "Mission");
			Transform m = mission.transform;
			Txt("Text", m);
			Txt("Text2", m);
			Txt("Text3", m);
			Img("Character", m);
			Kit.Button("Cancel", m, ui.wMission_ToggleInvisible).AddComponent<CanvasGroup>();
			Transform objectives = Kit.UI("BG_Trans2", m).transform;
			// Builds three objective rows: M1Tag with child M1Text, through M3Tag with M3Text.
			for (int i = 1; i <= 3; i++) Txt("M" + i + "Text", Txt("M" + i + "Tag", objectives).transform);
			// debug: complete the selected mission's objectives
			Transform test = Anim("TestComplete", m).transform;
			for (int i = 0; i < 3; i++)
			{
				// The buttons are numbered from 1 but pass a 0-based index, so Objective1 calls
				// wTestComplete(0).
				int objective = i;
				Kit.Button("Objective" + (i + 1), test, () => ui.wTestComplete(objective));
			}
			Transform rewards = Kit.UI("BG_Trans3", m).transform;
			Txt("Rewards", rewards);
			// None gets no reward image here; the others produce names such as Mission_SoftCash.
			// The sprite list below takes every value, None included.
			foreach (RewardType type in Enum.GetValues(typeof(RewardType)))
				if (type != RewardType.None) Txt("Text", Img("Mission_" + type, rewards).transform);

			GameObject complete = Window("MissionComplete_Center", c, "MissionComplete");
			Transform mc = complete.transform;
			MissionCompleteWindowPopup popup = complete.AddComponent<MissionCompleteWindowPopup>();
			popup.missionCompleteWindowTitleText = Txt("Title", mc);
			popup.missionCompleteRewardsText = Txt("Rewards", mc);
			popup.missionNameText = Txt("MissionName", mc);
			popup.missionCompletionText = Txt("MissionCompletion", mc);
			popup.characterSpriteImage = Img("Character", mc);
			popup.rewardElementParent = Kit.UI("RewardList", mc).transform;
			GameObject collect = Button("CollectButton", mc, popup.ClosePopup);
			collect.AddComponent<CanvasGroup>();
			popup.missionCompleteCollectText = collect.transform.Find("CollectText").GetComponent<Text>();
			// Two separate ActivateComponents sit on the same window and are told apart only by
			// which field holds them; the reward element below repeats this pattern.
			popup.openPopup = complete.AddComponent<ActivateComponents>();
			popup.closePopup = complete.AddComponent<ActivateComponents>();
			foreach (RewardType type in Enum.GetValues(typeof(RewardType)))
				popup.rewardsTypeAndSprites.Add(new RewardTypeAndSprite { rewardType = type, spriteAssociated = Art.Sprite(type.ToString()) });
			GameObject element = Kit.Prefab("MissionCompleteRewardElement");
			element.AddComponent<RectTransform>();
			element.AddComponent<CanvasGroup>();
			MissionCompleteRewardElement e = element.AddComponent<MissionCompleteRewardElement>();
			e.rewardIcon = Img("Icon", element.transform);
			e.rewardText = Txt("Text", element.transform);
			e.onInitAnimation = element.AddComponent<ActivateComponents>();
			e.onAnimateResourceToCollectAnimation = element.AddComponent<ActivateComponents>();
			popup.rewardElementPrefab = e;

			GameObject dialog = Window("MissionDialog_Center", c, "MissionDialog");
			dialog.AddComponent<Animatable>().Curves();
			Transform d = dialog.transform;
			Anim("Text", d, typeof(Text));
			Anim("Text3", d, typeof(Text));
			Img("Character", d);
			GameObject next = Anim("Collect", d, typeof(Image), typeof(Button), typeof(CanvasGroup));
			// The dialog's Collect button moves the dialog on through wDialogContinue.
			next.GetComponent<Button>().onClick.AddListener(ui.wDialogContinue);
			Anim("Check", Anim("CollectText", next.transform, typeof(Text)).transform, typeof(Image));
		}
	}
}
