/*
 * Sets up the three spirit cards in the card preview object and fills in the text of a card's
 * stats panel. InitCards picks, for each card, a unit from the shared sInstanciatedUnit array and
 * one of its Spirit ability slots, then writes the card's material, CardInfoScript fields, stars,
 * visibility and CardEnable flag. StartingLevel decides whether cards follow the units in slots 3
 * to 5 sorted by grid x, or use a fixed mapping. FillStatsCard reads the ability's spirit template
 * and level and writes localized lines, using ResolveTextSize to wrap the effect text.
 * AutoAdjust3D picks a font size that fits a line into a width.
 */
using System;
using System.Linq;
using Blaze;
using UnityEngine;

public partial class GameWorldScript : MonoBehaviour
{

    /// <summary>
    /// Assumes sInstanciatedUnit holds at least six units and that CardsPreviewGO has children
    /// card_01 to card_03, each with a "card" child carrying a Renderer and a CardInfoScript.
    /// </summary>
    private void InitCards()
    {
        // Resets the shown card index to -1 before the cards are rebuilt.
        DisplayedCard = -1;
        // Levels 0 and 2 build the cards from units 3 to 5, ordered left to right on screen. Any
        // other level uses the fixed layout in the else branch.
        if (StartingLevel == 0 || StartingLevel == 2)
        {

            bool[] enemyAlive = new bool[3];
            float[] enemyPosX = new float[3];
            int[] realpos = new int[3];
            int cnt = 0;

            // we pre fill a table to order cards from left to right, independantly of element
            for (int ii = 3; ii < 6; ++ii)
            {
                // A dead unit gets a huge negative x, so the sort below always places it first, as
                // the leftmost card.
                if (sInstanciatedUnit[ii].isDead == false)
                {
                    enemyAlive[cnt] = true;
                    enemyPosX[cnt] = sGrid.GetPosFromSquareUnit(sInstanciatedUnit[ii].CurrentGridID).x;
                }
                else
                {
                    enemyAlive[cnt] = false;
                    enemyPosX[cnt] = -1000000.0f;
                }
                cnt++;
            }

            // Hand-written sort of three values: realpos[k] ends up as the offset (0 to 2) of the
            // unit with the k-th smallest x. For example, x = {5, 1, 3} takes the else branch,
            // since x1 is not greater than x0. Then x2 is not greater than x0 but is greater than
            // x1, so realpos = {1, 2, 0}. When x0 and x1 are equal, the else branch puts 1 before
            // 0.
            if (enemyPosX[1] > enemyPosX[0])
            {
                if (enemyPosX[2] > enemyPosX[1])
                {
                    realpos[0] = 0; realpos[1] = 1; realpos[2] = 2;
                }
                else if (enemyPosX[2] > enemyPosX[0])
                {
                    realpos[0] = 0; realpos[1] = 2; realpos[2] = 1;
                }
                else
                {
                    realpos[0] = 2; realpos[1] = 0; realpos[2] = 1;
                }
            }
            else
            {
                if (enemyPosX[2] > enemyPosX[0])
                {
                    realpos[0] = 1; realpos[1] = 0; realpos[2] = 2;
                }
                else if (enemyPosX[2] > enemyPosX[1])
                {
                    realpos[0] = 1; realpos[1] = 2; realpos[2] = 0;
                }
                else
                {
                    realpos[0] = 2; realpos[1] = 1; realpos[2] = 0;
                }
            }

            int firstunit = 0, secondunit = 0, thirdunit = 0;

            // Adds 3 to turn the offset back into an index in sInstanciatedUnit, where units 3 to
            // 5 are used here.
            firstunit = realpos[0] + 3;
            secondunit = realpos[1] + 3;
            thirdunit = realpos[2] + 3;

            int ElementResult; int AbilitySlotIndex;
            #region F
            // The unit's primary element picks the Spirit slot: fire uses slot 1, water uses slot
            // 0, and anything else uses slot 2. ElementResult is the ability index stored in that
            // slot.
            if (sInstanciatedUnit[firstunit].UnitPrimaryElement == ElementalState.FireNormal)
            {
                ElementResult = sInstanciatedUnit[firstunit].UnitAbilities.Spirit[1]; AbilitySlotIndex = 1;
            }
            else if (sInstanciatedUnit[firstunit].UnitPrimaryElement == ElementalState.WaterNormal)
            {
                ElementResult = sInstanciatedUnit[firstunit].UnitAbilities.Spirit[0]; AbilitySlotIndex = 0;
            }
            else
            {
                ElementResult = sInstanciatedUnit[firstunit].UnitAbilities.Spirit[2]; AbilitySlotIndex = 2;
            }
            // Instantiate copies the ability's card material, so this card has its own material.
            // The "_left" write below through sharedMaterial then changes only this copy.
            CardsPreviewGO.transform.FindChild("card_01/card").GetComponent<Renderer>().material = Instantiate(sAbilityManager.AbilityList[sInstanciatedUnit[firstunit].UnitAbilities.Spirit[AbilitySlotIndex]].AssetsAndTimings.InGameSpiritCard);
            CardsPreviewGO.transform.FindChild("card_01/card").GetComponent<CardInfoScript>().SpiritIndex = ElementResult;
            CardsPreviewGO.transform.FindChild("card_01/card").GetComponent<CardInfoScript>().UnitID = firstunit;
            CardsPreviewGO.transform.FindChild("card_01/card").GetComponent<CardInfoScript>().SlotIndex = AbilitySlotIndex;
            // The second argument is the 1-based card number, 1 to 3, matching card_01 to card_03.
            DisplayStarsFromCard(ElementResult, 1, true);
            // if there is something on this card color, we activate it
            if (StartingLevel == 2 && UnitsPlayableFlex[firstunit] == true)
            {
                CardsPreviewGO.transform.FindChild("card_01").GetComponent<SetTransparencyScript>().SetTrans(1.0f);
                CardsPreviewGO.transform.FindChild("card_01/card").GetComponent<Renderer>().sharedMaterial.SetFloat("_left", 0.0f);
                CardEnable[0] = true;
            }
            else
            {
                CardsPreviewGO.transform.FindChild("card_01").GetComponent<SetTransparencyScript>().SetTrans(0.0f);
                CardEnable[0] = false;
            }

            #endregion
            #region W
            // Same slot selection and card setup as card 1, for the middle unit on screen.
            if (sInstanciatedUnit[secondunit].UnitPrimaryElement == ElementalState.FireNormal)
            {
                ElementResult = sInstanciatedUnit[secondunit].UnitAbilities.Spirit[1]; AbilitySlotIndex = 1;
            }
            else if (sInstanciatedUnit[secondunit].UnitPrimaryElement == ElementalState.WaterNormal)
            {
                ElementResult = sInstanciatedUnit[secondunit].UnitAbilities.Spirit[0]; AbilitySlotIndex = 0;
            }
            else
            {
                ElementResult = sInstanciatedUnit[secondunit].UnitAbilities.Spirit[2]; AbilitySlotIndex = 2;
            }
            CardsPreviewGO.transform.FindChild("card_02/card").GetComponent<Renderer>().material = Instantiate(sAbilityManager.AbilityList[sInstanciatedUnit[secondunit].UnitAbilities.Spirit[AbilitySlotIndex]].AssetsAndTimings.InGameSpiritCard);
            CardsPreviewGO.transform.FindChild("card_02/card").GetComponent<CardInfoScript>().SpiritIndex = ElementResult;
            CardsPreviewGO.transform.FindChild("card_02/card").GetComponent<CardInfoScript>().UnitID = secondunit;
            CardsPreviewGO.transform.FindChild("card_02/card").GetComponent<CardInfoScript>().SlotIndex = AbilitySlotIndex;
            DisplayStarsFromCard(ElementResult, 2, true);
            // if there is something on this card color, we activate it
            if (StartingLevel == 2 && UnitsPlayableFlex[secondunit] == true)
            {
                CardsPreviewGO.transform.FindChild("card_02").GetComponent<SetTransparencyScript>().SetTrans(1.0f);
                CardsPreviewGO.transform.FindChild("card_02/card").GetComponent<Renderer>().sharedMaterial.SetFloat("_left", 0.0f);
                CardEnable[1] = true;
            }
            else
            {
                CardsPreviewGO.transform.FindChild("card_02").GetComponent<SetTransparencyScript>().SetTrans(0.0f);
                CardEnable[1] = false;
            }
            #endregion
            #region E
            // Same slot selection and card setup as card 1, for the rightmost unit.
            if (sInstanciatedUnit[thirdunit].UnitPrimaryElement == ElementalState.FireNormal)
            {
                ElementResult = sInstanciatedUnit[thirdunit].UnitAbilities.Spirit[1]; AbilitySlotIndex = 1;
            }
            else if (sInstanciatedUnit[thirdunit].UnitPrimaryElement == ElementalState.WaterNormal)
            {
                ElementResult = sInstanciatedUnit[thirdunit].UnitAbilities.Spirit[0]; AbilitySlotIndex = 0;
            }
            else
            {
                ElementResult = sInstanciatedUnit[thirdunit].UnitAbilities.Spirit[2]; AbilitySlotIndex = 2;
            }
            CardsPreviewGO.transform.FindChild("card_03/card").GetComponent<Renderer>().material = Instantiate(sAbilityManager.AbilityList[sInstanciatedUnit[thirdunit].UnitAbilities.Spirit[AbilitySlotIndex]].AssetsAndTimings.InGameSpiritCard);
            CardsPreviewGO.transform.FindChild("card_03/card").GetComponent<CardInfoScript>().SpiritIndex = ElementResult;
            CardsPreviewGO.transform.FindChild("card_03/card").GetComponent<CardInfoScript>().UnitID = thirdunit;
            CardsPreviewGO.transform.FindChild("card_03/card").GetComponent<CardInfoScript>().SlotIndex = AbilitySlotIndex;
            DisplayStarsFromCard(ElementResult, 3, true);
            // if there is something on this card color, we activate it
            if (StartingLevel == 2 && UnitsPlayableFlex[thirdunit] == true)
            {
                CardsPreviewGO.transform.FindChild("card_03").GetComponent<SetTransparencyScript>().SetTrans(1.0f);
                CardsPreviewGO.transform.FindChild("card_03/card").GetComponent<Renderer>().sharedMaterial.SetFloat("_left", 0.0f);
                CardEnable[2] = true;
            }
            else
            {
                CardsPreviewGO.transform.FindChild("card_03").GetComponent<SetTransparencyScript>().SetTrans(0.0f);
                CardEnable[2] = false;
            }

            #endregion
        }
        else
        {
            // Fixed layout: card 1 uses Spirit slot 0, card 2 uses slot 1 and card 3 uses slot 2,
            // and every card gets UnitID 1. Material, SpiritIndex and stars read these slots from
            // different units (0, 1 and 5), exactly as written.
            CardsPreviewGO.transform.FindChild("card_03/card").GetComponent<Renderer>().sharedMaterial = sAbilityManager.AbilityList[sInstanciatedUnit[5].UnitAbilities.Spirit[2]].AssetsAndTimings.InGameSpiritCard;
            CardsPreviewGO.transform.FindChild("card_03/card").GetComponent<CardInfoScript>().SpiritIndex = sInstanciatedUnit[1].UnitAbilities.Spirit[2];
            CardsPreviewGO.transform.FindChild("card_03/card").GetComponent<CardInfoScript>().UnitID = 1;
            CardsPreviewGO.transform.FindChild("card_03/card").GetComponent<CardInfoScript>().SlotIndex = 2;
            DisplayStarsFromCard(sInstanciatedUnit[0].UnitAbilities.Spirit[2], 3, true);
            // Here the renderer gets the ability's asset material directly as sharedMaterial, not
            // a copy. The "_left" write further down therefore changes that shared material
            // itself.
            CardsPreviewGO.transform.FindChild("card_02/card").GetComponent<Renderer>().sharedMaterial = sAbilityManager.AbilityList[sInstanciatedUnit[5].UnitAbilities.Spirit[1]].AssetsAndTimings.InGameSpiritCard;
            CardsPreviewGO.transform.FindChild("card_02/card").GetComponent<CardInfoScript>().SpiritIndex = sInstanciatedUnit[1].UnitAbilities.Spirit[1];
            CardsPreviewGO.transform.FindChild("card_02/card").GetComponent<CardInfoScript>().UnitID = 1;
            CardsPreviewGO.transform.FindChild("card_02/card").GetComponent<CardInfoScript>().SlotIndex = 1;
            DisplayStarsFromCard(sInstanciatedUnit[0].UnitAbilities.Spirit[1], 2, true);
            CardsPreviewGO.transform.FindChild("card_01/card").GetComponent<Renderer>().sharedMaterial = sAbilityManager.AbilityList[sInstanciatedUnit[0].UnitAbilities.Spirit[0]].AssetsAndTimings.InGameSpiritCard;
            CardsPreviewGO.transform.FindChild("card_01/card").GetComponent<CardInfoScript>().SpiritIndex = sInstanciatedUnit[1].UnitAbilities.Spirit[0];
            CardsPreviewGO.transform.FindChild("card_01/card").GetComponent<CardInfoScript>().UnitID = 1;
            CardsPreviewGO.transform.FindChild("card_01/card").GetComponent<CardInfoScript>().SlotIndex = 0;
            DisplayStarsFromCard(sInstanciatedUnit[0].UnitAbilities.Spirit[0], 1, true);
        }

        // On every level except 2, all three cards end up visible and enabled with "_left" at 0.
        // On level 0 this overrides the per-card choices made above.
        if (StartingLevel != 2)
        {
            CardsPreviewGO.transform.FindChild("card_01").GetComponent<SetTransparencyScript>().SetTrans(1.0f);
            CardsPreviewGO.transform.FindChild("card_02").GetComponent<SetTransparencyScript>().SetTrans(1.0f);
            CardsPreviewGO.transform.FindChild("card_03").GetComponent<SetTransparencyScript>().SetTrans(1.0f);
            CardsPreviewGO.transform.FindChild("card_01/card").GetComponent<MeshRenderer>().sharedMaterial.SetFloat("_left", 0.0f);
            CardsPreviewGO.transform.FindChild("card_02/card").GetComponent<MeshRenderer>().sharedMaterial.SetFloat("_left", 0.0f);
            CardsPreviewGO.transform.FindChild("card_03/card").GetComponent<MeshRenderer>().sharedMaterial.SetFloat("_left", 0.0f);

            CardEnable[0] = true;
            CardEnable[1] = true;
            CardEnable[2] = true;
        }

        // Only the first card is flagged Left, on every level.
        CardsPreviewGO.transform.FindChild("card_01/card").GetComponent<CardInfoScript>().Left = true;
        CardsPreviewGO.transform.FindChild("card_02/card").GetComponent<CardInfoScript>().Left = false;
        CardsPreviewGO.transform.FindChild("card_03/card").GetComponent<CardInfoScript>().Left = false;

    }

