using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using DG.Tweening;
using Blaze;
#if UNITY_PURCHASING
using UnityEngine.Purchasing;
#endif //UNITY_PURCHASING

public partial class MetaWorldScript : MonoBehaviour
{


    public void Spirit_Open(string currentType)
    {
        if (currentType == "Priority_Evolve")
        {

            State_Spirit_Center_FromEvolveButton = true;

            MoveOutHUD();

            ToggleWithOverlay(uSpiritsCenter, new Vector3(0, 0, 0), 0.0f);
            uSpiritsCenter.GetComponent<CanvasGroup>().interactable = true;
            uSpiritsCenter.transform.FindChild("Equip").gameObject.SetActive(false);
            Type = currentType;
            Spirit_FilterToEvolve();
            Spirit_NumberOfPages();
            Spirit_UpdateStats();
            Spirit_UpdateEvolveInfo();
            Spirit_InitializeSplashArts();
            Spirit_SelectCard(0);

        }
        else
        {

            State_Spirit_Center_FromEvolveButton = false;
            uSpiritsCenter.transform.FindChild("Equip").gameObject.SetActive(true);

            if (sPlayerInfoGO.playerinfo[0].AutoEquipOn)
            {
                temp_currentType = currentType;

                AutoEquipWarningGoToSpiritScreen = true;
                ToggleWithOverlay(uAutoEquipWarning, new Vector3(0, 0, 0), 0.0f);
                Shaman_AutoEquip();
            }
            else
            {

                if (SpiritScreenDelayOpening)
                {
                    ToggleWithOverlay(uSpiritsCenter, new Vector3(0, 0, 0), 0.33f);
                    SpiritScreenDelayOpening = false;
                }
                else
                {
                    ToggleWithOverlay(uSpiritsCenter, new Vector3(0, 0, 0), 0.0f);
                }

                uSpiritsCenter.GetComponent<CanvasGroup>().interactable = true;
                Type = currentType;
                Spirit_FilterAll();
                Spirit_NumberOfPages();
                Spirit_UpdateStats();
                Spirit_UpdateEvolveInfo();
                Spirit_InitializeSplashArts();
                int SelectIndex = 1000;
                for (int q = 0; q < SortedFilteredSpiritList.Count; q++)
                {
                    if (SortedFilteredSpiritList[q] == sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[unitIndex]].RangeSpiritIndex && Type == "Factor_Element_Fire")
                    {
                        SelectIndex = q;
                    }
                    else if (SortedFilteredSpiritList[q] == sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[unitIndex]].MeleeSpiritIndex && Type == "Factor_Element_Water")
                    {
                        SelectIndex = q;
                    }
                    else if (SortedFilteredSpiritList[q] == sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[unitIndex]].BoostSpiritIndex && Type == "Factor_Element_Grass")
                    {
                        SelectIndex = q;
                    }
                }

