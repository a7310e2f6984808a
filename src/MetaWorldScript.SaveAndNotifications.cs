/*
 * Runs the per-frame checks for level-up and HUD buttons, schedules and cancels local
 * notifications as the app pauses and resumes, saves and loads player and map state as XML, and
 * sets the scene up at start. Saves can be deferred: SavePlayerInfo with immediately false only
 * sets saveRequest and saveRequestString, and the next Update does the write. Loading and saving
 * mirror each other: the equipped spirit indices of the shamans in the three team slots are copied
 * between sShamanList and the slot arrays of the player info. Notification ids live in fields that
 * CancelNotifications clears, and PlayerPrefs gets a copy of each id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class MetaWorldScript : MonoBehaviour
{
	void Update()
	{
		UpdateEnergy();

		// The XP table is indexed by PlayerLevel - 1, so a level 3 player is compared against
		// PlayerXP_Level[2]. For example, if that entry is 500, the player needs Experience >=
		// 500.
		if (sPlayerInfoGO.playerinfo[0].WaitingToLevelUp)
		{
			if (sPlayerInfoGO.playerinfo[0].Experience >= sGlobalParameters.PlayerXP_Level[sPlayerInfoGO.playerinfo[0].PlayerLevel - 1])
			{
				// GameObject.Find returns null for objects that are missing or inactive, and
				// converting a UnityEngine.Object to bool gives false for null. So each flag is
				// true only while that panel is active in the scene.
				bool missionDialogOpen = GameObject.Find ("MissionDialog_Center");
				bool missionCompleteOpen = GameObject.Find ("MissionComplete_Center");
				bool rewardCenterOpen = GameObject.Find ("Reward_Center");
				bool ticketRewardCenterOpen = GameObject.Find ("Ticket_Reward_Center");
				bool prepareToFightOpen = GameObject.Find ("PrepareToFight");

				if (!missionDialogOpen && !missionCompleteOpen && !rewardCenterOpen && !ticketRewardCenterOpen && ! prepareToFightOpen)
				{
					// The start time is taken only once, so the 0.5 s delay is not restarted every
					// frame. If any blocking panel shows up, the flag is reset and the delay
					// starts again after the panels close.
					if (!StartLevelingUp)
					{
						StartLevelingUp = true;
						StartLevelingUpStart = Time.time;
					}
				}
				else
				{
					StartLevelingUp = false;
				}
			}
			// Once the delay has passed, clearing WaitingToLevelUp stops the whole block from
			// running again, so the level-up window opens once per pending level-up.
			if (StartLevelingUp && Time.time > StartLevelingUpStart + 0.5f)
			{
				MoveOutHUD ();
				LevelUp_Open ();
				
				sPlayerInfoGO.playerinfo[0].WaitingToLevelUp = false;
			}
		}

		// The flag is set if any spirit's card count reaches the evolve cost for its level, found
		// at index Level - 1. For example, a level 2 spirit with 5 cards and Evolve_ExtraCards[1]
		// = 4 turns the Evolve button on.
		bool HaveCardsToEvolve = false;

		for (int i = 0; i < sSpiritTemplate.SpiritCardsInstance.Length ; i++)
		{
			if (sSpiritTemplate.SpiritCardsInstance[i].NumberOfCards >= sGlobalParameters.Evolve_ExtraCards[sSpiritTemplate.SpiritCardsInstance[i].Level - 1])
			{
				HaveCardsToEvolve = true;
			}
		}

		// The button toggles and the evolve popup timer run only while HUD_BottomRight is active,
		// so the evolve confirmation waits for as long as that HUD is hidden.
		if (GameObject.Find ("HUD_BottomRight"))
		{
			if (HaveCardsToEvolve)
			{
				GameObject.Find ("HUD_BottomRight").transform.FindChild ("EvolveButton").gameObject.SetActive (true);
			}
			else
			{
				GameObject.Find ("HUD_BottomRight").transform.FindChild ("EvolveButton").gameObject.SetActive (false);
			}

			if (tutorialDone)
			{
				GameObject.Find ("HUD_BottomRight").transform.FindChild ("SingleAttackButton").gameObject.SetActive (true);
			}
			else
			{
				GameObject.Find ("HUD_BottomRight").transform.FindChild ("SingleAttackButton").gameObject.SetActive (false);			
			}

			// The flag is cleared before the call, so the evolve popup fires once per time it is
			// armed.
			if (spiritEvolveTimeEnable && Time.time > spiritEvolveTimeStart + spiritEvolveTimeDelta)
			{
				spiritEvolveTimeEnable = false;
				SpiritEvolveDisplayAndConfirm ();
			}
		}

		// Any number of deferred requests made in one frame lead to a single write, and only the
		// last context string is logged.
		if (saveRequest)
		{
			SavePlayerInfo (saveRequestString, true);
		}
	}

	/// <summary>
	/// Builds "&lt;persistentDataPath&gt;/&lt;fileTitle&gt;.xml". For example, "PlayerSave" gives
	/// the same path that the load and save methods below build inline.
	/// </summary>
	static string MakeFilePath( string fileTitle) {
		return string.Format("{0}/{1}.xml",Application.persistentDataPath, fileTitle );
	}

	/// <summary>
	/// Unity passes true when the app goes to the background. Reminders are scheduled while the
	/// player is away and cancelled on return, so they do not fire during play.
	/// </summary>
	void OnApplicationPause(bool paused) {
		if (paused) {
			ScheduleNotifications ();
		} else {
			CancelNotifications ();
		}
	}

	#region Notifications

	private void ScheduleNotifications()
	{
		// Cancelling first means a second pause does not leave the earlier notifications behind
		// next to new ones.
		CancelNotifications ();
		
		DateTime triggerTime;
		
		// Away 24h
		triggerTime = (GalviVia.Cheats.ShortAwayNotifications ? DateTime.Now.AddSeconds(10) : DateTime.Now.AddHours(16));
		away24hNotificationID = Blaze.PlayerServices.ScheduleLocalNotification(
			Blaze.Localization.Get("Notification_24h_Title"),
			Blaze.Localization.Get("Notification_24h_Message"),
			Blaze.Localization.Get("Notification_24h_Action"),
			triggerTime);
		// The id is written to PlayerPrefs as well as to the field, but CancelNotifications here
		// only uses the field.
		PlayerPrefs.SetString(PrefKey_Away24hNotificationID, away24hNotificationID);
		
		// Away 48h
		triggerTime = (GalviVia.Cheats.ShortAwayNotifications ? DateTime.Now.AddSeconds(60) : DateTime.Now.AddHours(24));
		away48hNotificationID = Blaze.PlayerServices.ScheduleLocalNotification(
			Blaze.Localization.Get("Notification_48h_Title"),
			Blaze.Localization.Get("Notification_48h_Message"),
			Blaze.Localization.Get("Notification_48h_Action"),
			triggerTime);
		PlayerPrefs.SetString(PrefKey_Away48hNotificationID, away48hNotificationID);
		
		// Refill
		if (sPlayerInfoGO.playerinfo[0].Energy < sGlobalParameters.Energy_FreeMax)
		{
			// The refill time is the base time plus seconds per point times the missing points.
			// The base is the last refill, or now if that is null. For example, with FreeMax 10,
			// Energy 7 and 300 s per point, it fires 900 s after the base. When energy is at or
			// above FreeMax, no refill notification is scheduled.
			DateTime refillBaseTime = LastEnergyRefillTime ?? DateTime.Now;
			int missingEnergyPoints = sGlobalParameters.Energy_FreeMax - sPlayerInfoGO.playerinfo[0].Energy;
			triggerTime = refillBaseTime.AddSeconds(sGlobalParameters.Energy_SecondsPerPoint * missingEnergyPoints);
			refillNotificationID = Blaze.PlayerServices.ScheduleLocalNotification(
				Blaze.Localization.Get("Notification_Energy_Title"),
				Blaze.Localization.Get("Notification_Energy_Message"),
				Blaze.Localization.Get("Notification_Energy_Action"),
				triggerTime);
			PlayerPrefs.SetString(PrefKey_RefillNotificationID, refillNotificationID);
		}
		
		// Crystals
		if (collectedCards.Count < sGlobalParameters.Crystal_MaxTickets && tutorialDone)
		{
			// The loop counts zones that are enabled and not occupied, starting at index 1.
			// zonesHeldIndex ends up as that count minus one and is used as an index into the
			// fill-rate table. For example, two such zones give index 1. With no such zones, the
			// index stays -1 and no crystal notification is made.
			int zonesHeldIndex = -1;
			for (int i = 1; i < sMap.ZoneEnable.Length; i++)
			{
				if (sMap.ZoneEnable[i] && !sMap.ZoneOccupied[i])
				{
					zonesHeldIndex += 1;
				}
			}
			if (zonesHeldIndex >= 0)
			{
				var crystalBaseTime = LastCrystalFillTime ?? DateTime.Now;
				int missingCrystals = sGlobalParameters.Crystal_MaxTickets - collectedCards.Count;
				// The fill rate is in minutes per missing crystal. For example, a rate of 30,
				// Crystal_MaxTickets 5 and 2 collected give 90 minutes after the base time.
				triggerTime = crystalBaseTime.AddMinutes(sGlobalParameters.Crystal_FillRate_ZonesHeld[zonesHeldIndex] * missingCrystals);
				crystalNotificationID = Blaze.PlayerServices.ScheduleLocalNotification(
					Blaze.Localization.Get("Notification_Crystal_Title"),
					Blaze.Localization.Get("Notification_Crystal_Message"),
					Blaze.Localization.Get("Notification_Crystal_Action"),
					triggerTime);
				PlayerPrefs.SetString(PrefKey_CrystalNotificationID, crystalNotificationID);
			}
		}
	}
	
	/// <summary>
	/// Each id is cancelled only if it is set and is then nulled, so calling this again, as Start
	/// and the resume path both do, does nothing. The PlayerPrefs copies are left as they are.
	/// </summary>
	private void CancelNotifications()
	{
		if (!string.IsNullOrEmpty(away24hNotificationID))
		{
			Blaze.PlayerServices.CancelLocalNotification(away24hNotificationID);
			away24hNotificationID = null;
		}
		
		if (!string.IsNullOrEmpty(away48hNotificationID))
		{
			Blaze.PlayerServices.CancelLocalNotification(away48hNotificationID);
			away48hNotificationID = null;
		}
		
		if (!string.IsNullOrEmpty(refillNotificationID))
		{
			Blaze.PlayerServices.CancelLocalNotification(refillNotificationID);
			refillNotificationID = null;
		}
		
		if (!string.IsNullOrEmpty(crystalNotificationID))
		{
			Blaze.PlayerServices.CancelLocalNotification(crystalNotificationID);
			crystalNotificationID = null;
		}
	}

	#endregion Notifications
	

	#region Load & Save Related

	public void LoadPlayerInfo()
	{
		string path = Application.persistentDataPath + "/PlayerSave.xml";

		XmlSerializer deserializer = new XmlSerializer (typeof(SaveGameInterface));
		
		// FileMode.Open throws if PlayerSave.xml does not exist, so this should only be called
		// when a save is known to be there.
		FileStream file = new FileStream (path, FileMode.Open);

		SaveGameInterface tempPlayerInfo = new SaveGameInterface();
		tempPlayerInfo.playerinfo = new PlayerInfo ();
		tempPlayerInfo.spiritinstance = new SpiritInstance[sSpiritTemplate.SpiritCardsInstance.Length];
		tempPlayerInfo.skinscript = new Skin[sSkinsList.Skins.Length];
		tempPlayerInfo.missioninstance = new MissionInstance[sInstanceMissionsList.missioninstance.Length];
		tempPlayerInfo.activemission = new ActiveMission[sActiveMissionsList.activemission.Length];
		tempPlayerInfo.mapstruct = new mapStruct ();
		tempPlayerInfo.settings = new Settings();
		tempPlayerInfo.collectedcards = new List<int>();
		using (file)
		{
			tempPlayerInfo = (SaveGameInterface)deserializer.Deserialize(file);


			file.Close ();
		}

		sPlayerInfoGO.playerinfo [0] = tempPlayerInfo.playerinfo;
		
		// A slot value of 0 counts as an empty slot here, so the shaman at index 0 never gets
		// spirits restored through this path. The three saved entries are in the order melee,
		// range, boost.
		if (sPlayerInfoGO.playerinfo[0].slots[0] > 0)
		{
			sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[0]].MeleeSpiritIndex = sPlayerInfoGO.playerinfo[0].slot0equipedspirits[0];
			sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[0]].RangeSpiritIndex = sPlayerInfoGO.playerinfo[0].slot0equipedspirits[1];
			sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[0]].BoostSpiritIndex = sPlayerInfoGO.playerinfo[0].slot0equipedspirits[2];
		}

		if (sPlayerInfoGO.playerinfo[0].slots[1] > 0)
		{
			sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[1]].MeleeSpiritIndex = sPlayerInfoGO.playerinfo[0].slot1equipedspirits[0];
			sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[1]].RangeSpiritIndex = sPlayerInfoGO.playerinfo[0].slot1equipedspirits[1];
			sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[1]].BoostSpiritIndex = sPlayerInfoGO.playerinfo[0].slot1equipedspirits[2];
		}

		if (sPlayerInfoGO.playerinfo[0].slots[2] > 0)
		{
			sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[2]].MeleeSpiritIndex = sPlayerInfoGO.playerinfo[0].slot2equipedspirits[0];
			sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[2]].RangeSpiritIndex = sPlayerInfoGO.playerinfo[0].slot2equipedspirits[1];
			sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[2]].BoostSpiritIndex = sPlayerInfoGO.playerinfo[0].slot2equipedspirits[2];
		}

		// The global lists are replaced by the arrays from the file, so their lengths now come
		// from the save and not from the defaults built at startup.
		sSpiritTemplate.SpiritCardsInstance = tempPlayerInfo.spiritinstance;
		sSkinsList.Skins = tempPlayerInfo.skinscript;
		sInstanceMissionsList.missioninstance = tempPlayerInfo.missioninstance;
		sActiveMissionsList.activemission = tempPlayerInfo.activemission;
		sMap = tempPlayerInfo.mapstruct;
		collectedCards = tempPlayerInfo.collectedcards;
		LastEnergyRefillTime = tempPlayerInfo.lastenergyrefilltime;
		tutorialDone = tempPlayerInfo.tutorialdone;
		firstTimeTutorialDone = tempPlayerInfo.firsttimetutorialdone;
		bottomRightHUDEnable = tempPlayerInfo.bottomRightHUDEnable;

		gameObject.GetComponent<SettingsScript>().settings = tempPlayerInfo.settings;
		
		// These are called only after every loaded value is in place.
		gameObject.GetComponent<MissionsScript>().UpdateActiveMissions ();
		MapToActivate.GetComponent<MapScript>().PrepareToFight_InitializeVariables();

		// key is the index of the first mission instance that is both completed and active. The
		// code uses it to index sMissionsList.mission, so the two arrays must share the same
		// order.
		int key = -1;
		for (int i = 0 ; i < sInstanceMissionsList.missioninstance.Length ;i++) 
		{
			if (sInstanceMissionsList.missioninstance [i].MissionCompleted && sInstanceMissionsList.missioninstance [i].MissionActive) 
			{
				MoveOutHUD ();
				gameObject.GetComponent<MissionsScript> ().TestMissionComplete ();
				key = i;
				break;
			}
		}

		if (key != -1)
		{
			if (sConfigGO.ingameoutput.rewards == null)
			{
				sConfigGO.ingameoutput.rewards = new Dictionary<string, int>();
			}
			
			// Each RewardType value is checked against the three reward slots, and every slot
			// whose type matches and is not None is added under the type's name. Dictionary.Add
			// throws if two slots share a type or the key is already in rewards from an earlier
			// result.
			foreach (RewardType rwt in Enum.GetValues(typeof(RewardType)))
			{
				if (sMissionsList.mission[key].RewardType1 == rwt && rwt != RewardType.None)
				{
					sConfigGO.ingameoutput.rewards.Add(rwt.ToString(),sMissionsList.mission[key].RewardQty1);
				}
				if (sMissionsList.mission[key].RewardType2 == rwt && rwt != RewardType.None)
				{
					sConfigGO.ingameoutput.rewards.Add(rwt.ToString(),sMissionsList.mission[key].RewardQty2);
				}
				if (sMissionsList.mission[key].RewardType3 == rwt && rwt != RewardType.None)
				{
					sConfigGO.ingameoutput.rewards.Add(rwt.ToString(),sMissionsList.mission[key].RewardQty3);
				}
			}
			
			sConfigGO.ingameoutput.MissionName = sMissionsList.mission[key].MissionID;
		}
	}


	/// <summary>
	/// With immediately true the file is written now. Otherwise the request is stored and Update
	/// writes it on its next frame.
	/// </summary>
	public void SavePlayerInfo(string context, bool immediately = false)
	{
		if (immediately)
		{
			if (!GalviVia.Cheats.NoSave)
			{
				XmlSerializer serializer = new XmlSerializer(typeof(SaveGameInterface));
				string path=Application.persistentDataPath+ "/PlayerSave.xml";

				SaveGameInterface tempPlayerInfo = new SaveGameInterface();
				tempPlayerInfo.playerinfo = new PlayerInfo ();
				
				// This copies the shamans' current equipment back into the slot arrays before
				// serializing, the reverse of the restore in LoadPlayerInfo. It uses the same rule
				// that slot 0 counts as empty.
				if (sPlayerInfoGO.playerinfo[0].slots[0] > 0)
				{
					sPlayerInfoGO.playerinfo[0].slot0equipedspirits[0] = sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[0]].MeleeSpiritIndex;
					sPlayerInfoGO.playerinfo[0].slot0equipedspirits[1] = sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[0]].RangeSpiritIndex;
					sPlayerInfoGO.playerinfo[0].slot0equipedspirits[2] = sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[0]].BoostSpiritIndex;
				}

				if (sPlayerInfoGO.playerinfo[0].slots[1] > 0)
				{
					sPlayerInfoGO.playerinfo[0].slot1equipedspirits[0] = sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[1]].MeleeSpiritIndex;
					sPlayerInfoGO.playerinfo[0].slot1equipedspirits[1] = sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[1]].RangeSpiritIndex;
					sPlayerInfoGO.playerinfo[0].slot1equipedspirits[2] = sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[1]].BoostSpiritIndex;
				}

				if (sPlayerInfoGO.playerinfo[0].slots[2] > 0)
				{
					sPlayerInfoGO.playerinfo[0].slot2equipedspirits[0] = sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[2]].MeleeSpiritIndex;
					sPlayerInfoGO.playerinfo[0].slot2equipedspirits[1] = sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[2]].RangeSpiritIndex;
					sPlayerInfoGO.playerinfo[0].slot2equipedspirits[2] = sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[2]].BoostSpiritIndex;
				}


				tempPlayerInfo.playerinfo = sPlayerInfoGO.playerinfo [0];
				tempPlayerInfo.spiritinstance = new SpiritInstance[sSpiritTemplate.SpiritCardsInstance.Length];
				tempPlayerInfo.spiritinstance = sSpiritTemplate.SpiritCardsInstance;
				tempPlayerInfo.skinscript = new Skin[sSkinsList.Skins.Length];
				tempPlayerInfo.skinscript = sSkinsList.Skins;
				tempPlayerInfo.missioninstance = new MissionInstance[sInstanceMissionsList.missioninstance.Length];
				tempPlayerInfo.missioninstance = sInstanceMissionsList.missioninstance;
				tempPlayerInfo.activemission = new ActiveMission[sActiveMissionsList.activemission.Length];
				tempPlayerInfo.activemission = sActiveMissionsList.activemission;
				tempPlayerInfo.mapstruct = new mapStruct();
				tempPlayerInfo.mapstruct = sMap;
				tempPlayerInfo.settings = new Settings();
				tempPlayerInfo.settings = gameObject.GetComponent<SettingsScript>().settings;
				tempPlayerInfo.collectedcards = new List<int>();
				tempPlayerInfo.collectedcards = collectedCards;
				tempPlayerInfo.lastenergyrefilltime = LastEnergyRefillTime;
				tempPlayerInfo.tutorialdone = tutorialDone;
				tempPlayerInfo.firsttimetutorialdone = firstTimeTutorialDone;
				tempPlayerInfo.bottomRightHUDEnable = bottomRightHUDEnable;

				// Passing false to StreamWriter overwrites any existing save and does not append
				// to it.
				using (StreamWriter streamWriter = new StreamWriter(path, false))
				{
					serializer.Serialize(streamWriter, tempPlayerInfo);
					streamWriter.Close();
				}

				Debug.Log("SaveGame from: " + context);
			}
			else
			{
				Debug.Log("No Save: SaveGame from: " + context);
			}

			// The flag is cleared even when NoSave skipped the write, so a request coming from
			// Update does not repeat every frame.
			saveRequest = false;
		}
		else
		{
			saveRequest = true;
			saveRequestString = context;
		}
	
	}

	
	/// <summary>
	/// This reads only the map struct from its own file, MapInfo.xml, and replaces sMap.
	/// FileMode.Open throws if the file is missing.
	/// </summary>
	public void LoadMapInfo()
	{
		string path = Application.persistentDataPath + "/MapInfo.xml";

		XmlSerializer deserializer = new XmlSerializer (typeof(mapStruct));
		
		using (FileStream file = new FileStream (path, FileMode.Open))
		{
			sMap = (mapStruct)deserializer.Deserialize(file);

			file.Close ();
		}
	}

	/// <summary>
	/// Writes sMap to MapInfo.xml, overwriting the file, and does it at once with no deferral.
	/// </summary>
	public void SaveMapInfo()
	{
		XmlSerializer serializer = new XmlSerializer(typeof(mapStruct));
		string path=Application.persistentDataPath + "/MapInfo.xml";

		using (StreamWriter streamWriter = new StreamWriter(path, false))
		{
			serializer.Serialize(streamWriter, sMap);
			streamWriter.Close();
		}
	}
	#endregion

	#region Start Related

	/// <summary>
	/// GameObject.Find sees only active objects, so this must run while these screens are still
	/// active. It caches each reference and then hides the screen, and later lookups use the cached
	/// fields. Every Find except the one for StartScreen is used without a null check, so a missing
	/// object throws here. Because Reward_Center and Ticket_Reward_Center are hidden here, the Find
	/// calls in Update return null until those panels are shown again.
	/// </summary>
	private void DisableScreens()
	{
		uSpiritsCenter = GameObject.Find ("Spirit_Center");
		uSpiritsCenter.SetActive (false);

		uTeamCenter = GameObject.Find ("Team_Center");
		uTeamCenter.SetActive (false);

		uShamanCenter = GameObject.Find ("Shaman_Center");
		uShamanCenter.SetActive (false);

		uAutoEquipWarning = GameObject.Find ("AutoEquip_Center");
		uAutoEquipWarning.SetActive (false);

		uEvolveWarning = GameObject.Find ("Evolve_Warning");
		uEvolveWarning.SetActive (false);

		uEvolveResult = GameObject.Find ("Evolve_Result");
		uEvolveResult.SetActive (false);

		uRewardCenter = GameObject.Find ("Reward_Center");
		uRewardCenter.SetActive (false);

		uTopLeft = GameObject.Find ("HUD_TopLeft");

		uTopRight = GameObject.Find ("HUD_TopRight");

		uTicketRewardCenter = GameObject.Find ("Ticket_Reward_Center");
		uTicketRewardCenter.SetActive (false);

		uCardCenter = GameObject.Find ("Card_Result");
		uCardCenter.SetActive (false);

		uLevelUpR = GameObject.Find ("LevelUpR");
		uLevelUpR.SetActive (false);

		levelupWindowPopup = uLevelUpR.GetComponent<LevelUpR>();

		uDebugMenu = GameObject.Find ("Debug_Menu").GetComponent<Debug_Menu>();
		uDebugMenu.gameObject.SetActive (false);
		
		uEnergyCenter = GameObject.Find ("Energy_Center");
		uEnergyCenter.SetActive (false);
		
		uStartScreen = GameObject.Find ("StartScreen");
		if (uStartScreen != null)
			uStartScreen.SetActive (false);
		
		RiverCamera = GameObject.Find ("Main Camera River");
	}

	void Start()
	{
		// At this point the notification id fields are whatever the component starts with, and
		// only ids held there are cancelled.
		CancelNotifications();

		ActivateSaveGame = true;
		Init ();
				
		isMission = true;
		gameObject.GetComponent<MissionsScript>().Init ();
		gameObject.GetComponent<MissionsScript>().UpdateActiveMissionsCopy ();

		MoveInHUD ();

		// Global parameters are created and filled from CSV before Initialize_PlayerStats and the
		// energy setup run.
		sGlobalParameters = new GlobalParametersScript ();
		LoadGlobalParametersFromCSV();
		LoadSkinsFromCSV();
		LoadShamansFromCSV();
		LoadTicketsFromCSV();

		Initialize_PlayerStats ();

		Init_Energy_Incrementation ();
	
		// RiverCamera is looked up again just before PositionAndScaleRiver runs.
		RiverCamera = GameObject.Find ("Main Camera River");
		PositionAndScaleRiver ();
		Debug.Log ("PositionAndScaleRiver");
		
		InitCloudAnimationPointers ();

		TopHUD_Update (true);
	}

#endregion

}
