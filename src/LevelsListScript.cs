/*
 * Lists per-level opponent setups: level, crowns, health factor, dialog strings, three opponent
 * and three player shamans with positions, trophy and experience caps, and next match cost. The
 * list lives on a component that persists across scene loads.
 */
using UnityEngine;

[System.Serializable]
public class Opponent
{
	public string           LevelID;
	public int              OpponentLevel;
	public int              OpponentCrowns;
	public float            OpponentHealthFactor;
	public string           DialogIntro;
	public string           DialogOutro;
	public string           OpponentShaman1;
	public int              PositionShaman1;
	public string           OpponentShaman2;
	public int              PositionShaman2;
	public string           OpponentShaman3;
	public int              PositionShaman3;
	public string           PlayerShaman1;
	public int              PositionPlayer1;
	public string           PlayerShaman2;
	public int              PositionPlayer2;
	public string           PlayerShaman3;
	public int              PositionPlayer3;
	public int              MaximumWinTrophies;
	public int              MaximumLoseTrophies;
	public int              MaximumExperiencePoints;
	public int              NextMatchCost;

	/// <summary>
	/// Both arrays start with three slots, one per shaman entry. Serialized data can replace them
	/// with arrays of other lengths.
	/// </summary>
	public int[] enemyindex = new int[3];
	public bool[] enemyindexenable = new bool[3];
}

public class LevelsListScript : MonoBehaviour {
	public Opponent[]   level;
	
	void Awake () {
		// Keeps this object and its level array alive across scene changes, which works only on a
		// root GameObject.
		DontDestroyOnLoad(this);
	}
}
