// Meta1's map (BG_Map): MapScript and TicketRewardScript, the nine zones and the crystal, the map's
// hide and show tweens, and its PrepareToFight window. MapScript.Awake keeps the first map loaded and
// destroys the map of a later load: the canvas of each load links its HUD and quick match to the kept map.
using Blaze;
using UnityEngine;
using static Player.Kit;
using UnityEngine.UI;

namespace Player
{
	static partial class Meta1
	{
		static GameObject Map(Transform c)
		{
			UIWrapperScript ui = c.GetComponent<UIWrapperScript>();
			GameObject go = Root("BG_Map", "Map");
			MapScript map = go.AddComponent<MapScript>();
			TicketRewardScript tickets = go.AddComponent<TicketRewardScript>();
			// hide the map (down off the screen), show it back
			foreach (float y in new[] { -1500f, 0f })
			{
				OnEnableTweenPosition tween = go.AddComponent<OnEnableTweenPosition>();
				tween.destination = new Vector3(0, y, 0);
				tween.animationCurve = AnimationCurve.Linear(0, 0, 1, 1);
				tween.enabled = false;
			}
			Transform positions = Kit.UI("MapPositions", go.transform).transform;
			GameObject crystal = Kit.UI("CrystalCenter", positions);
			GameObject collect = Anim("SpiritsCollect", crystal.transform, typeof(Image), typeof(Button));
			collect.GetComponent<Button>().onClick.AddListener(ui.wCardOpen);
			Anim("Icon0", collect.transform, typeof(Image));
			tickets.CenterCrystal = crystal;
			tickets.TerritoryTicket = new GameObject[9];
			for (int i = 1; i <= 9; i++)
			{
				int zone = i;
				Transform z = Kit.UI("Zone" + i, positions).transform;
				GameObject level = Anim("LevelOpportunity", z, typeof(Image), typeof(Button));
				level.GetComponent<Button>().onClick.AddListener(() => map.ClickZone(zone));
				Anim("Icon", level.transform, typeof(Image));
				Img("Lock", z);
				GameObject opponent = Anim("Opponent", z, typeof(Image), typeof(Button));
				opponent.GetComponent<Button>().onClick.AddListener(() => map.ClickZone(zone));
				Anim("OppIcon", opponent.transform, typeof(Image));
				tickets.TerritoryTicket[i - 1] = Anim("Ticket", z, typeof(Image));
			}

			GameObject fight = Window("PrepareToFight", go.transform);
			Transform f = fight.transform;
			Txt("PTFTitle", f);
			for (int i = 1; i <= 2; i++) Txt("PTFText" + i, Img("PTFLock" + i, f).transform);
			GameObject goToInGame = Anim("GoToInGame", f, typeof(Image), typeof(Button), typeof(CanvasGroup));
			goToInGame.GetComponent<Button>().onClick.AddListener(() => map.StartLevelWithDelay());
			Anim("CollectText", goToInGame.transform, typeof(Text));
			for (int i = 1; i <= 3; i++)
			{
				Txt("CollectText", Anim("PTFTeamDetails" + i, f).transform);
				Img("PTFShaman" + i, f);
				Txt("PTFShamanName" + i, f);
			}
			Kit.Button("Close", f, () => ui.wToggleInvisible(fight));
			map.PrepareToFightGO = fight;
			MapScript kept = MapScript.m_instance != null ? MapScript.m_instance : map;
			kept.HUD_TopRightGO = c.Find("HUD_TopRight").gameObject;
			kept.EnergyGO = c.Find("HUD_TopRight/Energy").gameObject;
			On(c.Find("HUD_BottomRight/SingleAttackButton"), kept.SingleMatch);
			return go;
		}
	}
}
