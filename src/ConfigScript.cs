/*
 * Carries a match's setup and result between scenes on an object kept alive by DontDestroyOnLoad.
 * ingameinput holds three units for each side, each with melee, ranged and support spirits, plus
 * the opponent, mission, cost and reward figures. ingameoutput receives the outcome, suns, rewards
 * and per-unit damage. The nested classes are Serializable for the inspector, but Unity's
 * serializer skips the Dictionary reward fields, so those exist only at runtime.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfigScript : MonoBehaviour {

	[System.Serializable]
	public class PlayableSpirit
	{
		public string	name;
		public string	element;
		public string	rarity;
		public string	pattern;
		public string	forcedmovement;
		public string	terrainmodifier;
		public float	power;
		public int		index;
		public int		level;
	}

	[System.Serializable]
	public class PlayableUnit
	{
		public string	element;
		public string	playermodel;
		public float	firecasteraffinity;
		public float	watercasteraffinity;
		public float	grasscasteraffinity;
		public float	firetargetaffinity;
		public float	watertargetaffinity;
		public float	grasstargetaffinity;
		public int		maxhitpoints;
		public int		movementpoints;
		public int		playerindex;
		public int		position;
		public bool		playerindexenable;
		/// <summary>
		/// Each spirit is created inline, so a new unit never starts with null spirits.
		/// </summary>
		public PlayableSpirit playablemelee = new PlayableSpirit();
		public PlayableSpirit playableranged = new PlayableSpirit();
		public PlayableSpirit playablesupport = new PlayableSpirit();
	}

	[System.Serializable]
	public class InGameInput
	{
		public int		Crowns;
		public int		MaximumLoseTrophies;
		public int		MaximumWinTrophies;
		public int		NextMatchCost;
		public int		OpponentLevel;
		public int		OpponentZone;
		public string	MissionID;
		public string	OpponentName;
		public bool		isMission;
		public GlobalParametersScript globalparam;
		public PlayerInfo playerInfoInput;
		public Dictionary<string, int> rewards;
		/// <summary>
		/// Both sides get three units up front, as many as the three entries of playerdamage.
		/// </summary>
		public PlayableUnit[] playerplayableunits = { new PlayableUnit(), new PlayableUnit(), new PlayableUnit() };
		public PlayableUnit[] enemyplayableunits = { new PlayableUnit(), new PlayableUnit(), new PlayableUnit() };
	}

	[System.Serializable]
	public class PlayerUnitsDamage
	{
		public float[] playerdamage = new float[3];
	}

	[System.Serializable]
	public class InGameOutput
	{
		public string	MissionName;
		public int		OpponentZone;
		public int		Suns;
		public bool		PlayerWin;
		public PlayerInfo playerInfoOutput;
		public Dictionary<string, int> rewards;
		public PlayerUnitsDamage playerunitsdamage = new PlayerUnitsDamage();
	}

	public bool DontDisplaySplashScreen;
	public bool FromMeta;
	public int EnvironmentIndex;
	public int LevelIndex;
	public int LoadLevel;

	public InGameInput ingameinput = new InGameInput();
	public InGameOutput ingameoutput = new InGameOutput();

	void Awake()
	{
		// Keeps the whole object, with its input and output, alive when a new scene is loaded.
		DontDestroyOnLoad(this);
	}
}
