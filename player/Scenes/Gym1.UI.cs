// Gym1's UI: the bars and status icons of the six play positions, the turn banners, the confirm
// buttons, the mission dialog, the result windows, the HUD (Attack button, opponent preview,
// retreat button and timer), the retreat and debug menus. Buttons call the battle controller.
using System;
using System.Reflection;
using Blaze;
using UnityEngine;
using static Player.Kit;
using UnityEngine.UI;

namespace Player
{
	public static partial class Gym1
	{
		/// <summary>
		/// The controller is looked up by its GameWorld tag on every use, not stored. Build makes
		/// the canvas before the GameWorld root, so the button lambdas can only find it later, at
		/// click time.
		/// </summary>
		static GameWorldScript World { get { return GameObject.FindGameObjectWithTag("GameWorld").GetComponent<GameWorldScript>(); } }

		/// <summary>
		/// Called from Build before the grid, the units and the battle controller.
		/// </summary>
		static GameObject Canvas()
		{
			GameObject canvas = Root("UI");
			Transform c = canvas.transform;
			Anim(Kit.UI("FadeToBlackScreen", c, typeof(Image)));
			UIRoot(c);

			string[] kinds = { "Melee", "Range", "Support" };
			for (int k = 0; k < 3; k++)
			{
				// A copy of k is taken for each pass because the lambda captures a variable.
				// Capturing k itself would give all three buttons the value 3 after the loop.
				int slot = k;
				GameObject confirm = Kit.Button("ConfirmButton" + kinds[k], c, () => World.Confirm(slot));
				// Tags are ConfirmMelee, ConfirmRange and ConfirmSupport, one per button, in the
				// same order as the slots 0 to 2 that are passed to Confirm.
				confirm.tag = "Confirm" + kinds[k];
				Kit.Label("Text", confirm.transform);
				Kit.Label("Text2", confirm.transform);
			}
			GameObject arrowHolder = Kit.UI("ConfirmArrowHolder", c);
			GameObject arrow = Kit.UI("ConfirmArrow", arrowHolder.transform);
			arrow.tag = "ConfirmArrow";
			// The holder sways the arrow between two marks 10 units apart on y, taking 0.3 s each
			// way.
			OscillateScript os = arrowHolder.AddComponent<OscillateScript>();
			os.GOToTranslate = arrow;
			os.StartPositionGO = Mark(Vector3.zero);
			os.EndPositionGO = Mark(new Vector3(0, 10, 0));
			os.DurationIn = os.DurationOut = 0.3f;

			MissionDialog(c);
			Victory(c, "YouWinR", "YouWin", () => World.YouWin_Close());
			Victory(c, "YouLost", "YouLost", () => World.YouLose_Close());
			// The retreat window gets no tag; only the win and loss windows are tagged.
			Victory(c, "YouRetreatR", null, () => World.YouRetreat_Close());
			Hud(c);
			Kit.UI("LevelUpR", c).AddComponent<LevelUpR>();
			Menus(c);
			return canvas;
		}

		// The damage number of a hit: digits Char1-Char5 (blank textures named after their digits), moved up from below
		// to the unit's health bar and faded in and out.
		static GameObject DamageIndicator()
		{
			GameObject go = Kit.UI("DamageIndicator", Engine.PrefabRoot);
			DamageIndicatorScript di = go.AddComponent<DamageIndicatorScript>();
			// The digit textures are sized by the ND array that the script itself declares.
			for (int i = 0; i < di.ND.Length; i++) di.ND[i] = new Texture2D { name = i.ToString() };
			for (int i = 1; i <= 5; i++) Kit.UI("Char" + i, go.transform, typeof(RawImage));
			GameObject from = Kit.UI("From", go.transform);
			from.transform.localPosition = new Vector3(0, -1, 0);
			TranslateScript ts = go.AddComponent<TranslateScript>();
			// The object slides from the From marker, a child at local y -1, back to its own place
			// in 0.5 s.
			ts.GOToTranslate = ts.EndPositionGO = go;
			ts.StartPositionGO = from;
			ts.DurationIn = 0.5f;
			TransparencyScript fade = go.AddComponent<TransparencyScript>();
			fade.GOToPop = go;
			fade.DurationIn = 0.3f;
			fade.DurationOut = 0.5f;
			// The fade runs in over 0.3 s and out over 0.5 s, with the middle value set to 1.
			fade.MidTransparencyValue = 1;
			return go;
		}

