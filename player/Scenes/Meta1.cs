// The start scene "Meta1" (index 0): the Cheats object, "Init" (InitManager, audio), the meta
// object (its scripts, data files, prefabs and inspector values), the canvas with the HUD and the
// windows, and the map. As at a scene load, the objects get all their components before any Awake:
// the roots are built inactive, then turned on in order (Cheats first; Init, whose Awake turns on
// the meta object, before the canvas, whose SettingsPopup finds the meta object in its Awake).
using System;
using System.Collections.Generic;
using Blaze;
using GalviVia;
using UnityEngine;
using static Player.Kit;
using UnityEngine.UI;

namespace Player
{
	static partial class Meta1
	{
		const int MissionSlots = 5;

		public static void Build()
		{
			Art.Register();
			Kit.Roots.Clear();
			GameObject cheats = Kit.Obj("Cheats");
			Cheats flags = cheats.AddComponent<Cheats>();
			Kit.Set(flags, "useLocalData", TitleDataServer.Source == null);
			Kit.Set(flags, "disableAccountFeatures", TitleDataServer.Source == null);

			GameObject init = Root("Init", "Init");
			GameObject metaGO = Kit.Obj("Meta", null, "Meta");
			metaGO.SetActive(false);
			Root("AnimationDefaults").AddComponent<Animatable>().Curves();
			GameObject canvas = Canvas(metaGO);
			GameObject map = Map(canvas.transform);
			Kit.Obj("Main Camera River").AddComponent<Camera>();
			// the camera through which the opened crystals are touched
			GameObject camera = Kit.Obj("Main Camera", null, "MainCamera");
			camera.AddComponent<Camera>();
			camera.transform.position = new Vector3(0, 0, -10);
			Kit.Obj("River");
			Meta(metaGO, canvas, map);

			InitManager im = init.AddComponent<InitManager>();
			im.GameToActivate = metaGO;
			im.pSplashScreen = Find(canvas, "StartScreen");
			im.pSystemPopUp = Find(canvas, "SystemPopup");
			im.Shade = Find(canvas, "SystemShade");
			im.InProgressText = Find(canvas, "InProgressText");
			im.pingAddress = "127.0.0.1";
			im.CloudCSVname = Array.ConvertAll(new[] { "GlobalParameters", "Shamans", "SkinsInstance", "Tickets", "Spirits", "Opponents",
				"Missions", "DialogsInstance", "Store", "Store_Tickets", "Localization" }, x => "Tactical - Design Configuration - " + x);
			Array.Resize(ref im.CloudCSVname, im.CloudCSVname.Length + 1);
			im.CloudCSVname[im.CloudCSVname.Length - 1] = "MetaData";
			init.AddComponent<AudioManagerScript>().numberofvoices = 4;

			foreach (GameObject root in Kit.Roots) root.SetActive(true);
		}

