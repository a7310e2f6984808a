/*
 * Holds the active mission slots, kept across scene loads by DontDestroyOnLoad.
 */
using UnityEngine;

public class ActiveMissionsListScript : MonoBehaviour
{
	public ActiveMission[] activemission;

	void Awake()
	{
		DontDestroyOnLoad(this);
	}
}
