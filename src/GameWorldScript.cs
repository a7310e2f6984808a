/*
 * Sets up a turn-based battle scene and places its enemy units. Awake spawns the environment
 * picked by the Config object, hides the confirm buttons and allocates the unit arrays. Start,
 * which Unity runs after Awake, fills those arrays: it collects the HUD and per-slot bar
 * references, starts the ambient audio, instantiates the units, and either runs the meta-driven
 * setup or sets default ability values. It then builds the play order. RandomEnemyUnitPositions
 * reads sInstanciatedUnit[3..5], so it only works after Start has filled them, and Countdown
 * drives the on-screen timer and triggers Retreat when time runs out.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;
using Blaze;


public partial class GameWorldScript : MonoBehaviour {

	/// <summary>
	/// Uses one random value to pick one of the six orderings of enemy slots 3, 4 and 5, each with
	/// a 1/6 band. For example, v = 0.4 falls in (2/6, 3/6], giving first = 4, second = 3, third =
	/// 5. Random.value can return exactly 1, which lands in the final else.
	/// </summary>
	public void RandomEnemyUnitPositions(){
		int firstEnemy, secondEnemy, thirdEnemy;
		float v = UnityEngine.Random.value;
		if (v <= 1f / 6f) {
			firstEnemy = 3;
			secondEnemy = 4;
			thirdEnemy = 5;
		} else if (v <= 2f / 6f) {
			firstEnemy = 3;
			secondEnemy = 5;
			thirdEnemy = 4;
		} else if (v <= 3f / 6f) {
			firstEnemy = 4;
			secondEnemy = 3;
			thirdEnemy = 5;
		} else if (v <= 4f / 6f) {
			firstEnemy = 4;
			secondEnemy = 5;
			thirdEnemy = 3;
		} else if (v <= 5f / 6f) {
			firstEnemy = 5;
			secondEnemy = 3;
			thirdEnemy = 4;
		} else {
			firstEnemy = 5;
			secondEnemy = 4;
			thirdEnemy = 3;
		}
		// Each rank draws its own value and gets one of four grid IDs at 1/4 chance each. The
		// three ranks use disjoint sets (154/155/138/139, 121/122/105/106, 72/89/73/88), so no two
		// enemies are placed on the same cell.
		float w = UnityEngine.Random.value;
		if (w <= 0.25f) {
			sInstanciatedUnit[firstEnemy].CurrentGridID = 154;
		} else if (w <= 0.5f) {
			sInstanciatedUnit[firstEnemy].CurrentGridID = 155;
		} else if (w <= 0.75f) {
			sInstanciatedUnit[firstEnemy].CurrentGridID = 138;
		} else {
			sInstanciatedUnit[firstEnemy].CurrentGridID = 139;
		}
		float x = UnityEngine.Random.value;
		if (x <= 0.25f) {
			sInstanciatedUnit[secondEnemy].CurrentGridID = 121;
		} else if (x <= 0.5f) {
			sInstanciatedUnit[secondEnemy].CurrentGridID = 122;
		} else if (x <= 0.75f) {
			sInstanciatedUnit[secondEnemy].CurrentGridID = 105;
		} else {
			sInstanciatedUnit[secondEnemy].CurrentGridID = 106;
		}
		float y = UnityEngine.Random.value;
		if (y <= 0.25f) {
			sInstanciatedUnit[thirdEnemy].CurrentGridID = 72;
		} else if (y <= 0.5f) {
			sInstanciatedUnit[thirdEnemy].CurrentGridID = 89;
		} else if (y <= 0.75f) {
			sInstanciatedUnit[thirdEnemy].CurrentGridID = 73;
		} else {
			sInstanciatedUnit[thirdEnemy].CurrentGridID = 88;
		}
	}
	/// <summary>
	/// The environment index from the Config object selects which prefab set to spawn. An index
	/// outside environmentslist throws here, before any other setup runs.
	/// </summary>
	private void Awake () {
		int EnvNumber = GameObject.FindGameObjectWithTag ("Config").GetComponent<ConfigScript> ().EnvironmentIndex;
		Instantiate (environmentslist [EnvNumber].terrain);
		Instantiate (environmentslist [EnvNumber].static_env);
		Instantiate (environmentslist [EnvNumber].background);
		Instantiate (environmentslist [EnvNumber].background_sky);
		// The buttons are looked up by tag while still active, because tag lookup does not return
		// inactive objects. They are only hidden afterwards.
		ConfirmButtonMelee = GameObject.FindGameObjectWithTag ("ConfirmMelee");
		ConfirmButtonRange = GameObject.FindGameObjectWithTag ("ConfirmRange");
		ConfirmButtonSupport = GameObject.FindGameObjectWithTag ("ConfirmSupport");
		ConfirmButtonMelee.transform.FindChild ("Text").GetComponent<Text> ().text = Localization.Get ("ConfirmMelee");
		ConfirmButtonRange.transform.FindChild ("Text").GetComponent<Text> ().text = Localization.Get ("ConfirmRanged");
		ConfirmButtonSupport.transform.FindChild ("Text").GetComponent<Text> ().text = Localization.Get ("ConfirmSupport");
		ConfirmButtonMelee.transform.FindChild ("Text2").GetComponent<Text> ().text = Localization.Get ("Confirm");
		ConfirmButtonRange.transform.FindChild ("Text2").GetComponent<Text> ().text = Localization.Get ("Confirm");
		ConfirmButtonSupport.transform.FindChild ("Text2").GetComponent<Text> ().text = Localization.Get ("Confirm");
		ConfirmArrow = GameObject.FindGameObjectWithTag ("ConfirmArrow");
		ConfirmButtonMelee.SetActive (false);
		ConfirmButtonRange.SetActive (false);
		ConfirmButtonSupport.SetActive (false);
		ConfirmArrow.SetActive (false);
		// Both unit arrays take their length from Unit, but Start fills them. Code that reads them
		// before Start's loop sees null entries. UnitsPreInitDone is fixed at six entries
		// regardless of Unit.Length.
		InstanciatedUnit = new GameObject[Unit.Length];
		sInstanciatedUnit = new UnitScript [Unit.Length];
		UnitsPreInitDone = new bool[6];
		Input.multiTouchEnabled = false;
	}
	/// <summary>
	/// Runs after every Awake, so Awake's arrays already exist here. Each lookup below uses
	/// FindChild or tag searches whose paths must match the scene hierarchy exactly. A missing
	/// child makes the following .gameObject or GetComponent throw.
	/// </summary>
	private void Start () {
		MetaGO = GameObject.FindGameObjectWithTag ("Meta");
		// The Meta object is optional. Without it, sMeta, sLevelsList and sMissionDialogs stay
		// unset, so later code using them depends on the scene having one.
		if (MetaGO != null) 
		{
			sMeta = MetaGO.GetComponent<MetaWorldScript> ();
			LevelsListGO = MetaGO.GetComponent<MetaWorldScript> ().LevelsListGO;
			sLevelsList = LevelsListGO.GetComponent<LevelsListScript> ();
			DialogsGO = MetaGO.GetComponent<MetaWorldScript> ().DialogsGO;
			sMissionDialogs = DialogsGO.GetComponent<MissionDialogsScript>();
		}
		GameObject.Find ("FadeToBlackScreen").GetComponent<Blaze.Animatable> ().FadeOut ();
		uMissionDialog = GameObject.FindGameObjectWithTag ("MissionDialog");
		// The dialog is found, given its localized text and then deactivated, in that order, since
		// tag lookup would miss it once it is inactive.
		uMissionDialog.transform.FindChild("Collect").transform.FindChild("CollectText").GetComponent<Text>().text = Blaze.Localization.Get("DialogContinue");
		uMissionDialog.SetActive (false);
		RTLightTargetUpdate = false;
		CardEnable = new bool[3];
		CardEnable [0] = false;
		CardEnable [1] = false;
		CardEnable [2] = false;
		
		PlayerTurnEntranceEnable = false;
		PlayerTurnExitEnable = false;
		EnemyTurnEntranceEnable = false;
		EnemyTurnExitEnable = false;
		
		PlayerTurnIsVisible = false;
		EnemyTurnIsVisible = false;
		FirstTimeDone = false;
		InitHealthDone = false;
		ExecuteGame = false;
		ExecuteGameNoReset = false;
		
		EndGameTimerEnable = false;
		StopTestingForEndGame = false;
		
		SwitchOpponentEnable = false;
		HoldCardActivated = false;
		HoldCardActivatedFirstTime = false;
		HoldCardActivatedExit = false;
		Ctransition = 0;

		isTargeting = false;
		
		UI_Root = GameObject.FindGameObjectWithTag ("UIRoot");
		CameraRoot = GameObject.FindGameObjectWithTag ("CameraRoot");
		audiomanager = GameObject.FindGameObjectWithTag ("Init").GetComponent<AudioManagerScript> ();
		// Hands audio from index 0 over to index 1: index 1 gets the ambient clip and is set to
		// loop before its fade-in starts.
		audiomanager.StopFade (0, 2);
		audiomanager.SetupClip (1, AudioTag.ambient, 1);
		audiomanager.Loop (1, true);
		audiomanager.StartFade (1, 2, 1);
		
		UI_Status_AttackEnable = new bool[6];
		UI_Status_ShieldEnable = new bool[6];
		UI_Status_DamageEnable = new bool[6];
		UI_Status_MoveEnable = new bool[6];
		
		// The sign arrays keep the default 0 for every slot. Only the enable flags are set
		// explicitly by the loop below.
		UI_Status_AttackSign = new int[6];
		UI_Status_ShieldSign = new int[6];
		UI_Status_DamageSign = new int[6];
		UI_Status_MoveSign = new int[6];
		
		for(var i = 0; i < 6; i += 1)
		{
			UI_Status_AttackEnable[i] = false;
			UI_Status_ShieldEnable[i] = false;
			UI_Status_DamageEnable[i] = false;
			UI_Status_MoveEnable[i] = false;
		}
		
		UI_HealthBar = new GameObject[6];
		UI_HealthBarT = new GameObject[6];
		UI_HealthBarBG = new GameObject[6];
		UI_DamagePreview = new GameObject[6];
		UI_DamagePreviewTL = new GameObject[6];
		UI_DamagePreviewTR = new GameObject[6];
		UI_Status = new GameObject[6];
		
		// Slots 0 to 5 follow one naming pattern (HB<n>Holder/HealthBarBG<n>/HealthBar<n>). Adding
		// or renaming a slot means changing both the scene hierarchy and these paths.
		UI_HealthBar [0] = UI_Root.transform.FindChild ("HB0Holder/HealthBarBG0/HealthBar0").gameObject;
		UI_HealthBarT [0] = UI_Root.transform.FindChild ("HB0Holder/HealthBarBG0/HealthBar0/HealthBarT0").gameObject;
		UI_HealthBarBG [0] = UI_Root.transform.FindChild ("HB0Holder/HealthBarBG0").gameObject;
		UI_DamagePreview [0] = UI_Root.transform.FindChild ("HB0Holder/HealthBarBG0/HealthBar0/DamagePreview0").gameObject;
		UI_DamagePreviewTL [0] = UI_Root.transform.FindChild ("HB0Holder/HealthBarBG0/HealthBar0/DamagePreview0/DamagePreviewTL").gameObject;
		UI_DamagePreviewTR [0] = UI_Root.transform.FindChild ("HB0Holder/HealthBarBG0/HealthBar0/DamagePreview0/DamagePreviewTR").gameObject;
		UI_Status [0] = UI_Root.transform.FindChild ("Status0Holder").gameObject;

		UI_HealthBar [1] = UI_Root.transform.FindChild ("HB1Holder/HealthBarBG1/HealthBar1").gameObject;
		UI_HealthBarT [1] = UI_Root.transform.FindChild ("HB1Holder/HealthBarBG1/HealthBar1/HealthBarT1").gameObject;
		UI_HealthBarBG [1] = UI_Root.transform.FindChild ("HB1Holder/HealthBarBG1").gameObject;
		UI_DamagePreview [1] = UI_Root.transform.FindChild ("HB1Holder/HealthBarBG1/HealthBar1/DamagePreview1").gameObject;
		UI_DamagePreviewTL [1] = UI_Root.transform.FindChild ("HB1Holder/HealthBarBG1/HealthBar1/DamagePreview1/DamagePreviewTL").gameObject;
		UI_DamagePreviewTR [1] = UI_Root.transform.FindChild ("HB1Holder/HealthBarBG1/HealthBar1/DamagePreview1/DamagePreviewTR").gameObject;
		UI_Status [1] = UI_Root.transform.FindChild ("Status1Holder").gameObject;

		UI_HealthBar [2] = UI_Root.transform.FindChild ("HB2Holder/HealthBarBG2/HealthBar2").gameObject;
		UI_HealthBarT [2] = UI_Root.transform.FindChild ("HB2Holder/HealthBarBG2/HealthBar2/HealthBarT2").gameObject;
		UI_HealthBarBG [2] = UI_Root.transform.FindChild ("HB2Holder/HealthBarBG2").gameObject;
		UI_DamagePreview [2] = UI_Root.transform.FindChild ("HB2Holder/HealthBarBG2/HealthBar2/DamagePreview2").gameObject;
		UI_DamagePreviewTL [2] = UI_Root.transform.FindChild ("HB2Holder/HealthBarBG2/HealthBar2/DamagePreview2/DamagePreviewTL").gameObject;
		UI_Status [2] = UI_Root.transform.FindChild ("Status2Holder").gameObject;
		UI_DamagePreviewTR [2] = UI_Root.transform.FindChild ("HB2Holder/HealthBarBG2/HealthBar2/DamagePreview2/DamagePreviewTR").gameObject;

		UI_HealthBar [3] = UI_Root.transform.FindChild ("HB3Holder/HealthBarBG3/HealthBar3").gameObject;
		UI_HealthBarT [3] = UI_Root.transform.FindChild ("HB3Holder/HealthBarBG3/HealthBar3/HealthBarT3").gameObject;
		UI_HealthBarBG [3] = UI_Root.transform.FindChild ("HB3Holder/HealthBarBG3").gameObject;
		UI_DamagePreview [3] = UI_Root.transform.FindChild ("HB3Holder/HealthBarBG3/HealthBar3/DamagePreview3").gameObject;
		UI_DamagePreviewTL [3] = UI_Root.transform.FindChild ("HB3Holder/HealthBarBG3/HealthBar3/DamagePreview3/DamagePreviewTL").gameObject;
		UI_DamagePreviewTR [3] = UI_Root.transform.FindChild ("HB3Holder/HealthBarBG3/HealthBar3/DamagePreview3/DamagePreviewTR").gameObject;
		UI_Status [3] = UI_Root.transform.FindChild ("Status3Holder").gameObject;

		UI_HealthBar [4] = UI_Root.transform.FindChild ("HB4Holder/HealthBarBG4/HealthBar4").gameObject;
		UI_HealthBarT [4] = UI_Root.transform.FindChild ("HB4Holder/HealthBarBG4/HealthBar4/HealthBarT4").gameObject;
		UI_HealthBarBG [4] = UI_Root.transform.FindChild ("HB4Holder/HealthBarBG4").gameObject;
		UI_DamagePreview [4] = UI_Root.transform.FindChild ("HB4Holder/HealthBarBG4/HealthBar4/DamagePreview4").gameObject;
		UI_DamagePreviewTL [4] = UI_Root.transform.FindChild ("HB4Holder/HealthBarBG4/HealthBar4/DamagePreview4/DamagePreviewTL").gameObject;
		UI_DamagePreviewTR [4] = UI_Root.transform.FindChild ("HB4Holder/HealthBarBG4/HealthBar4/DamagePreview4/DamagePreviewTR").gameObject;
		UI_Status [4] = UI_Root.transform.FindChild ("Status4Holder").gameObject;

		UI_HealthBar [5] = UI_Root.transform.FindChild ("HB5Holder/HealthBarBG5/HealthBar5").gameObject;
		UI_HealthBarT [5] = UI_Root.transform.FindChild ("HB5Holder/HealthBarBG5/HealthBar5/HealthBarT5").gameObject;
		UI_HealthBarBG [5] = UI_Root.transform.FindChild ("HB5Holder/HealthBarBG5").gameObject;
		UI_DamagePreview [5] = UI_Root.transform.FindChild ("HB5Holder/HealthBarBG5/HealthBar5/DamagePreview5").gameObject;
		UI_DamagePreviewTL [5] = UI_Root.transform.FindChild ("HB5Holder/HealthBarBG5/HealthBar5/DamagePreview5/DamagePreviewTL").gameObject;
		UI_DamagePreviewTR [5] = UI_Root.transform.FindChild ("HB5Holder/HealthBarBG5/HealthBar5/DamagePreview5/DamagePreviewTR").gameObject;
		UI_Status [5] = UI_Root.transform.FindChild ("Status5Holder").gameObject;

		// Boost bars follow the same per-slot pattern under BB<n>Holder. They share slot indices
		// with the health bars, as the scaling loop further down assumes.
		UI_BoostBar = new GameObject[6];
		UI_BoostBarBG = new GameObject[6];
		UI_BoostPreview = new GameObject[6];
		
		UI_BoostBar [0] = UI_Root.transform.FindChild ("BB0Holder/BoostBarBG0/BoostBar0").gameObject;
		UI_BoostBarBG [0] = UI_Root.transform.FindChild ("BB0Holder/BoostBarBG0").gameObject;
		UI_BoostPreview [0] = UI_Root.transform.FindChild ("BB0Holder/BoostBarBG0/BoostBar0/BoostPreview0").gameObject;

		UI_BoostBar [1] = UI_Root.transform.FindChild ("BB1Holder/BoostBarBG1/BoostBar1").gameObject;
		UI_BoostBarBG [1] = UI_Root.transform.FindChild ("BB1Holder/BoostBarBG1").gameObject;
		UI_BoostPreview [1] = UI_Root.transform.FindChild ("BB1Holder/BoostBarBG1/BoostBar1/BoostPreview1").gameObject;

		UI_BoostBar [2] = UI_Root.transform.FindChild ("BB2Holder/BoostBarBG2/BoostBar2").gameObject;
		UI_BoostBarBG [2] = UI_Root.transform.FindChild ("BB2Holder/BoostBarBG2").gameObject;
		UI_BoostPreview [2] = UI_Root.transform.FindChild ("BB2Holder/BoostBarBG2/BoostBar2/BoostPreview2").gameObject;

		UI_BoostBar [3] = UI_Root.transform.FindChild ("BB3Holder/BoostBarBG3/BoostBar3").gameObject;
		UI_BoostBarBG [3] = UI_Root.transform.FindChild ("BB3Holder/BoostBarBG3").gameObject;
		UI_BoostPreview [3] = UI_Root.transform.FindChild ("BB3Holder/BoostBarBG3/BoostBar3/BoostPreview3").gameObject;

		UI_BoostBar [4] = UI_Root.transform.FindChild ("BB4Holder/BoostBarBG4/BoostBar4").gameObject;
		UI_BoostBarBG [4] = UI_Root.transform.FindChild ("BB4Holder/BoostBarBG4").gameObject;
		UI_BoostPreview [4] = UI_Root.transform.FindChild ("BB4Holder/BoostBarBG4/BoostBar4/BoostPreview4").gameObject;

		UI_BoostBar [5] = UI_Root.transform.FindChild ("BB5Holder/BoostBarBG5/BoostBar5").gameObject;
		UI_BoostBarBG [5] = UI_Root.transform.FindChild ("BB5Holder/BoostBarBG5").gameObject;
		UI_BoostPreview [5] = UI_Root.transform.FindChild ("BB5Holder/BoostBarBG5/BoostBar5/BoostPreview5").gameObject;
		
		UI_PlayerTurn = UI_Root.transform.FindChild ("DisplayTurn/PlayerTurnHolder/PlayerTurn").gameObject;
		UI_EnemyTurn = UI_Root.transform.FindChild ("DisplayTurn/EnemyTurnHolder/EnemyTurn").gameObject;

		UI_PlayerTurn.transform.FindChild("Text").GetComponent<Text>().text = Blaze.Localization.Get("PlayerTurn");
		UI_EnemyTurn.transform.FindChild("Text").GetComponent<Text>().text = Blaze.Localization.Get("EnemyTurn");
		
		UnitVisualHealth = new float[6];
		UnitVisualBoost = new float[6];
		
		// GameObject.Find, like the tag lookups, only finds active objects. All of these popups
		// and menus are therefore fetched first and deactivated after. The VictoryWindowPopup and
		// LevelUpR components are read after SetActive(false), which GetComponent still allows.
		YouWin = GameObject.FindGameObjectWithTag ("YouWin");
		YouLose = GameObject.FindGameObjectWithTag ("YouLost");
		YouRetreat = GameObject.Find ("YouRetreatR");
		HUD_TopRight = GameObject.Find ("HUD_TopRight");
		HUD_TopLeft = GameObject.Find ("HUD_TopLeft");
		
		HUD_TopPreview = GameObject.Find ("HUD_TopPreview");
		HUD_DuringGame = GameObject.Find ("HUD_DuringGame");
		
		HUD_TopPreview.transform.FindChild("Name").GetComponent<Text>().text = Blaze.Localization.Get("Opponent");
		
		LevelUp = GameObject.Find ("LevelUpR");
		levelUpWindowPopup = LevelUp.GetComponent<LevelUpR>();
		//Debug
		DebugMenu = GameObject.Find ("Debug_Menu");
		//Retreat
		RetreatMenu = GameObject.Find ("Retreat_Menu");
		
		SplashScreen = GameObject.FindGameObjectWithTag ("SplashScreen");
		
		YouWin.SetActive (false);
		
		youWinVictoryWindowPopup = YouWin.GetComponent<VictoryWindowPopup>();
		
		YouLose.SetActive (false);
		
		youLoseWindowPopup = YouLose.GetComponent<VictoryWindowPopup>();
		
		YouRetreat.SetActive (false);
		
		youRetreatWindowPopup = YouRetreat.GetComponent<VictoryWindowPopup>();

		LevelUp.SetActive (false);
		
		DebugMenu.SetActive (false);
		
		RetreatMenu.SetActive (false);
		
		UI_TimerHealthActive = new bool[6];
		UI_TimerBoostActive = new bool[6];
		
		StartTransitionIn = new bool[6];
		StartTransitionOut = new bool[6];
		
		UI_DeltaBoost = new float[6];
		UI_DeltaHealth = new float[6];
		
		UI_TimerHealth = new float[6];
		UI_TimerBoost = new float[6];

		Grid = GameObject.FindGameObjectWithTag ("Grid");
		sGrid = Grid.GetComponent<GridScript>();
		
		Config = GameObject.FindGameObjectWithTag("Config");
		sConfig = Config.GetComponent<ConfigScript>();
		
		// StartingLevel later chooses between the Unit2 and Unit prefab sets and between the
		// UnitsPlayable and UnitsPlayableFlex masks.
		StartingLevel = sConfig.LoadLevel;
		
		UnitsManagerGO = GameObject.FindGameObjectWithTag ("UnitsManager");
		sUnitsManager = UnitsManagerGO.GetComponent<UnitsManagerScript>();

		intCamera = GameObject.FindGameObjectWithTag ("MainCamera");
		sintCamera = intCamera.GetComponent<Camera> ();
		
		AbilityManager = GameObject.FindGameObjectWithTag ("AbilityManager");
		sAbilityManager = AbilityManager.GetComponent<AbilityScript>();
		
		NextButton = GameObject.FindGameObjectWithTag ("NextButton");
		
		fightstartscript = gameObject.AddComponent<FightStartScript>();
		EnemyTurn = false;
		
		GameReadyToStart = false;
		
		UpdateLight = false;
		StartLightPosition = new Vector3 ();
		EndLightPosition = new Vector3 ();
		StopUpdatingMaterials = false;
		
		LightPrefab = Resources.Load ("Prefabs/SpiritLight") as GameObject;
		
		ShadowVolumeGO = GameObject.FindGameObjectWithTag ("Shadow");
		
		PressStart = false;
		PressStartTimer = Time.time;
		CardsPreviewGO = GameObject.FindGameObjectWithTag ("StartCards");
		
		// These are offsets that, added to each card's position, bring all three cards to one
		// point. With cards at x = 0, 2, 4, the left offsets are 1, -1 and -3, so every card
		// reaches x = 1, the midpoint of cards 1 and 2. The right offsets are 3, 1 and -1, so
		// every card reaches x = 3, the midpoint of cards 2 and 3.
		Card1PosLeft = 0.5f*(CardsPreviewGO.transform.FindChild("card_02/card").transform.position - CardsPreviewGO.transform.FindChild("card_01/card").transform.position);
		Card2PosLeft = Card1PosLeft + (CardsPreviewGO.transform.FindChild("card_01/card").transform.position - CardsPreviewGO.transform.FindChild("card_02/card").transform.position);
		Card3PosLeft = Card1PosLeft + (CardsPreviewGO.transform.FindChild("card_01/card").transform.position - CardsPreviewGO.transform.FindChild("card_03/card").transform.position);
		
		Card3PosRight = 0.5f*(CardsPreviewGO.transform.FindChild("card_02/card").transform.position - CardsPreviewGO.transform.FindChild("card_03/card").transform.position);
		Card2PosRight = Card3PosRight + (CardsPreviewGO.transform.FindChild("card_02/card").transform.position - CardsPreviewGO.transform.FindChild("card_01/card").transform.position);
		Card1PosRight = Card3PosRight + (CardsPreviewGO.transform.FindChild("card_03/card").transform.position - CardsPreviewGO.transform.FindChild("card_01/card").transform.position);
		
		
		StatsCard1 = CardsPreviewGO.transform.FindChild("card_01/statcardholder/statcardR").gameObject;
		StatsCard2 = CardsPreviewGO.transform.FindChild("card_02/statcardholder/statcardR").gameObject;
		StatsCard3 = CardsPreviewGO.transform.FindChild("card_03/statcardholder/statcardR").gameObject;
		
		StatsCard1.SetActive (false);
		StatsCard2.SetActive (false);
		StatsCard3.SetActive (false);
		
		StopFadeOut = false;
		StartFadeIn = false;
		StartFadeOut = false;

		// Runs once per Start, so the 1.35 factor is applied once; a second pass would compound
		// it. The loop indexes UI_BoostBarBG by UI_HealthBarBG's length, which holds because both
		// have six entries.
		for (var j = 0; j < UI_HealthBarBG.Length; j++) {
			UI_HealthBarBG[j].transform.localScale *= 1.35f;
			UI_BoostBarBG[j].transform.localScale *= 1.35f;
		}
		DoNotAttachLight = false;
		// The meta pre-init must run before the units below are instantiated, and
		// PostInitInGameStructures after them. The two calls bracket the instantiation loop.
		if (sConfig.FromMeta) {
			PreInitInGameStructures ();
			PreInitSkyStats();
		}
		// Level 1 indexes Unit2 with the same i, so Unit2 must be at least as long as Unit. The
		// first half of the slots are friends and the rest are enemies. With six units, 0 to 2 are
		// friends and 3 to 5 are enemies; with five, integer division gives 2, so only 0 and 1 are
		// friends.
		for (var i = 0; i < Unit.Length; i++) {
			if (StartingLevel == 1) {
				InstanciatedUnit [i] = Instantiate (Unit2 [i]);
			} else {
				InstanciatedUnit [i] = Instantiate (Unit [i]);
			}
			
			sInstanciatedUnit [i] = InstanciatedUnit [i].GetComponent<UnitScript>();

			sInstanciatedUnit [i].UnitID =  i;
			
			if(i < Unit.Length / 2){
				sInstanciatedUnit[i].isEnemy = false;
			}
			else{
				sInstanciatedUnit[i].isEnemy = true;
			}

			// Slots not playable on level 1 or 2 are marked dead with 0 hitpoints and deactivated,
			// rather than removed, so array indices stay stable. Any other level keeps every unit.
			if (StartingLevel == 1) {
				if (!UnitsPlayable [i]) {
					sInstanciatedUnit [i].hitpoints = 0;
					sInstanciatedUnit [i].isDead = true;
					InstanciatedUnit [i].SetActive (false);
				}
			} else if (StartingLevel == 2) {
				if (UnitsPlayableFlex [i] == false) {
					sInstanciatedUnit [i].hitpoints = 0;
					sInstanciatedUnit [i].isDead = true;
					InstanciatedUnit [i].SetActive (false);
				}
			}
		}
		if (sConfig.FromMeta) {
			PostInitInGameStructures ();
			ShowRetreatAndTimer();
		} else {
			// Without meta data, each of the three ability slots of units 0 to 5 gets level 1. Its
			// power is the ability's EffectType.Intensity, truncated to int. The loop count is
			// fixed at 6, so Unit must have at least six entries on this path.
			for (var i = 0; i < 6; i++) {
				sInstanciatedUnit [i].UnitAbilities.Level [0] = 1;
				sInstanciatedUnit [i].UnitAbilities.Level [1] = 1;
				sInstanciatedUnit [i].UnitAbilities.Level [2] = 1;
				sInstanciatedUnit [i].UnitAbilities.Power [0] = (int)sAbilityManager.AbilityList [sInstanciatedUnit [i].UnitAbilities.Spirit [0]].EffectType.Intensity;
				sInstanciatedUnit [i].UnitAbilities.Power [1] = (int)sAbilityManager.AbilityList [sInstanciatedUnit [i].UnitAbilities.Spirit [1]].EffectType.Intensity;
				sInstanciatedUnit [i].UnitAbilities.Power [2] = (int)sAbilityManager.AbilityList [sInstanciatedUnit [i].UnitAbilities.Spirit [2]].EffectType.Intensity;
			}
		}
		
		// The play-position counters are reset before GenerateStartPlayOrder fills the order
		// arrays. Friends and enemies each hold three entries, and the combined order holds six.
		playorderFriends = new int[3];
		playorderEnemies = new int[3];
		playorder = new int[6];
		currentplaypositionFriends = 0;
		currentplaypositionEnemies = 0;
		
		GenerateStartPlayOrder ();
		
		// With the splash screen skipped, the level display is triggered immediately instead.
		if (sConfig.DontDisplaySplashScreen) {
			SplashScreen.SetActive (false);
			DisplayAllLevel();
			
		}
		wasKilled = new bool[3];

		// The meta path fills the top-right HUD from the config's player info and global energy
		// cap, localizes the attack button and opens the intro dialog. Otherwise the attack button
		// is moved in directly.
		if (sConfig.FromMeta) {
			FindObjectOfType<HUDTopRight> ().UpdateInfosInit (sConfig.ingameinput.playerInfoInput.SoftCash, sConfig.ingameinput.playerInfoInput.HardCash, sConfig.ingameinput.playerInfoInput.Energy, sConfig.ingameinput.globalparam.Energy_FreeMax, sConfig.ingameinput.playerInfoInput.Crowns);
			GameObject.Find ("AtkButtonR").transform.FindChild("Text").GetComponent<Text> ().text = Localization.Get ("AttackButton");
			Init_HUDTopPreview ();
			DisplayIntroDialog ();
		} else {
			MoveInAttackButton();
		}
	}
	
	/// <summary>
	/// seconds is decremented before the test. When it reaches 0, the repeating invoke is cancelled
	/// and Retreat runs, yet the text still updates to show 0:00. For example, 75 becomes 74, so
	/// minutes = 1 and 74 % 60 = 14, giving "1:14"; 65 becomes 64, and 4 &lt; 10 selects ":0",
	/// giving "1:04".
	/// </summary>
	private void Countdown()
	{
		if (--seconds == 0)
		{
			CancelInvoke("Countdown");
			Retreat();
		}
		minutes = seconds / 60;
		if(seconds % 60 < 10)
			deuxPoints = ":0";
		else
			deuxPoints = ":";
		CountDownValue.text = minutes + deuxPoints + (seconds % 60).ToString();
	}
	/// <summary>
	/// Start calls this only on the meta path. It reveals the retreat button and the timer under
	/// HUD_DuringGame, and both must exist as its direct children.
	/// </summary>
	public void ShowRetreatAndTimer(){

		HUD_DuringGame.transform.FindChild ("RetreatButton").gameObject.SetActive(true);
		HUD_DuringGame.transform.FindChild ("Timer").gameObject.SetActive (true);
	}
}
