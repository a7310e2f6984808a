using UnityEngine;
using UnityEngine.UI;

public partial class GameWorldScript : MonoBehaviour {

	// Inspector
	public GameObject[] Unit;
	public GameObject[] Unit2;
	public bool[] UnitsPlayable = new bool[6];
	public bool[] UnitsPlayableFlex = new bool[6];
	public EnvironmentsList[] environmentslist;
	public Text CountDownValue;

	// Units
	public GameObject[] InstanciatedUnit;
	public UnitScript[] sInstanciatedUnit;
	public bool[] UnitsPreInitDone;

	// Scene objects and their scripts
	GameObject AbilityManager, CameraRoot, CardsPreviewGO, Config, ConfirmArrow, ConfirmButtonMelee, ConfirmButtonRange, ConfirmButtonSupport;
	GameObject DebugMenu, DialogsGO, EndLightGODestination, Grid, HUD_DuringGame, HUD_TopLeft, HUD_TopPreview, HUD_TopRight;
	GameObject LevelUp, LevelsListGO, LightPrefab, iLightPrefab, MetaGO, NextButton, RetreatMenu, ShadowVolumeGO, SplashScreen;
	GameObject StatsCard1, StatsCard2, StatsCard3, UI_EnemyTurn, UI_PlayerTurn, UI_Root, UnitsManagerGO, YouLose, YouRetreat, YouWin, intCamera, uMissionDialog;
	AbilityScript sAbilityManager;
	ConfigScript sConfig;
	GridScript sGrid;
	LevelsListScript sLevelsList;
	ShadowVolumeSource sLightPrefab;
	MetaWorldScript sMeta;
	MissionDialogsScript sMissionDialogs;
	UnitsManagerScript sUnitsManager;
	Camera sintCamera;
	AudioManagerScript audiomanager;
	FightStartScript fightstartscript;
	HUDTopLeft hudTopLeft;
	HUDTopRight hudTopRight;
	LevelUpR levelUpWindowPopup;
	VictoryWindowPopup youLoseWindowPopup, youRetreatWindowPopup, youWinVictoryWindowPopup;

	// UI bars and status, one per play position
	GameObject[] UI_BoostBar, UI_BoostBarBG, UI_BoostPreview, UI_DamagePreview, UI_DamagePreviewTL, UI_DamagePreviewTR;
	GameObject[] UI_HealthBar, UI_HealthBarBG, UI_HealthBarT, UI_Status;
	bool[] UI_Status_AttackEnable, UI_Status_DamageEnable, UI_Status_MoveEnable, UI_Status_ShieldEnable;
	int[] UI_Status_AttackSign, UI_Status_DamageSign, UI_Status_MoveSign, UI_Status_ShieldSign;
	bool[] UI_TimerBoostActive, UI_TimerHealthActive, StartTransitionIn, StartTransitionOut;
	float[] UI_DeltaBoost, UI_DeltaHealth, UI_TimerBoost, UI_TimerHealth, UnitVisualBoost, UnitVisualHealth;

	// Cards
	Vector3 Card1PosLeft, Card1PosRight, Card2PosLeft, Card2PosRight, Card3PosLeft, Card3PosRight;
	bool[] CardEnable;
	bool CardsMode, HoldCardActivated, HoldCardActivatedExit, HoldCardActivatedFirstTime, StartFadeIn, StartFadeOut, StopFadeOut;
	float CardsPreviewFadeOutTimer, FadeTime, PressStartTimer, PreviewAnimationTimer;
	int Ctransition, DisplayedCard;

	// Light
	Vector3 EndLightPosition, StartLightPosition;
	bool DoNotAttachLight, RTLightTargetUpdate, StartFadeInShadow, StopUpdatingMaterials, UpdateLight;
	float ShadowFadeInTimer, UpdateLightDelay, UpdateLightTimer;
	int UpdateLight_UnitID;

	// Turns and game state
	int[] playorder, playorderEnemies, playorderFriends;
	int ActiveUnit, EnemyActiveUnit, StartingLevel, currentplaypositionEnemies, currentplaypositionFriends;
	bool EnemyTurn, EnemyTurnEntranceEnable, EnemyTurnExitEnable, EnemyTurnIsVisible, PlayerTurnEntranceEnable, PlayerTurnExitEnable, PlayerTurnIsVisible;
	bool EntranceEnable, ExecuteGame, ExecuteGameNoReset, FirstTimeDone, GameReadyToStart, InitHealthDone, PressStart, UnitsInitDone, isTargeting;
	bool EndGameTimerEnable, StopTestingForEndGame, FrozenEnable, FrozenTestStarted, SwitchOpponentEnable, retreated;
	float EndGameTimer, FrozenTime, SwitchOpponentTime;
	bool[] wasKilled;
	int minutes, seconds, softCashGained, xpGained;
	string deuxPoints;

	// Dialogs
	bool DialogContinueEnable, DialogIntroEnable, firstDialog;
	int DialogIndex;

	/*****EASING (start b, change c, duration d)*****/

	public float EaseInQuad(float t, float b, float c, float d) {
		t /= d;
		return c * t * t + b;
	}

	public float EaseOutQuad(float t, float b, float c, float d) {
		t /= d;
		return -c * t * (t - 2) + b;
	}

	public float EaseInOutQuad(float t, float b, float c, float d) {
		t /= d / 2;
		if(t < 1) {
			return c / 2 * t * t + b;
		}
		t--;
		return -c / 2 * (t * (t - 2) - 1) + b;
	}

	public float EaseOutExp(float t, float b, float c, float d) {
		if(t == d) {
			return b + c;
		}
		return c * (-Mathf.Pow(2, -10 * t / d) + 1) + b;
	}

	public float Interpolation(TranslationType type, float t, float b, float c, float d) {
		switch(type) {
		case TranslationType.EaseInQuad:
			return EaseInQuad(t, b, c, d);
		case TranslationType.EaseOutQuad:
			return EaseOutQuad(t, b, c, d);
		case TranslationType.EaseOutExp:
			return EaseOutExp(t, b, c, d);
		default:
			return EaseInOutQuad(t, b, c, d);
		}
	}

	/*****ELEMENTS*****/

	// Affinity of the unit's skin to the spell's element: mode 0 as caster, 1 as target.
	public float TestElements(int mode, ElementalState spell, ElementalState unitElement, int unitIndex) {
		var u = unitIndex < 3 ? sConfig.ingameinput.playerplayableunits[unitIndex] : sConfig.ingameinput.enemyplayableunits[unitIndex - 3];
		if(spell == ElementalState.FireNormal) {
			return mode == 0 ? u.firecasteraffinity : u.firetargetaffinity;
		}
		if(spell == ElementalState.WaterNormal) {
			return mode == 0 ? u.watercasteraffinity : u.watertargetaffinity;
		}
		return mode == 0 ? u.grasscasteraffinity : u.grasstargetaffinity;
	}

	/*****BATTLE (filled by the battle issue)*****/

	public void DamageUnit(int cell, float power, ElementalState element, int originCell, int ability, bool center) {
	}

	public void BoostUnit(int cell, float power, int ability) {
	}

	public void BoostUnitLight(int unit) {
	}

	public void DefUnit(int cell, ElementalState element) {
	}

	public void DefUnitLight(int cell, ElementalState element) {
	}

	void DisplayAllLevel() {
	}

	void PreInitInGameStructures() {
	}

	void PreInitSkyStats() {
	}

	void PostInitInGameStructures() {
	}
}
