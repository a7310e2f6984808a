// The battle scene "Gym1" (index 1): the grid of tiles, the units, the spirits (the ability list),
// the cameras, the start cards, the UI (bars, turn banners, confirm buttons, dialog, result
// windows, HUD, retreat and debug menus) and the battle controller. As at a scene load, the
// roots are built inactive and turned on in order, the battle controller last. The Config, the
// "Init" audio and the spirit templates come from the meta world; when Gym1 is the first scene
// they are made here, with the design of a direct start.
using System;
using System.Collections.Generic;
using Blaze;
using UnityEngine;
using static Player.Kit;
using UnityEngine.UI;

namespace Player
{
	public static partial class Gym1
	{
		public const int Width = 16;

		// The six units of a direct start (the shamans of the design data) and their cells; two obstacles.
		static readonly string[] Shamans = { "Shaman_Corsair", "Shaman_Tidecaller", "Shaman_Druid", "Shaman_Reefguard", "Shaman_Thornmother", "Shaman_Ashwalker" };
		static readonly int[] Cells = { 101, 84, 118, 154, 122, 89 };
		static readonly int[] Obstacles = { 119, 136 };

		// The rows of a design data file, header left out.
		static List<string[]> Rows(string name)
		{
			List<string[]> rows = new List<string[]>();
			using (CsvDocument csv = new CsvDocument(Kit.Data(name).text))
			{
				CsvRecord r = csv.ReadRecord();
				int n = 0;
				while (r.NextField() != "") n++;
				while ((r = csv.ReadRecord()) != null)
				{
					string[] row = new string[n];
					for (int i = 0; i < n; i++) row[i] = r.NextField();
					rows.Add(row);
				}
			}
			return rows;
		}