		static void UIRoot(Transform c)
		{
			Transform root = Kit.UI("UIRoot", c).transform;
			// The UIRoot tag lets the bars and banners below be reached as a group.
			root.gameObject.tag = "UIRoot";
			// One set per play position, 0 to 5, matching the six units of gw.Unit. Each holder's
			// name carries its index, such as HB0Holder or BB5Holder.
			for (int i = 0; i < 6; i++)
			{
				GameObject hb = Kit.UI("HB" + i + "Holder", root);
				// Slide is called before any children are added and reads the holder's position at
				// that moment, so its start and end marks are fixed from where the holder stands
				// now.
				Slide(hb);
				GameObject bg = Kit.UI("HealthBarBG" + i, hb.transform, typeof(RawImage));
				((RectTransform)bg.transform).sizeDelta = new Vector2(200, 24);
				GameObject bar = Kit.UI("HealthBar" + i, bg.transform, typeof(RawImage));
				Kit.UI("HealthBarT" + i, bar.transform, typeof(RawImage));
				GameObject preview = Kit.UI("DamagePreview" + i, bar.transform, typeof(RawImage));
				Kit.UI("DamagePreviewTL", preview.transform, typeof(RawImage));
				Kit.UI("DamagePreviewTR", preview.transform, typeof(RawImage));

				GameObject bb = Kit.UI("BB" + i + "Holder", root);
				Slide(bb);
				GameObject bbg = Kit.UI("BoostBarBG" + i, bb.transform, typeof(RawImage));
				((RectTransform)bbg.transform).sizeDelta = new Vector2(200, 8);
				GameObject boost = Kit.UI("BoostBar" + i, bbg.transform, typeof(RawImage));
				Kit.UI("BoostPreview" + i, boost.transform, typeof(RawImage));

				GameObject status = Kit.UI("Status" + i + "Holder", root);
				Slide(status);
				GameObject icons = Kit.UI("StatusRoot", status.transform);
				// Each of the four status icons gets its own Animatable.
				foreach (string icon in new[] { "StatusAttack", "StatusShield", "StatusDamage", "StatusMove" }) Anim(Kit.UI(icon, icons.transform, typeof(RawImage)));
			}
			GameObject turn = Kit.UI("DisplayTurn", root);
			foreach (string side in new[] { "PlayerTurn", "EnemyTurn" })
			{
				GameObject holder = Kit.UI(side + "Holder", turn.transform);
				Slide(holder);
				// Each banner label sits one level below its sliding holder, so Slide moves the
				// holder and the text moves with it.
				Kit.Label("Text", Kit.UI(side, holder.transform).transform);
			}
		}

		static void MissionDialog(Transform c)
		{
			GameObject dialog = Kit.UI("MissionDialog", c, typeof(Image));
			dialog.tag = "MissionDialog";
			Anim(dialog);
			Anim(dialog);
			Anim(Kit.Label("Text", dialog.transform).gameObject);
			Anim(Kit.Label("Text3", dialog.transform).gameObject);
			Kit.UI("Character", dialog.transform, typeof(Image));
			GameObject collect = Kit.Button("Collect", dialog.transform, () => World.DialogContinue());
			// The CanvasGroup is added here because Kit.Button is not given one.
			collect.AddComponent<CanvasGroup>();
			Anim(collect);
			Text text = Kit.Label("CollectText", collect.transform);
			Anim(text.gameObject);
			Anim(Kit.UI("Check", text.transform, typeof(Image)));
		}

		// A result window: stars, XP, soft cash, crowns and energy counting up, and the continue button.
		static void Victory(Transform c, string name, string tag, Action onContinue)
		{
			GameObject go = Kit.UI(name, c, typeof(Image), typeof(CanvasGroup));
			if (tag != null) go.tag = tag;
			VictoryWindowPopup p = go.AddComponent<VictoryWindowPopup>();
			// Every public field of type ActivateComponents gets a new component of its own on the
			// window object. Adding such a field to VictoryWindowPopup therefore adds a component
			// here without any change to this method.
			foreach (FieldInfo f in typeof(VictoryWindowPopup).GetFields())
				if (f.FieldType == typeof(ActivateComponents)) f.SetValue(p, go.AddComponent<ActivateComponents>());
			GameObject content = Kit.UI("ContentGroup", go.transform, typeof(CanvasGroup));
			p.contentCanvasGroup = content.GetComponent<CanvasGroup>();
			GameObject stars = Kit.UI("Stars", content.transform, typeof(CanvasGroup));
			p.starsCanvasGroup = stars.GetComponent<CanvasGroup>();
			p.filledStar1 = Kit.UI("Star1", stars.transform, typeof(Image)).GetComponent<Image>();
			p.filledStar2 = Kit.UI("Star2", stars.transform, typeof(Image)).GetComponent<Image>();
			p.filledStar3 = Kit.UI("Star3", stars.transform, typeof(Image)).GetComponent<Image>();
			// Field names are built from the group name. For example, xp sets xpCanvasGroup,
			// xpValueText and xpIcon. Crown sets crownCanvasGroup and crownIcon, but its text goes
			// to crownsValueText.
			foreach (string group in new[] { "xp", "softCash", "crown", "energy" })
			{
				GameObject g = Kit.UI(group, content.transform, typeof(CanvasGroup));
				// Kit.Set is given the field name as a string, so a renamed field in
				// VictoryWindowPopup would not be caught when compiling.
				Kit.Set(p, group + "CanvasGroup", g.GetComponent<CanvasGroup>());
				Kit.Set(p, group == "crown" ? "crownsValueText" : group + "ValueText", Kit.Label("Value", g.transform, "0"));
				Kit.Set(p, group + "Icon", Kit.UI("Icon", g.transform, typeof(Image)).GetComponent<Image>());
			}
			GameObject cont = Kit.Button("ContinueButton", content.transform, onContinue);
			// The field name continueButttonCanvasGroup is used exactly as VictoryWindowPopup
			// spells it.
			p.continueButttonCanvasGroup = cont.AddComponent<CanvasGroup>();
			Kit.Label("CollectText", cont.transform, "Continue");
		}

