using Blaze;
using GalviVia;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Globalization;

public partial class MetaWorldScript : MonoBehaviour
{
    public void AutoEquipUnits() {
        for (int i = 0; i < sSpiritTemplate.SpiritCardsList.Length; i++) {
            sSpiritTemplate.SpiritCardsInstance[i].Equipped = false;
        }
        for (int k = 0; k < 3; k++) {
            for (int l = 0; l < sPlayerInfoGO.playerinfo[0].slots.Length; l++) {
                if (sPlayerInfoGO.playerinfo[0].slots[l] > 0) {
                    if (sSkinsList.Skins[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].SkinIndex].SkinElement == "Fire") {
                        if (k == 0) {
                            float maxValue = 0f;
                            for (int m = 0; m < sSpiritTemplate.SpiritCardsList.Length; m++) {
                                if (sSpiritTemplate.SpiritCardsList[m].Power[sSpiritTemplate.SpiritCardsInstance[m].Level - 1] > maxValue && sSpiritTemplate.SpiritCardsList[m].SpiritElement == "Factor_Element_Fire" && !sSpiritTemplate.SpiritCardsInstance[m].Equipped && sSpiritTemplate.SpiritCardsInstance[m].NumberOfCards > 0) {
                                    maxValue = sSpiritTemplate.SpiritCardsList[m].Power[sSpiritTemplate.SpiritCardsInstance[m].Level - 1];
                                    sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].RangeSpiritIndex = m;
                                }
                            }
                            if (maxValue > 0f) {
                                sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].RangeSpiritIndex].Equipped = true;
                                sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].RangeSpiritIndex].OwnerIfEquipped = l;
                            }
                        }
                        else if (k == 1) {
                            float maxValue = 0f;
                            for (int n = 0; n < sSpiritTemplate.SpiritCardsList.Length; n++) {
                                if (sSpiritTemplate.SpiritCardsList[n].Power[sSpiritTemplate.SpiritCardsInstance[n].Level - 1] > maxValue && sSpiritTemplate.SpiritCardsList[n].SpiritElement == "Factor_Element_Grass" && !sSpiritTemplate.SpiritCardsInstance[n].Equipped && sSpiritTemplate.SpiritCardsInstance[n].NumberOfCards > 0) {
                                    maxValue = sSpiritTemplate.SpiritCardsList[n].Power[sSpiritTemplate.SpiritCardsInstance[n].Level - 1];
                                    sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].BoostSpiritIndex = n;
                                }
                            }
                            if (maxValue > 0f) {
                                sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].BoostSpiritIndex].Equipped = true;
                                sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].BoostSpiritIndex].OwnerIfEquipped = l;
                            }
                        }
                        else if (k == 2) {
                            float maxValue = 0f;
                            for (int j = 0; j < sSpiritTemplate.SpiritCardsList.Length; j++) {
                                if (sSpiritTemplate.SpiritCardsList[j].Power[sSpiritTemplate.SpiritCardsInstance[j].Level - 1] > maxValue && sSpiritTemplate.SpiritCardsList[j].SpiritElement == "Factor_Element_Water" && !sSpiritTemplate.SpiritCardsInstance[j].Equipped && sSpiritTemplate.SpiritCardsInstance[j].NumberOfCards > 0) {
                                    maxValue = sSpiritTemplate.SpiritCardsList[j].Power[sSpiritTemplate.SpiritCardsInstance[j].Level - 1];
                                    sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].MeleeSpiritIndex = j;
                                }
                            }
                            if (maxValue > 0f) {
                                sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].MeleeSpiritIndex].Equipped = true;
                                sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].MeleeSpiritIndex].OwnerIfEquipped = l;
                            }
                        }
                    }
                    else if (sSkinsList.Skins[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].SkinIndex].SkinElement == "Water") {
                        if (k == 0) {
                            float maxValue = 0f;
                            for (int n = 0; n < sSpiritTemplate.SpiritCardsList.Length; n++) {
                                if (sSpiritTemplate.SpiritCardsList[n].Power[sSpiritTemplate.SpiritCardsInstance[n].Level - 1] > maxValue && sSpiritTemplate.SpiritCardsList[n].SpiritElement == "Factor_Element_Water" && !sSpiritTemplate.SpiritCardsInstance[n].Equipped && sSpiritTemplate.SpiritCardsInstance[n].NumberOfCards > 0) {
                                    maxValue = sSpiritTemplate.SpiritCardsList[n].Power[sSpiritTemplate.SpiritCardsInstance[n].Level - 1];
                                    sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].MeleeSpiritIndex = n;
                                }
                            }
                            if (maxValue > 0f) {
                                sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].MeleeSpiritIndex].Equipped = true;
                                sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].MeleeSpiritIndex].OwnerIfEquipped = l;
                            }
                        }
                        else if (k == 1) {
                            float maxValue = 0f;
                            for (int m = 0; m < sSpiritTemplate.SpiritCardsList.Length; m++) {
                                if (sSpiritTemplate.SpiritCardsList[m].Power[sSpiritTemplate.SpiritCardsInstance[m].Level - 1] > maxValue && sSpiritTemplate.SpiritCardsList[m].SpiritElement == "Factor_Element_Fire" && !sSpiritTemplate.SpiritCardsInstance[m].Equipped && sSpiritTemplate.SpiritCardsInstance[m].NumberOfCards > 0) {
                                    maxValue = sSpiritTemplate.SpiritCardsList[m].Power[sSpiritTemplate.SpiritCardsInstance[m].Level - 1];
                                    sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].RangeSpiritIndex = m;
                                }
                            }
                            if (maxValue > 0f) {
                                sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].RangeSpiritIndex].Equipped = true;
                                sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].RangeSpiritIndex].OwnerIfEquipped = l;
                            }
                        }
                        else if (k == 2) {
                            float maxValue = 0f;
                            for (int m = 0; m < sSpiritTemplate.SpiritCardsList.Length; m++) {
                                if (sSpiritTemplate.SpiritCardsList[m].Power[sSpiritTemplate.SpiritCardsInstance[m].Level - 1] > maxValue && sSpiritTemplate.SpiritCardsList[m].SpiritElement == "Factor_Element_Grass" && !sSpiritTemplate.SpiritCardsInstance[m].Equipped && sSpiritTemplate.SpiritCardsInstance[m].NumberOfCards > 0) {
                                    maxValue = sSpiritTemplate.SpiritCardsList[m].Power[sSpiritTemplate.SpiritCardsInstance[m].Level - 1];
                                    sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].BoostSpiritIndex = m;
                                }
                            }
                            if (maxValue > 0f) {
                                sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].BoostSpiritIndex].Equipped = true;
                                sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].BoostSpiritIndex].OwnerIfEquipped = l;
                            }
                        }
                    }
                    else if (sSkinsList.Skins[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].SkinIndex].SkinElement == "Grass") {
                        if (k == 0) {
                            float maxValue = 0f;
                            for (int n = 0; n < sSpiritTemplate.SpiritCardsList.Length; n++) {
                                if (sSpiritTemplate.SpiritCardsList[n].Power[sSpiritTemplate.SpiritCardsInstance[n].Level - 1] > maxValue && sSpiritTemplate.SpiritCardsList[n].SpiritElement == "Factor_Element_Grass" && !sSpiritTemplate.SpiritCardsInstance[n].Equipped && sSpiritTemplate.SpiritCardsInstance[n].NumberOfCards > 0) {
                                    maxValue = sSpiritTemplate.SpiritCardsList[n].Power[sSpiritTemplate.SpiritCardsInstance[n].Level - 1];
                                    sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].BoostSpiritIndex = n;
                                }
                            }
                            if (maxValue > 0f) {
                                sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].BoostSpiritIndex].Equipped = true;
                                sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].BoostSpiritIndex].OwnerIfEquipped = l;
                            }
                        }
                        else if (k == 1) {
                            float maxValue = 0f;
                            for (int n = 0; n < sSpiritTemplate.SpiritCardsList.Length; n++) {
                                if (sSpiritTemplate.SpiritCardsList[n].Power[sSpiritTemplate.SpiritCardsInstance[n].Level - 1] > maxValue && sSpiritTemplate.SpiritCardsList[n].SpiritElement == "Factor_Element_Water" && !sSpiritTemplate.SpiritCardsInstance[n].Equipped && sSpiritTemplate.SpiritCardsInstance[n].NumberOfCards > 0) {
                                    maxValue = sSpiritTemplate.SpiritCardsList[n].Power[sSpiritTemplate.SpiritCardsInstance[n].Level - 1];
                                    sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].MeleeSpiritIndex = n;
                                }
                            }
                            if (maxValue > 0f) {
                                sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].MeleeSpiritIndex].Equipped = true;
                                sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].MeleeSpiritIndex].OwnerIfEquipped = l;
                            }
                        }
                        else if (k == 2) {
                            float maxValue = 0f;
                            for (int n = 0; n < sSpiritTemplate.SpiritCardsList.Length; n++) {
                                if (sSpiritTemplate.SpiritCardsList[n].Power[sSpiritTemplate.SpiritCardsInstance[n].Level - 1] > maxValue && sSpiritTemplate.SpiritCardsList[n].SpiritElement == "Factor_Element_Fire" && !sSpiritTemplate.SpiritCardsInstance[n].Equipped && sSpiritTemplate.SpiritCardsInstance[n].NumberOfCards > 0) {
                                    maxValue = sSpiritTemplate.SpiritCardsList[n].Power[sSpiritTemplate.SpiritCardsInstance[n].Level - 1];
                                    sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].RangeSpiritIndex = n;
                                }
                            }
                            if (maxValue > 0f) {
                                sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].RangeSpiritIndex].Equipped = true;
                                sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].RangeSpiritIndex].OwnerIfEquipped = l;
                            }
                        }
                    }
                }
            }
        }
        SavePlayerInfo("MetaWorldScript AutoEquipUnits", false);
    }

    private void LoadShamansFromCSV() {
        string[] fieldNames = new string[] {
            "ShamanID",
            "SkinID",
            "RangedSpirit",
            "RangedOpponentLevel",
            "MeleeSpirit",
            "MeleeOpponentLevel",
            "BoostSpirit",
            "BoostOpponentLevel"
        };
        string text;
        if (!Cheats.UseLocalData && !Cheats.DisableAccountFeatures) {
            text = sShamansFile;
        }
        else {
            text = ShamansFile.text;
        }
        using (CsvDocument csvDocument = new CsvDocument(text, fieldNames)) {
            List<Shaman> list = new List<Shaman>();
            int num = 0;
            CsvRecord csvRecord;
            while ((csvRecord = csvDocument.ReadRecord()) != null) {
                list.Add(new Shaman());
                list[num].ShamanID = csvRecord.NextField();
                string b = csvRecord.NextField();
                for (int i = 0; i < sSkinsList.Skins.Length; i++) {
                    if (b == sSkinsList.Skins[i].SkinID) {
                        list[num].SkinIndex = i;
                    }
                }
                string b2 = csvRecord.NextField();
                list[num].RangedOpponentLevel = int.Parse(csvRecord.NextField());
                string b3 = csvRecord.NextField();
                list[num].MeleeOpponentLevel = int.Parse(csvRecord.NextField());
                string b4 = csvRecord.NextField();
                list[num].BoostOpponentLevel = int.Parse(csvRecord.NextField());
                for (int j = 0; j < sSpiritTemplate.SpiritCardsList.Length; j++) {
                    if (b2 == sSpiritTemplate.SpiritCardsList[j].SpiritID) {
                        list[num].RangeSpiritIndex = j;
                    }
                    if (b3 == sSpiritTemplate.SpiritCardsList[j].SpiritID) {
                        list[num].MeleeSpiritIndex = j;
                    }
                    if (b4 == sSpiritTemplate.SpiritCardsList[j].SpiritID) {
                        list[num].BoostSpiritIndex = j;
                    }
                }
                num++;
            }
            sShamanList.Shamans = new Shaman[list.Count];
            for (int i = 0; i < list.Count; i++) {
                sShamanList.Shamans[i] = new Shaman();
            }
            sShamanList.Shamans = list.ToArray();
        }
    }

    private void LoadSkinsFromCSV() {
        string[] fieldNames = new string[] {
            "SkinID",
            "SkinName",
            "Model",
            "Skin_Sprite",
            "Skin_Description",
            "Skin_Stats",
            "SkinInGameIndex",
            "SkinElement",
            "FireCasterAffinity",
            "WaterCasterAffinity",
            "GrassCasterAffinity",
            "FireTargetAffinity",
            "WaterTargetAffinity",
            "GrassTargetAffinity",
            "Health",
            "Movement"
        };
        string text;
        if (!Cheats.UseLocalData && !Cheats.DisableAccountFeatures) {
            text = sSkinsFile;
        }
        else {
            text = SkinsFile.text;
        }
        using (CsvDocument csvDocument = new CsvDocument(text, fieldNames)) {
            List<Skin> list = new List<Skin>();
            int num = 0;
            CsvRecord csvRecord;
            while ((csvRecord = csvDocument.ReadRecord()) != null) {
                list.Add(new Skin());
                list[num].SkinID = csvRecord.NextField();
                list[num].SkinName = csvRecord.NextField();
                list[num].Model = csvRecord.NextField();
                list[num].Skin_Sprite = csvRecord.NextField();
                list[num].Skin_Description = csvRecord.NextField();
                list[num].Skin_Stats = csvRecord.NextField();
                string s = csvRecord.NextField();
                list[num].SkinInGameIndex = int.Parse(s);
                list[num].SkinElement = csvRecord.NextField();
                string s2 = csvRecord.NextField();
                list[num].FireCasterAffinity = float.Parse(s2, CultureInfo.InvariantCulture);
                string s3 = csvRecord.NextField();
                list[num].WaterCasterAffinity = float.Parse(s3, CultureInfo.InvariantCulture);
                string s4 = csvRecord.NextField();
                list[num].GrassCasterAffinity = float.Parse(s4, CultureInfo.InvariantCulture);
                string s5 = csvRecord.NextField();
                list[num].FireTargetAffinity = float.Parse(s5, CultureInfo.InvariantCulture);
                string s6 = csvRecord.NextField();
                list[num].WaterTargetAffinity = float.Parse(s6, CultureInfo.InvariantCulture);
                string s7 = csvRecord.NextField();
                list[num].GrassTargetAffinity = float.Parse(s7, CultureInfo.InvariantCulture);
                string s8 = csvRecord.NextField();
                list[num].Health = float.Parse(s8, CultureInfo.InvariantCulture);
                string s9 = csvRecord.NextField();
                list[num].Movement = int.Parse(s9);
                num++;
            }
            sSkinsList.Skins = new Skin[list.Count];
            for (int i = 0; i < list.Count; i++) {
                sSkinsList.Skins[i] = new Skin();
            }
            sSkinsList.Skins = list.ToArray();
        }
    }

    private void LoadTicketsFromCSV() {
        string[] fieldNames = new string[] {
            "TicketID",
            "TicketAsset",
            "TicketString",
            "Rarity1",
            "Rarity2",
            "Rarity3",
            "Rarity4",
            "Rarity5",
            "Zone1",
            "Zone2",
            "Zone3",
            "Zone4",
            "Zone5",
            "Zone6",
            "Zone7",
            "Zone8",
            "Zone9",
            "Ranged",
            "Melee",
            "Support",
            "Boost",
            "Passive",
            "Counter",
            "Tag_Required1",
            "Tag_Required2",
            "Tag_Exclude1",
            "Tag_Exclude2",
        };
        string text;
        if (!Cheats.UseLocalData && !Cheats.DisableAccountFeatures) {
            text = sTicketsFile;
        }
        else {
            text = TicketsFile.text;
        }
        using (CsvDocument csvDocument = new CsvDocument(text, fieldNames)) {
            List<Ticket> list = new List<Ticket>();
            int num = 0;
            CsvRecord csvRecord;
            while ((csvRecord = csvDocument.ReadRecord()) != null) {
                list.Add(new Ticket());
                // Data from the CSV
                list[num].TicketID = csvRecord.NextField();
                list[num].TicketAsset = csvRecord.NextField();
                list[num].TicketString = csvRecord.NextField();
                list[num].Rarity = new bool[5];
                list[num].Zone = new bool[9];
                for (int j = 0; j < 5; j++) {
                    if (csvRecord.NextField() == "TRUE") {
                        list[num].Rarity[j] = true;
                    }
                    else {
                        list[num].Rarity[j] = false;
                    }
                }
                for (int k = 0; k < 9; k++) {
                    if (csvRecord.NextField() == "TRUE") {
                        list[num].Zone[k] = true;
                    }
                    else {
                        list[num].Zone[k] = false;
                    }
                }
                if (csvRecord.NextField() == "TRUE") {
                    list[num].Ranged = true;
                }
                else {
                    list[num].Ranged = false;
                }
                if (csvRecord.NextField() == "TRUE") {
                    list[num].Melee = true;
                }
                else {
                    list[num].Melee = false;
                }
                if (csvRecord.NextField() == "TRUE") {
                    list[num].Support = true;
                }
                else {
                    list[num].Support = false;
                }
                if (csvRecord.NextField() == "TRUE") {
                    list[num].Boost = true;
                }
                else {
                    list[num].Boost = false;
                }
                if (csvRecord.NextField() == "TRUE") {
                    list[num].Passive = true;
                }
                else {
                    list[num].Passive = false;
                }
                if (csvRecord.NextField() == "TRUE") {
                    list[num].Counter = true;
                }
                else {
                    list[num].Counter = false;
                }
                list[num].Tag_Required1 = csvRecord.NextField();
                list[num].Tag_Required2 = csvRecord.NextField();
                list[num].Tag_Exclude1 = csvRecord.NextField();
                list[num].Tag_Exclude2 = csvRecord.NextField();
                list[num].available = false;
                num++;
            }
            sTicketList.Tickets = new Ticket[list.Count];
            for (int i = 0; i < list.Count; i++) {
                sTicketList.Tickets[i] = new Ticket();
            }
            sTicketList.Tickets = list.ToArray();
        }
    }
}