		static float Number(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

		static ElementalState Element(string s) { return s.Contains("Fire") ? ElementalState.FireNormal : s.Contains("Water") ? ElementalState.WaterNormal : ElementalState.EarthNormal; }

		// The ability of each spirit (Spirits data row) at its in-game index: melee spirits reach the next cell, ranged ones
		// any cell in sight, support ones (attack boost, shield or heal as a shield) are cast on the caster's cell.
		static Ability[] Abilities(List<string[]> spirits)
		{
			Dictionary<string, int[][]> shapes = new Dictionary<string, int[][]>
			{
				{ "Shape_Single", new[] { new[] { 0, 0 } } },
				{ "Shape_Line", new[] { new[] { 0, 0 }, new[] { 1, 0 }, new[] { -1, 0 } } },
				{ "Shape_Cross", new[] { new[] { 0, 0 }, new[] { 1, 0 }, new[] { -1, 0 }, new[] { 0, 1 }, new[] { 0, -1 } } },
				{ "Shape_Square", new[] { new[] { -1, -1 }, new[] { -1, 0 }, new[] { -1, 1 }, new[] { 0, -1 }, new[] { 0, 0 }, new[] { 0, 1 }, new[] { 1, -1 }, new[] { 1, 0 }, new[] { 1, 1 } } },
			};
			Ability[] list = new Ability[spirits.Count];
			for (int row = 0; row < spirits.Count; row++)
			{
				string[] f = spirits[row];
				int[][] shape = shapes[f[19]];
				string slot = f[18];
				list[int.Parse(f[5])] = new Ability
				{
					Name = f[1], Stars = (Rarity)(int)Enum.Parse(typeof(Factor_Rarity), f[17]),
					Pattern = new ShapePattern { ShapeX = Array.ConvertAll(shape, c => c[0]), ShapeY = Array.ConvertAll(shape, c => c[1]) },
					EffectType = new Effect
					{
						Type = slot != "Support" ? EffectList.DamageOnly : f[24] == "Factor_BoostType_Attack" ? EffectList.BoostAtk : EffectList.BoostDef,
						OverTime = (Duration)Enum.Parse(typeof(Duration), f[27]), Intensity = Number(f[7]), Impact = 1,
						Range = slot == "Melee" ? 1 : slot == "Ranged" ? 20 : 0, ES = Element(f[16]), ExcludeCaster = slot != "Support"
					},
					AssetsAndTimings = new SpiritsAssetsAndTimings
					{
						InGameSpiritCard = new Material { name = f[2] }, StarMaterial = new Material { name = "Star" },
						CameraZoomSFX_ForwardTime = 0.3f, CameraZoomSFX_BackwardTime = 0.3f
					},
					Stats = new StatsCard { MetaSpiritIndex = row }
				};
			}
			return list;
		}

		public static void Build()
		{
			Art.Register();
			foreach (string m in new[] { "ui_step_selectedUnit", "ui_step_target", "ui_step_circle4" }) Resources.Register("Materials/" + m, new Material { name = m });
			Kit.Roots.Clear();
			List<string[]> spirits = Rows("Spirits"), skins = Rows("SkinsInstance");
			ConfigScript direct = GameObject.FindGameObjectWithTag("Config") == null ? DirectStartConfig(spirits, skins) : null;
			AudioManagerScript audio = null;
			if (GameObject.FindGameObjectWithTag("Init") == null)
			{
				audio = Root("Init", "Init").AddComponent<AudioManagerScript>();
				audio.numberofvoices = 4;
			}
			if (GameObject.FindGameObjectWithTag("SpiritTemplate") == null) SpiritTemplates(spirits);
			Resources.Register("Prefabs/SpiritLight", SpiritLight());

			GameObject canvas = Canvas();
			Grid();
			Ability[] abilities = Abilities(spirits);
			Root("AbilityManager", "AbilityManager").AddComponent<AbilityScript>().AbilityList = abilities;
			// The unit models, one per skin in-game index.
			Unit[] models = new Unit[skins.Count];
			foreach (string[] skin in skins) models[int.Parse(skin[6])] = new Unit { Name = skin[2], PrefabGO = Kit.Prefab(skin[2]) };
			Root("UnitsManager", "UnitsManager").AddComponent<UnitsManagerScript>().UnitList = models;
			Cameras();
			StartCards();
			Root("Shadow", "Shadow");
			Root("SplashScreen", "SplashScreen");

			GameObject world = Root("GameWorld", "GameWorld");
			GameWorldScript gw = world.AddComponent<GameWorldScript>();
			gw.Unit = new GameObject[6];
			for (int i = 0; i < 6; i++) gw.Unit[i] = UnitPrefab(i, direct);
			gw.Unit2 = gw.Unit;
			gw.UnitsPlayable = new[] { true, false, false, true, false, false };
			gw.UnitsPlayableFlex = new[] { true, true, true, true, true, true };
			gw.environmentslist = new EnvironmentsList[10];
			for (int i = 0; i < 10; i++)
				gw.environmentslist[i] = new EnvironmentsList
				{
					terrain = Kit.Prefab("Terrain" + i), static_env = Kit.Prefab("StaticEnv" + i),
					background = Kit.Prefab("Background" + i), background_sky = Kit.Prefab("BackgroundSky" + i)
				};
			gw.CountDownValue = Find(canvas, "Timer").GetComponent<Text>();
			gw.seconds = 300;
			gw.DamageIndicator = DamageIndicator();

			foreach (GameObject root in Kit.Roots)
			{
				root.SetActive(true);
				// The audio voices, as InitManager makes them at the game's start.
				if (audio != null && root == audio.gameObject) audio.Init();
			}
		}

		// ---- what the meta world brings, for a direct start ----

		// The Config of a direct start: the design data's shamans on the six cells, at level 1 (health 300 times the skin's, move 3 plus the skin's).
		static ConfigScript DirectStartConfig(List<string[]> spirits, List<string[]> skins)
		{
			ConfigScript config = Root("Config", "Config").AddComponent<ConfigScript>();
			List<string[]> shamans = Rows("Shamans");
			for (int i = 0; i < 6; i++)
			{
				ConfigScript.PlayableUnit u = i < 3 ? config.ingameinput.playerplayableunits[i] : config.ingameinput.enemyplayableunits[i - 3];
				string[] shaman = shamans.Find(r => r[0] == Shamans[i]);
				string[] skin = skins.Find(r => r[0] == shaman[1]);
				u.playermodel = skin[2];
				u.playerindex = int.Parse(skin[6]);
				u.playerindexenable = true;
				u.element = skin[7];
				u.firecasteraffinity = Number(skin[8]);
				u.watercasteraffinity = Number(skin[9]);
				u.grasscasteraffinity = Number(skin[10]);
				u.firetargetaffinity = Number(skin[11]);
				u.watertargetaffinity = Number(skin[12]);
				u.grasstargetaffinity = Number(skin[13]);
				u.maxhitpoints = (int)(300 * Number(skin[14]));
				u.movementpoints = 3 + int.Parse(skin[15]);
				u.position = Cells[i];
				ConfigScript.PlayableSpirit[] slots = { u.playablemelee, u.playableranged, u.playablesupport };
				string[] ids = { shaman[4], shaman[2], shaman[6] };
				for (int k = 0; k < 3; k++)
				{
					string[] spirit = spirits.Find(r => r[0] == ids[k]);
					slots[k].name = spirit[1];
					slots[k].index = int.Parse(spirit[5]);
					slots[k].element = spirit[16];
					slots[k].rarity = spirit[17];
					slots[k].pattern = spirit[19];
					slots[k].power = Number(spirit[7]);
					slots[k].level = 1;
				}
			}
			return config;
		}

		static void SpiritTemplates(List<string[]> spirits)
		{
			SpiritTemplateScript st = Root("SpiritTemplate", "SpiritTemplate").AddComponent<SpiritTemplateScript>();
			st.SpiritCardsList = spirits.ConvertAll(f => new SpiritTemplate
			{
				SpiritID = f[0], SpiritName = f[1], SpiritInGameIndex = int.Parse(f[5]), Power = Array.ConvertAll(f[7..16], Number),
				SpiritElement = f[16], Rarities = f[17], Slot = f[18], AOEShape = f[19], ForcedMovement = f[22], BoostType = f[24], BoostEffect = f[25], Duration = f[27]
			}).ToArray();
			st.SpiritCardsInstance = spirits.ConvertAll(f => new SpiritInstance { Level = 1 }).ToArray();
		}

		// ---- the world ----

		static GameObject SpiritLight()
		{
			GameObject light = Kit.Prefab("SpiritLight");
			Kit.Obj("Shadow", light.transform).AddComponent<ShadowVolumeSource>();
			Kit.Obj("Light", light.transform);
			return light;
		}

		// A square tile (x, y) of the grid lies at ((x - y) * 0.72, 0, (x + y) * 0.72), turned 45 degrees (GridScript.GetSquareUnitFromPosition).
		static Vector3 CellPosition(int id)
		{
			int x = id % Width, y = id / Width;
			return new Vector3((x - y) * 0.72f, 0, (x + y) * 0.72f);
		}

		static void Grid()
		{
			GameObject grid = Root("Grid", "Grid");
			GridScript gs = grid.AddComponent<GridScript>();
			gs.GRID_WIDTH = gs.GRID_HEIGHT = Width;
			gs.MovePreviewPrefab = Kit.Prefab("MovePreview");
			Kit.Obj("circle", gs.MovePreviewPrefab.transform).AddComponent<MeshRenderer>();
			grid.AddComponent<PathFinderScript>();
			Kit.Obj("AOEPreview", grid.transform).AddComponent<MediumRangeOutlineScript>();
			for (int y = 3; y <= 12; y++)
				for (int x = 3; x <= 12; x++)
				{
					int id = y * Width + x;
					GameObject tile = Kit.Obj("Tile" + id, grid.transform, "UnitTile");
					tile.transform.position = CellPosition(id);
					tile.transform.rotation = Quaternion.Euler(0, 45, 0);
					tile.AddComponent<GridDisplayScript>().GridID = id;
					tile.AddComponent<BoxCollider>().size = new Vector3(1.02f, 0.1f, 1.02f);
					if (Array.IndexOf(Obstacles, id) < 0) continue;
					GameObject obstacle = Kit.Obj("Obstacle", tile.transform, "Obstacle");
					BoxCollider box = obstacle.AddComponent<BoxCollider>();
					box.center = new Vector3(0, 0.5f, 0);
					box.size = new Vector3(0.8f, 1f, 0.8f);
					Kit.Obj("mesh_env_obs", obstacle.transform).AddComponent<MeshRenderer>();
				}
		}

		// A unit: its collider, its shadow volume; on a direct start, the Config's shamans with their models (from the meta world, PostInitInGameStructures fits them).
		static GameObject UnitPrefab(int i, ConfigScript config)
		{
			GameObject go = Kit.Prefab("Unit" + i, "GenericUnit");
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.center = new Vector3(0, 0.5f, 0);
			box.size = new Vector3(0.6f, 1f, 0.6f);
			Kit.Obj("ShadowVolume", go.transform);
			UnitScript unit = go.AddComponent<UnitScript>();
			unit.UnitAbilities = new EquipedAbilities();
			if (config == null) return go;
			ConfigScript.PlayableUnit u = i < 3 ? config.ingameinput.playerplayableunits[i] : config.ingameinput.enemyplayableunits[i - 3];
			Kit.Obj(u.playermodel, go.transform);
			unit.CurrentGridID = u.position;
			unit.UnitPrimaryElement = Element(u.element);
			unit.maxhitpoints = unit.hitpoints = u.maxhitpoints;
			unit.UnitAbilities.Spirit = new[] { u.playablemelee.index, u.playableranged.index, u.playablesupport.index };
			return go;
		}

		// Seen from above: the main camera (tagged MainCamera) looks down on the grid; the other two follow it.
		static void Cameras()
		{
			GameObject root = Root("CameraRoot", "CameraRoot");
			root.transform.position = new Vector3(0, 20, 10.8f);
			root.transform.rotation = Quaternion.Euler(90, 0, 0);
			foreach (string name in new[] { "Main Camera", "NoShadowCamera", "UICamera" })
			{
				Camera cam = Kit.Obj(name, root.transform, name == "Main Camera" ? "MainCamera" : null).AddComponent<Camera>();
				cam.orthographicSize = 2;
			}
			root.AddComponent<SFXCameraScript>();
		}

		// The three spirit cards, left of the grid: the opponent's before the fight, then the playing unit's (UIAbilityScript picks a spirit).
		static void StartCards()
		{
			GameObject cards = Root("StartCards", "StartCards");
			cards.transform.position = new Vector3(-9, 1, 10.8f);
			Zoom(cards);
			for (int c = 1; c <= 3; c++)
			{
				GameObject holder = Kit.Obj("card_0" + c, cards.transform);
				holder.transform.localPosition = new Vector3(0, 0, (2 - c) * 1.6f);
				holder.AddComponent<SetTransparencyScript>().GOToPop = holder;
				GameObject card = Kit.Obj("card", holder.transform, "Card" + c);
				card.AddComponent<MeshRenderer>();
				card.AddComponent<BoxCollider>().size = new Vector3(1f, 0.1f, 1.4f);
				card.AddComponent<CardInfoScript>();
				card.AddComponent<UIAbilityScript>().AbilityID = 3 - c;
				for (int s = 1; s <= 5; s++) Kit.Obj("star_0" + s, holder.transform).AddComponent<MeshRenderer>();
				GameObject stats = Kit.Obj("statcardholder", holder.transform);
				GameObject statcard = Kit.Obj("statcardR", stats.transform);
				statcard.AddComponent<MeshRenderer>();
				foreach (string line in new[] { "SpiritName", "Element", "Power", "Area", "Effect" }) Kit.Obj(line, statcard.transform).AddComponent<TextMesh>();
				Slide(stats);
				Zoom(stats);
				TransparencyScript ts = stats.AddComponent<TransparencyScript>();
				ts.GOToPop = statcard;
				ts.DurationIn = ts.DurationOut = 0.3f;
				ts.MidTransparencyValue = 1;
			}
		}

		// ---- building helpers ----

		// A TranslateScript that slides the object in from a point below it.
		static TranslateScript Slide(GameObject go)
		{
			TranslateScript ts = go.AddComponent<TranslateScript>();
			ts.GOToTranslate = go;
			ts.StartPositionGO = Mark(go.transform.position + new Vector3(0, -1, 0));
			ts.EndPositionGO = Mark(go.transform.position);
			ts.DurationIn = ts.DurationOut = 0.3f;
			return ts;
		}

		static void Zoom(GameObject go)
		{
			ZoomScript zs = go.AddComponent<ZoomScript>();
			zs.GOToZoom = go;
			zs.StartZoomValue = 0.5f;
			zs.MidZoomValue = zs.EndZoomValue = 1;
			zs.DurationIn = zs.DurationOut = 0.3f;
		}

		// A point that the tween scripts move between: kept with the prefabs, out of Find's sight.
		static GameObject Mark(Vector3 position)
		{
			GameObject go = Kit.UI("Mark", Engine.PrefabRoot);
			go.transform.position = position;
			return go;
		}

		static Animatable Anim(GameObject go)
		{
			Animatable a = go.AddComponent<Animatable>();
			a.pop.alpha = AnimationCurve.Linear(0, 0, 0.3f, 1);
			a.pop.scale = AnimationCurve.Linear(0, 0, 0.3f, 1);
			a.fade.alpha = AnimationCurve.Linear(0, 0, 0.3f, 1);
			a.move.position = AnimationCurve.Linear(0, 0, 0.5f, 1);
			return a;
		}
	}
}