		static void Hud(Transform c)
		{
			GameObject right = Kit.UI("HUD_TopRight", c);
			HUDTopRight hr = right.AddComponent<HUDTopRight>();
			hr.HUD_TopRight_SoftCash = Kit.Label("SoftCash", right.transform);
			hr.HUD_TopRight_HardCash = Kit.Label("HardCash", right.transform);
			hr.HUD_TopRight_Energy = Kit.Label("Energy", right.transform);
			hr.HUD_TopLeft_Crown = Kit.Label("Crown", right.transform);
			Anim(right);
			GameObject left = Kit.UI("HUD_TopLeft", c);
			HUDTopLeft hl = left.AddComponent<HUDTopLeft>();
			hl.HUD_TopLeft_Name = Kit.Label("Name", left.transform);
			hl.HUD_TopLeft_Level = Kit.Label("Level", left.transform);
			hl.HUD_TopLeft_XP = Kit.Label("XP", left.transform);
			Anim(left);

			GameObject preview = Kit.UI("HUD_TopPreview", c);
			Anim(preview);
			Kit.Label("Name", preview.transform);
			Kit.Label("Level", preview.transform);
			foreach (string group in new[] { "XP", "SoftCash", "Crown" }) Kit.Label(group + "_Value", Kit.UI(group + "Group", preview.transform).transform);
			GameObject attack = Kit.Button("AtkButtonR", c, () => World.Attack());
			attack.GetComponent<RectTransform>().anchoredPosition = new Vector2(-85, -200); // below the screen until MoveInAttackButton
			Anim(attack);
			Kit.Label("Text", attack.transform, "Attack");

			GameObject during = Kit.UI("HUD_DuringGame", c);
			// The retreat button and the timer start inactive; the Timer label is the one Build
			// hands to the controller as CountDownValue.
			Kit.Label("CollectText", Kit.Button("RetreatButton", during.transform, () => World.Retreat_Open()).transform, "Retreat");
			Kit.Label("Timer", during.transform);
			Find(during, "RetreatButton").SetActive(false);
			Find(during, "Timer").SetActive(false);
			// The debug button stays active and opens the debug menu built in Menus.
			Kit.Label("CollectText", Kit.Button("DebugButton", during.transform, () => World.Debug_Open()).transform, "Debug");
		}

		static void Menus(Transform c)
		{
			GameObject retreat = Kit.UI("Retreat_Menu", c, typeof(Image));
			Anim(retreat);
			Kit.Label("retreattitle", retreat.transform);
			Kit.Label("retreattext", retreat.transform);
			// Ok runs CancelRetreat, the same call that Cancel makes, and then Retreat, in that
			// order. Ok gets no caption text, unlike Cancel.
			Kit.Label("CollectText", Kit.Button("Ok", retreat.transform, () => { World.CancelRetreat(); World.Retreat(); }).transform);
			Kit.Label("CollectText", Kit.Button("Cancel", retreat.transform, () => World.CancelRetreat()).transform, "Cancel");

			GameObject debug = Kit.UI("Debug_Menu", c, typeof(Image));
			// Option 0 of each dropdown is its first string, such as Off or Default, and becomes
			// the starting caption.
			Choice("InvincibilityDD", debug.transform, new[] { "Off", "On" }, () => World.SetInvincibility());
			Choice("LanguageDD", debug.transform, new[] { "Default", "English", "French" }, () => World.SetLanguage());
			Choice("1ShotKillDD", debug.transform, new[] { "Off", "On" }, () => World.SetOneShotKill());
			Kit.Label("CollectText", Kit.Button("Close", debug.transform, () => World.Debug_Close()).transform, "Close");
		}

		static void Choice(string name, Transform parent, string[] options, Action onChange)
		{
			Dropdown dd = Kit.UI(name, parent, typeof(Dropdown)).GetComponent<Dropdown>();
			foreach (string o in options) dd.options.Add(new Dropdown.OptionData(o));
			// options[0] throws if options is empty, so every caller must pass at least one
			// option.
			dd.captionText = Kit.Label("Label", dd.transform, options[0]);
			// The new index v is dropped, so each handler is called with no arguments whenever the
			// value changes.
			dd.onValueChanged.AddListener(v => onChange());
		}
	}
}
