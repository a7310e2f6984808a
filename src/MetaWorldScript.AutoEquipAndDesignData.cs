/*
 * Fills the shaman, skin and ticket design tables from CSV text, and gives every slotted shaman
 * the strongest owned spirit cards for three roles. Each loader reads either the downloaded text
 * field or the bundled TextAsset, depending on two Cheats flags. It then walks the CSV records in
 * column order and replaces the matching shared array. LoadShamansFromCSV turns skin and spirit
 * IDs into indexes into sSkinsList.Skins and sSpiritTemplate.SpiritCardsList, so those tables need
 * to be filled first. AutoEquipUnits reads those indexes and playerinfo[0].slots, marks spirit
 * card instances as equipped, and then saves the player info.
 */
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
    /// <summary>
    /// Gives each slotted shaman up to three spirit cards, one per role. Each role is tied to one
    /// element: Fire cards fill the Range index, Water cards fill the Melee index and Grass cards
    /// fill the Boost index. A shaman's skin element sets the order of the roles, starting with its
    /// own element. Fire goes Range, Boost, Melee. Water goes Melee, Range, Boost. Grass goes
    /// Boost, Melee, Range.
    /// </summary>
    public void AutoEquipUnits() {
        // Clears every Equipped flag so that cards picked on an earlier run can be chosen again;
        // OwnerIfEquipped is not reset here. The loop bound is the template list length but it
        // indexes the instance array, so the two arrays must line up one to one.
        for (int i = 0; i < sSpiritTemplate.SpiritCardsList.Length; i++) {
            sSpiritTemplate.SpiritCardsInstance[i].Equipped = false;
        }
        // The pass counter is the outer loop, so every slot makes its first-choice pick before any
        // slot makes its second. For example, a Fire shaman's first pick (a Fire card) comes
        // before a Water shaman's second pick, which also searches Fire cards, so the first-choice
        // shaman wins the contested card.
        for (int k = 0; k < 3; k++) {
            for (int l = 0; l < sPlayerInfoGO.playerinfo[0].slots.Length; l++) {
                // A slot value of 0 is skipped as empty. The slot values index straight into
                // sShamanList.Shamans, so the shaman at index 0 can never be equipped by this
                // method.
                if (sPlayerInfoGO.playerinfo[0].slots[l] > 0) {
                    // The skin element must be exactly "Fire", "Water" or "Grass"; any other
                    // string leaves that shaman's spirit indexes unchanged.
                    if (sSkinsList.Skins[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].SkinIndex].SkinElement == "Fire") {
                        if (k == 0) {
                            // The search starts at 0 and uses a strict greater-than, so a card
                            // whose current power is 0 or less is never chosen, and on a tie the
                            // lower index is kept. Example: unequipped owned Fire cards with
                            // powers 3 (index 2) and 7 (index 5) give RangeSpiritIndex 5.
                            float maxValue = 0f;
                            for (int m = 0; m < sSpiritTemplate.SpiritCardsList.Length; m++) {
                                // Power is indexed by Level - 1, so an instance at Level 0 throws,
                                // and the Power array must have an entry for every level. A card
                                // qualifies only if it has the right element, is owned
                                // (NumberOfCards above 0) and is not yet equipped.
                                if (sSpiritTemplate.SpiritCardsList[m].Power[sSpiritTemplate.SpiritCardsInstance[m].Level - 1] > maxValue && sSpiritTemplate.SpiritCardsList[m].SpiritElement == "Factor_Element_Fire" && !sSpiritTemplate.SpiritCardsInstance[m].Equipped && sSpiritTemplate.SpiritCardsInstance[m].NumberOfCards > 0) {
                                    maxValue = sSpiritTemplate.SpiritCardsList[m].Power[sSpiritTemplate.SpiritCardsInstance[m].Level - 1];
                                    // The shaman's index is overwritten at each better match. If
                                    // nothing qualifies, the index keeps whatever value it had
                                    // before, from the CSV or an earlier run, even though no card
                                    // is marked for it.
                                    sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].RangeSpiritIndex = m;
                                }
                            }
                            // The card is marked only when a match was found. OwnerIfEquipped
                            // stores the slot position l, not the shaman's index in sShamanList.
                            if (maxValue > 0f) {
                                sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].RangeSpiritIndex].Equipped = true;
                                sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[sPlayerInfoGO.playerinfo[0].slots[l]].RangeSpiritIndex].OwnerIfEquipped = l;
                            }
                        }
                        else if (k == 1) {
                            // Second pass for a Fire shaman: the best free Grass card becomes its
                            // Boost spirit.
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
                            // Third pass for a Fire shaman: the best Water card left after all
                            // earlier picks becomes its Melee spirit.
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
                        // First pass for a Water shaman: its own element, Water, fills the Melee
                        // role before other slots take the second-round picks.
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
                            // Second pass for a Water shaman: a Fire card for Range, chosen only
                            // from cards not taken by first-pass picks of any slot.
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
                            // Third pass for a Water shaman: a Grass card for Boost.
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
                        // First pass for a Grass shaman: the strongest free Grass card becomes its
                        // Boost spirit.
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
                            // Second pass for a Grass shaman: the best remaining Water card fills
                            // Melee.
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
                            // Third pass for a Grass shaman: the best remaining Fire card fills
                            // Range.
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
        // Saves only once, after all three passes, so the Equipped flags and spirit indexes are
        // stored together.
        SavePlayerInfo("MetaWorldScript AutoEquipUnits", false);
    }

    /// <summary>
    /// Builds the shaman table, one Shaman per CSV record. Each record's skin and spirit IDs are
    /// turned into array indexes by a linear search of the current skin and spirit tables.
    /// </summary>
    private void LoadShamansFromCSV() {
        // These names are handed to CsvDocument. The NextField calls below read the cells in
        // sequence, so their order must match this column order exactly.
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
        // The downloaded string is used unless either cheat flag is set. In that case the bundled
        // TextAsset is read instead.
        if (!Cheats.UseLocalData && !Cheats.DisableAccountFeatures) {
            text = sShamansFile;
        }
        else {
            text = ShamansFile.text;
        }
        using (CsvDocument csvDocument = new CsvDocument(text, fieldNames)) {
            List<Shaman> list = new List<Shaman>();
            int row = 0;
            CsvRecord csvRecord;
            // ReadRecord returns null once the records run out, which ends the loop.
            while ((csvRecord = csvDocument.ReadRecord()) != null) {
                list.Add(new Shaman());
                list[row].ShamanID = csvRecord.NextField();
                string skinID = csvRecord.NextField();
                // An ID that matches no skin leaves SkinIndex at its default. If the ID matches
                // more than once, the last match wins.
                for (int i = 0; i < sSkinsList.Skins.Length; i++) {
                    if (skinID == sSkinsList.Skins[i].SkinID) {
                        list[row].SkinIndex = i;
                    }
                }
                string rangedSpiritID = csvRecord.NextField();
                // int.Parse uses the current culture and throws on an empty or non-numeric cell,
                // which stops the whole load before sShamanList is replaced.
                list[row].RangedOpponentLevel = int.Parse(csvRecord.NextField());
                string meleeSpiritID = csvRecord.NextField();
                list[row].MeleeOpponentLevel = int.Parse(csvRecord.NextField());
                string boostSpiritID = csvRecord.NextField();
                list[row].BoostOpponentLevel = int.Parse(csvRecord.NextField());
                // One pass over the spirit list resolves all three IDs. An unmatched ID leaves
                // that index at its default, and the last duplicate match wins.
                for (int j = 0; j < sSpiritTemplate.SpiritCardsList.Length; j++) {
                    if (rangedSpiritID == sSpiritTemplate.SpiritCardsList[j].SpiritID) {
                        list[row].RangeSpiritIndex = j;
                    }
                    if (meleeSpiritID == sSpiritTemplate.SpiritCardsList[j].SpiritID) {
                        list[row].MeleeSpiritIndex = j;
                    }
                    if (boostSpiritID == sSpiritTemplate.SpiritCardsList[j].SpiritID) {
                        list[row].BoostSpiritIndex = j;
                    }
                }
                row++;
            }
            sShamanList.Shamans = new Shaman[list.Count];
            for (int i = 0; i < list.Count; i++) {
                sShamanList.Shamans[i] = new Shaman();
            }
            // The shared array is replaced, not refilled, so any code still holding the old array
            // keeps seeing the old shamans.
            sShamanList.Shamans = list.ToArray();
        }
    }

    /// <summary>
    /// Builds the skin table in CSV column order. SkinElement is later compared with "Fire",
    /// "Water" and "Grass" by AutoEquipUnits, and skin positions in this array are what shamans
    /// store as SkinIndex.
    /// </summary>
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
        // Same source choice as the other loaders: the downloaded text by default, or the bundled
        // asset when either cheat flag is set.
        if (!Cheats.UseLocalData && !Cheats.DisableAccountFeatures) {
            text = sSkinsFile;
        }
        else {
            text = SkinsFile.text;
        }
        using (CsvDocument csvDocument = new CsvDocument(text, fieldNames)) {
            List<Skin> list = new List<Skin>();
            int row = 0;
            CsvRecord csvRecord;
            while ((csvRecord = csvDocument.ReadRecord()) != null) {
                list.Add(new Skin());
                list[row].SkinID = csvRecord.NextField();
                list[row].SkinName = csvRecord.NextField();
                list[row].Model = csvRecord.NextField();
                list[row].Skin_Sprite = csvRecord.NextField();
                list[row].Skin_Description = csvRecord.NextField();
                list[row].Skin_Stats = csvRecord.NextField();
                // Integer cells are parsed with the current culture, while the float cells below
                // use the invariant culture.
                list[row].SkinInGameIndex = int.Parse(csvRecord.NextField());
                list[row].SkinElement = csvRecord.NextField();
                // InvariantCulture makes a cell such as "1.5" read as one and a half on every
                // device, even where the locale uses a comma as the decimal mark.
                list[row].FireCasterAffinity = float.Parse(csvRecord.NextField(), CultureInfo.InvariantCulture);
                list[row].WaterCasterAffinity = float.Parse(csvRecord.NextField(), CultureInfo.InvariantCulture);
                list[row].GrassCasterAffinity = float.Parse(csvRecord.NextField(), CultureInfo.InvariantCulture);
                list[row].FireTargetAffinity = float.Parse(csvRecord.NextField(), CultureInfo.InvariantCulture);
                list[row].WaterTargetAffinity = float.Parse(csvRecord.NextField(), CultureInfo.InvariantCulture);
                list[row].GrassTargetAffinity = float.Parse(csvRecord.NextField(), CultureInfo.InvariantCulture);
                list[row].Health = float.Parse(csvRecord.NextField(), CultureInfo.InvariantCulture);
                // Movement is the last field read. Any extra cells in a record are ignored,
                // because nothing reads past this point.
                list[row].Movement = int.Parse(csvRecord.NextField());
                row++;
            }
            sSkinsList.Skins = new Skin[list.Count];
            for (int i = 0; i < list.Count; i++) {
                sSkinsList.Skins[i] = new Skin();
            }
            // The shared skin array is replaced with the parsed list. Shaman SkinIndex values
            // taken from an earlier skin table point into the new array by position only.
            sSkinsList.Skins = list.ToArray();
        }
    }

    /// <summary>
    /// Builds the ticket table. The five rarity columns and nine zone columns become bool arrays,
    /// six role columns become single flags, and four tag columns are kept as raw strings.
    /// </summary>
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
            int row = 0;
            CsvRecord csvRecord;
            while ((csvRecord = csvDocument.ReadRecord()) != null) {
                list.Add(new Ticket());
                // Data from the CSV
                list[row].TicketID = csvRecord.NextField();
                list[row].TicketAsset = csvRecord.NextField();
                list[row].TicketString = csvRecord.NextField();
                // The array sizes match the Rarity1–5 and Zone1–9 columns. The two loops below
                // must read exactly this many cells to keep the later fields aligned.
                list[row].Rarity = new bool[5];
                list[row].Zone = new bool[9];
                for (int j = 0; j < 5; j++) {
                    // Only the exact, case-sensitive text "TRUE" sets a flag, so "true", "1" or an
                    // empty cell all read as false.
                    if (csvRecord.NextField() == "TRUE") {
                        list[row].Rarity[j] = true;
                    }
                    else {
                        list[row].Rarity[j] = false;
                    }
                }
                for (int k = 0; k < 9; k++) {
                    if (csvRecord.NextField() == "TRUE") {
                        list[row].Zone[k] = true;
                    }
                    else {
                        list[row].Zone[k] = false;
                    }
                }
                // The six role flags are read in the order Ranged, Melee, Support, Boost, Passive,
                // Counter, matching the field name list.
                if (csvRecord.NextField() == "TRUE") {
                    list[row].Ranged = true;
                }
                else {
                    list[row].Ranged = false;
                }
                if (csvRecord.NextField() == "TRUE") {
                    list[row].Melee = true;
                }
                else {
                    list[row].Melee = false;
                }
                if (csvRecord.NextField() == "TRUE") {
                    list[row].Support = true;
                }
                else {
                    list[row].Support = false;
                }
                if (csvRecord.NextField() == "TRUE") {
                    list[row].Boost = true;
                }
                else {
                    list[row].Boost = false;
                }
                if (csvRecord.NextField() == "TRUE") {
                    list[row].Passive = true;
                }
                else {
                    list[row].Passive = false;
                }
                if (csvRecord.NextField() == "TRUE") {
                    list[row].Counter = true;
                }
                else {
                    list[row].Counter = false;
                }
                // Tag cells are stored as read, with no lookup or validation. An empty cell stays
                // an empty string.
                list[row].Tag_Required1 = csvRecord.NextField();
                list[row].Tag_Required2 = csvRecord.NextField();
                list[row].Tag_Exclude1 = csvRecord.NextField();
                list[row].Tag_Exclude2 = csvRecord.NextField();
                // Every ticket starts out not available, whatever the CSV says; this loader never
                // sets it to true.
                list[row].available = false;
                row++;
            }
            sTicketList.Tickets = new Ticket[list.Count];
            for (int i = 0; i < list.Count; i++) {
                sTicketList.Tickets[i] = new Ticket();
            }
            // As with the other tables, the shared ticket array is swapped for a new one built
            // from the parsed records, in CSV order.
            sTicketList.Tickets = list.ToArray();
        }
    }
}