		static void Meta(GameObject go, GameObject canvas, GameObject map)
		{
			MetaWorldScript mw = go.AddComponent<MetaWorldScript>();
			MissionsScript ms = go.AddComponent<MissionsScript>();
			go.AddComponent<LevelsScript>().LevelsFile = Kit.Data("Opponents");
			go.AddComponent<SpiritsScript>().SpiritsFile = Kit.Data("Spirits");
			go.AddComponent<SettingsScript>();
			go.AddComponent<TicketScript>();
			StoreManager store = go.AddComponent<StoreManager>();
			store.StoreData = Kit.Data("Store");
			store.StoreTicketsData = Kit.Data("Store_Tickets");
			go.AddComponent<Localization>().LocalizationFile = Kit.Data("Localization");

			mw.ConfigGO = Kit.Prefab("Config", "Config");
			mw.ConfigGO.AddComponent<ConfigScript>();
			mw.PlayerInfoGO = Kit.Prefab("PlayerInfo", "PlayerInfo");
			mw.PlayerInfoGO.AddComponent<PlayerInfoListScript>().playerinfo = new[] { new PlayerInfo {
				slots = new int[3], damage = new float[3],
				slot0equipedspirits = new int[3], slot1equipedspirits = new int[3], slot2equipedspirits = new int[3] } };
			mw.SpiritTemplateGO = Kit.Prefab("SpiritTemplate", "SpiritTemplate");
			mw.SpiritTemplateGO.AddComponent<SpiritTemplateScript>();
			mw.UnitTemplateGO = Kit.Prefab("UnitTemplate", "UnitTemplate");
			mw.UnitsListGO = Kit.Prefab("UnitsList", "UnitsList");
			mw.UnitsListGO.AddComponent<ShamansListScript>();
			mw.LevelsListGO = Kit.Prefab("LevelsList", "LevelsList");
			mw.LevelsListGO.AddComponent<LevelsListScript>();
			mw.MissionsListGO = Kit.Prefab("MissionsList", "MissionsList");
			mw.MissionsListGO.AddComponent<MissionsListScript>();
			mw.ActiveMissionsListGO = Kit.Prefab("ActiveMissionsList", "ActiveMissionsList");
			ActiveMission[] active = new ActiveMission[MissionSlots];
			for (int i = 0; i < active.Length; i++) active[i] = new ActiveMission();
			mw.ActiveMissionsListGO.AddComponent<ActiveMissionsListScript>().activemission = active;
			mw.InstanceMissionsListGO = Kit.Prefab("InstanceMissionsList", "InstanceMissionsList");
			mw.InstanceMissionsListGO.AddComponent<InstanceMissionsListScript>();
			mw.DialogsGO = Kit.Prefab("Dialogs", "Dialogs");
			mw.DialogsGO.AddComponent<MissionDialogsScript>();

			mw.MapToActivate = map;
			mw.DebugMenuToActivate = Find(canvas, "Debug_Menu");
			mw.GlobalParametersFile = Kit.Data("GlobalParameters");
			mw.ShamansFile = Kit.Data("Shamans");
			mw.SkinsFile = Kit.Data("SkinsInstance");
			mw.TicketsFile = Kit.Data("Tickets");
			ms.MissionsFile = Kit.Data("Missions");
			ms.DialogsFile = Kit.Data("DialogsInstance");
			mw.crystalRewardPrefab = CrystalPrefab();
			mw.SoftCash = ms.SoftCash = Art.Sprite("SoftCash");
			mw.HardCash = ms.HardCash = Art.Sprite("HardCash");
			mw.Energy = ms.Energy = Art.Sprite("Energy");
		}

		// The crystal of an opened card: the card's art on a renderer, a glow, and the card frame.
		static CrystalReward CrystalPrefab()
		{
			GameObject go = Kit.Prefab("CrystalReward");
			Transform shake = Kit.Obj("RootShake", go.transform).transform;
			GameObject card = Kit.Obj("CardImage", shake);
			card.AddComponent<MeshRenderer>();
			Kit.Obj("Glow", shake).AddComponent<MeshRenderer>();
			Transform frame = Kit.Obj("AnimationFrame", card.transform).transform;
			for (int r = 1; r <= 5; r++) Kit.Obj(r.ToString(), frame);
			foreach (string name in new[] { "CardsCounter", "CardLevel", "CardName" }) Kit.Obj(name, frame).AddComponent<TextMesh>();
			go.AddComponent<BoxCollider>();
			return go.AddComponent<CrystalReward>();
		}

		// ---- building helpers ----

		static Text Txt(string name, Transform parent, string text = "") { return Kit.Label(name, parent, text); }

		static Image Img(string name, Transform parent) { return Kit.UI(name, parent, typeof(Image)).GetComponent<Image>(); }

		/// <summary>A UI object with an Animatable (its curves set as in the editor).</summary>
		static GameObject Anim(string name, Transform parent, params Type[] components)
		{
			GameObject go = Kit.UI(name, parent, components);
			go.AddComponent<Animatable>().Curves();
			return go;
		}

		/// <summary>A window: shown by Toggle / ToggleWithOverlay (Animatable), made interactable (CanvasGroup).</summary>
		static GameObject Window(string name, Transform parent, string tag = null)
		{
			GameObject go = Kit.UI(name, parent, typeof(Image), typeof(CanvasGroup));
			go.AddComponent<Animatable>().Curves();
			if (tag != null) go.tag = tag;
			return go;
		}

		/// <summary>A button with a Text child named CollectText (or the given name).</summary>
		static GameObject Button(string name, Transform parent, Action onClick, string textName = "CollectText")
		{
			GameObject go = Kit.Button(name, parent, onClick);
			Txt(textName, go.transform);
			return go;
		}

		static void Curves(this Animatable a)
		{
			a.pop.alpha = AnimationCurve.Linear(0, 0, 0.3f, 1);
			a.pop.scale = AnimationCurve.Linear(0, 0, 0.3f, 1);
			a.fade.alpha = AnimationCurve.Linear(0, 0, 0.3f, 1);
			a.colorShift.color = AnimationCurve.Linear(0, 0, 0.3f, 1);
			a.glow.alpha = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
			a.pulsate.scale = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 1.1f), new Keyframe(1, 1));
			a.move.position = AnimationCurve.Linear(0, 0, 0.5f, 1);
		}
	}
}
