// The skills demo scene: "Demo" (InitScript) with its Step1_* / Step2_* / Step3_* units and
// markers on a board of cells (x, z), the Casting prefab (CastingScript growing its "Visual")
// and the three ShapeImpact prefabs; the "PlayerTurnText" banner; a top-down main camera over
// the "Board" collider (a click anywhere on it is the demo's tap) and a "Reload" button
// (ReloadLevelScript).
using UnityEngine;

namespace Player
{
	public static class InitScript
	{
		// Units first at their start markers, then the markers.
		static readonly object[] places =
		{
			"Step1_UnitToMove", 0, 0, "Step1_KickBackUnit1", 3, 0, "Step1_KickBackUnit2", 4, 1,
			"Step1_StartMove", 0, 0, "Step1_EndMove", 2, 0,
			"Step1_Shape1", 3, 0, "Step1_Shape2", 4, 0, "Step1_Shape3", 3, 1, "Step1_Shape4", 4, 1,
			"Step1_KickBack1Start", 3, 0, "Step1_KickBack1End", 5, 0, "Step1_KickBack2Start", 4, 1, "Step1_KickBack2End", 6, 1,
			"Step2_UnitToMove", 0, 3, "Step2_PulledUnit", 5, 4,
			"Step2_StartMove", 0, 3, "Step2_IntMove", 1, 3, "Step2_EndMove", 1, 4,
			"Step2_Shape1", 2, 4, "Step2_Shape2", 3, 4, "Step2_Shape3", 4, 4, "Step2_Shape4", 5, 4,
			"Step2_PullBegin", 5, 4, "Step2_PullEnd", 2, 4,
			"Step3_UnitToMove", 0, 6, "Step3_WallKickUnit", 4, 6,
			"Step3_StartMove", 0, 6, "Step3_IntMove", 1, 6, "Step3_EndMove", 2, 6,
			"Step3_Shape1", 3, 6, "Step3_Shape2", 4, 6, "Step3_Shape3", 5, 6,
			"Step3_WallKickStart", 4, 6, "Step3_WallKickEnd", 6, 6, "Step3_ReboundStart", 6, 6, "Step3_ReboundEnd", 5, 6,
		};

		public static void Build()
		{
			GameObject cam = Kit.Obj("Main Camera", null, "MainCamera");
			cam.AddComponent<Camera>();
			cam.transform.position = new Vector3(3, 10, 3);
			cam.transform.rotation = Quaternion.Euler(90, 0, 0);
			Kit.Obj("Board").AddComponent<BoxCollider>().size = new Vector3(20, 0.1f, 20);
			GameObject reload = Kit.Obj("Reload");
			reload.transform.position = new Vector3(-4, 0.5f, -1);
			reload.AddComponent<BoxCollider>();
			reload.AddComponent<ReloadLevelScript>();
			Kit.Label("PlayerTurnText", Kit.UI("Canvas", null).transform).tag = "PlayerTurnText";

			GameObject demo = Kit.Obj("Demo");
			global::InitScript script = demo.AddComponent<global::InitScript>();
			Transform units = Kit.Obj("Units").transform, markers = Kit.Obj("Markers").transform;
			for (int i = 0; i < places.Length; i += 3)
			{
				string name = (string)places[i];
				GameObject go = Kit.Obj(name, name.Contains("Unit") ? units : markers);
				go.transform.position = new Vector3((int)places[i + 1], 0, (int)places[i + 2]);
				Kit.Set(script, name, go);
			}

			GameObject casting = Kit.Prefab("Casting");
			Kit.Obj("Visual", casting.transform);
			CastingScript grow = casting.AddComponent<CastingScript>();
			grow.EffectDuration = 0.5f;
			grow.StartSize = 0.5f;
			grow.FinalSize = 1.5f;
			script.CastingPrefab = casting;
			script.ShapeImpactPrefab = Impact("ShapeImpact");
			script.ShapeImpact2Prefab = Impact("ShapeImpact2");
			script.ShapeImpact3Prefab = Impact("ShapeImpact3");
		}

		static GameObject Impact(string name)
		{
			GameObject go = Kit.Prefab(name);
			go.transform.position = new Vector3(0, 0.1f, 0);
			return go;
		}
	}
}
