using System.Reflection;
using UnityEngine;

// What the tests share: a fresh engine, frames, inspector values, the local-data Cheats object.
static class Scene
{
	public static void Frames(float seconds) { for (float t = 0; t < seconds - 1e-4f; t += Engine.Step) Engine.Frame(); }

	public static void Set(object target, string field, object value)
	{
		for (System.Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, value); return; }
		}
		throw new System.MissingFieldException(field);
	}

	// The Cheats object of the default start: local design data, account features off.
	public static void LocalCheats()
	{
		GameObject go = new GameObject("Cheats");
		go.SetActive(false);
		GalviVia.Cheats cheats = go.AddComponent<GalviVia.Cheats>();
		Set(cheats, "useLocalData", true);
		Set(cheats, "disableAccountFeatures", true);
		go.SetActive(true);
	}
}
