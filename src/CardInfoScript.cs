/*
 * Unity component that only stores four public fields, with no behaviour.
 */
using UnityEngine;

public class CardInfoScript : MonoBehaviour {

	public int SpiritIndex;
	public bool Left;
	public int UnitID;

	public int SlotIndex;

}
