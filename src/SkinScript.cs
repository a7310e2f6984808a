/*
 * Holds the Skin array in a component that persists across scene loads.
 */
using UnityEngine;

public class SkinScript : MonoBehaviour {
	
	public Skin[] Skins;

	void Awake()
	{
		DontDestroyOnLoad(this);
	}
}
