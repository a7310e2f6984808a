/*
 * Serializable spirit template: IDs and 2D and 3D asset names, an in-game index, minimum zone,
 * equip cost and a power array. Element, rarity, slot, area shape, boost and crit rules are all
 * stored as strings.
 */
using UnityEngine;

[System.Serializable]
public class SpiritTemplate{

	public string	SpiritID;
	public string	SpiritName;
	public string	SkyAsset2D;
	public string	Prefab3D;
	public int		SpiritInGameIndex;
	public int		MinimumZone;
	public int		EquipCost;
	public float[]	Power;
	public string	SpiritElement;
	public string	Rarities;
	public string	Slot;
	public string	AOEShape;
	public string	ForcedMovement;
	public string	TerrainModifiers;
	public string	BoostType;
	public string	BoostEffect;
	public string	CritType;
	public string	Duration;
	public string	Card_Asset_2D;
	public string	Tag1;
	public string	Center;
	public string	Exclusions;
}
