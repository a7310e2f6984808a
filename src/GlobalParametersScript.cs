/*
 * Holds game-wide tuning values in a plain serializable class. They cover evolution extra cards
 * and costs, miss and critical odds and effects, energy, experience and level tables, rating
 * tiers, recapture delays, chest ticket proportions, and mission, tutorial and exchange settings.
 * No logic here reads, checks or derives any of them.
 */
using UnityEngine;

[System.Serializable]
public class GlobalParametersScript
{

	//EVOLUTION
	public int[]            Evolve_ExtraCards;
	/// <summary>
	/// Unity's built-in serializer does not handle multidimensional arrays, so this int[,] is not
	/// filled from inspector or JsonUtility data and stays null unless set in code.
	/// </summary>
	public int[,]           Evolve_Cost;

	//COMBAT PARAMETERS
	public double           Miss_Rare_Odds;
	public double           Miss_Rare_Effect;
	public double           Miss_Likely_Odds;
	public double           Miss_Likely_Effect;
	public double           Crit_Rare_Odds;
	public double           Crit_Rare_Effect;
	public double           Crit_Likely_Odds;
	public double           Crit_Likely_Effect;

	//ENERGIE PARAMETERS
	public int              Energy_Start;
	public int              Energy_FreeMax;
	public int              Energy_SecondsPerPoint;
	public double           Energy_HealthPerPoint;
	public int              Player_LevelMax;
	public int              XP_BasePerMatch;
	public int              XP_ModifierPerLevelDifference;
	public int[]            PlayerXP_Level;
	public int[]            Shaman_Health_Level;

	//RATINGS
	public int[]            Bronze;
	public int[]            Silver;
	public int[]            Gold;
	public int[]            Platinum;
	public int[]            Diamond;
	
	//TIMERS RECAPTURE
	public float[]          RecaptureDelay;

	//TICKET PARAMETERS FOR CHEST
	public int[]            TicketDrawProportion_Rarity;
	public int[]            Crystal_FillRate_ZonesHeld;
	public int              Crystal_MaxTickets;

	//MISSION PARAMETERS
	public int              Missions_GenericsPerDay;
	public int              Shaman_DefaultMove;

	public string           Last_Tutorial_Mission;

	//TRIGGERS - SHOW
	public string           Show_ButtomHUD_Mission;

	//RESOURCE EXCHANGE RATES
	public int              Energy_HardCashPerPoint;
	public int              Energy_PointRecoveredPerSun;
	public int              Energy_CostPerMatch;
	public string           Starter_Shaman;

	public string[]         Ticket_Recaptured_Zone;
	
	public string           FacebookLogAppEvent;
	
	/// <summary>
	/// The empty public constructor lets serializers create the object. Every field then keeps its
	/// type default (0, 0.0 or null) until data is written into it.
	/// </summary>
	public GlobalParametersScript () {}
}
