// Meta world enums. ObjectiveType and RewardType are parsed from the missions data by name.

public enum ObjectiveType
{
	None,
	WinMatch
}

// Each value but None has a "Mission_<name>" object in the mission window.
public enum RewardType
{
	None,
	XP,
	SoftCash,
	HardCash,
	Energy,
	UnlockZone,
	Skin_Selection,
	Ticket_Selection
}

public enum ResourceType
{
	SoftCash,
	HardCash,
	Energy,
	Ticket
}

public enum PlayerSteps
{
	FIRST_MISSION_STARTED,
	STARTED_MISSION
}

public enum BackEnd
{
	PlayFab
}