    /// <summary>
    /// Greedy word wrap. Words are added to the current line until adding the next one, with its
    /// space, would exceed lineLength, and then a newline is started. Input is split on single
    /// spaces only, so two spaces in a row give an empty word. A word longer than lineLength gets a
    /// line of its own and is not cut.
    /// </summary>
    string ResolveTextSize(string input, int lineLength)
    {
        // " "[0] is the space character, used as the split separator.
        string[] words = input.Split(" "[0]);
        string result = string.Empty;
        string tempLine = string.Empty;
        foreach (string word in words)
        {
            // The first line starts with a space because tempLine begins empty, so the first
            // line's length includes that space. Later lines start directly with their word.
            string tempString = tempLine + " " + word;
            if (tempString.Length > lineLength)
            {
                // When the very first word is already too long, this adds a lone "\n" as the first
                // character. The Substring at the end then removes it.
                result = result + tempLine + "\n";
                tempLine = word;
            }
            else
            {
                tempLine = tempString;
            }
        }
        result = result + tempLine;
        // Drops the first character, which is either the leading space or that lone newline.
        // Example with "ab cd ef" and lineLength 5: " ab" fits, " ab cd" (6) breaks, "cd ef" (5)
        // fits. The result " ab\ncd ef" becomes "ab\ncd ef". Each pass of the loop adds at least
        // one character, so result is never empty here.
        return result.Substring(1, result.Length - 1);
    }

