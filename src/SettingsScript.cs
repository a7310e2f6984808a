/*
 * Keeps the shared Settings instance on a component that persists across scene loads.
 */
using UnityEngine;

public class SettingsScript : MonoBehaviour {
	public Settings settings;

	void Awake(){
		DontDestroyOnLoad(this);
	}
}
