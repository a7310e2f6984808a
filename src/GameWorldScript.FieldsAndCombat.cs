/*
 * Holds the battle state of GameWorldScript and the arithmetic of its combat: easing curves,
 * element affinities, damage, boosts and the damage previews. Units are indexed 0 to 5 throughout:
 * 0–2 are the player's units and 3–5 the enemy's. They come from sConfig.ingameinput's player and
 * enemy unit lists. Cells map to units through sGrid.GridData[cell].UnitIndexOnSquare. Setup must
 * run PreInitInGameStructures before PreInitSkyStats, because the second reads the
 * UnitsPlayableFlex flags the first writes. PostInitInGameStructures then builds each enabled
 * unit's model and stats.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class GameWorldScript : MonoBehaviour {

	// Inspector
	public GameObject[] Unit;
	public GameObject[] Unit2;
	/// <summary>
	/// One flag per unit index, the three player positions first, then the three enemy ones.
	/// </summary>
	public bool[] UnitsPlayable = new bool[6];
	/// <summary>
	/// Overwritten from the config input by PreInitInGameStructures, so inspector values do not
	/// survive it.
	/// </summary>
	public bool[] UnitsPlayableFlex = new bool[6];
	public EnvironmentsList[] environmentslist;
	public Text CountDownValue;
	public int seconds;
	public GameObject DamageIndicator;

	// Units
	public GameObject[] InstanciatedUnit;
	/// <summary>
	/// Indexed like the config units (0–2 player, 3–5 enemy); EndScript counts survivors and damage
	/// over indices 0–2 only.
	/// </summary>
	public UnitScript[] sInstanciatedUnit;
	public bool[] UnitsPreInitDone;

	// Scene objects and their scripts
	GameObject AbilityManager, CameraRoot, CardsPreviewGO, Config, ConfirmArrow, ConfirmButtonMelee, ConfirmButtonRange, ConfirmButtonSupport;
	GameObject DebugMenu, DialogsGO, EndLightGODestination, Grid, HUD_DuringGame, HUD_TopLeft, HUD_TopPreview, HUD_TopRight;
	GameObject LevelUp, LevelsListGO, LightPrefab, iLightPrefab, MetaGO, NextButton, RetreatMenu, ShadowVolumeGO, SplashScreen;
	GameObject StatsCard1, StatsCard2, StatsCard3, UI_EnemyTurn, UI_PlayerTurn, UI_Root, UnitsManagerGO, intCamera, uMissionDialog;
	public GameObject YouLose, YouRetreat, YouWin;
	AbilityScript sAbilityManager;
	public ConfigScript sConfig;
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
	/// <summary>
	/// EndScript activates YouWin, YouLose or YouRetreat and animates the matching popup here.
	/// </summary>
	public VictoryWindowPopup youLoseWindowPopup, youRetreatWindowPopup, youWinVictoryWindowPopup;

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
	bool EntranceEnable, ExecuteGame, ExecuteGameNoReset, FirstTimeDone, InitHealthDone, PressStart, UnitsInitDone, isTargeting;
	/// <summary>
	/// EndScript clears this and reads retreated to choose between the retreat, win and lose
	/// popups.
	/// </summary>
	public bool GameReadyToStart;
	bool EndGameTimerEnable, StopTestingForEndGame, FrozenEnable, FrozenTestStarted, SwitchOpponentEnable;
	public bool retreated;
	float EndGameTimer, FrozenTime, SwitchOpponentTime;
	public bool[] wasKilled;
	int minutes, softCashGained, xpGained;
	string deuxPoints;

	// Dialogs
	bool DialogContinueEnable, DialogIntroEnable, firstDialog;
	int DialogIndex;

	/*****EASING (start b, change c, duration d)*****/

	public float EaseInQuad(float t, float b, float c, float d) {
		// t becomes the fraction of the duration elapsed; with b 0, c 10, d 1, t 0.5 gives 2.5.
		t /= d;
		return c * t * t + b;
	}

	public float EaseOutQuad(float t, float b, float c, float d) {
		// Same inputs give 7.5: the curve covers most of the change early.
		t /= d;
		return -c * t * (t - 2) + b;
	}

	public float EaseInOutQuad(float t, float b, float c, float d) {
		// Halving d makes t reach 1 at mid-duration, so the first branch covers the first half; at
		// t 0.5, d 1 the second branch gives exactly b + c/2.
		t /= d / 2;
		if(t < 1) {
			return c / 2 * t * t + b;
		}
		t--;
		return -c / 2 * (t * (t - 2) - 1) + b;
	}

	public float EaseOutExp(float t, float b, float c, float d) {
		// The exponential formula only reaches c·(1 − 2^-10), about 99.9% of the change, so the
		// end time returns b + c exactly.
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
		// Any TranslationType not listed, including an unknown one, falls back to ease-in-out.
		default:
			return EaseInOutQuad(t, b, c, d);
		}
	}

	/*****ELEMENTS*****/

	// Affinity of the unit's skin to the spell's element: mode 0 as caster, 1 as target.
	public float TestElements(int mode, ElementalState spell, ElementalState unitElement, int unitIndex) {
		// Fire and water pick their own affinities; every other element, earth included, uses the
		// grass affinity. Any mode other than 0 reads the target affinity.
		var u = unitIndex < 3 ? sConfig.ingameinput.playerplayableunits[unitIndex] : sConfig.ingameinput.enemyplayableunits[unitIndex - 3];
		if(spell == ElementalState.FireNormal) {
			return mode == 0 ? u.firecasteraffinity : u.firetargetaffinity;
		}
		if(spell == ElementalState.WaterNormal) {
			return mode == 0 ? u.watercasteraffinity : u.watertargetaffinity;
		}
		return mode == 0 ? u.grasscasteraffinity : u.grasstargetaffinity;
	}

	/*****BATTLE*****/

	// Damage of a spirit on the unit of the cell: the target affinity of its skin, its shield first; a spirit lasting several turns deals its share now and the rest over time.
	public void DamageUnit(int cell, float power, ElementalState element, int originCell, int ability, bool center) {
		// The cell must hold a unit; its index picks the UnitScript.
		UnitScript unit = sInstanciatedUnit[sGrid.GridData[cell].UnitIndexOnSquare];
		Effect effect = sAbilityManager.AbilityList[ability].EffectType;
		// A dead unit takes nothing, and an area spell marked ExcludeCaster skips the caster's own
		// cell.
		if(unit.isDead || (effect.ExcludeCaster && cell == originCell)) {
			return;
		}
		float damage = power * TestElements(1, element, unit.UnitPrimaryElement, unit.UnitID);
		// The hit is split evenly over the turns: power 30, affinity 1 and OverTime 2 give turns
		// 3. That deals 10 now and adds an effect of 10 per turn for 2 more turns.
		int turns = 1 + (int)effect.OverTime;
		if(turns > 1) {
			damage /= turns;
			unit.effectslist.Add(new EffectOverTime { type = EffectType.Damage, element = element, impactOverTime = damage, numberOfTurns = turns - 1 });
		}
		unit.Hit(damage, element);
	}

	// A boost does not stack: the attack boost or the shield is raised to the spirit's power; a shield lasts the spirit's turns.
	public void BoostUnit(int cell, float power, int ability) {
		UnitScript unit = sInstanciatedUnit[sGrid.GridData[cell].UnitIndexOnSquare];
		Effect effect = sAbilityManager.AbilityList[ability].EffectType;
		if(unit.isDead) {
			return;
		}
		// The attack boost keeps the larger of the old and new value, so a weaker boost changes
		// nothing.
		if(effect.Type == EffectList.BoostAtk) {
			unit.ExtraAttack = Mathf.Max(unit.ExtraAttack, power);
		}
		else {
			// The shield is capped at the unit's max health, e.g. power 150 on max 100 gives 100.
			// Any older shield effect is removed so only one shield counts down.
			unit.extrahitpoints = Mathf.Min(Mathf.Max(unit.extrahitpoints, power), unit.maxhitpoints);
			unit.effectslist.RemoveAll(e => e.type == EffectType.Shield);
			unit.effectslist.Add(new EffectOverTime { type = EffectType.Shield, element = effect.ES, impactOverTime = power, numberOfTurns = 1 + (int)effect.OverTime });
		}
		Debug.Log("Unit " + unit.UnitID + " boosted (" + effect.Type + " " + power + "): attack +" + unit.ExtraAttack + ", shield " + unit.extrahitpoints);
	}

	// Preview highlights: the unit that a boost reaches, the previewed target (Def) and the others in the area (DefUnitLight) with their anticipated damage.
	public void BoostUnitLight(int unit) {
		sGrid.TargetHighlight(sInstanciatedUnit[unit].CurrentGridID);
	}

	public void DefUnit(int cell, ElementalState element) {
		DefUnitLight(cell, element);
		sGrid.TargetHighlight(cell);
	}

	public void DefUnitLight(int cell, ElementalState element) {
		UnitScript caster = sInstanciatedUnit[ActiveUnit];
		UnitScript target = sInstanciatedUnit[sGrid.GridData[cell].UnitIndexOnSquare];
		// The slot is where the targeted spirit sits in the caster's three spirits, which fixes
		// its power.
		int slot = Array.IndexOf(caster.UnitAbilities.Spirit, caster.AbilityToTarget);
		float power = caster.UnitAbilities.Power[slot] * TestElements(0, element, caster.UnitPrimaryElement, caster.UnitID) + caster.ExtraAttack;
		// This mirrors DamageUnit's share per turn. Power 20, caster affinity 1.5 and ExtraAttack
		// 5 give 35. A target affinity of 0.5 and OverTime 1 then give 35 × 0.5 / 2 = 8.75.
		target.anticipateddamage = power * TestElements(1, element, target.UnitPrimaryElement, target.UnitID) / (1 + (int)sAbilityManager.AbilityList[caster.AbilityToTarget].EffectType.OverTime);
	}

	// The whole level is shown once the splash screen is gone.
	void DisplayAllLevel() {
		SplashScreen.SetActive(false);
	}

	/*****CONFIG INPUT*****/

	ConfigScript.PlayableUnit InputUnit(int i) {
		return i < 3 ? sConfig.ingameinput.playerplayableunits[i] : sConfig.ingameinput.enemyplayableunits[i - 3];
	}

	static ElementalState Element(string element) {
		// Matched by substring with Fire tested first; a string naming neither, even an empty one,
		// gives earth.
		if(element.Contains("Fire")) {
			return ElementalState.FireNormal;
		}
		return element.Contains("Water") ? ElementalState.WaterNormal : ElementalState.EarthNormal;
	}

	// The units the meta world sends are the playable ones.
	void PreInitInGameStructures() {
		for(int i = 0; i < 6; i++) {
			UnitsPlayableFlex[i] = InputUnit(i).playerindexenable;
		}
	}

	// The spirits of the match take the element, rarity and meta card of their design data.
	void PreInitSkyStats() {
		// The meta spirit list is read from the object tagged SpiritTemplate, which the meta world
		// supplies.
		SpiritTemplate[] templates = GameObject.FindGameObjectWithTag("SpiritTemplate").GetComponent<SpiritTemplateScript>().SpiritCardsList;
		for(int i = 0; i < 6; i++) {
			if(!UnitsPlayableFlex[i]) {
				continue;
			}
			foreach(ConfigScript.PlayableSpirit spirit in new[] { InputUnit(i).playablemelee, InputUnit(i).playableranged, InputUnit(i).playablesupport }) {
				// AbilityList is shared by spirit index. Two units carrying the same spirit write
				// to the same entry, and the later unit in index order wins. Enum.Parse throws on
				// a rarity name that Factor_Rarity lacks.
				Ability ability = sAbilityManager.AbilityList[spirit.index];
				ability.EffectType.ES = Element(spirit.element);
				ability.Stars = (Rarity)(int)Enum.Parse(typeof(Factor_Rarity), spirit.rarity);
				// -1 when no template matches both the in-game index and the name.
				ability.Stats.MetaSpiritIndex = Array.FindIndex(templates, t => t.SpiritInGameIndex == spirit.index && t.SpiritName == spirit.name);
			}
		}
	}

	// Each unit gets the model of its skin, its cell, health, element and spirits.
	void PostInitInGameStructures() {
		for(int i = 0; i < 6; i++) {
			ConfigScript.PlayableUnit u = InputUnit(i);
			if(!u.playerindexenable) {
				continue;
			}
			// Parented without keeping world position, so the model takes its local placement
			// under the unit's object.
			GameObject model = Instantiate(sUnitsManager.UnitList[u.playerindex].PrefabGO);
			model.name = u.playermodel;
			model.transform.SetParent(InstanciatedUnit[i].transform, false);
			sInstanciatedUnit[i].CurrentGridID = u.position;
			sInstanciatedUnit[i].maxhitpoints = u.maxhitpoints;
			sInstanciatedUnit[i].hitpoints = u.maxhitpoints;
			sInstanciatedUnit[i].UnitPrimaryElement = Element(u.element);
			ConfigScript.PlayableSpirit[] spirits = { u.playablemelee, u.playableranged, u.playablesupport };
			// Slot order is melee, ranged, support, the same order Confirm's slot numbers use.
			for(int k = 0; k < 3; k++) {
				sInstanciatedUnit[i].UnitAbilities.Spirit[k] = spirits[k].index;
				sInstanciatedUnit[i].UnitAbilities.Power[k] = spirits[k].power;
				sInstanciatedUnit[i].UnitAbilities.Level[k] = spirits[k].level;
			}
		}
	}

	/*****BUTTONS*****/

	// The Attack button: the fight starts (and, from the meta world, its countdown).
	public void Attack() {
		audiomanager.SetupClip(2, AudioTag.button_press, AudioMix.UI_Dry);
		audiomanager.Play(2);
		// The button is disabled so the fight cannot be started twice.
		GameObject.Find("AtkButtonR").GetComponent<Button>().interactable = false;
		ExecuteGame = true;
		ExecuteGameNoReset = true;
		GameReadyToStart = true;
		EntranceEnable = true;
		if(sConfig.FromMeta) {
			// EndScript.Execute cancels this repeat by the name "Countdown", so the two strings
			// must match.
			InvokeRepeating("Countdown", 1f, 1f);
		}
	}

	// The Confirm buttons (0 melee, 1 ranged, 2 support): the previewed spirit is cast; support casts the unit's support spirit on itself.
	public void Confirm(int slot) {
		audiomanager.SetupClip(2, AudioTag.button_press, AudioMix.UI_Dry);
		audiomanager.Play(2);
		UnitScript unit = sInstanciatedUnit[ActiveUnit];
		// Only support changes the target here. Melee and ranged cast whatever spirit and cell the
		// preview already set on the unit.
		if(slot == 2) {
			unit.AbilityToTarget = unit.UnitAbilities.Spirit[2];
			unit.PositionToTarget = unit.CurrentGridID;
		}
		unit.Cast();
	}
}
