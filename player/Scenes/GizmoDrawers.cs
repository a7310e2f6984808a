// The gizmo drawers scene: one object a DrawGizmo* script, each with its shape's values, for
// the player's `gizmos` command (the editor's scene view).
using UnityEngine;

namespace Player
{
	public static class GizmoDrawers
	{
		/// <summary>
		/// Each drawer gets its own object one unit further along x (1 to 8), so the shapes that
		/// the gizmos command draws stay apart; the lines after each call set that shape's values.
		/// </summary>
		public static void Build()
		{
			DrawGizmoBox box = Drawer<DrawGizmoBox>(new Vector3(1, 0, 0));
			box.size = new Vector3(1, 2, 1);
			box.color = Color.red;
			Drawer<DrawGizmoWireBox>(new Vector3(2, 0, 0)).size = Vector3.one;
			DrawGizmoSphere sphere = Drawer<DrawGizmoSphere>(new Vector3(3, 0, 0));
			sphere.position = Vector3.up;
			sphere.color = Color.green;
			Drawer<DrawGizmoWireSphere>(new Vector3(4, 0, 0)).radius = 0.5f;
			Drawer<DrawGizmoLine>(new Vector3(5, 0, 0)).line = new Vector3(0, 0, 3);
			Drawer<DrawGizmoRay>(new Vector3(6, 0, 0)).direction = Vector3.forward;
			DrawGizmoFrustum frustum = Drawer<DrawGizmoFrustum>(new Vector3(7, 0, 0));
			frustum.fov = 60;
			frustum.nearClippingPlane = 0.3f;
			frustum.farClippingPlane = 10;
			frustum.aspectRatio.horizontal = 16;
			frustum.aspectRatio.vertical = 9;
			DrawGizmoIcon icon = Drawer<DrawGizmoIcon>(new Vector3(8, 0, 0));
			icon.position = Vector3.up;
			icon.icon = new Texture2D { name = "SpawnPoint" };
		}

		/// <summary>
		/// The object is given the component type's name, such as DrawGizmoBox, and placed at
		/// position; the new component is returned so the caller can set its shape.
		/// </summary>
		static T Drawer<T>(Vector3 position) where T : Component
		{
			GameObject go = Kit.Obj(typeof(T).Name);
			go.transform.position = position;
			return go.AddComponent<T>();
		}
	}
}
