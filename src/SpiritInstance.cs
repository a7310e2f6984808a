/*
 * Per-spirit progress record, serializable by Unity: level, equip state, owner and card count.
 */
using UnityEngine;

[System.Serializable]
public class SpiritInstance{

	public int Level;
	public bool Equipped;
	public int OwnerIfEquipped;
	public int NumberOfCards;


}
