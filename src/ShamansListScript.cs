/*
 * Holds the Shaman array in a component that persists across scene loads.
 */
using UnityEngine;

public class ShamansListScript : MonoBehaviour {
	
	public Shaman[] Shamans;

	void Awake()
	{
		DontDestroyOnLoad(this);
	}
}
