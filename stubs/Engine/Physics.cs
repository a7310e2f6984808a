// Stand-in for Unity's physics queries and cameras: box colliders hit by rays (nearest first),
// and an orthographic Camera that maps screen points to rays and back; Camera.main is the
// active camera tagged MainCamera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Rays hit only BoxCollider, since the base Collider's Hit always misses, unlike Unity, where
	/// sphere, capsule and mesh colliders are hit too.
	/// </summary>
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		// Distance along the ray to the collider, or a negative value when it misses.
		internal virtual float Hit(Ray ray) { return -1; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		// Slab test in the collider's local space.
		internal override float Hit(Ray ray)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float h = size[i] / 2;
				if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < -h || o[i] > h) return -1; continue; }
				float a = (-h - o[i]) / d[i], b = (h - o[i]) / d[i];
				near = Math.Max(near, Math.Min(a, b)); far = Math.Min(far, Math.Max(a, b));
			}
			// A ray starting inside the box hits it at distance 0 here, whereas Unity raycasts
			// ignore colliders that contain the ray's origin.
			if (near > far || far < 0) return -1;
			Vector3 local = o + d * Math.Max(near, 0) + center;
			return (transform.TransformPoint(local) - ray.origin).magnitude;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
		{
			var hits = new List<RaycastHit>();
			// No layer mask applies: Unity's default query skips the Ignore Raycast layer, and
			// this stub does not.
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled) continue;
				float d = c.Hit(ray);
				if (d >= 0 && d <= maxDistance) hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) });
			}
			// Sorted nearest first, while Unity leaves the order of RaycastAll results undefined.
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			RaycastHit[] all = RaycastAll(ray, maxDistance);
			hit = all.FirstOrDefault();
			return all.Length > 0;
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5;
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }

		public static Camera main
		{
			get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}

		// Orthographic projection: the screen's height spans 2 * orthographicSize world units.
		float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }
		public Ray ScreenPointToRay(Vector3 p)
		{
			float u = UnitsPerPixel;
			Vector3 origin = transform.position + transform.right * ((p.x - Screen.width / 2f) * u) + transform.up * ((p.y - Screen.height / 2f) * u);
			return new Ray(origin, transform.forward);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 d = w - transform.position;
			float u = UnitsPerPixel;
			return new Vector3(Vector3.Dot(d, transform.right) / u + Screen.width / 2f, Vector3.Dot(d, transform.up) / u + Screen.height / 2f, Vector3.Dot(d, transform.forward));
		}
	}

	// Draws by printing one line a call.
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		static void Draw(string what, params object[] args) { Debug.Log("Gizmos." + what + "(" + string.Join(", ", args) + ") color " + color + " matrix " + matrix); }
		public static void DrawLine(Vector3 a, Vector3 b) { Draw("DrawLine", a, b); }
		public static void DrawRay(Vector3 from, Vector3 direction) { Draw("DrawRay", from, direction); }
		public static void DrawCube(Vector3 center, Vector3 size) { Draw("DrawCube", center, size); }
		public static void DrawWireCube(Vector3 center, Vector3 size) { Draw("DrawWireCube", center, size); }
		public static void DrawSphere(Vector3 center, float radius) { Draw("DrawSphere", center, radius); }
		public static void DrawWireSphere(Vector3 center, float radius) { Draw("DrawWireSphere", center, radius); }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { Draw("DrawIcon", center, name, allowScaling); }
		public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { Draw("DrawFrustum", center, fov, maxRange, minRange, aspect); }
	}
}
