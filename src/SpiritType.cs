/*
 * Serializable set of three sprites for ranged, melee and support spirits.
 */
using UnityEngine;

[System.Serializable]
public class SpiritType{

	public Sprite Ranged;
	public Sprite Melee;
	public Sprite Support;
}
