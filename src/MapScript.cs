/*
 * Drives the world map screen. It caches the marker objects for each zone and shows each zone as
 * locked, new mission, opponent or empty, using the map flags held by MetaWorldScript. It also
 * fills and opens the prepare-to-fight panel when a zone or a single match is picked. Init must
 * run first: it resolves the meta reference and sets initDone, which Update checks before running
 * two wall-clock timers. One timer grants crystal tickets and the other places opponents in free
 * zones, and both save player info. StartLevelWithDelay arms a one-shot timer that Update turns
 * into a StartLevel call using the levelIndex and envIndex chosen by ClickZone or SingleMatch.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using Blaze;

public class MapScript : MonoBehaviour {

	/// <summary>
	/// Set by the first instance to run Awake; any later copy destroys itself.
	/// </summary>
	public static MapScript m_instance;
	/// <summary>
	/// Indexed by zone number. Init rebuilds these with ten slots and fills indices from 1 upward,
	/// so slot 0 stays null.
	/// </summary>
	public GameObject[] LevelOpportunity;
	public GameObject[] Lock;
	public GameObject[] Opponent;
	int countUnnocupiedZonesVar;
	/// <summary>
	/// Chosen by ClickZone or SingleMatch, then read by StartLevel and by the delayed start in
	/// Update.
	/// </summary>
	int levelIndex;
	int envIndex;

    public GameObject PrepareToFightGO;
    public float totalDamage;
    /// <summary>
    /// Only Init sets this. Until it is true, Update skips the reward and opponent timers.
    /// </summary>
    bool initDone;

	GameObject MetaGO;
	MetaWorldScript sMeta;

	GameObject Text1;
	GameObject Text2;
	GameObject Shaman1;
	GameObject Shaman2;
	GameObject Shaman3;
	GameObject ShamanName1;
	GameObject ShamanName2;
	GameObject ShamanName3;
	GameObject Lock1;
	GameObject Lock2;
	GameObject Health1;
	GameObject Health2;
	GameObject Health3;

	/// <summary>
	/// One-shot delayed match start: StartLevelWithDelay sets these, and Update clears the flag
	/// once Time.time passes MatchTimeStart + MatchTimeDelay.
	/// </summary>
	bool MatchTimeEnable;
	float MatchTimeStart;
	float MatchTimeDelay;

	public GameObject HUD_TopRightGO;
	public GameObject EnergyGO;

	/// <summary>
	/// Keeps a single map object alive across scene loads. Later instances are destroyed, so
	/// m_instance always refers to the first one.
	/// </summary>
	void Awake(){
		if (m_instance == null)
			m_instance = this;
		if (m_instance == this) {
            DontDestroyOnLoad (gameObject);
		} else {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Builds the map view. It localizes the panel, makes sure map data exists, caches the zone
	/// markers, and then lets RefreshStates pick what each zone shows.
	/// </summary>
	public void Init(){
        Debug.Log("Map Init");
        initDone = true;
        // The panel labels are localized once here, and the panel starts hidden until a zone or
        // match is picked.
        if (PrepareToFightGO != null)
        {
            PrepareToFightGO.transform.FindChild("PTFLock1/PTFText1").GetComponent<Text>().text = Localization.Get("PrepareToFightUnlock");
            PrepareToFightGO.transform.FindChild("PTFLock2/PTFText2").GetComponent<Text>().text = Localization.Get("PrepareToFightUnlock");
            PrepareToFightGO.transform.FindChild("PTFTitle").GetComponent<Text>().text = Localization.Get("PTFTitle");
            PrepareToFightGO.SetActive(false);
        }

		// The meta object is looked up by its "Meta" tag only when it is not cached yet, so
		// repeated Init calls reuse it.
		if (MetaGO == null || sMeta == null) {
			MetaGO = GameObject.FindGameObjectWithTag("Meta");
			sMeta = MetaGO.GetComponent<MetaWorldScript>();
		}

		// An empty ZoneEnable means the map state was never built. It must be built before the
		// loops below index ZoneEnable, ZoneNew and ZoneOccupied.
		if (sMeta.sMap.ZoneEnable.Length == 0){
			sMeta.Init_Map();
		}

		LevelOpportunity = new GameObject[10];
		Lock = new GameObject[10];
		Opponent = new GameObject[10];

		if (sMeta.collectedCards.Count > 0 ){
			transform.FindChild("MapPositions/CrystalCenter/SpiritsCollect").gameObject.SetActive(true);
		}else{
			transform.FindChild("MapPositions/CrystalCenter/SpiritsCollect").gameObject.SetActive(false);
		}

		// Zone children are found by the name "MapPositions/Zone" plus the index. All three
		// markers start hidden, so only RefreshStates decides which one appears.
		for (int i=1; i<sMeta.sMap.ZoneEnable.Length; i++){
			LevelOpportunity[i] = transform.FindChild("MapPositions/Zone" + i + "/LevelOpportunity").gameObject;
			LevelOpportunity[i].SetActive(false);

			Lock[i] = transform.FindChild("MapPositions/Zone" + i + "/Lock").gameObject;
			Lock[i].SetActive(false);

			Opponent[i] = transform.FindChild("MapPositions/Zone" + i + "/Opponent").gameObject;
			Opponent[i].SetActive(false);
		}

		// New zones and occupied zones get a FadeOut before RefreshStates fades them in. When a
		// zone is both new and occupied, the new branch is the one taken here.
		for (int i = 1; i < sMeta.sMap.ZoneEnable.Length; i ++){
			if (sMeta.sMap.ZoneNew[i]){
				LevelOpportunity [i].GetComponent<Blaze.Animatable>().FadeOut();
				LevelOpportunity [i].transform.FindChild ("Icon").GetComponent<Blaze.Animatable>().FadeOut();
			}else if (sMeta.sMap.ZoneOccupied[i]){
				Opponent [i].GetComponent<Blaze.Animatable>().FadeOut();
				Opponent [i].transform.FindChild ("OppIcon").GetComponent<Blaze.Animatable>().FadeOut();
			}
		}
		RefreshStates();
		sMeta.MoveOutHUD();
	}

	public void StartLevel(){
		sMeta.StartLevel(levelIndex, envIndex, false);
	}

	/// <summary>
	/// Plays the spend sound. If energy is below the per-match cost, it opens the energy panel
	/// instead of starting; otherwise it arms the timed start that Update completes.
	/// </summary>
	public void StartLevelWithDelay(float delay = 0.0f){
		GameObject.FindGameObjectWithTag("Init").GetComponent<AudioManagerScript>().SetupClip(2, AudioTag.resource_spend, 2);
		GameObject.FindGameObjectWithTag("Init").GetComponent<AudioManagerScript>().Play(2);

		if (sMeta.sPlayerInfoGO.playerinfo[0].Energy < sMeta.sGlobalParameters.Energy_CostPerMatch){
			sMeta.Toggle(sMeta.uEnergyCenter, 0.33f);
			sMeta.uEnergyCenter.GetComponent<CanvasGroup>().interactable = true;
			GameObject.Find("EnergyButtonText").GetComponent<Text>().text = Localization.Get("EnergyText2");
			sMeta.uEnergyCenter.transform.FindChild("Text3").GetComponent<Text>().text = Localization.Get("EnergyBody");
		}else{
		// The start button is made non-interactable so it cannot be pressed again while the timed
		// start is pending.
		PrepareToFightGO.transform.FindChild("GoToInGame").GetComponent<CanvasGroup>().interactable = false;
		int extraEnergy = 0;

		AudioManagerScript sInit = GameObject.FindGameObjectWithTag("Init").GetComponent<AudioManagerScript> ();
		sInit.SetupClip(3, AudioTag.resource_spend, 2);
		sInit.Play(3);

		if (extraEnergy > 0){
			MatchTimeDelay = 0f;
		}else{
			MatchTimeDelay = 0f;
		}

		// From here Update polls the timer and calls sMeta.StartLevel exactly once, then clears
		// MatchTimeEnable.
		MatchTimeStart = Time.time;
		MatchTimeEnable = true;

		GameObject goPlayerInfo = GameObject.FindGameObjectWithTag("PlayerInfo");
		PlayerInfoListScript sPlayerInfoGO = goPlayerInfo.GetComponent<PlayerInfoListScript>();
		sPlayerInfoGO.playerinfo[0].Energy -= extraEnergy;
		Vector3 tmpVector = EnergyGO.transform.position;
		// Pushes the current cash, energy, energy cap and crowns to the top-right HUD.
		HUD_TopRightGO.GetComponent<HUDTopRight>().UpdateInfos(sPlayerInfoGO.playerinfo[0].SoftCash, sPlayerInfoGO.playerinfo[0].HardCash, 
		sPlayerInfoGO.playerinfo[0].Energy, sMeta.sGlobalParameters.Energy_FreeMax, sPlayerInfoGO.playerinfo[0].Crowns, false);
		// Passes a point one unit below the energy widget as the position for the energy update.
		HUD_TopRightGO.GetComponent<HUDTopRight>().UpdateEnergy(true, tmpVector + new Vector3(0,-1,0), false);
		}
	}
	
	/// <summary>
	/// Caches the shaman, name, lock and text objects of the panel and leaves the panel hidden.
	/// SingleMatch and ClickZone use these fields, so this must run before either of them.
	/// </summary>
	public void PrepareToFight_InitializeVariables() {
        PrepareToFightGO.SetActive(true);
        Text1 = PrepareToFightGO.transform.FindChild("PTFLock1/PTFText1").gameObject;
        Text2 = PrepareToFightGO.transform.FindChild("PTFLock2/PTFText2").gameObject;
        Shaman1 = PrepareToFightGO.transform.FindChild("PTFShaman1").gameObject;
        Shaman2 = PrepareToFightGO.transform.FindChild("PTFShaman2").gameObject;
        Shaman3 = PrepareToFightGO.transform.FindChild("PTFShaman3").gameObject;
        ShamanName1 = PrepareToFightGO.transform.FindChild("PTFShamanName1").gameObject;
        ShamanName2 = PrepareToFightGO.transform.FindChild("PTFShamanName2").gameObject;
        ShamanName3 = PrepareToFightGO.transform.FindChild("PTFShamanName3").gameObject;
        Lock1 = PrepareToFightGO.transform.FindChild("PTFLock1").gameObject;
        Lock2 = PrepareToFightGO.transform.FindChild("PTFLock2").gameObject;
        PrepareToFightGO.SetActive(false);
    }

	public void isMission( bool isMission ) {
		sMeta.isMission = isMission;
	}

	/// <summary>
	/// If any zone is occupied, the first occupied index wins: it goes through ClickZone and is
	/// flagged as a mission. Otherwise a random environment and a level close to the player's
	/// crowns are chosen, and the panel opens.
	/// </summary>
	public void SingleMatch() {
		for(int i = 0; i < sMeta.sMap.ZoneOccupied.Length; i++){
			if(sMeta.sMap.ZoneOccupied[i] == true){
				ClickZone(i);
				isMission(true);
				return;
			}
		}
		
		AnalyticsManager.Instance.TrackPlayerStep((int)PlayerSteps.FIRST_MISSION_STARTED);
        GameObject.FindGameObjectWithTag("Init").GetComponent<AudioManagerScript>().SetupClip(2, AudioTag.button_press, 2);
        GameObject.FindGameObjectWithTag("Init").GetComponent<AudioManagerScript>().Play(2);
        sMeta.MoveOutHUD();        

        // Three roughly equal bands of one random value. For example, 0.2 gives environment 1, 0.5
        // gives 2 and 0.9 gives 3.
        float tmpEnv = UnityEngine.Random.value;
        if (tmpEnv < 0.33f)
            envIndex = 1;
        else if (tmpEnv < 0.67f)
            envIndex = 2;
        else
            envIndex = 3;
        
        // Takes the first level whose OpponentCrowns lies strictly within 10 of the player's
        // crowns. With 50 crowns, that means 41 to 59. If no level matches, the last level is
        // used; an empty level list leaves levelIndex unchanged.
        for (int i = 0; i < sMeta.sLevelsList.level.Length; i++){
			if (sMeta.sLevelsList.level[i].OpponentCrowns > sMeta.sPlayerInfoGO.playerinfo[0].Crowns-10 && sMeta.sLevelsList.level[i].OpponentCrowns < sMeta.sPlayerInfoGO.playerinfo[0].Crowns+10 ){
                levelIndex = i;
				break;
			}
			if (i == sMeta.sLevelsList.level.Length-1){
                levelIndex = i;
				break;
			}
		}

        // Shows the panel with its start button and cost text faded in, and makes it interactable.
        PrepareToFightGO.SetActive(true);
        PrepareToFightGO.GetComponent<CanvasGroup>().interactable = true;
        PrepareToFightGO.GetComponent<Blaze.Animatable>().PopIn();
        PrepareToFightGO.transform.FindChild("GoToInGame").GetComponent<Blaze.Animatable>().FadeIn();
        PrepareToFightGO.transform.FindChild("GoToInGame/CollectText").GetComponent<Blaze.Animatable>().FadeIn();

        PrepareToFightGO.transform.FindChild("PTFTeamDetails1/CollectText").GetComponent<Text>().text = Localization.Get("PrepareToFightDetails");
        PrepareToFightGO.transform.FindChild("PTFTeamDetails2/CollectText").GetComponent<Text>().text = Localization.Get("PrepareToFightDetails");
        PrepareToFightGO.transform.FindChild("PTFTeamDetails3/CollectText").GetComponent<Text>().text = Localization.Get("PrepareToFightDetails");

        // A slot value above 0 means a shaman is assigned. The value indexes Shamans, whose
        // SkinIndex indexes Skins, giving both the name key "StoryName_" + SkinID and the sprite
        // path under SkinSprites.
        if (sMeta.sPlayerInfoGO.playerinfo[0].slots[0] > 0){
            Shaman1.SetActive(true);
            ShamanName1.GetComponent<UnityEngine.UI.Text>().text = Localization.Get("StoryName_" + sMeta.sSkinsList.Skins[sMeta.sShamanList.Shamans[sMeta.sPlayerInfoGO.playerinfo[0].slots[0]].SkinIndex].SkinID);
            Shaman1.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("SkinSprites/" + sMeta.sSkinsList.Skins[sMeta.sShamanList.Shamans[sMeta.sPlayerInfoGO.playerinfo[0].slots[0]].SkinIndex].Skin_Sprite);
            PrepareToFightGO.transform.FindChild("PTFTeamDetails1").GetComponent<Blaze.Animatable>().FadeIn();
        }else{
            Shaman1.SetActive(false);
            PrepareToFightGO.transform.FindChild("PTFTeamDetails1").gameObject.SetActive(false);
        }

        // Slots 1 and 2 can be empty. In that case the shaman is hidden and the lock and unlock
        // text show in its place.
        if (sMeta.sPlayerInfoGO.playerinfo[0].slots[1] > 0){
            Text1.SetActive(false);
            Lock1.SetActive(false);
            Shaman2.SetActive(true);
            ShamanName2.SetActive(true);
            ShamanName2.GetComponent<UnityEngine.UI.Text>().text = Localization.Get("StoryName_" + sMeta.sSkinsList.Skins[sMeta.sShamanList.Shamans[sMeta.sPlayerInfoGO.playerinfo[0].slots[1]].SkinIndex].SkinID);
            Shaman2.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("SkinSprites/" + sMeta.sSkinsList.Skins[sMeta.sShamanList.Shamans[sMeta.sPlayerInfoGO.playerinfo[0].slots[1]].SkinIndex].Skin_Sprite);
            PrepareToFightGO.transform.FindChild("PTFTeamDetails2").GetComponent<Blaze.Animatable>().FadeIn();
        }else{
            Shaman2.SetActive(false);
            ShamanName2.SetActive(false);
            Text1.SetActive(true);
            Text1.GetComponent<UnityEngine.UI.Text>().text = Localization.Get("PrepareToFightUnlock");
            Lock1.SetActive(true);
            PrepareToFightGO.transform.FindChild("PTFTeamDetails2").gameObject.SetActive(false);
        }

        if (sMeta.sPlayerInfoGO.playerinfo[0].slots[2] > 0){
            Text2.SetActive(false);
            Lock2.SetActive(false);
            Shaman3.SetActive(true);
            ShamanName3.SetActive(true);
            ShamanName3.GetComponent<UnityEngine.UI.Text>().text = Localization.Get("StoryName_" + sMeta.sSkinsList.Skins[sMeta.sShamanList.Shamans[sMeta.sPlayerInfoGO.playerinfo[0].slots[2]].SkinIndex].SkinID);
            Shaman3.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("SkinSprites/" + sMeta.sSkinsList.Skins[sMeta.sShamanList.Shamans[sMeta.sPlayerInfoGO.playerinfo[0].slots[2]].SkinIndex].Skin_Sprite);
            PrepareToFightGO.transform.FindChild("PTFTeamDetails3").GetComponent<Blaze.Animatable>().FadeIn();
        }else{
            Shaman3.SetActive(false);
            ShamanName3.SetActive(false);
            Text2.SetActive(true);
            Text2.GetComponent<UnityEngine.UI.Text>().text = Localization.Get("PrepareToFightUnlock");
            Lock2.SetActive(true);
            PrepareToFightGO.transform.FindChild("PTFTeamDetails3").gameObject.SetActive(false);
        }


        // When the bottom-right HUD is off, all three team detail panels are hidden, overriding
        // the fades above.
        if (!sMeta.bottomRightHUDEnable) {
            PrepareToFightGO.transform.FindChild("PTFTeamDetails1").gameObject.SetActive(false);
            PrepareToFightGO.transform.FindChild("PTFTeamDetails2").gameObject.SetActive(false);
            PrepareToFightGO.transform.FindChild("PTFTeamDetails3").gameObject.SetActive(false);
        }
        PrepareToFightGO.transform.FindChild("GoToInGame/CollectText").GetComponent<Text>().text = Localization.Get("PrepareToFightCost");
    }

	/// <summary>
	/// Opens the panel for a map zone. The level comes from ZoneLevel for that zone, and the panel
	/// is filled exactly as in SingleMatch.
	/// </summary>
	public void ClickZone(int index){

		AnalyticsManager.Instance.TrackPlayerStep((int)PlayerSteps.STARTED_MISSION);
        GameObject.FindGameObjectWithTag("Init").GetComponent<AudioManagerScript>().SetupClip(2, AudioTag.button_press, 2);
        GameObject.FindGameObjectWithTag("Init").GetComponent<AudioManagerScript>().Play(2);
		sMeta.MoveOutHUD();

		levelIndex = sMeta.sMap.ZoneLevel[index];
		// The zone index doubles as the environment index, so each zone fights in its own
		// environment.
		envIndex = index;

		PrepareToFightGO.SetActive(true);
		PrepareToFightGO.GetComponent<CanvasGroup>().interactable = true;
        PrepareToFightGO.GetComponent<Blaze.Animatable>().PopIn();
        PrepareToFightGO.transform.FindChild("GoToInGame").GetComponent<Blaze.Animatable>().FadeIn();
        PrepareToFightGO.transform.FindChild("GoToInGame/CollectText").GetComponent<Blaze.Animatable>().FadeIn();

		PrepareToFightGO.transform.FindChild("PTFTeamDetails1/CollectText").GetComponent<Text>().text = Localization.Get("PrepareToFightDetails");
        PrepareToFightGO.transform.FindChild("PTFTeamDetails2/CollectText").GetComponent<Text>().text = Localization.Get("PrepareToFightDetails");
        PrepareToFightGO.transform.FindChild("PTFTeamDetails3/CollectText").GetComponent<Text>().text = Localization.Get("PrepareToFightDetails");

        if (sMeta.sPlayerInfoGO.playerinfo[0].slots[0] > 0) {
			Shaman1.SetActive(true);
			ShamanName1.GetComponent<UnityEngine.UI.Text>().text = Localization.Get("StoryName_" + sMeta.sSkinsList.Skins[sMeta.sShamanList.Shamans[sMeta.sPlayerInfoGO.playerinfo[0].slots[0]].SkinIndex].SkinID);
			Shaman1.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("SkinSprites/" +sMeta.sSkinsList.Skins[sMeta.sShamanList.Shamans[sMeta.sPlayerInfoGO.playerinfo[0].slots[0]].SkinIndex].Skin_Sprite);
			PrepareToFightGO.transform.FindChild("PTFTeamDetails1").GetComponent<Blaze.Animatable>().FadeIn();
		}else{
			Shaman1.SetActive(false);
            PrepareToFightGO.transform.FindChild("PTFTeamDetails1").gameObject.SetActive(false);
        }

		if (sMeta.sPlayerInfoGO.playerinfo[0].slots[1] > 0) {
            Text1.SetActive(false);
            Lock1.SetActive(false);
            Shaman2.SetActive(true);
            ShamanName2.SetActive(true);
			ShamanName2.GetComponent<UnityEngine.UI.Text>().text = Localization.Get("StoryName_" + sMeta.sSkinsList.Skins[sMeta.sShamanList.Shamans[sMeta.sPlayerInfoGO.playerinfo[0].slots[1]].SkinIndex].SkinID);
			Shaman2.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("SkinSprites/" +sMeta.sSkinsList.Skins[sMeta.sShamanList.Shamans[sMeta.sPlayerInfoGO.playerinfo[0].slots[1]].SkinIndex].Skin_Sprite);
			PrepareToFightGO.transform.FindChild("PTFTeamDetails2").GetComponent<Blaze.Animatable>().FadeIn();
		}else{
            Shaman2.SetActive(false);
            ShamanName2.SetActive(false);
			Text1.SetActive(true);
			Text1.GetComponent<UnityEngine.UI.Text>().text = Localization.Get("PrepareToFightUnlock");
            Lock1.SetActive(true);
            PrepareToFightGO.transform.FindChild("PTFTeamDetails2").gameObject.SetActive(false);
        }

		if (sMeta.sPlayerInfoGO.playerinfo[0].slots[2] > 0){
            Text2.SetActive(false);
            Lock2.SetActive(false);
            Shaman3.SetActive(true);
            ShamanName3.SetActive(true);
			ShamanName3.GetComponent<UnityEngine.UI.Text>().text = Localization.Get("StoryName_" + sMeta.sSkinsList.Skins[sMeta.sShamanList.Shamans[sMeta.sPlayerInfoGO.playerinfo[0].slots[2]].SkinIndex].SkinID);
			Shaman3.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("SkinSprites/" +sMeta.sSkinsList.Skins[sMeta.sShamanList.Shamans[sMeta.sPlayerInfoGO.playerinfo[0].slots[2]].SkinIndex].Skin_Sprite);
			PrepareToFightGO.transform.FindChild("PTFTeamDetails3").GetComponent<Blaze.Animatable>().FadeIn();
		}else{
            Shaman3.SetActive(false);
            ShamanName3.SetActive(false);
			Text2.SetActive(true);
			Text2.GetComponent<UnityEngine.UI.Text>().text = Localization.Get("PrepareToFightUnlock");
            Lock2.SetActive(true);
            PrepareToFightGO.transform.FindChild("PTFTeamDetails3").gameObject.SetActive(false);
        }

        if (!sMeta.bottomRightHUDEnable) {
            PrepareToFightGO.transform.FindChild("PTFTeamDetails1").gameObject.SetActive(false);
            PrepareToFightGO.transform.FindChild("PTFTeamDetails2").gameObject.SetActive(false);
            PrepareToFightGO.transform.FindChild("PTFTeamDetails3").gameObject.SetActive(false);
        }
        PrepareToFightGO.transform.FindChild("GoToInGame/CollectText").GetComponent<Text>().text = Localization.Get("PrepareToFightCost");
    }

	/// <summary>
	/// Syncs the crystal and every zone from index 1 with the map flags. A disabled zone is only
	/// locked. An enabled zone shows mission if new, opponent if occupied, or nothing if neither.
	/// If it is both new and occupied, DisplayOpponent runs last and hides the mission marker.
	/// </summary>
	public void RefreshStates(){
		if (sMeta.collectedCards.Count > 0 ){
			DisplayCrystal();
		}else{
			DontDisplayCrystal();
		}

		for (int i = 1; i< sMeta.sMap.ZoneEnable.Length; i++){
			if (!sMeta.sMap.ZoneEnable[i]){
                DisplayLocked(i);
			}
			if (sMeta.sMap.ZoneNew[i] && sMeta.sMap.ZoneEnable[i]){
                DisplayMission(i);
			}
			if (!sMeta.sMap.ZoneNew[i] && !sMeta.sMap.ZoneOccupied[i] && sMeta.sMap.ZoneEnable[i]){
                DisplayNothing(i);
			}
			if (sMeta.sMap.ZoneOccupied[i] && sMeta.sMap.ZoneEnable[i]){
                DisplayOpponent(i);
            }
		}
	}

	/// <summary>
	/// Marks the zone as an enabled new mission with no opponent, stores its level index and saves
	/// at once.
	/// </summary>
	public void AddLevel(int fZone, string fLevelID, int index){
		sMeta.sMap.ZoneEnable[fZone] = true;
		sMeta.sMap.ZoneNew[fZone] = true;
		sMeta.sMap.ZoneOccupied[fZone] = false;
		sMeta.sMap.ZoneLevel[fZone] = index;
		sMeta.SavePlayerInfo("MapScript AddLevel", false);
	}

	/// <summary>
	/// Hides the lock and mission markers, then fades in and animates the opponent marker with its
	/// icon.
	/// </summary>
	public void DisplayOpponent(int index){
		Lock[index].SetActive(false);
		LevelOpportunity[index].SetActive(false);

		Opponent[index].GetComponent<Blaze.Animatable>().FadeIn();
		Opponent [index].transform.FindChild("OppIcon").GetComponent<Blaze.Animatable>().FadeIn();
		Opponent[index].GetComponent<Blaze.Animatable>().Move();
	}
	
	public void DisplayLocked(int index){
		Opponent[index].SetActive(false);
		LevelOpportunity[index].SetActive(false);
		Lock[index].SetActive(true);
	}
	public void DisplayNothing(int index){
		Opponent[index].SetActive(false);
		LevelOpportunity[index].SetActive(false);
		Lock[index].SetActive(false);
	}
	/// <summary>
	/// Hides the lock and opponent markers, then fades in and animates the mission marker with its
	/// icon.
	/// </summary>
	public void DisplayMission(int index){
		Lock[index].SetActive(false);
		Opponent[index].SetActive(false);
		LevelOpportunity[index].GetComponent<Blaze.Animatable>().FadeIn();
		LevelOpportunity[index].transform.FindChild("Icon").GetComponent<Blaze.Animatable>().FadeIn();
		LevelOpportunity[index].GetComponent<Blaze.Animatable>().Move();
	}

	/// <summary>
	/// The crystal object is activated before its fade and move animations are started.
	/// </summary>
	public void DisplayCrystal(){
		string tmpString = "MapPositions/CrystalCenter/SpiritsCollect";
		transform.FindChild(tmpString).gameObject.SetActive(true);
		transform.FindChild(tmpString).GetComponent<Blaze.Animatable>().FadeIn();
		transform.FindChild(tmpString + "/Icon0").GetComponent<Blaze.Animatable>().FadeIn();
		transform.FindChild(tmpString).GetComponent<Blaze.Animatable>().Move();
	}

	public void DontDisplayCrystal(){
		string tmpString = "MapPositions/CrystalCenter/SpiritsCollect";
		transform.FindChild(tmpString).gameObject.SetActive(false);
	}

	/// <summary>
	/// Runs the reward and opponent timers once init and the tutorial are done. It also fires the
	/// pending match start, whether or not init has run.
	/// </summary>
	void Update () {
        if (initDone == true && sMeta.tutorialDone) {
            // On the first frame after the tutorial, both timers start from now, so no rewards or
            // opponents are granted for time spent before it.
            if (sMeta.firstTimeTutorialDone == false) {
                sMeta.sMap.lastRewardTime = DateTime.Now;
                sMeta.sMap.lastOpponentTime = DateTime.Now;
                sMeta.firstTimeTutorialDone = true;
                sMeta.SavePlayerInfo("MapScript Update", false);
            }
            // The fill period is read from a table indexed by CountUnoccupiedZones() minus 1. For
            // example, 3 gives entry 2. With a count of 0, 10000 is used instead.
            if (sMeta.CountUnoccupiedZones() > 0)
                sMeta.sMap.timeUntilReward = sMeta.sGlobalParameters.Crystal_FillRate_ZonesHeld[sMeta.CountUnoccupiedZones() - 1];
            else
                sMeta.sMap.timeUntilReward = 10000f;

            TimeSpan tmpDeltaRewards = DateTime.Now - sMeta.sMap.lastRewardTime;
            // The period is treated as minutes and truncated to an int. TimeSpan(0, m, 0) means
            // zero hours, m minutes and zero seconds.
            TimeSpan tmpTimer = new TimeSpan(0, (int)sMeta.sMap.timeUntilReward, 0);
            // Tickets are only granted below the cap. At the cap, the reward clock is held at now,
            // so time spent full never turns into rewards later.
            if (sMeta.collectedCards.Count < sMeta.sGlobalParameters.Crystal_MaxTickets)
            {
                if (tmpDeltaRewards > tmpTimer)
                {
                    // The clock advances by one period rather than jumping to now, so extra time
                    // carries over. With a 30 minute period and 70 minutes elapsed, two frames
                    // each grant one ticket and 10 minutes remain. The clamp keeps the clock from
                    // passing now.
                    sMeta.sMap.lastRewardTime = sMeta.sMap.lastRewardTime + tmpTimer;
                    if (sMeta.sMap.lastRewardTime > DateTime.Now)
                        sMeta.sMap.lastRewardTime = DateTime.Now;
                    // Farm_Ticket is called twice, and both calls see the same map flags.
                    sMeta.Pick_Ticket(Farm_Ticket(), Farm_Ticket(), true);

                    sMeta.LastCrystalFillTime = sMeta.sMap.lastRewardTime;
                    sMeta.SavePlayerInfo("MapScript Update", false);
                }
            }
            else {
                sMeta.sMap.lastRewardTime = DateTime.Now;
            }

            // The opponent delay follows the same indexing as the fill period, using
            // RecaptureDelay.
            if (sMeta.CountUnoccupiedZones() > 0)
                sMeta.sMap.timeUntilOpponent = sMeta.sGlobalParameters.RecaptureDelay[sMeta.CountUnoccupiedZones() - 1];
            else
                sMeta.sMap.timeUntilOpponent = 10000f;

            TimeSpan tmpDeltaOpp = DateTime.Now - sMeta.sMap.lastOpponentTime;
            TimeSpan tmpTimerOpp = new TimeSpan(0, (int)sMeta.sMap.timeUntilOpponent, 0);
            if (tmpDeltaOpp > tmpTimerOpp)
            {
                // Same carry-over stepping as the reward clock: one opponent at most per frame,
                // and the clock is clamped to now.
                sMeta.sMap.lastOpponentTime = sMeta.sMap.lastOpponentTime + tmpTimerOpp;
                if (sMeta.sMap.lastOpponentTime > DateTime.Now)
                    sMeta.sMap.lastOpponentTime = DateTime.Now;
                NewOpponent();
                // The zone visuals are refreshed only when the HUD is moved in. The map flags
                // change either way.
                if (sMeta.HUDmovedIn)
                    RefreshStates();
                sMeta.SavePlayerInfo("MapScript Update", false);
            }
        }

        // Completes the start armed by StartLevelWithDelay, using the current levelIndex and
        // envIndex.
        if (MatchTimeEnable && Time.time > MatchTimeStart + MatchTimeDelay) {
			MatchTimeEnable = false;
			sMeta.StartLevel(levelIndex, envIndex, false);
		}
	}

	/// <summary>
	/// Returns the highest enabled zone index from 0 to 8, or 0 when none is enabled.
	/// </summary>
	int Farm_Ticket(){
		int tmpHighestUnoccupiedZone = 0;
		for (int i = 0; i < 9; i++){
			if (sMeta.sMap.ZoneEnable[i]){
				tmpHighestUnoccupiedZone = i;
			}
		}
		return tmpHighestUnoccupiedZone;
	}

	/// <summary>
	/// Picks one zone from 1 to 8 that is enabled, not occupied and not new, and marks it occupied.
	/// It then gives the zone the first level whose OpponentCrowns lies strictly within 20 of the
	/// player's crowns. If no level fits, the zone keeps its previous ZoneLevel.
	/// </summary>
	public void NewOpponent(){
		List <int> tmpList = new List<int>();
		for (int i = 1; i < 9; i++){
			if (sMeta.sMap.ZoneEnable[i] && !sMeta.sMap.ZoneOccupied[i] && !sMeta.sMap.ZoneNew[i]){
				tmpList.Add(i);
			}
		}
		float tmpFloat = UnityEngine.Random.value;
		// Scales the random value by the candidate count. With 3 candidates, 0.5 gives index 1.
		// The Min keeps a value of 1.0 inside the list, and the Count check below skips the empty
		// case.
		int tmpChoice = Mathf.Min((int)(tmpFloat*tmpList.Count), tmpList.Count - 1);

		if (tmpList.Count > 0){
			sMeta.sMap.ZoneOccupied[tmpList[tmpChoice]] = true;
			for (int i = 0; i < sMeta.sLevelsList.level.Length; i++){
				if (sMeta.sLevelsList.level[i].OpponentCrowns > sMeta.sPlayerInfoGO.playerinfo[0].Crowns-20 && sMeta.sLevelsList.level[i].OpponentCrowns < sMeta.sPlayerInfoGO.playerinfo[0].Crowns+20 ){
					sMeta.sMap.ZoneLevel[tmpList[tmpChoice]] = i;
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Index 0 targets the crystal and its Icon0; any other index targets that zone's mission
	/// marker and its Icon. Both are faded out.
	/// </summary>
	public void StopIconAnimation(int index){
		string tmpString;
		if (index == 0){
			tmpString = "MapPositions/CrystalCenter/SpiritsCollect";
		}else{
			tmpString = "MapPositions/Zone" + index + "/LevelOpportunity";
		}

		transform.FindChild (tmpString).GetComponent<Blaze.Animatable>().FadeOut ();
		transform.FindChild(tmpString + (index == 0 ? "/Icon0" : "/Icon")).GetComponent<Blaze.Animatable>().FadeOut();
	}
}
