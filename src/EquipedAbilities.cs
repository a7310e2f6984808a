/*
 * Holds three parallel slots, each pairing a Spirit, Level and Power value.
 */
using System;
using UnityEngine;

[Serializable]
public class EquipedAbilities
{	
	public int[] Spirit;
	public int[] Level;
	public float[] Power;
	
	public EquipedAbilities()
	{
		Spirit = new int[3];
		Level = new int[3];
		Power = new float[3];
	}
}