    /// <summary>
    /// cardindex must be 1 to 9 to form a name such as "card_01". The ability's MetaSpiritIndex
    /// selects both the spirit template and its instance, which holds the level.
    /// </summary>
    void FillStatsCard(int cardindex, int abilityindex, int unitID, int slotID)
    {
        GameObject CardShown = CardsPreviewGO.transform.FindChild("card_0" + cardindex.ToString() + "/statcardholder/statcardR").gameObject;
        SpiritTemplate s = GameObject.FindGameObjectWithTag("SpiritTemplate").GetComponent<SpiritTemplateScript>().SpiritCardsList[sAbilityManager.AbilityList[abilityindex].Stats.MetaSpiritIndex];
        SpiritInstance si = GameObject.FindGameObjectWithTag("SpiritTemplate").GetComponent<SpiritTemplateScript>().SpiritCardsInstance[sAbilityManager.AbilityList[abilityindex].Stats.MetaSpiritIndex];

        // The spirit name gets one colour and the four stat lines another, chosen by the element
        // key.
        if (s.SpiritElement == "Factor_Element_Fire")
        {
            CardShown.transform.FindChild("SpiritName").GetComponent<TextMesh>().color = new Color32(253, 234, 154, 255);
            CardShown.transform.FindChild("Element").GetComponent<TextMesh>().color = new Color32(219, 204, 140, 255);
            CardShown.transform.FindChild("Power").GetComponent<TextMesh>().color = new Color32(219, 204, 140, 255);
            CardShown.transform.FindChild("Area").GetComponent<TextMesh>().color = new Color32(219, 204, 140, 255);
            CardShown.transform.FindChild("Effect").GetComponent<TextMesh>().color = new Color32(219, 204, 140, 255);
        }
        else if (s.SpiritElement == "Factor_Element_Water")
        {
            CardShown.transform.FindChild("SpiritName").GetComponent<TextMesh>().color = new Color32(253, 234, 154, 255);
            CardShown.transform.FindChild("Element").GetComponent<TextMesh>().color = new Color32(219, 204, 140, 255);
            CardShown.transform.FindChild("Power").GetComponent<TextMesh>().color = new Color32(219, 204, 140, 255);
            CardShown.transform.FindChild("Area").GetComponent<TextMesh>().color = new Color32(219, 204, 140, 255);
            CardShown.transform.FindChild("Effect").GetComponent<TextMesh>().color = new Color32(219, 204, 140, 255);
        }
        else
        {
            CardShown.transform.FindChild("SpiritName").GetComponent<TextMesh>().color = new Color32(253, 234, 154, 255);
            CardShown.transform.FindChild("Element").GetComponent<TextMesh>().color = new Color32(219, 204, 140, 255);
            CardShown.transform.FindChild("Power").GetComponent<TextMesh>().color = new Color32(219, 204, 140, 255);
            CardShown.transform.FindChild("Area").GetComponent<TextMesh>().color = new Color32(219, 204, 140, 255);
            CardShown.transform.FindChild("Effect").GetComponent<TextMesh>().color = new Color32(219, 204, 140, 255);
        }

        // Each line is a localized label followed by the localized value. The template fields hold
        // localization keys, not display text.
        CardShown.transform.FindChild("SpiritName").GetComponent<TextMesh>().text = Localization.Get(s.SpiritName);
        CardShown.transform.FindChild("Element").GetComponent<TextMesh>().text = Localization.Get("SpiritStatsLine2") + Localization.Get(s.SpiritElement);
        // Parses the duration key as a member of the Duration enum and adds 1 to its underlying
        // value. Enum.Parse throws if the key is not a member name. For example, a member with
        // value 2 gives spirittime 3, shown as " /3".
        int spirittime = 1 + (int)(Duration)Enum.Parse(typeof(Duration), s.Duration);
        // Power is indexed by the 1-based instance level, so Level 1 reads Power[0]. The cast to
        // int truncates the value. The " /n" turn suffix is left off only for the one-turn
        // duration.
        if (s.Duration == Duration.Factor_Duration_Turns1.ToString())
            CardShown.transform.FindChild("Power").GetComponent<TextMesh>().text = Localization.Get("SpiritStatsLine4") + (int)s.Power[si.Level - 1];
        else
            CardShown.transform.FindChild("Power").GetComponent<TextMesh>().text = Localization.Get("SpiritStatsLine4") + (int)s.Power[si.Level - 1] + " /" + spirittime;
        CardShown.transform.FindChild("Area").GetComponent<TextMesh>().text = Localization.Get("SpiritStatsLine6") + Localization.Get(s.AOEShape);
        // Cleared first, so the += appends below build only on this card's own effect text.
        CardShown.transform.FindChild("Effect").GetComponent<TextMesh>().text = String.Empty;
        if (s.BoostEffect != "Factor_BoostEffect_None")
        {
            // Each present effect part is wrapped at 30 characters. Boost effect and boost type
            // are each followed by "\n\r". Parts whose key ends in "_None" are skipped.
            CardShown.transform.FindChild("Effect").GetComponent<TextMesh>().text = ResolveTextSize(Localization.Get(s.BoostEffect), 30) + "\n\r";
        }
        if (s.BoostType != "Factor_BoostType_None")
        {
            CardShown.transform.FindChild("Effect").GetComponent<TextMesh>().text += ResolveTextSize(Localization.Get(s.BoostType), 30) + "\n\r";
        }

        if (s.ForcedMovement != "Factor_ForcedMovement_None")
        {
            CardShown.transform.FindChild("Effect").GetComponent<TextMesh>().text += ResolveTextSize(Localization.Get(s.ForcedMovement), 30);
        }
    }

    /// <summary>
    /// Scales the font so that a line of line.Length characters fits in width, taking 3.4 as the
    /// size per unit of width per character. It returns the smaller of that size and the current
    /// size, truncated to int. Example: width 30, a 20-character line and current size 8 give 5.1,
    /// so the method returns 5.
    /// </summary>
    public int AutoAdjust3D(string line, float width, float currentfontsize)
    {

        // An empty line divides by zero. With a positive width this gives infinity, and with zero
        // width it gives NaN. Both fail the comparison below, so the current size is returned.
        float finalFontsize = 3.4f * (width / (line.Length));
        if (finalFontsize < currentfontsize)
            return (int)finalFontsize;
        else
            return (int)currentfontsize;
    }


}
