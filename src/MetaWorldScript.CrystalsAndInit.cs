/*
 * Runs the reward-card reveal and rebuilds the meta scene after a match. The reveal is a chain of
 * animation-completion callbacks: CardOpen starts the clouds from the top, which then create a
 * crystal and hide the clouds to the bottom. The crystal's own completion callback either loops to
 * the next queued card or starts the clouds from the bottom, then hides them to the top. The steps
 * share the collectedCards queue, MySpirit/MySpiritInstance, crystalInst and the animation
 * components that InitCloudAnimationPointers or OnLevelWasLoaded pick by index from Canvas and
 * BG_Map. Other methods apply match rewards to zones and missions, set up map defaults, unlock a
 * shaman into a free slot and run the energy refill timer.
 */
using Blaze;
using GalviVia;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine.Purchasing;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public partial class MetaWorldScript : MonoBehaviour
{

    //OPEN CARDS
    public void CardOpen() {
        // collectedCards is used as a queue: entry 0 selects both the template and the instance,
        // and nothing happens when it is empty.
        if (collectedCards.Count > 0) {
            MySpirit = sSpiritTemplate.SpiritCardsList[collectedCards[0]];
            MySpiritInstance = sSpiritTemplate.SpiritCardsInstance[collectedCards[0]];

            // add event
            showCloudsFromTopAnimation.onCompleteAnimationAction -= OnCompleteCloudShowFromTopAnimationCallback;
            // Removing before adding keeps the callback subscribed once even when CardOpen runs
            // again; enabling the component is what starts the animation here.
            showCloudsFromTopAnimation.onCompleteAnimationAction += OnCompleteCloudShowFromTopAnimationCallback;
            showCloudsFromTopAnimation.enabled = true;

            // add card to inventory 
            MySpiritInstance.NumberOfCards = MySpiritInstance.NumberOfCards + 1;
            // The count is raised before the entry is removed, and removing it is what advances
            // the queue for OnCompleteCrystalAnimation.
            collectedCards.RemoveAt(0);

            // stop icon animation
            MapToActivate.GetComponent<MapScript>().StopIconAnimation(0);

			// hide hud
			MoveOutHUD();
            // Both top HUD parts stay hidden until OnCompleteCloudHideToTopCallback turns them
            // back on.
            uTopLeft.SetActive(false);
            uTopRight.SetActive(false);

			// equip if not max unit level
			if (sPlayerInfoGO.playerinfo[0].AutoEquipOn) {
				// Auto-equip runs after the new card is counted, so it can take that card into
				// account.
				AutoEquipUnits();
			}


            // activate display clouds
            GameObject transitionCloudsReward = GameObject.Find("TransitionCloudsReward");
		    // GameObject.Find returns null when no active object has that name, so the cloud
		    // children are only shown when the object exists.
		    if (transitionCloudsReward != null) {
				foreach (Transform itemTrans in transitionCloudsReward.transform) {
                    itemTrans.gameObject.SetActive(true);
				}
			}
            // hide map
            hideMapAnimation.enabled = true;
            
        }
    }

    //CLOUD FROM_TOP SHOW
    private void OnCompleteCloudShowFromTopAnimationCallback()
    {
        // The river camera is switched off while the clouds cover the screen, and switched back on
        // in OnCompleteCloudShowFromBottomCallback.
        RiverCamera.SetActive(false);

        // call cloud hide to bottom
        hideCloudsToBottomAnimation.onCompleteAnimationAction -= OnCompleteCloudToBottomAnimationCallback;
	    hideCloudsToBottomAnimation.onCompleteAnimationAction += OnCompleteCloudToBottomAnimationCallback;
        // Same single-subscription pattern; the crystal becomes touchable only once these clouds
        // have moved away.
        hideCloudsToBottomAnimation.enabled = true;

        // create card
        CreateCrystal();
    }

    //CREATE CRYSTAL
    private void CreateCrystal()
    {
        // create crystal based on previously looted spirit inventory
        if (crystalInst != null)
        {
            // Only one crystal exists at a time: any earlier one is destroyed before the next is
            // built.
            Destroy(crystalInst.gameObject);
        }

        // The sprite path is the SpiritSprites folder plus the spirit's Card_Asset_2D name.
        Sprite cardSprite = Resources.Load<Sprite>("SpiritSprites/"+MySpirit.Card_Asset_2D);
		// The glow colour comes from the spirit's element string (see GetSpiritColor).
		Color glowColor = GetSpiritColor(MySpirit);

		crystalInst = Instantiate(crystalRewardPrefab);
        // Spirit_Frame_temp receives the frame object found by its path under RootShake/CardImage
        // inside the new crystal.
        Spirit_Frame_temp(crystalInst.transform.FindChild("RootShake/CardImage/AnimationFrame").gameObject, MySpirit);
        // OnCompleteCrystalAnimation is passed as the crystal's completion callback, which is how
        // the reveal loop continues.
        crystalInst.InitCrystal(cardSprite.texture, glowColor, OnCompleteCrystalAnimation);

    }

    //GET CRYSTAL COLOR
    private Color GetSpiritColor(SpiritTemplate spiritTemplate)
    {
        // Matching is exact and case-sensitive; any other element string falls through to white.
        if(spiritTemplate.SpiritElement == "Factor_Element_Fire")
    		return fireColor;
        if(spiritTemplate.SpiritElement == "Factor_Element_Water")
    		return waterColor;
        if(spiritTemplate.SpiritElement == "Factor_Element_Grass")
    		return grassColor;

        return Color.white;
    }

    //CLOUD TO BOTTOM COMPLETET
    private void OnCompleteCloudToBottomAnimationCallback()
    {
        // Touch is enabled only after the clouds have cleared, so the player cannot interact with
        // the crystal while it is covered.
        crystalInst.CanBeTouchable();
    }

    //CRYSTAL ANIMATION COMPLETE
	private void OnCompleteCrystalAnimation()
    {
        // If more cards are queued, the next one becomes MySpirit. The clouds from the top then
        // run again, and the callback subscribed in CardOpen creates the next crystal.
        if (collectedCards.Count > 0)
        {
            MySpirit = sSpiritTemplate.SpiritCardsList[collectedCards[0]];
            MySpiritInstance = sSpiritTemplate.SpiritCardsInstance[collectedCards[0]];
			// This branch passes false and the final branch passes true, which separates a
			// mid-sequence exit from the last one.
			crystalInst.MoveCrystalOutAndDestroyIt(false);

            // add card to inventory 
            MySpiritInstance.NumberOfCards = MySpiritInstance.NumberOfCards + 1;
            collectedCards.RemoveAt(0);

            // equip if not max unit level
            if (sPlayerInfoGO.playerinfo[0].AutoEquipOn)
            {
                AutoEquipUnits();
            }

            // activate clouds again
            showCloudsFromTopAnimation.enabled = true;
        }
        else
        {
            // This is the last card: the crystal leaves and the clouds start coming back from the
            // bottom.
            crystalInst.MoveCrystalOutAndDestroyIt(true);

            showCloudsFromBottomAnimation.onCompleteAnimationAction -= OnCompleteCloudShowFromBottomCallback;
			showCloudsFromBottomAnimation.onCompleteAnimationAction += OnCompleteCloudShowFromBottomCallback;
			showCloudsFromBottomAnimation.enabled = true;


            // The map object is found by its "Map" tag so that its states refresh after the cards
            // are added.
            GameObject.FindGameObjectWithTag("Map").GetComponent<MapScript>().RefreshStates();

            // show hud
            MoveInHUD();

        }
    }

    //CLOUD SHOW FROM_BOTTOM COMPLETE
    private void OnCompleteCloudShowFromBottomCallback()
    {
        // The river camera returns as the closing transition begins.
        RiverCamera.SetActive(true);

        // show cloud to top
		hideCloudsToTopAnimation.onCompleteAnimationAction -= OnCompleteCloudHideToTopCallback;
		hideCloudsToTopAnimation.onCompleteAnimationAction += OnCompleteCloudHideToTopCallback;

        // The clouds leaving to the top and the map sliding back in start together.
        hideCloudsToTopAnimation.enabled = true;

        // show map
        showMapAnimation.enabled = true;
    }


    //CLOUD SHOW TO_TOP COMPLETE
    private void OnCompleteCloudHideToTopCallback()
    {
        // show hud
        uTopRight.SetActive(true);
        // The HUD is moved in here unless this is a won mission.
        if(!isMission || !sConfigGO.ingameoutput.PlayerWin)
            MoveInHUD();
        
        uTopLeft.SetActive(true);
        RiverCamera.SetActive(true);

        // deactivate display clouds
        GameObject transitionCloudsReward = GameObject.Find("TransitionCloudsReward");
		if (transitionCloudsReward != null) {
			foreach (Transform itemTrans in transitionCloudsReward.transform) {
				itemTrans.gameObject.SetActive(false);
			}
		}
    }

    /// <summary>
    /// Places the left HUD at a fixed x of -133 with no animation and records that it is out.
    /// </summary>
    public void InstantMoveOutHUD(){
        // position
        hleft.transform.position=new Vector3(-133f, 0f);
        HUDmovedIn = false;
    }

    public void AddMatchRewards(){
        // The player's info is replaced as a whole by the match output, so every field comes from
        // the match result.
        sPlayerInfoGO.playerinfo[0] = sConfigGO.ingameoutput.playerInfoOutput;

        // PlayerXP_Level is indexed by level minus one, so a level 3 player is checked against
        // entry 2. Reaching or passing it only flags the level-up; it is not applied here.
        if (sPlayerInfoGO.playerinfo[0].Experience >= sGlobalParameters.PlayerXP_Level[sPlayerInfoGO.playerinfo[0].PlayerLevel-1])
        {
            sPlayerInfoGO.playerinfo[0].WaitingToLevelUp = true;
        }

        // Only the three slots are copied, and a slot value of 0 or below counts as empty, as it
        // does in Unlock_Shaman.
        for(int i=0; i<3; i++) {
            if(sPlayerInfoGO.playerinfo[0].slots[i]>0) {
                sPlayerInfoGO.playerinfo[0].damage[i] = sConfigGO.ingameoutput.playerunitsdamage.playerdamage[i];
            }
        }

        // -1000 marks a match that involved no opponent zone.
        if (sConfigGO.ingameoutput.OpponentZone != -1000)
        {
            bool existOneUnoccupiedZone = false;
            // Zone 0 is never checked; the scan covers zones 1 and up.
            for (int x = 1; x < sMap.ZoneEnable.Length; x++)
            {
                if (sMap.ZoneEnable[x] && !sMap.ZoneOccupied[x])
                {
                    existOneUnoccupiedZone = true;
                }
            }


            // The reward time resets only when every enabled zone was occupied, judged before the
            // opponent's zone is freed below.
            if (!existOneUnoccupiedZone)
            {
                // only set if all zones are occupied 
                sMap.lastRewardTime = System.DateTime.Now;
            }

            // ZoneOccupied uses the zone number directly while the ticket script gets it minus
            // one, so zone 3 maps to ticket index 2.
            if (sMap.ZoneOccupied[sConfigGO.ingameoutput.OpponentZone])
            {
                sMap.ZoneOccupied[sConfigGO.ingameoutput.OpponentZone] = false;
				GameObject.FindGameObjectWithTag("Map").GetComponent<TicketRewardScript>().MoveTicketToCenterCrystal(sConfigGO.ingameoutput.OpponentZone -1);
            }

            // Set on every match with an opponent zone, whether or not that zone was occupied.
            sMap.lastOpponentTime = System.DateTime.Now;
        }

        TopHUD_Update(true);
    }

    /// <summary>
    /// Counts zones 1 and up that are enabled, not new and not occupied. For example, enabled zones
    /// 1–3 with zone 2 occupied and zone 3 new give 1.
    /// </summary>
    public int CountUnoccupiedZones()
    {
        int count = 0;
        for (int x = 1; x < sMap.ZoneEnable.Length; x++)
        {
            if (sMap.ZoneEnable[x] && !sMap.ZoneNew[x] && !sMap.ZoneOccupied[x])
            {
                count++;
            }
        }
        return count;
    }
    
	private void PositionAndScaleRiver()
	{
        // The river's placement depends on the camera aspect ratio in three bands. Above 32/19
        // (about 1.684) is the first band, so 1920x1080 (1.778) lands there. Above 16/11 (about
        // 1.455) is the second, so 3:2 (1.5) lands there. Anything lower, such as 4:3 (1.333),
        // uses the last set.
        float pixelHeight = RiverCamera.GetComponent<Camera>().pixelHeight;
		float pixelWidth = RiverCamera.GetComponent<Camera>().pixelWidth;
		float ratio = pixelWidth / pixelHeight;

        if(ratio > (32.0/19.0))
        {
            GameObject.Find("River").GetComponent<Transform>().position = new Vector3(-11.88f, -44.23f, 27.55f);
            GameObject.Find("River").GetComponent<Transform>().localScale = new Vector3(0.92f, 1.0f, 0.69f);
        }else if(ratio > (16f/11f))
        {
            GameObject.Find("River").GetComponent<Transform>().position = new Vector3(-11.91f, -44.23f, 27.2105f);
            GameObject.Find("River").GetComponent<Transform>().localScale = new Vector3(0.825f, 1.0f, 0.62f);
        }else
        {
            GameObject.Find("River").GetComponent<Transform>().position = new Vector3(-11.86f, -46.0f, 26.78f);
            GameObject.Find("River").GetComponent<Transform>().localScale = new Vector3(0.98f, 1.0f, 0.74f);
        }

	}

    /// <summary>
    /// Components are taken by their order on each object: Canvas animations 0–3 become the four
    /// cloud steps, and BG_Map tweens 0–1 become hide and show. A missing component leaves its
    /// field unchanged.
    /// </summary>
    private void InitCloudAnimationPointers()
    {
        GameObject myCanvas = GameObject.Find("Canvas");
		if (myCanvas != null)
		{
			OnEnableStartAnimation[] anim = myCanvas.GetComponents<OnEnableStartAnimation>();
			if (anim.Length > 0)
				showCloudsFromTopAnimation = anim[0];
			if (anim.Length > 1)
				hideCloudsToBottomAnimation = anim[1];
			if (anim.Length > 2)
				showCloudsFromBottomAnimation = anim[2];
			if (anim.Length > 3)
				hideCloudsToTopAnimation = anim[3];

			GameObject myMap = GameObject.Find("BG_Map");
			if (myMap != null)
			{
				OnEnableTweenPosition[] mapAnim = myMap.GetComponents<OnEnableTweenPosition>();

				if (mapAnim.Length > 0)
					hideMapAnimation = mapAnim[0];
				if (mapAnim.Length > 1)
					showMapAnimation = mapAnim[1];

				// MapToActivate is only set when BG_Map is found; Init and CardOpen call into it
				// afterwards.
				MapToActivate = myMap;

			}
		}
    }
    
    /// <summary>
    /// Unity calls this with the loaded scene's build index. The body runs only on return to scene
    /// 0, for the m_Instance object, once firstInit has been cleared.
    /// </summary>
    void OnLevelWasLoaded(int index)
    {
        if (!firstInit && m_Instance==this && index == 0)
        {
            AM_UpdateSuperParameters();
            // The match is tracked with the opponent's name and Suns before rewards are applied.
            AnalyticsManager.Instance.TrackMatchComplete(sConfigGO.ingameinput.OpponentName, sConfigGO.ingameoutput.Suns);
			GalviVia.InitManager.Instance.RestartPing();
			GalviVia.InitManager.Instance.RetryPing();


			// Cloud Animation parameters
			GameObject myCanvas = GameObject.Find("Canvas");
			// This is the same index-based lookup as InitCloudAnimationPointers, redone because
			// the scene objects were reloaded.
			if (myCanvas != null)
			{
				OnEnableStartAnimation[] cloudAnim = myCanvas.GetComponents<OnEnableStartAnimation>();
				if (cloudAnim.Length > 0)
					showCloudsFromTopAnimation = cloudAnim[0];
				if (cloudAnim.Length > 1)
					hideCloudsToBottomAnimation = cloudAnim[1];
				if (cloudAnim.Length > 2)
					showCloudsFromBottomAnimation = cloudAnim[2];
				if (cloudAnim.Length > 3)
					hideCloudsToTopAnimation = cloudAnim[3];
			}

			// Map Animation parameters
			GameObject myMap = GameObject.Find("BG_Map");
			if (myMap != null)
			{
				OnEnableTweenPosition[] anim = myMap.GetComponents<OnEnableTweenPosition>();

				if (anim.Length > 0)
					hideMapAnimation = anim[0];
				if (anim.Length > 1)
					showMapAnimation = anim[1];

				MapToActivate = myMap;
			}


			// Debug Menu
			GameObject myDebugMenu = GameObject.Find("Debug_Menu");
			if (myDebugMenu != null)
			{
				DebugMenuToActivate = myDebugMenu;
			}

			// System Popups
			GameObject mySystemPopUp = GameObject.Find("SystemPopup");
            if (mySystemPopUp != null)
			{

                // Each system UI object found in the new scene is handed to InitManager and then
                // hidden.
                GalviVia.InitManager.Instance.pSystemPopUp = mySystemPopUp;
                mySystemPopUp.SetActive(false);

			}


			// Shade Blocker
			GameObject mySystemShade = GameObject.Find("SystemShade");
			if (mySystemShade != null)
			{
                GalviVia.InitManager.Instance.Shade = mySystemShade;
				mySystemShade.SetActive(false);

			}


			// Maintenance Warning Text
			GameObject myText = GameObject.Find("InProgressText");
			if (myText != null)
			{
                GalviVia.InitManager.Instance.InProgressText = myText;
				myText.SetActive(false);

			}

			// Tap to Start
			GameObject myScreen = GameObject.Find("StartScreen");
			if (myScreen != null)
			{

                GalviVia.InitManager.Instance.pSplashScreen = myScreen;
				myScreen.SetActive(false);

			}

			// CLOUD animations
			GameObject transitionCloudsReward = GameObject.Find("TransitionCloudsReward");
			if (transitionCloudsReward != null)
			{
				foreach (Transform itemTrans in transitionCloudsReward.transform)
				{
                    itemTrans.gameObject.SetActive(true);
				}
			}

			// show cloud from bottom 
			showCloudsFromBottomAnimation.onCompleteAnimationAction -= OnCompleteCloudShowFromBottomCallback;
			showCloudsFromBottomAnimation.onCompleteAnimationAction += OnCompleteCloudShowFromBottomCallback;
			showCloudsFromBottomAnimation.enabled = true;


            // wait then fade out scenetransition
            StartCoroutine(WaitForFadeOut(1.0f));

			// Add match rewards and level up
			Debug.Log("MetaWorldScript AFTER");


			// AddMatchRewards runs with the references already held, before Init looks them up
			// again by tag.
			AddMatchRewards();

            // Initialize screen elements values
            Init();
			Init_Energy_Incrementation();
			Shaman_InitializeVariables ();

			DisableScreens();

            // Placed after Init because RiverCamera must already be set for its size to be read.
            PositionAndScaleRiver();

            // in-game missions
			GetComponent<MissionsScript>().Reconnect();
			GetComponent<MissionsScript>().ReconnectPhase2();
            GetComponent<MissionsScript>().DisableInGame = false;
            // The win is added to mission objectives before TestCompleteReal checks for
            // completion.
            AssignVictoryElementsToMissions();


            if (isMission)
            {
                if (sConfigGO.ingameoutput.PlayerWin)
                {
                    // VICTORY mission 0 & 1
                    GetComponent<MissionsScript>().TestCompleteReal();
                }

                // reset all shamans that were used as a friend spirit
				for (int i = 0; i < sPlayerInfoGO.playerinfo[0].slots.Length; i++)
				{
					// Slots that held a friend shaman for this mission are set back to -1, which
					// counts as empty.
					if(temporaryShamanIndice[i])
						sPlayerInfoGO.playerinfo[0].slots[i] = -1;
				}

            }else
            {
                // Outside missions, a win still triggers the mission completion check.
                if (sConfigGO.ingameoutput.PlayerWin)
                {
                    // VICTORY  
                    GetComponent<MissionsScript>().TestCompleteReal();
                }
            }

            // The top HUD refreshes with the new rewards and mission state.
            TopHUD_Update(true);
		}
    }

    // Counts a won match toward the win-match objectives of active missions
    private void AssignVictoryElementsToMissions()
    {
        // A lost match changes no objective.
        if (sConfigGO.ingameoutput.PlayerWin)
        {
            for (int i = 0; i < sActiveMissionsList.activemission.Length; i++)
            {
                if (sActiveMissionsList.activemission[i].active)
                {
                    // missionindex indexes both the mission definitions and their instances, so
                    // both lists must line up.
                    int safeIndex = sActiveMissionsList.activemission[i].missionindex;

                    // win match
                    if (sMissionsList.mission[safeIndex].ObjectiveType1 == ObjectiveType.WinMatch)
                        sInstanceMissionsList.missioninstance[safeIndex].Objective1Count += 1 ;
                    if (sMissionsList.mission[safeIndex].ObjectiveType2 == ObjectiveType.WinMatch)
                        sInstanceMissionsList.missioninstance[safeIndex].Objective2Count += 1;
                    if (sMissionsList.mission[safeIndex].ObjectiveType3 == ObjectiveType.WinMatch)
                        sInstanceMissionsList.missioninstance[safeIndex].Objective3Count += 1;
                }
            }
        }

    }

    IEnumerator WaitForFadeOut(float waitTime)
	{
		// WaitForSeconds uses scaled time, so a time scale of 0 would hold the fade.
		yield return new WaitForSeconds(waitTime);
		// The fade object is looked up by name each time and faded with no completion callback.
		GameObject.Find("FadeToBlackScreenMeta").GetComponent<Animatable>().FadeOut(null);

	}

    public void Unlock_Shaman(int choice)
    {
        // The shaman goes into the first slot whose value is 0 or below, and -1 means all three
        // are taken. curMissionIndex starts at 1000 and keeps it if no mission ID matches.
        int slotDestination = -1;
        int curMissionIndex = 1000;

        if (sPlayerInfoGO.playerinfo[0].slots[0] <= 0)
            slotDestination = 0;
        else if (sPlayerInfoGO.playerinfo[0].slots[1] <= 0)
            slotDestination = 1;
        else if (sPlayerInfoGO.playerinfo[0].slots[2] <= 0)
            slotDestination = 2;

        // Find Current Mission
        for (int i = 0; i < sMissionsList.mission.Length; i++)
        {
            // No break: if several missions share the ID, the last one wins.
            if (sMissionsList.mission[i].MissionID == sConfigGO.ingameoutput.MissionName)
                curMissionIndex = i;

        }


        // Choice 1 matches against Selection1 and choice 2 against Selection2; any other value
        // assigns nothing. If several shamans share the ID, the last one wins.
        for (int i=0; i < sShamanList.Shamans.Length; i++)
		{
            // click selection 1
            if(choice == 1)
            {
                // find the matching Shaman 
                if (slotDestination != -1 && sMissionsList.mission[curMissionIndex].Selection1 == sShamanList.Shamans[i].ShamanID)
				{
					sPlayerInfoGO.playerinfo[0].slots[slotDestination] = i;


				}
            }
				
            // click selection 2
            if (choice == 2)
			{
                // find the matching Shaman 
				if (slotDestination != -1 && sMissionsList.mission[curMissionIndex].Selection2 == sShamanList.Shamans[i].ShamanID)
				{
					sPlayerInfoGO.playerinfo[0].slots[slotDestination] = i;

				}
            }
        }


        // modify other variables
        if (slotDestination != -1)
        {
            //Give free spirits
            sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[slotDestination]].MeleeSpiritIndex].NumberOfCards++;
            // The shaman now in the slot gets one card each of its melee, range and boost spirits,
            // marked as equipped and owned by that slot.
            sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[slotDestination]].MeleeSpiritIndex].Equipped = true;
            sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[slotDestination]].MeleeSpiritIndex].OwnerIfEquipped = slotDestination;

            sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[slotDestination]].RangeSpiritIndex].NumberOfCards++;
            sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[slotDestination]].RangeSpiritIndex].Equipped = true;
            sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[slotDestination]].RangeSpiritIndex].OwnerIfEquipped = slotDestination;

            sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[slotDestination]].BoostSpiritIndex].NumberOfCards++;
            sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[slotDestination]].BoostSpiritIndex].Equipped = true;
            sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[slotDestination]].BoostSpiritIndex].OwnerIfEquipped = slotDestination;


        }

        // Auto-equip runs after the free spirits are in place.
        if (sPlayerInfoGO.playerinfo[0].AutoEquipOn)
        {
            AutoEquipUnits();
        }
    }

    public void Init_Energy_Incrementation()
    {
    }

    private void Add1Energy()
    {
        // Adds one point only below Energy_FreeMax, so energy from this method never goes past the
        // cap.
        if(sPlayerInfoGO.playerinfo[0].Energy < sGlobalParameters.Energy_FreeMax)
        {
            sPlayerInfoGO.playerinfo[0].Energy = sPlayerInfoGO.playerinfo[0].Energy + 1;
            TopHUD_Update(true);
        }
    }


    /// <summary>
    /// Caches the spirit-screen objects by name; GameObject.Find only sees active objects, so these
    /// must be active when this runs.
    /// </summary>
    private void Spirit_Init()
    {
        TypeImage = GameObject.Find("TypeImage");

        SetTo_Frame = GameObject.Find("Equip");
        Equip = GameObject.Find("Equip");
        EquipText = Equip.GetComponentInChildren<Text>();

        SpiritStats = GameObject.Find("SpiritStats");
        placeHolderLeft = GameObject.Find("PlaceHolderLeft");
        Evolve = GameObject.Find("Evolve");
        DropDownFilter = GameObject.Find("Dropdown Filter");
        DropDownSorting = GameObject.Find("Dropdown Sorting");
        PageNumber = GameObject.Find("PageNumber");
        SpiritLevel = GameObject.Find("SpiritLevel");
        SpiritEvolve = GameObject.Find("Evolve");

        SpiritEvolveButton = GameObject.Find("SpiritEvolveButton");
        EvolveText = SpiritEvolveButton.GetComponentInChildren<Text>();

        EvolveImage = GameObject.Find("EvolveImage");
        EvolveImage2 = GameObject.Find("EvolveImage2");
        PreviousCards = GameObject.Find("PreviousCards");
        NextCards = GameObject.Find("NextCards");

        // Reads six numbered placeholders, frames and selection marks (suffixes 0 to 5), so Cards,
        // Frames and Selected need at least six elements.
        for (int i = 0; i < 6; i++)
        {

            Cards[i] = GameObject.Find("PlaceHolder" + i);

            Frames[i] = GameObject.Find("Frame" + i);

            Selected[i] = GameObject.Find("Selected" + i);
        }

    }

    public void StartScreenOnClick()
    {
        // While mission 0 is not completed, an active mission 0 starts at once from the start
        // screen and the method returns early.
        if (!sInstanceMissionsList.missioninstance[0].MissionCompleted)
        {
            for (int i = 0; i < sActiveMissionsList.activemission.Length; i++)
            {
                if (sActiveMissionsList.activemission[i].missionindex == 0 && sActiveMissionsList.activemission[i].active)
                {
                    AM_UpdateSuperParameters();
                    AnalyticsManager.Instance.TrackMissionStart(sMissionsList.mission[0].MissionID);
                    StartLevel(0, 0, true);
                    GameObject.Find("StartScreen").SetActive(false);
                    return;
                }
            }

            // Otherwise the normal initialisation runs with a fade and the HUD moved in.
            StartCoroutine(WaitForFadeOut(1.0f));

            // Initialize screen elements values
            Init();
            Init_Energy_Incrementation();
            Shaman_InitializeVariables();

			DisableScreens();

            GetComponent<MissionsScript>().DisableInGame = false;

            // show hud
            MoveInHUD();
        }
        else
        {
            // Clearing firstInit lets later returns to scene 0 run the OnLevelWasLoaded rebuild.
            // Here the fade screen is simply switched off rather than faded.
            firstInit = false;
            GameObject.Find("FadeToBlackScreenMeta").SetActive(false);
            // Initialize screen elements values
            Init();
            Init_Energy_Incrementation();
            Shaman_InitializeVariables();

			DisableScreens();

            GetComponent<MissionsScript>().DisableInGame = false;

            // check if launch popup
            bool isActiveTutorial = false;
            // Any mission both completed and still active holds the HUD back, presumably so a
            // popup can show first.
            for (int j = 0; j < sInstanceMissionsList.missioninstance.Length; j++)
            {
                if (sInstanceMissionsList.missioninstance[j].MissionCompleted && sInstanceMissionsList.missioninstance[j].MissionActive)
                {
                    isActiveTutorial = true;
                    break;
                }
            }

            if (!isActiveTutorial)
            {
                // show hud
                MoveInHUD();
            }

        }

    }

	public void Init_Map()
	{
		// Ten zones are allocated; index 0 exists, but the zone loops in this class start at 1.
		sMap = new mapStruct();

		sMap.ZoneEnable = new bool[10];
		sMap.ZoneOccupied = new bool[10];
        sMap.ZoneNew = new bool[10];
		sMap.ZoneLevel = new int[10];

        // Saved map data is used only when the file exists and saving is switched on.
        if (File.Exists(Application.persistentDataPath + "/MapInfo.xml") && ActivateSaveGame)
		{
			LoadMapInfo();
		}else
		{
			// New maps start with every zone disabled, not new, unoccupied and at level -1, and
			// both timers start from now.
			sMap.timeUntilOpponent = 10000;
			sMap.lastOpponentTime = System.DateTime.Now;

			for(int i=0; i<sMap.ZoneEnable.Length; i++) {
				sMap.ZoneEnable[i] = false;
                sMap.ZoneNew[i] = false;
				sMap.ZoneOccupied[i] = false;
				sMap.ZoneLevel[i] = -1;
			}

            sMap.timeUntilReward = 10000;
            sMap.lastRewardTime = System.DateTime.Now;
		}
	}

    private void Init()
    {
        // Tag Objects
        ConfigGO = GameObject.FindGameObjectWithTag("Config");
        sConfigGO = ConfigGO.GetComponent<ConfigScript>();

        //  Set Player Info
        PlayerInfoGO = GameObject.FindGameObjectWithTag("PlayerInfo");
        sPlayerInfoGO = PlayerInfoGO.GetComponent<PlayerInfoListScript>();

		// Spirits
		SpiritTemplateGO = GameObject.FindGameObjectWithTag("SpiritTemplate");
		sSpiritTemplate = SpiritTemplateGO.GetComponent<SpiritTemplateScript>();

        // Unit Template
        UnitTemplateGO = GameObject.FindGameObjectWithTag("UnitTemplate");
        // SkinScript is added to the unit template object, then the reference is taken with
        // GetComponent.
        UnitTemplateGO.AddComponent<SkinScript>();
		sSkinsList = UnitTemplateGO.GetComponent<SkinScript>();


        // Shamans
        UnitsListGO = GameObject.FindGameObjectWithTag("UnitsList");
        sShamanList = UnitsListGO.GetComponent<ShamansListScript>();

        // Levels List
        LevelsListGO = GameObject.FindGameObjectWithTag("LevelsList");
        sLevelsList = LevelsListGO.GetComponent<LevelsListScript>();

		// launch tutorial index
		MissionsListGO = GameObject.FindGameObjectWithTag("MissionsList");
		sMissionsList = MissionsListGO.GetComponent<MissionsListScript>();

        // Active Missions List
        ActiveMissionsListGO = GameObject.FindGameObjectWithTag("ActiveMissionsList");
        sActiveMissionsList = ActiveMissionsListGO.GetComponent<ActiveMissionsListScript>();

        // Instance Mission List
        InstanceMissionsListGO = GameObject.FindGameObjectWithTag("InstanceMissionsList");
        sInstanceMissionsList = InstanceMissionsListGO.GetComponent<InstanceMissionsListScript>();

		// Dialogs
		DialogsGO = GameObject.FindGameObjectWithTag("Dialogs");
		sMissionDialogs = DialogsGO.GetComponent<MissionDialogsScript>();

        // Ticket List
        sTicketList = this.GetComponent<TicketScript>();
        sTicketPacks = new List<int[]>();

        // StoreWarning is looked up only when not already held, and it is hidden on every Init.
        if (StoreWarning == null)
        {
            StoreWarning = GameObject.Find("Store_Warning");
        }
        StoreWarning.SetActive(false);


		// The icon timer arrays are sized to the active mission count and start with every icon
		// disabled.
		UpdateIconStartTimer = new float[sActiveMissionsList.activemission.Length];
		UpdateIconEnable = new bool[sActiveMissionsList.activemission.Length];

		for(int i=0; i<sActiveMissionsList.activemission.Length; i++) {
			UpdateIconEnable[i] = false;
		}

        // hleft is the object that InstantMoveOutHUD positions.
        hleft = GameObject.FindGameObjectWithTag("HUD_Left").gameObject;

        // Book
        Intro = true;




		CollectEnable = false;

        // Screen Elements
		GameObject.FindGameObjectWithTag("Canvas").GetComponent<UIWrapperScript>().InitAndConnect();

        Spirit_Init();
        Team_InitializeVariables();


        // MapScript.Init runs again if PrepareToFightGO is still null after the first call, before
        // prepare-to-fight setup, which needs it.
        MapToActivate.GetComponent<MapScript>().Init();
        if (MapToActivate.GetComponent<MapScript>().PrepareToFightGO == null) {
            MapToActivate.GetComponent<MapScript>().Init();
        }
        MapToActivate.GetComponent<MapScript>().PrepareToFight_InitializeVariables();

        // The debug menu is activated here if it is inactive.
        if (!DebugMenuToActivate.activeSelf)
        {
            DebugMenuToActivate.SetActive(true);
        }
			
		// Localized labels are written into the bottom-right HUD buttons by child path.
		GameObject.Find("HUD_BottomRight").transform.FindChild("TeamButton").FindChild("Text").GetComponent<Text>().text = Localization.Get("TeamButton", null);
		GameObject.Find("HUD_BottomRight").transform.FindChild("SingleAttackButton").FindChild("Text").GetComponent<Text>().text = Localization.Get("SingleAttackButton", null);
		GameObject.Find("HUD_BottomRight").transform.FindChild("EventsButton").FindChild("Text").GetComponent<Text>().text = Localization.Get("EventButton", null);
		GameObject.Find("HUD_BottomRight").transform.FindChild("EventsButton").FindChild("TextLevel").GetComponent<Text>().text = Localization.Get("EventLevel", null);
		GameObject.Find("HUD_BottomRight").transform.FindChild("GuildsButton").FindChild("Text").GetComponent<Text>().text = Localization.Get("GuildButton", null);
		GameObject.Find("HUD_BottomRight").transform.FindChild("GuildsButton").FindChild("TextLevel").GetComponent<Text>().text = Localization.Get("GuildLevel", null);
        GameObject.Find("HUD_BottomRight").transform.FindChild("SpiritsShopButton").FindChild("Text").GetComponent<Text>().text = Localization.Get("SpiritsShopButton", null);

    }

    /// <summary>
    /// Refills energy from elapsed real time. With Energy_SecondsPerPoint = 300 and 650 seconds
    /// elapsed, 2 points are added (capped at Energy_FreeMax), and the refill start moves to 50
    /// seconds ago. The timer then shows 300 - 50 = 250 seconds, or 4:10.
    /// </summary>
    private void UpdateEnergy() {
		// Without the top-right HUD nothing happens, including no refill.
		if (hudTopRight == null) {
			return;
		}

		// At or above the cap the timer is cleared and hidden, so a new timer starts only once
		// energy drops.
		if (sPlayerInfoGO.playerinfo[0].Energy >= sGlobalParameters.Energy_FreeMax) {
			LastEnergyRefillTime = null;
			hudTopRight.UpdateEnergyTimer(false, 0, 0);
			return;
		}

		// The first call below the cap starts the timer without granting anything.
		if (!LastEnergyRefillTime.HasValue) {
			LastEnergyRefillTime = DateTime.Now;
			hudTopRight.UpdateEnergyTimer(false, 0, 0);
			return;
		}

		int timerSeconds = (int)(DateTime.Now - LastEnergyRefillTime.Value).TotalSeconds;

		if (timerSeconds >= sGlobalParameters.Energy_SecondsPerPoint) {
			int energyToAdd = timerSeconds / sGlobalParameters.Energy_SecondsPerPoint;

			int oldEnergyAmount = sPlayerInfoGO.playerinfo[0].Energy;
			sPlayerInfoGO.playerinfo[0].Energy = Math.Min(sPlayerInfoGO.playerinfo[0].Energy + energyToAdd, sGlobalParameters.Energy_FreeMax);
			Debug.LogFormat("Energy Refill: adding {0} energy for new total of {1}",
					sPlayerInfoGO.playerinfo[0].Energy - oldEnergyAmount, sPlayerInfoGO.playerinfo[0].Energy);

			// This won't be exact if we added energy, but it should be close enough, and not
			// too far off (it's ok to add free energy a little early)
			int secondsIntoCurrentEnergyRefill = timerSeconds % sGlobalParameters.Energy_SecondsPerPoint;
			LastEnergyRefillTime = DateTime.Now.AddSeconds(-secondsIntoCurrentEnergyRefill);
			Vector3 coinFlyStartPos = GameObject.Find("HUD_TopRight/Energy").transform.position;
			hudTopRight.UpdateInfos(sPlayerInfoGO.playerinfo[0].SoftCash, sPlayerInfoGO.playerinfo[0].HardCash, sPlayerInfoGO.playerinfo[0].Energy, sGlobalParameters.Energy_FreeMax, sPlayerInfoGO.playerinfo[0].Crowns, false);
			hudTopRight.UpdateEnergy(true, coinFlyStartPos + new Vector3(0, 1, 0), false);
		}

		// This uses timerSeconds from before any reset, which gives the same remainder the new
		// start time was built from.
		int pointTimeRemaining = sGlobalParameters.Energy_SecondsPerPoint - timerSeconds % sGlobalParameters.Energy_SecondsPerPoint;
		// The remaining seconds are split into minutes and seconds for display, so 250 becomes 4
		// and 10.
		int minute = pointTimeRemaining / 60;
		int seconds = pointTimeRemaining - (minute * 60);

		hudTopRight.UpdateEnergyTimer(true, minute, seconds);
	}



}
