using UnityEngine;

// What the tests share: the local-data Cheats object.
static class Scene
{
	// The Cheats object of the default start: local design data, account features off.
	public static void LocalCheats()
	{
		GameObject go = new GameObject("Cheats");
		go.SetActive(false);
		GalviVia.Cheats cheats = go.AddComponent<GalviVia.Cheats>();
		Player.Kit.Set(cheats, "useLocalData", true);
		Player.Kit.Set(cheats, "disableAccountFeatures", true);
		go.SetActive(true);
	}
}