                spiritPage = SelectIndex / 6 + 1;
                Spirit_NumberOfPages();
                Spirit_InitializeSplashArts();
                Spirit_SelectCard(SelectIndex % 6);
            }
        }


    }


    public void Tutorial_Temporary_Shamans()
    {
        for (int i = 0; i < sLevelsList.level.Length; i++)
        {
            if (sConfigGO.ingameinput.OpponentName == sLevelsList.level[i].LevelID)
            {
                if (sLevelsList.level[i].PlayerShaman1 != "Own" && sLevelsList.level[i].PlayerShaman1 != "NA")
                {
                    temporaryShamanIndice[0] = true;
                    for (int h = 0; h < sShamanList.Shamans.Length; h++)
                    {
                        if (sShamanList.Shamans[h].ShamanID == sLevelsList.level[i].PlayerShaman1)
                        {
                            sPlayerInfoGO.playerinfo[0].slots[0] = h;
                        }
                    }
                }
                else
                {
                    temporaryShamanIndice[0] = false;
                }

                if (sLevelsList.level[i].PlayerShaman2 != "Own" && sLevelsList.level[i].PlayerShaman2 != "NA")
                {
                    temporaryShamanIndice[1] = true;
                    for (int h = 0; h < sShamanList.Shamans.Length; h++)
                    {
                        if (sShamanList.Shamans[h].ShamanID == sLevelsList.level[i].PlayerShaman2)
                        {
                            sPlayerInfoGO.playerinfo[0].slots[1] = h;
                        }
                    }
                }
                else
                {
                    temporaryShamanIndice[1] = false;
                }

                if (sLevelsList.level[i].PlayerShaman3 != "Own" && sLevelsList.level[i].PlayerShaman3 != "NA")
                {
                    temporaryShamanIndice[2] = true;
                    for (int h = 0; h < sShamanList.Shamans.Length; h++)
                    {
                        if (sShamanList.Shamans[h].ShamanID == sLevelsList.level[i].PlayerShaman3)
                        {
                            sPlayerInfoGO.playerinfo[0].slots[2] = h;
                        }
                    }
                }
                else
                {
                    temporaryShamanIndice[2] = false;
                }
            }
        }
    }





    private void Initialize_PlayerStats()
    {
        collectedCards = new List<int>();
        temporaryShamanIndice = new bool[3];
        if ((File.Exists(Application.persistentDataPath + "/PlayerSave.xml")) && (ActivateSaveGame) && !GalviVia.Cheats.NoLoad)
        {
            LoadPlayerInfo();
        }
        else
        {
            sPlayerInfoGO.playerinfo[0].Experience = 0;
            sPlayerInfoGO.playerinfo[0].PlayerLevel = 1;
            sPlayerInfoGO.playerinfo[0].WaitingToLevelUp = false;
            sPlayerInfoGO.playerinfo[0].SoftCash = 0;
            sPlayerInfoGO.playerinfo[0].HardCash = 260;
            sPlayerInfoGO.playerinfo[0].PlayerName = "You";
            sPlayerInfoGO.playerinfo[0].Energy = sGlobalParameters.Energy_Start;
            sPlayerInfoGO.playerinfo[0].Crowns = 0;
            sPlayerInfoGO.playerinfo[0].AutoEquipOn = true;
            GetComponent<SettingsScript>().settings.isSoundOn = true;
            GetComponent<SettingsScript>().settings.isMusicOn = true;
            GetComponent<SettingsScript>().settings.isNotificationsOn = true;
            GetComponent<SettingsScript>().settings.isFacebookOn = false;
            GetComponent<SettingsScript>().settings.isGPOn = false;

            for (int j = 0; j < sShamanList.Shamans.Length; j++)
            {
                if (sShamanList.Shamans[j].ShamanID == sGlobalParameters.Starter_Shaman)
                {
                    sPlayerInfoGO.playerinfo[0].slots[0] = j;

                    sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[0]].MeleeSpiritIndex].NumberOfCards += 1;
                    sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[0]].MeleeSpiritIndex].Equipped = true;
                    sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[0]].MeleeSpiritIndex].OwnerIfEquipped = 0;
                    sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[0]].RangeSpiritIndex].NumberOfCards += 1;
                    sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[0]].RangeSpiritIndex].Equipped = true;
                    sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[0]].RangeSpiritIndex].OwnerIfEquipped = 0;
                    sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[0]].BoostSpiritIndex].NumberOfCards += 1;
                    sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[0]].BoostSpiritIndex].Equipped = true;
                    sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[0]].BoostSpiritIndex].OwnerIfEquipped = 0;

                    break;
                }

            }

            SavePlayerInfo("MetaWorldScript Initialize_PlayerStats", false);

        }

        HUDTopRight hudTopRight = FindObjectOfType<HUDTopRight>();
        hudTopRight.UpdateInfosInit(sPlayerInfoGO.playerinfo[0].SoftCash, sPlayerInfoGO.playerinfo[0].HardCash, sPlayerInfoGO.playerinfo[0].Energy, sGlobalParameters.Energy_FreeMax, sPlayerInfoGO.playerinfo[0].Crowns);

    }

    public void RefreshPlayerStats()
    {

        for (int i = 0; i < sTicketList.Tickets.Length; i++)
        {
            foreach (KeyValuePair<string, int> entry in sConfigGO.ingameoutput.rewards)
            {
                if (entry.Key == sTicketList.Tickets[i].TicketID)
                {
                    for (int rewardCounter = 0; rewardCounter < entry.Value; rewardCounter++)
                        Pick_Ticket(i, -1000);
                }
            }
        }

        if (sConfigGO.ingameoutput.rewards.ContainsKey(RewardType.XP.ToString()))
        {
            sPlayerInfoGO.playerinfo[0].Experience += sConfigGO.ingameoutput.rewards[RewardType.XP.ToString()];
        }
        
        if (sConfigGO.ingameoutput.rewards.ContainsKey(RewardType.SoftCash.ToString()))
        {
            sPlayerInfoGO.playerinfo[0].SoftCash += sConfigGO.ingameoutput.rewards[RewardType.SoftCash.ToString()];
        }

        if (sConfigGO.ingameoutput.rewards.ContainsKey(RewardType.HardCash.ToString()))
        {
            sPlayerInfoGO.playerinfo[0].HardCash += sConfigGO.ingameoutput.rewards[RewardType.HardCash.ToString()];
        }

        if (sConfigGO.ingameoutput.rewards.ContainsKey(RewardType.Energy.ToString()))
        {
            sPlayerInfoGO.playerinfo[0].Energy += sConfigGO.ingameoutput.rewards[RewardType.Energy.ToString()];
        }

        if (sPlayerInfoGO.playerinfo[0].Experience >= sGlobalParameters.PlayerXP_Level[sPlayerInfoGO.playerinfo[0].PlayerLevel - 1])
        {
            sPlayerInfoGO.playerinfo[0].WaitingToLevelUp = true;
            CollectRewards();
            GameObject.FindGameObjectWithTag("Canvas").GetComponent<UIWrapperScript>().wCollectMissionReward();
        }
        else
        {
            CollectRewards();
            GameObject.FindGameObjectWithTag("Canvas").GetComponent<UIWrapperScript>().wCollectMissionReward();
        }

        TopHUD_Update(false);
        hudTopRight.UpdateHardCash(false, Vector3.zero);
        hudTopRight.UpdateEnergy(false, Vector3.zero);

    }

    public void LevelUp_Open()
    {

        uLevelUpR.SetActive(true);
        uLevelUpR.GetComponent<CanvasGroup>().interactable = true;
        uLevelUpR.GetComponent<Animatable>().PopIn(null);

        AudioManagerScript temporaryAudio = GameObject.FindGameObjectWithTag("Init").GetComponent<AudioManagerScript>();
        temporaryAudio.SetupClip(2, AudioTag.celebrate, 2);
        temporaryAudio.Play(2);

        levelupWindowPopup.Init(Localization.Get("LevelUpTitle")
            , Localization.Get("LevelUpLevel"), Localization.Get("LevelUpShamanHealth"), Localization.Get("LevelUpOK")
            , sPlayerInfoGO.playerinfo[0].PlayerLevel, sPlayerInfoGO.playerinfo[0].PlayerLevel + 1
            , sGlobalParameters.Shaman_Health_Level[sPlayerInfoGO.playerinfo[0].PlayerLevel - 1], sGlobalParameters.Shaman_Health_Level[sPlayerInfoGO.playerinfo[0].PlayerLevel]);

        sPlayerInfoGO.playerinfo[0].Experience = sPlayerInfoGO.playerinfo[0].Experience - sGlobalParameters.PlayerXP_Level[sPlayerInfoGO.playerinfo[0].PlayerLevel - 1];
        sPlayerInfoGO.playerinfo[0].PlayerLevel++;

        TopHUD_Update(false);
    }

    public void TopHUD_Update(bool animateInstantly = true)
    {
        if (hudTopRight == null) hudTopRight = FindObjectOfType<HUDTopRight>();
        if (hudTopRight != null)
            hudTopRight.UpdateInfos(sPlayerInfoGO.playerinfo[0].SoftCash, sPlayerInfoGO.playerinfo[0].HardCash, sPlayerInfoGO.playerinfo[0].Energy, sGlobalParameters.Energy_FreeMax, sPlayerInfoGO.playerinfo[0].Crowns, animateInstantly);

        if (hudTopLeft == null) hudTopLeft = FindObjectOfType<HUDTopLeft>();
        if (hudTopLeft != null)
        {
            hudTopLeft.UpdateInfos(sPlayerInfoGO.playerinfo[0].PlayerName, sPlayerInfoGO.playerinfo[0].PlayerLevel, sPlayerInfoGO.playerinfo[0].Experience, sGlobalParameters.PlayerXP_Level[sPlayerInfoGO.playerinfo[0].PlayerLevel - 1], animateInstantly);

        }
        if (uDebugMenu != null)
        {
            uDebugMenu.UpdateUI();
        }
    }

    public void MoveOutHUD()
    {
        if (bottomRightHUDEnable)
            GameObject.Find("HUD_BottomRight").GetComponent<Animatable>().Move(new Vector3(-183, -600, 0), null);

        GameObject.Find("HUD_Left").GetComponent<Animatable>().Move(new Vector3(-800, 0, 0), null);

        GameObject.Find("HUD_TopRight/Settings").GetComponent<Animatable>().Move(new Vector3(661.0f, -83.0f, 0), null);

        for (int i = 1; i < sMap.ZoneEnable.Length; i++)
        {

            if (sMap.ZoneNew[i])
            {
                MapToActivate.GetComponent<MapScript>().LevelOpportunity[i].GetComponent<Animatable>().FadeOut(null);
                MapToActivate.GetComponent<MapScript>().LevelOpportunity[i].transform.FindChild("Icon").GetComponent<Animatable>().FadeOut(null);

            }
            else if (sMap.ZoneOccupied[i])
            {
                MapToActivate.GetComponent<MapScript>().Opponent[i].GetComponent<Animatable>().FadeOut(null);
                MapToActivate.GetComponent<MapScript>().Opponent[i].transform.FindChild("OppIcon").GetComponent<Animatable>().FadeOut(null);
            }

        }
        HUDmovedIn = false;

    }

    public void MoveInHUD()
    {
        if (bottomRightHUDEnable)
        {
            if (GameObject.Find("HUD_BottomRight") != null)
                GameObject.Find("HUD_BottomRight").GetComponent<Animatable>().Move(new Vector3(-183, 104, 0), null);
        }

        if (GameObject.Find("HUD_Left") != null)
            GameObject.Find("HUD_Left").GetComponent<Animatable>().Move(new Vector3(0, 0, 0), null);

        MapToActivate.GetComponent<MapScript>().RefreshStates();

        HUDmovedIn = true;
        if (GameObject.Find("HUD_TopRight") != null)
        {
            GameObject.Find("HUD_TopRight").SetActive(true);
            GameObject.Find("HUD_TopRight/Settings").GetComponent<Animatable>().Move(new Vector3(361.0f, -83.0f, 0), null);
        }
    }

    public void CollectRewards(bool nopopout = false)
    {
        int MissionIndex = 1000;
        for (int j = 0; j < sMissionsList.mission.Length; j++)
        {
            if (sMissionsList.mission[j].MissionID == sConfigGO.ingameoutput.MissionName)
            {
                MissionIndex = j;
            }
        }

        if (sConfigGO.ingameoutput.MissionName == sGlobalParameters.Last_Tutorial_Mission)
        {
            tutorialDone = true;
        }

        if (sConfigGO.ingameoutput.MissionName == sGlobalParameters.Show_ButtomHUD_Mission)
        {
            bottomRightHUDEnable = true;
        }


        if (sMissionsList.mission[MissionIndex].RewardType1 == RewardType.UnlockZone)
        {
            sMap.ZoneEnable[sMissionsList.mission[MissionIndex].RewardQty1] = true;
        }

        if (sMissionsList.mission[MissionIndex].RewardType2 == RewardType.UnlockZone)
        {
            sMap.ZoneEnable[sMissionsList.mission[MissionIndex].RewardQty2] = true;
        }

        if (sMissionsList.mission[MissionIndex].RewardType3 == RewardType.UnlockZone)
        {
            sMap.ZoneEnable[sMissionsList.mission[MissionIndex].RewardQty3] = true;
        }

        if (sMissionsList.mission[MissionIndex].RewardType1 == RewardType.Skin_Selection || sMissionsList.mission[MissionIndex].RewardType2 == RewardType.Skin_Selection || sMissionsList.mission[MissionIndex].RewardType3 == RewardType.Skin_Selection)
        {
            if (sMissionsList.mission[MissionIndex].SelectionRewardType == "Shaman")
            {

                Toggle(uRewardCenter, 0.33f);

                uRewardCenter.transform.FindChild("Title").GetComponent<Text>().text = Localization.Get("RewardTitle");

                for (int j = 0; j < sShamanList.Shamans.Length; j++)
                {

                    if (sMissionsList.mission[MissionIndex].Selection1 == sShamanList.Shamans[j].ShamanID)
                    {
                        GameObject.Find("RewardName1").GetComponent<Text>().text = Localization.Get(sSkinsList.Skins[sShamanList.Shamans[j].SkinIndex].SkinName);
                        GameObject.Find("RewardDescription1").GetComponent<Text>().text = Localization.Get(sSkinsList.Skins[sShamanList.Shamans[j].SkinIndex].Skin_Description);
                        GameObject.Find("RewardImage1").GetComponent<Image>().sprite = Resources.Load<Sprite>("SkinSprites/" + sSkinsList.Skins[sShamanList.Shamans[j].SkinIndex].Skin_Sprite);
                        GameObject.Find("Choose1").GetComponentInChildren<Text>().text = Localization.Get("RewardSkin_Choose");
                        string TempString = Localization.Get(sSkinsList.Skins[sShamanList.Shamans[j].SkinIndex].Skin_Stats);
                        string Output = Regex.Replace(TempString, "NEWLINE", "\n");
                        GameObject.Find("RewardStats1").GetComponentInChildren<Text>().text = Output;
                    }

                    if (sMissionsList.mission[MissionIndex].Selection2 == sShamanList.Shamans[j].ShamanID)
                    {
                        GameObject.Find("RewardName2").GetComponent<Text>().text = Localization.Get(sSkinsList.Skins[sShamanList.Shamans[j].SkinIndex].SkinName);
                        GameObject.Find("RewardDescription2").GetComponent<Text>().text = Localization.Get(sSkinsList.Skins[sShamanList.Shamans[j].SkinIndex].Skin_Description);
                        GameObject.Find("RewardImage2").GetComponent<Image>().sprite = Resources.Load<Sprite>("SkinSprites/" + sSkinsList.Skins[sShamanList.Shamans[j].SkinIndex].Skin_Sprite);
                        GameObject.Find("Choose2").GetComponentInChildren<Text>().text = Localization.Get("RewardSkin_Choose");
                        string TempString = Localization.Get(sSkinsList.Skins[sShamanList.Shamans[j].SkinIndex].Skin_Stats);
                        string Output = Regex.Replace(TempString, "NEWLINE", "\n");
                        GameObject.Find("RewardStats2").GetComponentInChildren<Text>().text = Output;
                    }


                }

            }
        }
        else if (sMissionsList.mission[MissionIndex].RewardType1 == RewardType.Ticket_Selection || sMissionsList.mission[MissionIndex].RewardType2 == RewardType.Ticket_Selection || sMissionsList.mission[MissionIndex].RewardType3 == RewardType.Ticket_Selection)
        {
            int[] Ticket_Choice = new int[3];
            for (int j = 0; j < sTicketList.Tickets.Length; j++)
            {
                if (sMissionsList.mission[MissionIndex].Selection1 == sTicketList.Tickets[j].TicketID)
                {
                    Ticket_Choice[0] = j;
                }

                if (sMissionsList.mission[MissionIndex].Selection2 == sTicketList.Tickets[j].TicketID)
                {
                    Ticket_Choice[1] = j;
                }

                if (sMissionsList.mission[MissionIndex].Selection3 == sTicketList.Tickets[j].TicketID)
                {
                    Ticket_Choice[2] = j;
                }
            }

            if (Ticket_Choice[0] == Ticket_Choice[1] && Ticket_Choice[0] == Ticket_Choice[2])
            {
                sTicketPacks.Add(Ticket_Choice);
                Pick_Ticket(sTicketPacks[0][0]);
                GetComponent<MissionsScript>().UpdateActiveMissions();
                MoveInHUD();
                GetComponent<MissionsScript>().CollectMissionReward_P2(nopopout);
            }
            else
            {
                sTicketPacks.Add(Ticket_Choice);
                Toggle(uTicketRewardCenter, 0.33f);
                uTicketRewardCenter.GetComponent<CanvasGroup>().interactable = true;
                uTicketRewardCenter.transform.FindChild("Title").GetComponent<Text>().text = Localization.Get("TicketTitle");
                Ticket_Open();
                MoveOutHUD();
            }
        }
        else
        {
            GetComponent<MissionsScript>().UpdateActiveMissions();
            MoveInHUD();
            GetComponent<MissionsScript>().CollectMissionReward_P2(nopopout);
        }


    }

    public void Ticket_Open()
    {
        for (int i = 0; i < sTicketList.Tickets.Length; i++)
        {
            if (sTicketPacks[0][0] == i)
            {

                GameObject.Find("Ticket1").GetComponent<Image>().sprite = Resources.Load<Sprite>("TicketSprites/" + sTicketList.Tickets[i].TicketAsset);
                uTicketRewardCenter.transform.FindChild("Details1/CollectText").GetComponent<Text>().text = Localization.Get("Ticket_Choose");
                uTicketRewardCenter.transform.FindChild("Ticket_Frame1/SpiritName").GetComponent<Text>().text = Localization.Get(sTicketList.Tickets[i].TicketString);
            }

            if (sTicketPacks[0][1] == i)
            {

                GameObject.Find("Ticket2").GetComponent<Image>().sprite = Resources.Load<Sprite>("TicketSprites/" + sTicketList.Tickets[i].TicketAsset);
                uTicketRewardCenter.transform.FindChild("Details2/CollectText").GetComponent<Text>().text = Localization.Get("Ticket_Choose");
                uTicketRewardCenter.transform.FindChild("Ticket_Frame2/SpiritName").GetComponent<Text>().text = Localization.Get(sTicketList.Tickets[i].TicketString);
            }

            if (sTicketPacks[0][2] == i)
            {
                GameObject.Find("Ticket3").GetComponent<Image>().sprite = Resources.Load<Sprite>("TicketSprites/" + sTicketList.Tickets[i].TicketAsset);
                uTicketRewardCenter.transform.FindChild("Details3/CollectText").GetComponent<Text>().text = Localization.Get("Ticket_Choose");
                uTicketRewardCenter.transform.FindChild("Ticket_Frame3/SpiritName").GetComponent<Text>().text = Localization.Get(sTicketList.Tickets[i].TicketString);
            }
        }
    }
    public void Award_Ticket_FromRecaptured(int index)
    {
        string ticketId = sGlobalParameters.Ticket_Recaptured_Zone[index + 1];
        for (int j = 0; j < sTicketList.Tickets.Length; j++)
        {
            if (sTicketList.Tickets[j].TicketID == ticketId)
            {
                Pick_Ticket(j, index + 1);
                return;
            }
        }
    }
    public void Ticket_Selection(int index)
    {
        Pick_Ticket(sTicketPacks[0][index]);
        uTicketRewardCenter.GetComponent<CanvasGroup>().interactable = false;
        ToggleInvisible(uTicketRewardCenter);
    }

    public void Pick_Ticket(int Ticket_Index, int Min_TicketZone = -1000, bool farmticket = false)
    {
        List<int> Possible_Cards = new List<int>();
        List<int> Cards_ToUnlock = new List<int>();


        if (Min_TicketZone == -1000)
        {

            for (int i = 0; i < sSpiritTemplate.SpiritCardsList.Length; i++)
            {
                Possible_Cards.Add(i);
            }

            for (int j = Possible_Cards.Count - 1; j >= 0; j--)
            {
                if (j == 19)
                {
                    string str = sSpiritTemplate.SpiritCardsList[Possible_Cards[j]].Rarities.TrimStart("Factor_Rarity_".ToCharArray());
                    string numberstring = str.TrimEnd("star".ToCharArray());


                    Debug.Log("INTERRUPT");
                }
                bool remove = false;
                if (!sTicketList.Tickets[Ticket_Index].Rarity[Int32.Parse(sSpiritTemplate.SpiritCardsList[Possible_Cards[j]].Rarities.TrimStart("Factor_Rarity_".ToCharArray()).TrimEnd("star".ToCharArray())) - 1])
                {
                    remove = true;
                }


                if (!sTicketList.Tickets[Ticket_Index].Ranged && sSpiritTemplate.SpiritCardsList[Possible_Cards[j]].SpiritElement == "Factor_Element_Fire")
                {
                    remove = true;

                }

                if (!sTicketList.Tickets[Ticket_Index].Melee && sSpiritTemplate.SpiritCardsList[Possible_Cards[j]].SpiritElement == "Factor_Element_Water")
                {
                    remove = true;

                }

                if (!sTicketList.Tickets[Ticket_Index].Support && sSpiritTemplate.SpiritCardsList[Possible_Cards[j]].SpiritElement == "Factor_Element_Grass")
                {
                    remove = true;

                }

                if (sTicketList.Tickets[Ticket_Index].Tag_Required1 != sSpiritTemplate.SpiritCardsList[Possible_Cards[j]].Tag1 && sTicketList.Tickets[Ticket_Index].Tag_Required1 != string.Empty)
                {
                    remove = true;

                }

                if (sTicketList.Tickets[Ticket_Index].Tag_Exclude1 == sSpiritTemplate.SpiritCardsList[Possible_Cards[j]].Tag1 && sTicketList.Tickets[Ticket_Index].Tag_Exclude1 != string.Empty)
                {
                    remove = true;

                }


                if (remove)
                {
                    Possible_Cards.RemoveAt(j);

                }


            }


            collectedCards.Add(Possible_Cards[0]);
        }
        else
        {
            if (farmticket)
            {
                for (int i = 0; i < sTicketList.Tickets.Length; i++)
                {
                    if (sTicketList.Tickets[i].TicketID == "Ticket_Farmed_Zone" + Ticket_Index)
                    {
                        Ticket_Index = i;
                        break;
                    }
                }
            }
            float RarityProportionSum = 0.0f;
            if (sTicketList.Tickets[Ticket_Index].Rarity[0])
            {
                RarityProportionSum += sGlobalParameters.TicketDrawProportion_Rarity[0];
            }

            if (sTicketList.Tickets[Ticket_Index].Rarity[1])
            {
                RarityProportionSum += sGlobalParameters.TicketDrawProportion_Rarity[1];
            }

            if (sTicketList.Tickets[Ticket_Index].Rarity[2])
            {
                RarityProportionSum += sGlobalParameters.TicketDrawProportion_Rarity[2];
            }

            if (sTicketList.Tickets[Ticket_Index].Rarity[3])
            {
                RarityProportionSum += sGlobalParameters.TicketDrawProportion_Rarity[3];
            }

            float Drawing = UnityEngine.Random.value * RarityProportionSum;
            float Proportion4 = sTicketList.Tickets[Ticket_Index].Rarity[3] ? sGlobalParameters.TicketDrawProportion_Rarity[3] : 0f;
            float Proportion3 = sTicketList.Tickets[Ticket_Index].Rarity[2] ? sGlobalParameters.TicketDrawProportion_Rarity[2] : 0f;
            float Proportion2 = sTicketList.Tickets[Ticket_Index].Rarity[1] ? sGlobalParameters.TicketDrawProportion_Rarity[1] : 0f;

            int Cur_Rarity = 1;
            if (Drawing < Proportion4)
            {
                Cur_Rarity = 4;
            }
            else if (Drawing < Proportion4 + Proportion3)
            {
                Cur_Rarity = 3;
            }
            else if (Drawing < Proportion4 + Proportion3 + Proportion2)
            {
                Cur_Rarity = 2;
            }


            for (int i = 0; i < sSpiritTemplate.SpiritCardsList.Length; i++)
            {
                if (sSpiritTemplate.SpiritCardsList[i].MinimumZone <= Min_TicketZone)
                {
                    bool add = false;
                    if (sTicketList.Tickets[Ticket_Index].Ranged && sSpiritTemplate.SpiritCardsList[i].SpiritElement == "Factor_Element_Fire")
                    {
                        add = true;
                    }
                    else if (sTicketList.Tickets[Ticket_Index].Melee && sSpiritTemplate.SpiritCardsList[i].SpiritElement == "Factor_Element_Water")
                    {
                        add = true;
                    }
                    else if (sTicketList.Tickets[Ticket_Index].Support && sSpiritTemplate.SpiritCardsList[i].SpiritElement == "Factor_Element_Grass")
                    {
                        add = true;
                    }

                    if (add)
                    {
                        Possible_Cards.Add(i);
                    }

                }
            }

            for (int i = 0; i < Possible_Cards.Count; i++)
            {
                if (Cur_Rarity == 4 && sSpiritTemplate.SpiritCardsList[Possible_Cards[i]].Rarities == "Factor_Rarity_4star")
                {
                    Cards_ToUnlock.Add(Possible_Cards[i]);
                }
            }


            if (Cards_ToUnlock.Count == 0 && Cur_Rarity == 4)
            {
                Cur_Rarity = 3;
            }

            for (int i = 0; i < Possible_Cards.Count; i++)
            {
                if (Cur_Rarity == 3 && sSpiritTemplate.SpiritCardsList[Possible_Cards[i]].Rarities == "Factor_Rarity_3star")
                {
                    Cards_ToUnlock.Add(Possible_Cards[i]);
                }
            }

            if (Cards_ToUnlock.Count == 0 && Cur_Rarity == 3)
            {
                Cur_Rarity = 2;
            }

            for (int i = 0; i < Possible_Cards.Count; i++)
            {
                if (Cur_Rarity == 2 && sSpiritTemplate.SpiritCardsList[Possible_Cards[i]].Rarities == "Factor_Rarity_2star")
                {
                    Cards_ToUnlock.Add(Possible_Cards[i]);
                }
            }
            if (Cards_ToUnlock.Count == 0 && Cur_Rarity == 2)
            {
                Cur_Rarity = 1;
            }

            for (int i = 0; i < Possible_Cards.Count; i++)
            {
                if (Cur_Rarity == 1 && sSpiritTemplate.SpiritCardsList[Possible_Cards[i]].Rarities == "Factor_Rarity_1star")
                {
                    Cards_ToUnlock.Add(Possible_Cards[i]);
                }
            }


            float PickCard = UnityEngine.Random.value * Cards_ToUnlock.Count;

            int Choice = (int)PickCard;


            collectedCards.Add(Cards_ToUnlock[Choice]);


        }
        AM_UpdateSuperParameters();

        Blaze.AnalyticsManager.Instance.TrackOpenTicket(sTicketList.Tickets[Ticket_Index].TicketID, sSpiritTemplate.SpiritCardsList[collectedCards[collectedCards.Count - 1]].SpiritID, 0);

        sMap.ZoneEnable[0] = true; //at all times tickets put a new crystal
        if (collectedCards.Count > 0)
        {
            MapToActivate.GetComponent<MapScript>().DisplayCrystal();

        }

    }

}
