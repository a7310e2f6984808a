/*
 * Serializable shaman record: an ID, a skin index, and an opponent level and spirit index for each
 * role.
 */
using UnityEngine;

[System.Serializable]
public class Shaman{

	public string	ShamanID;
	public int		SkinIndex;
	public int		RangedOpponentLevel;
	public int		MeleeOpponentLevel;
	public int		BoostOpponentLevel;
	public int		MeleeSpiritIndex;
	public int		RangeSpiritIndex;
	public int		BoostSpiritIndex;
}
