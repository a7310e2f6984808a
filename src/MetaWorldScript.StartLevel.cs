/*
 * Prepares one match from the meta game and then hands control to the match scene. StartLevel
 * refreshes its references to the tagged data holders. It copies level settings, mission rewards
 * and the first player's info into the ConfigScript's ingameinput. It then fills three enemy and
 * three player unit slots from the shaman, skin and spirit tables. Enemy units are resolved
 * through three scans in a fixed order (shamans, then skins, then spirit cards), because the
 * locals filled by the first scan feed the other two. Player units are resolved directly from the
 * indices in the player's slots, and the last step either loads Gym1 at once or starts a cloud
 * transition, depending on firstInit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public partial class MetaWorldScript : MonoBehaviour
{
    /// <summary>
    /// levelindex indexes sLevelsList.level and must be in range for every lookup below. envIndex
    /// is stored as the environment and, unless NoZoneUpdate is true, as the opponent zone. Each
    /// call writes into the shared ingameinput in place, so a field this call does not assign keeps
    /// whatever an earlier call left in it.
    /// </summary>
    public void StartLevel(int levelindex, int envIndex = 0, bool NoZoneUpdate = false)
    {
        // Runs before any of the references below are refreshed.
        AM_UpdateSuperParameters();
        // Reports the match start keyed by the level's LevelID. This reads sLevelsList as it
        // stands before it is re-fetched further down, so that field must already be set when
        // StartLevel is entered.
        Blaze.AnalyticsManager.Instance.TrackMatchStart(this.sLevelsList.level[levelindex].LevelID);

        // Each tagged object is looked up again on every call. FindGameObjectWithTag returns null
        // when no active object carries the tag, and the GetComponent call on the next line would
        // then throw, so every tag used here must be present in the scene.
        PlayerInfoGO = GameObject.FindGameObjectWithTag("PlayerInfo");
        sPlayerInfoGO = PlayerInfoGO.GetComponent<PlayerInfoListScript>();
        // Cancels every Invoke and InvokeRepeating still pending on this MonoBehaviour, so none of
        // them fires after this point.
        CancelInvoke();

        ConfigGO = GameObject.FindGameObjectWithTag("Config");
        sConfigGO = ConfigGO.GetComponent<ConfigScript>();
        // Fresh dictionaries replace the previous match's rewards, so keys added by an earlier
        // call cannot collide with the Add calls below. The output side is reset alongside it.
        sConfigGO.ingameinput.rewards = new Dictionary<string, int>();
        sConfigGO.ingameoutput.rewards = new Dictionary<string, int>();

        // The spirit template supplies both SpiritCardsList (card definitions) and
        // SpiritCardsInstance (the per-card Level used for player units). The unit template's
        // SkinScript supplies the Skins table.
        SpiritTemplateGO = GameObject.FindGameObjectWithTag("SpiritTemplate");
        sSpiritTemplate = SpiritTemplateGO.GetComponent<SpiritTemplateScript>();
        UnitTemplateGO = GameObject.FindGameObjectWithTag("UnitTemplate");
        sSkinsList = UnitTemplateGO.GetComponent<SkinScript>();

        // The shaman, level and mission tables are re-fetched too, replacing the references cached
        // by earlier calls.
        UnitsListGO = GameObject.FindGameObjectWithTag("UnitsList");
        sShamanList = UnitsListGO.GetComponent<ShamansListScript>();
        LevelsListGO = GameObject.FindGameObjectWithTag("LevelsList");
        sLevelsList = LevelsListGO.GetComponent<LevelsListScript>();
        MissionsListGO = GameObject.FindGameObjectWithTag("MissionsList");
        sMissionsList = MissionsListGO.GetComponent<MissionsListScript>();
        ActiveMissionsListGO = GameObject.FindGameObjectWithTag("ActiveMissionsList");
        sActiveMissionsList = ActiveMissionsListGO.GetComponent<ActiveMissionsListScript>();
        InstanceMissionsListGO = GameObject.FindGameObjectWithTag("InstanceMissionsList");
        sInstanceMissionsList = InstanceMissionsListGO.GetComponent<InstanceMissionsListScript>();
        DialogsGO = GameObject.FindGameObjectWithTag("Dialogs");
        sMissionDialogs = DialogsGO.GetComponent<MissionDialogsScript>();

        // The active mission is chosen by MissionsScript.aPos on this same GameObject. Its
        // missionindex then indexes sMissionsList.mission for the rewards and the MissionID below.
        int activemissionindex = sActiveMissionsList.activemission[GetComponent<MissionsScript>().aPos].missionindex;
        uMission = GameObject.FindGameObjectWithTag("Mission");
        uMissionComplete = GameObject.FindGameObjectWithTag("MissionComplete");

        sConfigGO.FromMeta = true;
        sConfigGO.LevelIndex = levelindex;
        sConfigGO.EnvironmentIndex = envIndex;
        sConfigGO.LoadLevel = 2;
        sConfigGO.DontDisplaySplashScreen = true;
        // The match parameters are copied straight from the level's entry in sLevelsList.
        sConfigGO.ingameinput.NextMatchCost = sLevelsList.level[levelindex].NextMatchCost;
        sConfigGO.ingameinput.MaximumWinTrophies = sLevelsList.level[levelindex].MaximumWinTrophies;
        sConfigGO.ingameinput.MaximumLoseTrophies = sLevelsList.level[levelindex].MaximumLoseTrophies;
        sConfigGO.ingameinput.OpponentLevel = sLevelsList.level[levelindex].OpponentLevel;
        // The opponent's name is the level's LevelID, the same string reported to analytics above.
        sConfigGO.ingameinput.OpponentName = this.sLevelsList.level[levelindex].LevelID;
        // With NoZoneUpdate false the opponent zone equals envIndex; for example, StartLevel(4, 2)
        // stores zone 2.
        if (NoZoneUpdate == false)
        {
            sConfigGO.ingameinput.OpponentZone = envIndex;
        }
        else
        {
            sConfigGO.ingameinput.OpponentZone = -1000; // no update
        }
        // isMission is a field of this class and is copied as it is.
        sConfigGO.ingameinput.isMission = isMission;
        // Crowns start at zero for every new match.
        sConfigGO.ingameinput.Crowns = 0;

        sConfigGO.ingameinput.playerInfoInput = new PlayerInfo();
        // Only the first player-info entry is used in this method: its PlayerLevel, its slots and
        // this match input all come from playerinfo[0].
        sConfigGO.ingameinput.playerInfoInput = sPlayerInfoGO.playerinfo[0];

        sConfigGO.ingameinput.globalparam = new GlobalParametersScript();
        // sGlobalParameters is not re-fetched in this method, so it must already be set. It also
        // supplies Shaman_Health_Level and Shaman_DefaultMove below.
        sConfigGO.ingameinput.globalparam = sGlobalParameters;

        // Walks every RewardType value and adds an entry for each of the mission's three reward
        // slots whose type equals it. Slots of type None are skipped. Example: slot 1 of type A
        // with quantity 50, and slots 2 and 3 None, gives a single key A.ToString() mapped to 50.
        // Two slots with the same non-None type would make Dictionary.Add throw, so the three
        // types must differ.
        foreach (RewardType rewardtype in Enum.GetValues(typeof(RewardType)))
        {
            if (this.sMissionsList.mission[activemissionindex].RewardType1 == rewardtype)
            {
                if(rewardtype != RewardType.None){
                    sConfigGO.ingameinput.rewards.Add(rewardtype.ToString(), this.sMissionsList.mission[activemissionindex].RewardQty1);
                }
            }
            if (this.sMissionsList.mission[activemissionindex].RewardType2 == rewardtype)
            {
                if (rewardtype != RewardType.None)
                {
                    sConfigGO.ingameinput.rewards.Add(rewardtype.ToString(), this.sMissionsList.mission[activemissionindex].RewardQty2);
                }
            }
            if (this.sMissionsList.mission[activemissionindex].RewardType3 == rewardtype)
            {
                if (rewardtype != RewardType.None)
                {
                    sConfigGO.ingameinput.rewards.Add(rewardtype.ToString(), this.sMissionsList.mission[activemissionindex].RewardQty3);
                }
            }
        }
        // The mission's ID travels with the match input alongside its rewards.
        sConfigGO.ingameinput.MissionID = sMissionsList.mission[activemissionindex].MissionID;

        // Called after the rewards are set and before either side's units are filled in.
        Tutorial_Temporary_Shamans();

        // A shaman ID of "NA" disables that enemy slot. Any other ID is looked up below, and the
        // slot is enabled again only when both its shaman and its skin are found.
        string j0 = sLevelsList.level[levelindex].OpponentShaman1;
        if (j0 == "NA")
        {
            sConfigGO.ingameinput.enemyplayableunits[0].playerindexenable = false;
        }
        string j1 = sLevelsList.level[levelindex].OpponentShaman2;
        int j1pos = sLevelsList.level[levelindex].PositionShaman2;
        if (j1 == "NA")
        {
            sConfigGO.ingameinput.enemyplayableunits[1].playerindexenable = false;
        }
        string j2 = sLevelsList.level[levelindex].OpponentShaman3;
        int j2pos = sLevelsList.level[levelindex].PositionShaman3;
        if (j2 == "NA")
        {
            sConfigGO.ingameinput.enemyplayableunits[2].playerindexenable = false;
        }

        // For each enemy slot these hold the melee, ranged and support spirit IDs plus their
        // opponent levels. The shaman scan fills them and the spirit scan reads them. They keep
        // their initial values when the slot's shaman is not found.
        string j0_m = String.Empty;
        string j0_r = String.Empty;
        string j0_s = String.Empty;
        int j0_m_level = 0;
        int j0_r_level = 0;
        int j0_p_level = 0;

        string j1_m = String.Empty;
        string j1_r = String.Empty;
        string j1_s = String.Empty;
        int j1_m_level = 0;
        int j1_r_level = 0;
        int j1_p_level = 0;

        string j2_m = String.Empty;
        string j2_r = String.Empty;
        string j2_s = String.Empty;
        int j2_m_level = 0;
        int j2_r_level = 0;
        int j2_p_level = 0;

        // Skin IDs link the shaman scan to the skin scan that follows.
        string skinID_0 = String.Empty;
        string skinID_1 = String.Empty;
        string skinID_2 = String.Empty;

        // iterate in all shamans
        for (int j = 0; j < sShamanList.Shamans.Length; j++)
        {
            // Shaman 0
            if (j0 == sShamanList.Shamans[j].ShamanID)
            {
                // A shaman's SkinIndex and spirit indices point into the skin and spirit tables.
                // Here they are turned into IDs that the later scans match on. If several shamans
                // share an ID, the last one in the array wins.
                skinID_0 = sSkinsList.Skins[sShamanList.Shamans[j].SkinIndex].SkinID;
                
                j0_m = sSpiritTemplate.SpiritCardsList[sShamanList.Shamans[j].MeleeSpiritIndex].SpiritID;
                j0_r = sSpiritTemplate.SpiritCardsList[sShamanList.Shamans[j].RangeSpiritIndex].SpiritID;
                j0_s = sSpiritTemplate.SpiritCardsList[sShamanList.Shamans[j].BoostSpiritIndex].SpiritID;
                // Enemy spirit levels come from the shaman's fixed opponent levels, not from the
                // player's card instances.
                j0_r_level = sShamanList.Shamans[j].RangedOpponentLevel;
                j0_m_level = sShamanList.Shamans[j].MeleeOpponentLevel;
                j0_p_level = sShamanList.Shamans[j].BoostOpponentLevel;
            }
            // Shaman 1
            if (j1 == sShamanList.Shamans[j].ShamanID)
            {
                // Same conversion for the second enemy slot. The ranged ID is read before the
                // melee ID here, which does not change the result.
                skinID_1 = sSkinsList.Skins[sShamanList.Shamans[j].SkinIndex].SkinID;
                
                j1_r = sSpiritTemplate.SpiritCardsList[sShamanList.Shamans[j].RangeSpiritIndex].SpiritID;
                j1_m = sSpiritTemplate.SpiritCardsList[sShamanList.Shamans[j].MeleeSpiritIndex].SpiritID;
                j1_s = sSpiritTemplate.SpiritCardsList[sShamanList.Shamans[j].BoostSpiritIndex].SpiritID;
                j1_r_level = sShamanList.Shamans[j].RangedOpponentLevel;
                j1_m_level = sShamanList.Shamans[j].MeleeOpponentLevel;
                j1_p_level = sShamanList.Shamans[j].BoostOpponentLevel;
            }
            // Shaman 2
            if (j2 == sShamanList.Shamans[j].ShamanID)
            {
                // Same conversion for the third enemy slot.
                skinID_2 = sSkinsList.Skins[sShamanList.Shamans[j].SkinIndex].SkinID;

                j2_r = sSpiritTemplate.SpiritCardsList[sShamanList.Shamans[j].RangeSpiritIndex].SpiritID;
                j2_m = sSpiritTemplate.SpiritCardsList[sShamanList.Shamans[j].MeleeSpiritIndex].SpiritID;
                j2_s = sSpiritTemplate.SpiritCardsList[sShamanList.Shamans[j].BoostSpiritIndex].SpiritID;
                j2_r_level = sShamanList.Shamans[j].RangedOpponentLevel;
                j2_m_level = sShamanList.Shamans[j].MeleeOpponentLevel;
                j2_p_level = sShamanList.Shamans[j].BoostOpponentLevel;
            }
        }

        // Skin settings
        for (int i = 0; i < sSkinsList.Skins.Length; i++)
        {
            // check skins: shaman 0
            if (skinID_0 == sSkinsList.Skins[i].SkinID)
            {
                // Each matching skin overwrites the slot, so with duplicate SkinIDs the last match
                // is kept.
                sConfigGO.ingameinput.enemyplayableunits[0].playermodel = sSkinsList.Skins[i].Model;
                // Enabling here overrides the "NA" disable above only when a skin actually matches
                // this slot's ID.
                sConfigGO.ingameinput.enemyplayableunits[0].playerindexenable = true;
                sConfigGO.ingameinput.enemyplayableunits[0].playerindex = sSkinsList.Skins[i].SkinInGameIndex;
                // Enemy health is Shaman_Health_Level at the player's level, times the skin's
                // Health, times the level's OpponentHealthFactor, rounded down. Example: a table
                // value of 100 at PlayerLevel 3 (index 2), Health 1.5 and factor 0.5 give
                // Floor(75) = 75. PlayerLevel must be at least 1 and within the table.
                sConfigGO.ingameinput.enemyplayableunits[0].maxhitpoints = (int)Math.Floor(
                    sGlobalParameters.Shaman_Health_Level[
                        sPlayerInfoGO.playerinfo[0].PlayerLevel - 1] * sSkinsList.Skins[i].Health * sLevelsList.level[levelindex].OpponentHealthFactor);
                sConfigGO.ingameinput.enemyplayableunits[0].element = sSkinsList.Skins[i].SkinElement;
                // Movement is the global default plus the skin's bonus; for example, a default of
                // 3 and a skin Movement of 1 give 4.
                sConfigGO.ingameinput.enemyplayableunits[0].movementpoints =
                    sGlobalParameters.Shaman_DefaultMove + sSkinsList.Skins[i].Movement;
                sConfigGO.ingameinput.enemyplayableunits[0].firecasteraffinity =
                    sSkinsList.Skins[i].FireCasterAffinity;
                sConfigGO.ingameinput.enemyplayableunits[0].watercasteraffinity =
                    sSkinsList.Skins[i].WaterCasterAffinity;
                sConfigGO.ingameinput.enemyplayableunits[0].grasscasteraffinity =
                    sSkinsList.Skins[i].GrassCasterAffinity;
                sConfigGO.ingameinput.enemyplayableunits[0].firetargetaffinity =
                    sSkinsList.Skins[i].FireTargetAffinity;
                sConfigGO.ingameinput.enemyplayableunits[0].watertargetaffinity =
                    sSkinsList.Skins[i].WaterTargetAffinity;
                sConfigGO.ingameinput.enemyplayableunits[0].grasstargetaffinity =
                    sSkinsList.Skins[i].GrassTargetAffinity;
                // Slot 0 takes PositionShaman1 here; slots 1 and 2 take PositionShaman2 and
                // PositionShaman3 in their own blocks.
                sConfigGO.ingameinput.enemyplayableunits[0].position = sLevelsList.level[levelindex].PositionShaman1;
            }
            // check skins: shaman 1
            if (skinID_1 == sSkinsList.Skins[i].SkinID)
            {
                // Slot 1 is filled with the same rules as slot 0.
                sConfigGO.ingameinput.enemyplayableunits[1].playermodel =   sSkinsList.Skins[i].Model;
                sConfigGO.ingameinput.enemyplayableunits[1].playerindexenable = true;
                sConfigGO.ingameinput.enemyplayableunits[1].playerindex =  sSkinsList.Skins[i].SkinInGameIndex;
                sConfigGO.ingameinput.enemyplayableunits[1].maxhitpoints = (int)Math.Floor(sGlobalParameters.Shaman_Health_Level[sPlayerInfoGO.playerinfo[0].PlayerLevel - 1] * sSkinsList.Skins[i].Health * sLevelsList.level[levelindex].OpponentHealthFactor);
                sConfigGO.ingameinput.enemyplayableunits[1].element = sSkinsList.Skins[i].SkinElement;
                sConfigGO.ingameinput.enemyplayableunits[1].movementpoints = sGlobalParameters.Shaman_DefaultMove + sSkinsList.Skins[i].Movement;
                sConfigGO.ingameinput.enemyplayableunits[1].firecasteraffinity = sSkinsList.Skins[i].FireCasterAffinity;
                sConfigGO.ingameinput.enemyplayableunits[1].watercasteraffinity = sSkinsList.Skins[i].WaterCasterAffinity;
                sConfigGO.ingameinput.enemyplayableunits[1].grasscasteraffinity = sSkinsList.Skins[i].GrassCasterAffinity;
                sConfigGO.ingameinput.enemyplayableunits[1].firetargetaffinity = sSkinsList.Skins[i].FireTargetAffinity;
                sConfigGO.ingameinput.enemyplayableunits[1].watertargetaffinity = sSkinsList.Skins[i].WaterTargetAffinity;
                sConfigGO.ingameinput.enemyplayableunits[1].grasstargetaffinity = sSkinsList.Skins[i].GrassTargetAffinity;
                sConfigGO.ingameinput.enemyplayableunits[1].position = sLevelsList.level[levelindex].PositionShaman2;
            }
            //check skins: shaman 2
            if (skinID_2 == sSkinsList.Skins[i].SkinID)
            {
                // Slot 2 is filled with the same rules as slot 0.
                sConfigGO.ingameinput.enemyplayableunits[2].playermodel = sSkinsList.Skins[i].Model;
                sConfigGO.ingameinput.enemyplayableunits[2].playerindexenable = true;
                sConfigGO.ingameinput.enemyplayableunits[2].playerindex = sSkinsList.Skins[i].SkinInGameIndex;
                sConfigGO.ingameinput.enemyplayableunits[2].maxhitpoints = (int)Math.Floor(sGlobalParameters.Shaman_Health_Level[sPlayerInfoGO.playerinfo[0].PlayerLevel - 1] * sSkinsList.Skins[i].Health * sLevelsList.level[levelindex].OpponentHealthFactor);
                sConfigGO.ingameinput.enemyplayableunits[2].element = sSkinsList.Skins[i].SkinElement;
                sConfigGO.ingameinput.enemyplayableunits[2].movementpoints = sGlobalParameters.Shaman_DefaultMove + sSkinsList.Skins[i].Movement;
                sConfigGO.ingameinput.enemyplayableunits[2].firecasteraffinity = sSkinsList.Skins[i].FireCasterAffinity;
                sConfigGO.ingameinput.enemyplayableunits[2].watercasteraffinity = sSkinsList.Skins[i].WaterCasterAffinity;
                sConfigGO.ingameinput.enemyplayableunits[2].grasscasteraffinity = sSkinsList.Skins[i].GrassCasterAffinity;
                sConfigGO.ingameinput.enemyplayableunits[2].firetargetaffinity = sSkinsList.Skins[i].FireTargetAffinity;
                sConfigGO.ingameinput.enemyplayableunits[2].watertargetaffinity = sSkinsList.Skins[i].WaterTargetAffinity;
                sConfigGO.ingameinput.enemyplayableunits[2].grasstargetaffinity = sSkinsList.Skins[i].GrassTargetAffinity;
                sConfigGO.ingameinput.enemyplayableunits[2].position = sLevelsList.level[levelindex].PositionShaman3;
            }
        }
        // Matches each of the nine spirit IDs gathered above against every card. It copies the
        // card's data into the matching melee, ranged or support entry of the enemy unit. One card
        // can match several IDs and then fills each of those entries.
        for (int l = 0; l < sSpiritTemplate.SpiritCardsList.Length; l++)
        {
            if (j0_m == sSpiritTemplate.SpiritCardsList[l].SpiritID)
            {
                sConfigGO.ingameinput.enemyplayableunits[0].playablemelee.name = sSpiritTemplate.SpiritCardsList[l].SpiritName;
                // Power arrays are indexed by level minus one, so level 1 reads Power[0]. The
                // opponent level must be between 1 and the length of the card's Power array, or
                // the lookup throws IndexOutOfRangeException.
                sConfigGO.ingameinput.enemyplayableunits[0].playablemelee.power = sSpiritTemplate.SpiritCardsList[l].Power[j0_m_level - 1];
                sConfigGO.ingameinput.enemyplayableunits[0].playablemelee.index = sSpiritTemplate.SpiritCardsList[l].SpiritInGameIndex;
                sConfigGO.ingameinput.enemyplayableunits[0].playablemelee.element = sSpiritTemplate.SpiritCardsList[l].SpiritElement;
                sConfigGO.ingameinput.enemyplayableunits[0].playablemelee.rarity = sSpiritTemplate.SpiritCardsList[l].Rarities;
                // The level stored on the unit is the same value that selected the Power entry.
                sConfigGO.ingameinput.enemyplayableunits[0].playablemelee.level = j0_m_level;
                sConfigGO.ingameinput.enemyplayableunits[0].playablemelee.pattern = sSpiritTemplate.SpiritCardsList[l].AOEShape;
                sConfigGO.ingameinput.enemyplayableunits[0].playablemelee.forcedmovement = sSpiritTemplate.SpiritCardsList[l].ForcedMovement;
                sConfigGO.ingameinput.enemyplayableunits[0].playablemelee.terrainmodifier = sSpiritTemplate.SpiritCardsList[l].TerrainModifiers;
            }
            if (j0_r == sSpiritTemplate.SpiritCardsList[l].SpiritID)
            {
                sConfigGO.ingameinput.enemyplayableunits[0].playableranged.name = sSpiritTemplate.SpiritCardsList[l].SpiritName;
                sConfigGO.ingameinput.enemyplayableunits[0].playableranged.power = sSpiritTemplate.SpiritCardsList[l].Power[j0_r_level - 1];
                sConfigGO.ingameinput.enemyplayableunits[0].playableranged.index = sSpiritTemplate.SpiritCardsList[l].SpiritInGameIndex;
                sConfigGO.ingameinput.enemyplayableunits[0].playableranged.element = sSpiritTemplate.SpiritCardsList[l].SpiritElement;
                sConfigGO.ingameinput.enemyplayableunits[0].playableranged.rarity = sSpiritTemplate.SpiritCardsList[l].Rarities;
                sConfigGO.ingameinput.enemyplayableunits[0].playableranged.level = j0_r_level;
                sConfigGO.ingameinput.enemyplayableunits[0].playableranged.pattern = sSpiritTemplate.SpiritCardsList[l].AOEShape;
                sConfigGO.ingameinput.enemyplayableunits[0].playableranged.forcedmovement = sSpiritTemplate.SpiritCardsList[l].ForcedMovement;
                sConfigGO.ingameinput.enemyplayableunits[0].playableranged.terrainmodifier = sSpiritTemplate.SpiritCardsList[l].TerrainModifiers;
            }
            if (j0_s == sSpiritTemplate.SpiritCardsList[l].SpiritID)
            {
                sConfigGO.ingameinput.enemyplayableunits[0].playablesupport.name = sSpiritTemplate.SpiritCardsList[l].SpiritName;
                sConfigGO.ingameinput.enemyplayableunits[0].playablesupport.power = sSpiritTemplate.SpiritCardsList[l].Power[j0_p_level - 1];
                sConfigGO.ingameinput.enemyplayableunits[0].playablesupport.index = sSpiritTemplate.SpiritCardsList[l].SpiritInGameIndex;
                sConfigGO.ingameinput.enemyplayableunits[0].playablesupport.element = sSpiritTemplate.SpiritCardsList[l].SpiritElement;
                sConfigGO.ingameinput.enemyplayableunits[0].playablesupport.rarity = sSpiritTemplate.SpiritCardsList[l].Rarities;
                sConfigGO.ingameinput.enemyplayableunits[0].playablesupport.level = j0_p_level;
                sConfigGO.ingameinput.enemyplayableunits[0].playablesupport.pattern = sSpiritTemplate.SpiritCardsList[l].AOEShape;
                sConfigGO.ingameinput.enemyplayableunits[0].playablesupport.forcedmovement = sSpiritTemplate.SpiritCardsList[l].ForcedMovement;
                sConfigGO.ingameinput.enemyplayableunits[0].playablesupport.terrainmodifier = sSpiritTemplate.SpiritCardsList[l].TerrainModifiers;
            }



            // Slot 1 is checked in the order ranged, melee, support. Each card is compared against
            // every ID independently, so the order does not change the outcome.
            if (j1_r == sSpiritTemplate.SpiritCardsList[l].SpiritID)
            {
                sConfigGO.ingameinput.enemyplayableunits[1].playableranged.name = sSpiritTemplate.SpiritCardsList[l].SpiritName;
                sConfigGO.ingameinput.enemyplayableunits[1].playableranged.power = sSpiritTemplate.SpiritCardsList[l].Power[j1_r_level - 1];
                sConfigGO.ingameinput.enemyplayableunits[1].playableranged.index = sSpiritTemplate.SpiritCardsList[l].SpiritInGameIndex;
                sConfigGO.ingameinput.enemyplayableunits[1].playableranged.element = sSpiritTemplate.SpiritCardsList[l].SpiritElement;
                sConfigGO.ingameinput.enemyplayableunits[1].playableranged.rarity = sSpiritTemplate.SpiritCardsList[l].Rarities;
                sConfigGO.ingameinput.enemyplayableunits[1].playableranged.level = j1_r_level;
                sConfigGO.ingameinput.enemyplayableunits[1].playableranged.pattern = sSpiritTemplate.SpiritCardsList[l].AOEShape;
                sConfigGO.ingameinput.enemyplayableunits[1].playableranged.forcedmovement = sSpiritTemplate.SpiritCardsList[l].ForcedMovement;
                sConfigGO.ingameinput.enemyplayableunits[1].playableranged.terrainmodifier = sSpiritTemplate.SpiritCardsList[l].TerrainModifiers;
            }
            if (j1_m == sSpiritTemplate.SpiritCardsList[l].SpiritID)
            {
                sConfigGO.ingameinput.enemyplayableunits[1].playablemelee.name = sSpiritTemplate.SpiritCardsList[l].SpiritName;
                sConfigGO.ingameinput.enemyplayableunits[1].playablemelee.power = sSpiritTemplate.SpiritCardsList[l].Power[j1_m_level - 1];
                sConfigGO.ingameinput.enemyplayableunits[1].playablemelee.index = sSpiritTemplate.SpiritCardsList[l].SpiritInGameIndex;
                sConfigGO.ingameinput.enemyplayableunits[1].playablemelee.element = sSpiritTemplate.SpiritCardsList[l].SpiritElement;
                sConfigGO.ingameinput.enemyplayableunits[1].playablemelee.rarity = sSpiritTemplate.SpiritCardsList[l].Rarities;
                sConfigGO.ingameinput.enemyplayableunits[1].playablemelee.level = j1_m_level;
                sConfigGO.ingameinput.enemyplayableunits[1].playablemelee.pattern = sSpiritTemplate.SpiritCardsList[l].AOEShape;
                sConfigGO.ingameinput.enemyplayableunits[1].playablemelee.forcedmovement = sSpiritTemplate.SpiritCardsList[l].ForcedMovement;
                sConfigGO.ingameinput.enemyplayableunits[1].playablemelee.terrainmodifier = sSpiritTemplate.SpiritCardsList[l].TerrainModifiers;
            }
            if (j1_s == sSpiritTemplate.SpiritCardsList[l].SpiritID)
            {
                sConfigGO.ingameinput.enemyplayableunits[1].playablesupport.name = sSpiritTemplate.SpiritCardsList[l].SpiritName;
                sConfigGO.ingameinput.enemyplayableunits[1].playablesupport.power = sSpiritTemplate.SpiritCardsList[l].Power[j1_p_level - 1];
                sConfigGO.ingameinput.enemyplayableunits[1].playablesupport.index = sSpiritTemplate.SpiritCardsList[l].SpiritInGameIndex;
                sConfigGO.ingameinput.enemyplayableunits[1].playablesupport.element = sSpiritTemplate.SpiritCardsList[l].SpiritElement;
                sConfigGO.ingameinput.enemyplayableunits[1].playablesupport.rarity = sSpiritTemplate.SpiritCardsList[l].Rarities;
                sConfigGO.ingameinput.enemyplayableunits[1].playablesupport.level = j1_p_level;
                sConfigGO.ingameinput.enemyplayableunits[1].playablesupport.pattern = sSpiritTemplate.SpiritCardsList[l].AOEShape;
                sConfigGO.ingameinput.enemyplayableunits[1].playablesupport.forcedmovement = sSpiritTemplate.SpiritCardsList[l].ForcedMovement;
                sConfigGO.ingameinput.enemyplayableunits[1].playablesupport.terrainmodifier = sSpiritTemplate.SpiritCardsList[l].TerrainModifiers;
            }


            // Slot 2 follows the same pattern as slot 1.
            if (j2_r == sSpiritTemplate.SpiritCardsList[l].SpiritID)
            {
                sConfigGO.ingameinput.enemyplayableunits[2].playableranged.name = sSpiritTemplate.SpiritCardsList[l].SpiritName;
                sConfigGO.ingameinput.enemyplayableunits[2].playableranged.power = sSpiritTemplate.SpiritCardsList[l].Power[j2_r_level - 1];
                sConfigGO.ingameinput.enemyplayableunits[2].playableranged.index = sSpiritTemplate.SpiritCardsList[l].SpiritInGameIndex;
                sConfigGO.ingameinput.enemyplayableunits[2].playableranged.element = sSpiritTemplate.SpiritCardsList[l].SpiritElement;
                sConfigGO.ingameinput.enemyplayableunits[2].playableranged.rarity = sSpiritTemplate.SpiritCardsList[l].Rarities;
                sConfigGO.ingameinput.enemyplayableunits[2].playableranged.level = j2_r_level;
                sConfigGO.ingameinput.enemyplayableunits[2].playableranged.pattern = sSpiritTemplate.SpiritCardsList[l].AOEShape;
                sConfigGO.ingameinput.enemyplayableunits[2].playableranged.forcedmovement = sSpiritTemplate.SpiritCardsList[l].ForcedMovement;
                sConfigGO.ingameinput.enemyplayableunits[2].playableranged.terrainmodifier = sSpiritTemplate.SpiritCardsList[l].TerrainModifiers;
            }
            if (j2_m == sSpiritTemplate.SpiritCardsList[l].SpiritID)
            {
                sConfigGO.ingameinput.enemyplayableunits[2].playablemelee.name = sSpiritTemplate.SpiritCardsList[l].SpiritName;
                sConfigGO.ingameinput.enemyplayableunits[2].playablemelee.power = sSpiritTemplate.SpiritCardsList[l].Power[j2_m_level - 1];
                sConfigGO.ingameinput.enemyplayableunits[2].playablemelee.index = sSpiritTemplate.SpiritCardsList[l].SpiritInGameIndex;
                sConfigGO.ingameinput.enemyplayableunits[2].playablemelee.element = sSpiritTemplate.SpiritCardsList[l].SpiritElement;
                sConfigGO.ingameinput.enemyplayableunits[2].playablemelee.rarity = sSpiritTemplate.SpiritCardsList[l].Rarities;
                sConfigGO.ingameinput.enemyplayableunits[2].playablemelee.level = j2_m_level;
                sConfigGO.ingameinput.enemyplayableunits[2].playablemelee.pattern = sSpiritTemplate.SpiritCardsList[l].AOEShape;
                sConfigGO.ingameinput.enemyplayableunits[2].playablemelee.forcedmovement = sSpiritTemplate.SpiritCardsList[l].ForcedMovement;
                sConfigGO.ingameinput.enemyplayableunits[2].playablemelee.terrainmodifier = sSpiritTemplate.SpiritCardsList[l].TerrainModifiers;
            }
            if (j2_s == sSpiritTemplate.SpiritCardsList[l].SpiritID)
            {
                sConfigGO.ingameinput.enemyplayableunits[2].playablesupport.name = sSpiritTemplate.SpiritCardsList[l].SpiritName;
                sConfigGO.ingameinput.enemyplayableunits[2].playablesupport.power = sSpiritTemplate.SpiritCardsList[l].Power[j2_p_level - 1];
                sConfigGO.ingameinput.enemyplayableunits[2].playablesupport.index = sSpiritTemplate.SpiritCardsList[l].SpiritInGameIndex;
                sConfigGO.ingameinput.enemyplayableunits[2].playablesupport.element = sSpiritTemplate.SpiritCardsList[l].SpiritElement;
                sConfigGO.ingameinput.enemyplayableunits[2].playablesupport.rarity = sSpiritTemplate.SpiritCardsList[l].Rarities;
                sConfigGO.ingameinput.enemyplayableunits[2].playablesupport.level = j2_p_level;
                sConfigGO.ingameinput.enemyplayableunits[2].playablesupport.pattern = sSpiritTemplate.SpiritCardsList[l].AOEShape;
                sConfigGO.ingameinput.enemyplayableunits[2].playablesupport.forcedmovement = sSpiritTemplate.SpiritCardsList[l].ForcedMovement;
                sConfigGO.ingameinput.enemyplayableunits[2].playablesupport.terrainmodifier = sSpiritTemplate.SpiritCardsList[l].TerrainModifiers;
            }
        }

        // Player shamans settings
        int k = 0;
        // Player units are built directly from indices: each slot value is an index into
        // sShamanList.Shamans. The level's PlayerShaman1..3 act only as an "NA" switch. k advances
        // in both branches, so k always equals j, and playerplayableunits needs at least as many
        // entries as there are slots.
        for (int j = 0; j < sPlayerInfoGO.playerinfo[0].slots.Length; j++)
        {
            string playeri = String.Empty;
            // Slots past the third get no level value, so for them only the slot value decides.
            if (j == 0)
            {
                 playeri = sLevelsList.level[levelindex].PlayerShaman1;
            }
            if (j == 1)
            {
                playeri = sLevelsList.level[levelindex].PlayerShaman2;
            }
            if (j == 2)
            {
                playeri = sLevelsList.level[levelindex].PlayerShaman3;
            }
            // A slot value of 0 counts as empty, so shaman index 0 cannot be placed through a
            // slot. A level entry of "NA" also empties the slot even when the player has filled
            // it.
            if (sPlayerInfoGO.playerinfo[0].slots[j] > 0 && playeri != "NA")
            {
                // Every unit field here comes from the skin that the slotted shaman points to.
                sConfigGO.ingameinput.playerplayableunits[k].firecasteraffinity = sSkinsList.Skins[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[j]].SkinIndex].FireCasterAffinity;
                sConfigGO.ingameinput.playerplayableunits[k].watercasteraffinity = sSkinsList.Skins[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[j]].SkinIndex].WaterCasterAffinity;
                sConfigGO.ingameinput.playerplayableunits[k].grasscasteraffinity = sSkinsList.Skins[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[j]].SkinIndex].GrassCasterAffinity;
                sConfigGO.ingameinput.playerplayableunits[k].firetargetaffinity = sSkinsList.Skins[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[j]].SkinIndex].FireTargetAffinity;
                sConfigGO.ingameinput.playerplayableunits[k].watertargetaffinity = sSkinsList.Skins[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[j]].SkinIndex].WaterTargetAffinity;
                sConfigGO.ingameinput.playerplayableunits[k].grasstargetaffinity = sSkinsList.Skins[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[j]].SkinIndex].GrassTargetAffinity;
                sConfigGO.ingameinput.playerplayableunits[k].playermodel = sSkinsList.Skins[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[j]].SkinIndex].Model;
                sConfigGO.ingameinput.playerplayableunits[k].playerindex = sSkinsList.Skins[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[j]].SkinIndex].SkinInGameIndex;
                sConfigGO.ingameinput.playerplayableunits[k].playerindexenable = true;
                // Player health uses the same formula as the enemy health but without
                // OpponentHealthFactor; for example, a table value of 100 with skin Health 1.5
                // gives 150.
                sConfigGO.ingameinput.playerplayableunits[k].maxhitpoints = (int)Math.Floor(sGlobalParameters.Shaman_Health_Level[sPlayerInfoGO.playerinfo[0].PlayerLevel - 1] * sSkinsList.Skins[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[j]].SkinIndex].Health);
                sConfigGO.ingameinput.playerplayableunits[k].movementpoints = sGlobalParameters.Shaman_DefaultMove + sSkinsList.Skins[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[j]].SkinIndex].Movement;
                sConfigGO.ingameinput.playerplayableunits[k].element = sSkinsList.Skins[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[j]].SkinIndex].SkinElement;
                // These indices are used in both SpiritCardsList and SpiritCardsInstance, so the
                // two arrays must stay aligned entry for entry.
                int melee = sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[j]].MeleeSpiritIndex;
                int range = sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[j]].RangeSpiritIndex;
                int support = sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[j]].BoostSpiritIndex;
                // Player spirit levels come from the owned card instances, unlike enemy levels,
                // which come from the shaman record.
                sConfigGO.ingameinput.playerplayableunits[k].playablemelee.level = sSpiritTemplate.SpiritCardsInstance[melee].Level;
                sConfigGO.ingameinput.playerplayableunits[k].playablemelee.index = sSpiritTemplate.SpiritCardsList[melee].SpiritInGameIndex;
                sConfigGO.ingameinput.playerplayableunits[k].playablemelee.element = sSpiritTemplate.SpiritCardsList[melee].SpiritElement;
                sConfigGO.ingameinput.playerplayableunits[k].playablemelee.name = sSpiritTemplate.SpiritCardsList[melee].SpiritName;
                // This uses the same level-minus-one lookup as the enemy spirits, so each instance
                // Level must be at least 1 and within the card's Power array.
                sConfigGO.ingameinput.playerplayableunits[k].playablemelee.power = sSpiritTemplate.SpiritCardsList[melee].Power[sSpiritTemplate.SpiritCardsInstance[melee].Level - 1];
                sConfigGO.ingameinput.playerplayableunits[k].playablemelee.pattern = sSpiritTemplate.SpiritCardsList[melee].AOEShape;
                sConfigGO.ingameinput.playerplayableunits[k].playablemelee.rarity = sSpiritTemplate.SpiritCardsList[melee].Rarities;
                sConfigGO.ingameinput.playerplayableunits[k].playableranged.level = sSpiritTemplate.SpiritCardsInstance[range].Level;
                sConfigGO.ingameinput.playerplayableunits[k].playableranged.index = sSpiritTemplate.SpiritCardsList[range].SpiritInGameIndex;
                sConfigGO.ingameinput.playerplayableunits[k].playableranged.element = sSpiritTemplate.SpiritCardsList[range].SpiritElement;
                sConfigGO.ingameinput.playerplayableunits[k].playableranged.name = sSpiritTemplate.SpiritCardsList[range].SpiritName;
                sConfigGO.ingameinput.playerplayableunits[k].playableranged.power = sSpiritTemplate.SpiritCardsList[range].Power[sSpiritTemplate.SpiritCardsInstance[range].Level - 1];
                sConfigGO.ingameinput.playerplayableunits[k].playableranged.pattern = sSpiritTemplate.SpiritCardsList[range].AOEShape;
                sConfigGO.ingameinput.playerplayableunits[k].playableranged.rarity = sSpiritTemplate.SpiritCardsList[range].Rarities;
                sConfigGO.ingameinput.playerplayableunits[k].playablesupport.level = sSpiritTemplate.SpiritCardsInstance[support].Level;
                sConfigGO.ingameinput.playerplayableunits[k].playablesupport.index = sSpiritTemplate.SpiritCardsList[support].SpiritInGameIndex;
                sConfigGO.ingameinput.playerplayableunits[k].playablesupport.element = sSpiritTemplate.SpiritCardsList[support].SpiritElement;
                sConfigGO.ingameinput.playerplayableunits[k].playablesupport.name = sSpiritTemplate.SpiritCardsList[support].SpiritName;
                sConfigGO.ingameinput.playerplayableunits[k].playablesupport.power = sSpiritTemplate.SpiritCardsList[support].Power[sSpiritTemplate.SpiritCardsInstance[support].Level - 1];
                sConfigGO.ingameinput.playerplayableunits[k].playablesupport.pattern = sSpiritTemplate.SpiritCardsList[support].AOEShape;
                sConfigGO.ingameinput.playerplayableunits[k].playablesupport.rarity = sSpiritTemplate.SpiritCardsList[support].Rarities;
                k++;
            }
            else
            {
                // An empty slot is only marked disabled with index 0. Its other fields keep the
                // values an earlier call left.
                sConfigGO.ingameinput.playerplayableunits[k].playerindex = 0;
                sConfigGO.ingameinput.playerplayableunits[k].playerindexenable = false;
                k++;
            }
        }
        // Positions are set for all three player entries after the loop, whether or not a slot is
        // enabled.
        sConfigGO.ingameinput.playerplayableunits[0].position = sLevelsList.level[levelindex].PositionPlayer1;
        sConfigGO.ingameinput.playerplayableunits[1].position = sLevelsList.level[levelindex].PositionPlayer2;
        sConfigGO.ingameinput.playerplayableunits[2].position = sLevelsList.level[levelindex].PositionPlayer3;

        // Change scene
        this.GetComponent<MissionsScript>().DisableInGame = true;

        // firstInit chooses between the immediate scene load and the animated transition.
        if (firstInit == false)
        {

            // The canvas animation is looked up once and then cached. If the Canvas has several
            // OnEnableStartAnimation components, only the first is used. Once the field is cached,
            // later calls skip this block and do not set enabled again.
            if (showCloudsToInGameAnimation == null)
            {
                GameObject uiCanvas = GameObject.Find("Canvas");
                if (uiCanvas != null)
                {
                    OnEnableStartAnimation[] onEnableStartAnimationCanvas = uiCanvas.GetComponents<OnEnableStartAnimation>();
                    if (onEnableStartAnimationCanvas.Length > 0)
                    {
                        showCloudsToInGameAnimation = onEnableStartAnimationCanvas[0];
                    }
                }
                showCloudsToInGameAnimation.enabled = true;
            }
            // Activates every direct child of the reward cloud object. Grandchildren are left as
            // they are, and nothing happens if the object is absent.
            GameObject cloudGO = GameObject.Find("TransitionCloudsReward");
            if (cloudGO != null)
            {
                foreach (Transform child in cloudGO.transform)
				{
					child.gameObject.SetActive(true);
                }
            }
            // Logs the time at which the transition starts.
            Debug.Log("Time: " + Time.time);
            // On this path the scene switch is handed to the WaitSceneChange2 coroutine, started
            // with 0.5f.
            StartCoroutine(WaitSceneChange2(.5f));
        }
        else
        {
            // Cleared before loading, so every later call takes the animated branch.
            firstInit = false;
            // StopPing on the InitManager singleton is called only on this branch, right before
            // the load.
            GalviVia.InitManager.Instance.StopPing();
            // Gym1 must be in the build's scene list for LoadScene by name to succeed.
            SceneManager.LoadScene("Gym1");
        }
    }
}
