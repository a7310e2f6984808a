/*
 * Stores runtime state for missions in serializable MissionInstance records: status flags,
 * requirement checks, three objectives with counts and warnings, and timer data. A component holds
 * them in an array and keeps them alive across scene loads.
 */
using UnityEngine;

[System.Serializable]
public class MissionInstance
{
	//STATE
	public bool         MissionCompleted;
	public bool         MissionActive;
	public bool         Expired;
	public bool         New;
	public bool         Update;
	
	//REQUIREMENTS
	public bool         LevelRequirementDone;
	public bool         MissionRequirement1Done;
	public bool         MissionRequirement2Done;
	public bool         MissionRequirement3Done;
	
	//OBJECTIVES
	public bool         Objective1Completed;
	public int          Objective1Count;
	public bool         Objective1Warning;
	
	public bool         Objective2Completed;
	public int          Objective2Count;
	public bool         Objective2Warning;
	
	public bool         Objective3Completed;
	public int          Objective3Count;
	public bool         Objective3Warning;
	
	//TIMER
	public bool         DisplayTimer;
	/// <summary>
	/// Unity's serializer skips System.DateTime, so of the two start-time fields only the string
	/// StartTime_Int passes through Unity serialization.
	/// </summary>
	public System.DateTime StartTime;
	public string       StartTime_Int;
	public bool         StartTimerEnable;
}

public class InstanceMissionsListScript : MonoBehaviour
{
	public MissionInstance[] missioninstance;
	
	void Awake()
	{
		// Passing the component keeps its whole GameObject across scene loads. Unity honors this
		// only for root objects.
		DontDestroyOnLoad(this);
	}
}
