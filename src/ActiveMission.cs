/*
 * The state of one mission slot, serializable for the active missions list.
 */
using System;

[Serializable]
public class ActiveMission
{
	public bool active;
	public int missionindex;
	public bool newdone;
}
