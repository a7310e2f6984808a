/*
 * Serializable data records. UnitModifier holds melee, range and boost spirit indexes. Skin
 * describes a character skin with display strings and an element, caster and target affinities for
 * fire, water and grass, health and movement.
 */
using UnityEngine;

[System.Serializable]
public class UnitModifier{
	public int		MeleeSpiritIndex;
	public int		RangeSpiritIndex;
	public int		BoostSpiritIndex;
}

[System.Serializable]
public class Skin{

	public string	SkinID;
	public string	SkinName;
	public string	Model;
	public string	Skin_Description;
	public string	Skin_Stats;
	public int		SkinInGameIndex;
	public string	Skin_Sprite;
	public string	SkinElement;
	public float	FireCasterAffinity;
	public float	WaterCasterAffinity;
	public float	GrassCasterAffinity;
	public float	FireTargetAffinity;
	public float	WaterTargetAffinity;
	public float	GrassTargetAffinity;
	public float	Health;
	public int		Movement;
}
