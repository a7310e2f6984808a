using UnityEngine;

// The battle's end, added by GameWorldScript when a camp is dead or on retreat: the result popup and the match output for the meta world.
public class EndScript : MonoBehaviour {

	public bool WinningTeam;

	GameWorldScript sGameWorld;
	ConfigScript sConfig;

	public void Init() {
		sGameWorld = GetComponent<GameWorldScript>();
		sConfig = sGameWorld.sConfig;
	}

	// WinningTeam is true when the enemy camp won; suns are the player's units alive on a win, else the enemies killed.
	// The turns stop: no unit moves or casts after the end.
	public void Execute() {
		sGameWorld.CancelInvoke("Countdown");
		sGameWorld.GameReadyToStart = false;
		sGameWorld.HideConfirm();
		bool win = !WinningTeam && !sGameWorld.retreated;
		int suns = sGameWorld.CountKilled();
		if(win) {
			suns = 0;
			for(int i = 0; i < 3; i++) {
				if(!sGameWorld.sInstanciatedUnit[i].isDead) {
					suns++;
				}
			}
		}

		ConfigScript.InGameInput input = sConfig.ingameinput;
		ConfigScript.InGameOutput output = sConfig.ingameoutput;
		output.PlayerWin = win;
		output.Suns = suns;
		output.MissionName = input.MissionID;
		output.OpponentZone = win ? input.OpponentZone : -1000;
		output.rewards = input.rewards;
		output.playerInfoOutput = input.playerInfoInput;
		for(int i = 0; i < 3; i++) {
			output.playerunitsdamage.playerdamage[i] = sGameWorld.sInstanciatedUnit[i].maxhitpoints - sGameWorld.sInstanciatedUnit[i].hitpoints;
		}
		Debug.Log("Match over: " + (sGameWorld.retreated ? "retreat" : (win ? "player wins" : "player loses")) + ", suns " + suns);

		int xp = 0;
		if(sConfig.FromMeta) {
			xp = input.globalparam.XP_BasePerMatch + input.globalparam.XP_ModifierPerLevelDifference * (input.OpponentLevel - input.playerInfoInput.PlayerLevel);
		}
		if(sGameWorld.retreated) {
			sGameWorld.YouRetreat.SetActive(true);
			sGameWorld.youRetreatWindowPopup.Animate();
		}
		else if(win) {
			sGameWorld.YouWin.SetActive(true);
			sGameWorld.youWinVictoryWindowPopup.InitPopup(suns, xp, 100, 10);
			sGameWorld.youWinVictoryWindowPopup.Animate();
		}
		else {
			sGameWorld.YouLose.SetActive(true);
			sGameWorld.youLoseWindowPopup.InitPopup(suns, xp, 100, -10);
			sGameWorld.youLoseWindowPopup.Animate();
		}
	}
}
