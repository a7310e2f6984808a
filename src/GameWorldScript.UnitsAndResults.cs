/*
 * Turn order, unit placement, the spirit-card preview and the closing of the win, lose and retreat
 * panels for a match of six units, where indices 0 to 2 are the player's side and 3 to 5 the enemy
 * side. GenerateStartPlayOrder fills playorderFriends and playorderEnemies. InitUnits reads those
 * arrays to pick the starting units and set each unit's timeline, so the order must be generated
 * first. Card display and fades only set shared fields (DisplayedCard, StartFadeIn, StartFadeOut,
 * PressStartTimer, FadeTime) for other code to act on. The close handlers apply rewards to
 * sConfig.ingameinput.playerInfoInput when FromMeta is set, and otherwise reload the current
 * scene.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class GameWorldScript : MonoBehaviour
{
    /// <summary>
    /// Writes a permutation of 0..2 into playorderFriends and of 3..5 into playorderEnemies. When
    /// StartingLevel is 2, playable units (UnitsPlayableFlex) always come before unplayable ones.
    /// Other levels ignore playability and pick one of six orders at random.
    /// </summary>
    private void GenerateStartPlayOrder()
    {
        if (StartingLevel == 2)
        {
            // These counts choose the branch below. A side with zero or three playable units takes
            // the six-way random branch, because neither count is 1 or 2.
            int playableFriends = 0;
            int playableEnemies = 0;
            for (int i = 0; i < 3; i++)
            {
                if (UnitsPlayableFlex[i])
                {
                    playableFriends++;
                }
            }
            for (int i = 3; i < 6; i++)
            {
                if (UnitsPlayableFlex[i])
                {
                    playableEnemies++;
                }
            }
            
            // With one playable unit, it goes to slot 0 and the others fill slots 1 and 2 in index
            // order. Example: flags F,T,F give i=0 to slot 1, i=1 to slot 0 and i=2 to slot 2, so
            // the result is [1,0,2].
            if (playableFriends == 1)
            {
                int order = 1;
                for (int i = 0; i < 3; i++)
                {
                    if (UnitsPlayableFlex[i])
                    {
                        playorderFriends[0] = i; 
                    }
                    else
                    {
                        playorderFriends[order] = i;
                        order++;
                    }
                }
            }
            else if (playableFriends == 2)
            {
                // With two playable units, a coin flip decides whether they are scanned in
                // ascending or descending index order. The single unplayable unit always lands in
                // slot 2. Example: flags T,F,T give [0,2,1] ascending.
                float r = UnityEngine.Random.value;
                if (r < 0.5f)
                {
                    int order = 0;
                    for (int i = 0; i < 3; i++)
                    {
                        if (UnitsPlayableFlex[i])
                        {
                            playorderFriends[order] = i;
                            order++;
                        }
                        else
                        {
                            playorderFriends[2] = i;
                        }
                    }
                }
                else
                {
                    // Scanning from 2 down to 0 swaps the two playable units. With flags T,F,T,
                    // unit 2 goes to slot 0, unit 1 to slot 2 and unit 0 to slot 1, giving
                    // [2,0,1].
                    int order = 0;
                    for (int i = 0; i < 3; i++)
                    {
                        if (UnitsPlayableFlex[2 - i])
                        {
                            playorderFriends[order] = 2-i;
                            order++;
                        }
                        else
                        {
                            playorderFriends[2] = 2-i;
                        }
                    }
                }
            }
            else 
            {
                // The thresholds split [0,1] into six bands of about a sixth each, one for each
                // ordering of 0,1,2. A value of exactly 1 falls into the last band.
                float r = UnityEngine.Random.value;
                if(r < 0.166f)
                {
                   playorderFriends[0] = 0;
                   playorderFriends[1] = 1;
                   playorderFriends[2] = 2;
                }
                else if (r < 0.333f)
                {
                    playorderFriends[0] = 0;
                    playorderFriends[1] = 2;
                    playorderFriends[2] = 1;
                }
                else if (r < 0.5f)
                {
                    playorderFriends[0] = 1;
                    playorderFriends[1] = 0;
                    playorderFriends[2] = 2;
                }
                else if (r < 0.666f)
                {
                    playorderFriends[0] = 1;
                    playorderFriends[1] = 2;
                    playorderFriends[2] = 0;
                }
                else if (r < 0.833f)
                {
                    playorderFriends[0] = 2;
                    playorderFriends[1] = 0;
                    playorderFriends[2] = 1;
                }
                else
                {
                    playorderFriends[0] = 2;
                    playorderFriends[1] = 1;
                    playorderFriends[2] = 0;
                }
            }

            // This is the same rule as for friends, shifted to indices 3..5. Example: enemy flags
            // F,F,T give [5,3,4].
            if (playableEnemies == 1)
            {
                int order = 1;
                for (int i = 3; i < 6; i++)
                {
                    if (UnitsPlayableFlex[i])
                    {
                        playorderEnemies[0] = i;
                    }
                    else
                    {
                        playorderEnemies[order] = i;
                        order++;
                    }
                }
            }
            else if (playableEnemies == 2)
            {
                float r = UnityEngine.Random.value;
                if (r < 0.5f)
                {
                    int order = 0;
                    for (int i = 3; i < 6; i++)
                    {
                        if (UnitsPlayableFlex[i])
                        {
                            playorderEnemies[order] = i;
                            order++;
                        }
                        else
                        {
                            playorderEnemies[2] = i;
                        }
                    }
                }
                else
                {
                    int order = 0;
                    for (int i = 3; i < 6; i++)
                    {
                        // 8 - i turns i = 3,4,5 into 5,4,3, so this branch is the descending scan
                        // of the enemy side.
                        if (UnitsPlayableFlex[8 - i])
                        {
                            playorderEnemies[order] = 8-i;
                            order++;
                        }
                        else
                        {
                            playorderEnemies[2] = 8-i;
                        }
                    }
                }
            }
            else
            {
                float r = UnityEngine.Random.value;
                if (r < 0.166f)
                {
                    playorderEnemies[0] = 3;
                    playorderEnemies[1] = 4;
                    playorderEnemies[2] = 5;
                }
                else if (r < 0.333f)
                {
                    playorderEnemies[0] = 3;
                    playorderEnemies[1] = 5;
                    playorderEnemies[2] = 4;
                }
                else if (r < 0.5f)
                {
                    playorderEnemies[0] = 4;
                    playorderEnemies[1] = 3;
                    playorderEnemies[2] = 5;
                }
                else if (r < 0.666f)
                {
                    playorderEnemies[0] = 4;
                    playorderEnemies[1] = 5;
                    playorderEnemies[2] = 3;
                }
                else if (r < 0.833f)
                {
                    playorderEnemies[0] = 5;
                    playorderEnemies[1] = 3;
                    playorderEnemies[2] = 4;
                }
                else
                {
                    playorderEnemies[0] = 5;
                    playorderEnemies[1] = 4;
                    playorderEnemies[2] = 3;
                }
            }
        }
        else
        {
            // For StartingLevel other than 2, every unit is ordered regardless of playability.
            float r = UnityEngine.Random.value;

            // Level 1 forces r to 0.4, which falls in the r < 0.5 band, so friends are always
            // [1,0,2].
            if(StartingLevel == 1){
                r = 0.4f;
            }

            if(r < 0.166f)
            {
                playorderFriends[0] = 0;
                playorderFriends[1] = 1;
                playorderFriends[2] = 2;
            }
            else if (r < 0.333f)
            {
                playorderFriends[0] = 0;
                playorderFriends[1] = 2;
                playorderFriends[2] = 1;
            }
            else if (r < 0.5f)
            {
                playorderFriends[0] = 1;
                playorderFriends[1] = 0;
                playorderFriends[2] = 2;
            }
            else if (r < 0.666f)
            {
                playorderFriends[0] = 1;
                playorderFriends[1] = 2;
                playorderFriends[2] = 0;
            }
            else if (r < 0.833f)
            {
                playorderFriends[0] = 2;
                playorderFriends[1] = 0;
                playorderFriends[2] = 1;
            }
            else
            {
                playorderFriends[0] = 2;
                playorderFriends[1] = 1;
                playorderFriends[2] = 0;
            }


            r = UnityEngine.Random.value;

            // Level 1 forces r to 0.9, which is not below 0.833, so enemies are always [5,4,3].
            if(StartingLevel == 1){
                r = 0.9f;
            }

            if (r < 0.166f)
            {
                playorderEnemies[0] = 3;
                playorderEnemies[1] = 4;
                playorderEnemies[2] = 5;
            }
            else if (r < 0.333f)
            {
                playorderEnemies[0] = 3;
                playorderEnemies[1] = 5;
                playorderEnemies[2] = 4;
            }
            else if (r < 0.5f)
            {
                playorderEnemies[0] = 4;
                playorderEnemies[1] = 3;
                playorderEnemies[2] = 5;
            }
            else if (r < 0.666f)
            {
                playorderEnemies[0] = 4;
                playorderEnemies[1] = 5;
                playorderEnemies[2] = 3;
            }
            else if (r < 0.833f)
            {
                playorderEnemies[0] = 5;
                playorderEnemies[1] = 3;
                playorderEnemies[2] = 4;
            }
            else
            {
                playorderEnemies[0] = 5;
                playorderEnemies[1] = 4;
                playorderEnemies[2] = 3;
            }
        }
    }
    public void FlushDisplayCard()
    {
        CardsPreviewGO.SetActive(false);
    }

    /// <summary>
    /// No fading happens here. The call only records the request flag, the start time and the
    /// duration for the code that reads these fields. StartFadingInCards works the same way.
    /// </summary>
    public void StartFadingOutCards(float time)
    {
        StartFadeOut = true;
        PressStartTimer = Time.time;
        FadeTime = time;
    }
    public void StartFadingInCards(float time)
    {
        StartFadeIn = true;
        PressStartTimer = Time.time;
        FadeTime = time;
    }





    /// <summary>
    /// Plays the button sound on audio channel 2. In a meta match it applies the loss rewards and
    /// schedules a scene change after 1.2 s. Otherwise it sets LoadLevel to 0 and reloads the
    /// current scene.
    /// </summary>
    public void YouLose_Close()
    {
        audiomanager.SetupClip(2, AudioTag.button_press, AudioMix.UI_Dry);
        audiomanager.Play(2);

        if (sConfig.FromMeta)
        {
            sConfig.ingameinput.playerInfoInput.Crowns -= 10;
            sConfig.ingameinput.playerInfoInput.SoftCash += 100;
            // The XP gain is XP_BasePerMatch + XP_ModifierPerLevelDifference * (OpponentLevel -
            // PlayerLevel), and the gain falls when the opponent is lower level. It is compared
            // with PlayerXP_Level[PlayerLevel - 1] before being added, so PlayerLevel must be at
            // least 1. Example: base 50, modifier 5, opponent 4, player 3 gives a gain of 55. With
            // 80 XP and a threshold of 120, the total is 135, which sets WaitingToLevelUp. Both
            // branches add the same XP.
            if (sConfig.ingameinput.globalparam.XP_BasePerMatch + (sConfig.ingameinput.globalparam.XP_ModifierPerLevelDifference * (sConfig.ingameinput.OpponentLevel - sConfig.ingameinput.playerInfoInput.PlayerLevel)) + sConfig.ingameinput.playerInfoInput.Experience >= sConfig.ingameinput.globalparam.PlayerXP_Level[sConfig.ingameinput.playerInfoInput.PlayerLevel - 1])
            {
                sConfig.ingameinput.playerInfoInput.Experience += sConfig.ingameinput.globalparam.XP_BasePerMatch + sConfig.ingameinput.globalparam.XP_ModifierPerLevelDifference * (sConfig.ingameinput.OpponentLevel - sConfig.ingameinput.playerInfoInput.PlayerLevel);
                sConfig.ingameinput.playerInfoInput.WaitingToLevelUp = true;
            }
            else
            {
                sConfig.ingameinput.playerInfoInput.Experience += sConfig.ingameinput.globalparam.XP_BasePerMatch + sConfig.ingameinput.globalparam.XP_ModifierPerLevelDifference * (sConfig.ingameinput.OpponentLevel - sConfig.ingameinput.playerInfoInput.PlayerLevel);
            }
            // The panel is hidden and end-game checks are stopped before the delayed scene change,
            // so the end state is not detected again during the 1.2 s wait.
            YouLose.SetActive(false);
            StopTestingForEndGame = true;
            EndGameTimerEnable = false;

            StartCoroutine(WaitSceneChange(1.2f));

            TopHUD_Update(false);
        }
        else
        {
            sConfig.LoadLevel = 0;
            Application.LoadLevel(Application.loadedLevel);
        }
    }





    /// <summary>
    /// The win counterpart of YouLose_Close. It grants 100 soft cash and 10 crowns and uses the
    /// same XP formula and level-up check. It ends in DisplayOutroDialog rather than a timed scene
    /// change.
    /// </summary>
    public void YouWin_Close()
    {
        audiomanager.SetupClip(2, AudioTag.button_press, AudioMix.UI_Dry);
        audiomanager.Play(2);

        // The continue button is made non-interactable first, so it can't run this handler again.
        // This happens even outside meta mode. The lookup depends on the exact hierarchy path
        // YouWinR/ContentGroup/ContinueButton.
        GameObject.Find("YouWinR/ContentGroup/ContinueButton").GetComponent<CanvasGroup>().interactable = false;

        if (sConfig.FromMeta)
        {
            YouWin.SetActive(false);
            StopTestingForEndGame = true;
            EndGameTimerEnable = false;
            sConfig.ingameinput.playerInfoInput.SoftCash += 100;
            sConfig.ingameinput.playerInfoInput.Crowns += 10;
            if (sConfig.ingameinput.globalparam.XP_BasePerMatch + (sConfig.ingameinput.globalparam.XP_ModifierPerLevelDifference * (sConfig.ingameinput.OpponentLevel - sConfig.ingameinput.playerInfoInput.PlayerLevel)) + sConfig.ingameinput.playerInfoInput.Experience >= sConfig.ingameinput.globalparam.PlayerXP_Level[sConfig.ingameinput.playerInfoInput.PlayerLevel - 1])
            {
                sConfig.ingameinput.playerInfoInput.Experience += sConfig.ingameinput.globalparam.XP_BasePerMatch + sConfig.ingameinput.globalparam.XP_ModifierPerLevelDifference * (sConfig.ingameinput.OpponentLevel - sConfig.ingameinput.playerInfoInput.PlayerLevel);
                sConfig.ingameinput.playerInfoInput.WaitingToLevelUp = true;
                DisplayOutroDialog();
            }
            else
            {
                sConfig.ingameinput.playerInfoInput.Experience += sConfig.ingameinput.globalparam.XP_BasePerMatch + sConfig.ingameinput.globalparam.XP_ModifierPerLevelDifference * (sConfig.ingameinput.OpponentLevel - sConfig.ingameinput.playerInfoInput.PlayerLevel);
                DisplayOutroDialog();
            }
            
            TopHUD_Update(false);
        }
        else
        {
            sConfig.LoadLevel = 0;
            Application.LoadLevel(Application.loadedLevel);
        }

        
    }
   /// <summary>
   /// Unlike win and lose, retreat plays no button sound and leaves crowns unchanged. It uses
   /// softCashGained and xpGained, which are already stored in fields, instead of the per-match
   /// formula.
   /// </summary>
   public void YouRetreat_Close()
    {
        

        if (sConfig.FromMeta)
        {
            YouRetreat.SetActive(false);
            StopTestingForEndGame = true;
            EndGameTimerEnable = false;

            sConfig.ingameinput.playerInfoInput.SoftCash += softCashGained;

            // The threshold test is the same as for win and lose: current XP plus the gain against
            // PlayerXP_Level[PlayerLevel - 1]. Both branches then schedule the same 1.2 s scene
            // change.
            if (xpGained + sConfig.ingameinput.playerInfoInput.Experience >= sConfig.ingameinput.globalparam.PlayerXP_Level[sConfig.ingameinput.playerInfoInput.PlayerLevel - 1])
            {
                sConfig.ingameinput.playerInfoInput.Experience += xpGained;
                sConfig.ingameinput.playerInfoInput.WaitingToLevelUp = true;
                StartCoroutine(WaitSceneChange(1.2f));
            }
            else
            {
                sConfig.ingameinput.playerInfoInput.Experience += xpGained;
                StartCoroutine(WaitSceneChange(1.2f));
            }

            

            TopHUD_Update(false);
        }
        else
        {
            sConfig.LoadLevel = 0;
            Application.LoadLevel(Application.loadedLevel);
        }
    }

    

    /// <summary>
    /// Picks the starting friend and enemy, puts every unit on its grid square, and gives all six
    /// units a timeline value from playorderFriends and playorderEnemies. Those arrays must already
    /// be filled.
    /// </summary>
    private void InitUnits()
    {

        ActiveUnit = playorderFriends[0];

        // At level 2 the first playable unit in play order becomes active. GenerateStartPlayOrder
        // puts playable units first, so this stops at slot 0 whenever the side has one or more
        // playable units. With none, the default of slot 0 stays.
        if (StartingLevel == 2)
        {
            for (int i = 0; i < 3; i++)
            {
                if (UnitsPlayableFlex[playorderFriends[i]])
                {
                    ActiveUnit = playorderFriends[i];
                    break;
                }
            }
        }

        // Only the starting friend gets this falling offset; every other friend keeps its own
        // value.
        sInstanciatedUnit[ActiveUnit].FallingTimeOffset = 1.1f;


        EnemyActiveUnit = playorderEnemies[0];

        if (StartingLevel == 2)
        {
            for (int i = 0; i < 3; i++)
            {
                if (UnitsPlayableFlex[playorderEnemies[i]])
                {
                    EnemyActiveUnit = playorderEnemies[i];
                    break;
                }
            }
        }

        sInstanciatedUnit[ActiveUnit].isActive = true;
        sInstanciatedUnit[ActiveUnit].ResetCharacter();


        // The loop assumes sInstanciatedUnit and InstanciatedUnit hold at least Unit.Length
        // entries, and that each CurrentGridID is a valid index into sGrid.GridData.
        for (int i = 0; i < Unit.Length; i++)
        {
            sInstanciatedUnit[i].transform.position = sGrid.GetPosFromSquareUnit(sInstanciatedUnit[i].CurrentGridID) +
                new Vector3(0, sGrid.GridData[sInstanciatedUnit[i].CurrentGridID].HeightOffset, 0);
            // && binds tighter than ||, so this reads as level 0, or level 1 with
            // UnitsPlayable[i], or level 2 with UnitsPlayableFlex[i]. Units outside these cases
            // are positioned but not registered on the grid.
            if (StartingLevel == 0 || StartingLevel == 1 && UnitsPlayable[i] || StartingLevel == 2 && UnitsPlayableFlex[i])
            {
                sGrid.SetUnitOnGrid(sInstanciatedUnit[i].CurrentGridID, i);
            }

            // Friends start 10 units above their square's height, and enemies start at that
            // height. The rotations of 45 and 225 degrees about Y are 180 apart, so the two sides
            // face each other.
            if (!sInstanciatedUnit[i].isEnemy)
            {
                sInstanciatedUnit[i].transform.position = sGrid.GetPosFromSquareUnit(sInstanciatedUnit[i].CurrentGridID) +
                            new Vector3(0, sGrid.GridData[sInstanciatedUnit[i].CurrentGridID].HeightOffset + 10, 0);
                InstanciatedUnit[i].transform.Rotate(new Vector3(0, 1, 0), 45);
            }
            else
            {
                sInstanciatedUnit[i].transform.position = sGrid.GetPosFromSquareUnit(sInstanciatedUnit[i].CurrentGridID) +
                            new Vector3(0, sGrid.GridData[sInstanciatedUnit[i].CurrentGridID].HeightOffset, 0);
                InstanciatedUnit[i].transform.Rotate(new Vector3(0, 1, 0), 225);
            }
        }

        // Timelines step down by 0.2 in alternating turns: first friend 1.0, first enemy 0.8,
        // second friend 0.6 and so on, down to the third enemy at 0.0. The first two lines use
        // ActiveUnit and EnemyActiveUnit, which match slot 0 except in the cases noted above.
        sInstanciatedUnit[ActiveUnit].timeline = 1.0f;
        sInstanciatedUnit[EnemyActiveUnit].timeline = 0.8f;
        sInstanciatedUnit[playorderFriends[1]].timeline = 0.6f;
        sInstanciatedUnit[playorderEnemies[1]].timeline = 0.4f;
        sInstanciatedUnit[playorderFriends[2]].timeline = 0.2f;
        sInstanciatedUnit[playorderEnemies[2]].timeline = 0.0f;

        InitLight();
        InitHealth();
        DisplayAllLevel();
    }

    public void CardsTranslate()
    {
        CardsPreviewGO.GetComponent<ZoomScript>().StartTransitionIn();
    }
    /// <summary>
    /// Setting DisplayedCard back to -1 makes the next DisplayUnitCards call take its first-display
    /// path, which includes the fade-in.
    /// </summary>
    public void FlushUnitCardsVariables()
    {
        CardsMode = false;
        DisplayedCard = -1;
    }
    /// <summary>
    /// Fills the three preview cards from the spirit slots of unit UnitID and shows them. Only
    /// UnitID and DisplayedCard change the result. On a first display (DisplayedCard == -1), the
    /// cards start fully transparent and a 0.5 s fade-in is requested. Later calls show them opaque
    /// at once.
    /// </summary>
    public void DisplayUnitCards(bool type, int AbilityToTarget, bool StartInvisible, int UnitID, int TargetUnitID)
    {
        CardEnable[0] = true;
        CardEnable[1] = true;
        CardEnable[2] = true;
        StartInvisible = false;

        // This block also sets DisplayedCard to 0, so only the first call after
        // FlushUnitCardsVariables starts invisible.
        if (DisplayedCard == -1)
        {
            FadeTime = 0.5f;
            PressStartTimer = Time.time;
            StartFadeIn = true;
            StartInvisible = true;
            DisplayedCard = 0;
            Ctransition = 5;
        }

        // Display cards

        for(int i=0; i<3; i++)
        {
            // The card order is the reverse of the slot order: card_01 shows Spirit[2], card_02
            // shows Spirit[1] and card_03 shows Spirit[0]. SlotIndex is stored to match, and the
            // star display gets positions 1, 2 and 3.
            if (i == 0)
            {
                CardsPreviewGO.transform.FindChild("card_01").gameObject.SetActive(true);
                DisplayStarsFromCard(sInstanciatedUnit[UnitID].UnitAbilities.Spirit[2], 1, false);
                CardsPreviewGO.transform.FindChild("card_01/card").GetComponent<Renderer>().sharedMaterial =
                sAbilityManager.AbilityList[sInstanciatedUnit[UnitID].UnitAbilities.Spirit[2]].AssetsAndTimings.InGameSpiritCard;


                // The renderer's sharedMaterial is now the ability's InGameSpiritCard material
                // itself. Setting _left therefore changes every renderer that uses that material.
                CardsPreviewGO.transform.FindChild("card_01/card").GetComponent<Renderer>().sharedMaterial.SetFloat("_left", 1f);

                CardsPreviewGO.transform.FindChild("card_01/card").GetComponent<CardInfoScript>().SpiritIndex = sInstanciatedUnit[UnitID].UnitAbilities.Spirit[2];
                CardsPreviewGO.transform.FindChild("card_01/card").GetComponent<CardInfoScript>().UnitID = UnitID;
                CardsPreviewGO.transform.FindChild("card_01/card").GetComponent<CardInfoScript>().SlotIndex = 2;

            }
            else if(i == 1)
            {
                CardsPreviewGO.transform.FindChild("card_02").gameObject.SetActive(true);
                DisplayStarsFromCard(sInstanciatedUnit[UnitID].UnitAbilities.Spirit[1], 2, false);
                CardsPreviewGO.transform.FindChild("card_02/card").GetComponent<Renderer>().sharedMaterial =
                sAbilityManager.AbilityList[sInstanciatedUnit[UnitID].UnitAbilities.Spirit[1]].AssetsAndTimings.InGameSpiritCard;

                CardsPreviewGO.transform.FindChild("card_02/card").GetComponent<Renderer>().sharedMaterial.SetFloat("_left", 1f);

                CardsPreviewGO.transform.FindChild("card_02/card").GetComponent<CardInfoScript>().SpiritIndex = sInstanciatedUnit[UnitID].UnitAbilities.Spirit[1];
                CardsPreviewGO.transform.FindChild("card_02/card").GetComponent<CardInfoScript>().UnitID = UnitID;
                CardsPreviewGO.transform.FindChild("card_02/card").GetComponent<CardInfoScript>().SlotIndex = 1;

            }
            else if (i == 2)
            {
                CardsPreviewGO.transform.FindChild("card_03").gameObject.SetActive(true);
                DisplayStarsFromCard(sInstanciatedUnit[UnitID].UnitAbilities.Spirit[0], 3, false);
                CardsPreviewGO.transform.FindChild("card_03/card").GetComponent<Renderer>().sharedMaterial =
                sAbilityManager.AbilityList[sInstanciatedUnit[UnitID].UnitAbilities.Spirit[0]].AssetsAndTimings.InGameSpiritCard;

                CardsPreviewGO.transform.FindChild("card_03/card").GetComponent<Renderer>().sharedMaterial.SetFloat("_left", 1f);

                CardsPreviewGO.transform.FindChild("card_03/card").GetComponent<CardInfoScript>().SpiritIndex = sInstanciatedUnit[UnitID].UnitAbilities.Spirit[0];
                CardsPreviewGO.transform.FindChild("card_03/card").GetComponent<CardInfoScript>().UnitID = UnitID;
                CardsPreviewGO.transform.FindChild("card_03/card").GetComponent<CardInfoScript>().SlotIndex = 0;

            }
        }

        // StartInvisible is true only when the first-display block above ran. Transparency 0 there
        // leaves the requested fade-in to bring the cards up.
        if (!StartInvisible)
        {
            CardsPreviewGO.transform.FindChild("card_01").GetComponent<SetTransparencyScript>().SetTrans(1);
            CardsPreviewGO.transform.FindChild("card_02").GetComponent<SetTransparencyScript>().SetTrans(1);
            CardsPreviewGO.transform.FindChild("card_03").GetComponent<SetTransparencyScript>().SetTrans(1);
        }
        else
        {
            CardsPreviewGO.transform.FindChild("card_01").GetComponent<SetTransparencyScript>().SetTrans(0);
            CardsPreviewGO.transform.FindChild("card_02").GetComponent<SetTransparencyScript>().SetTrans(0);
            CardsPreviewGO.transform.FindChild("card_03").GetComponent<SetTransparencyScript>().SetTrans(0);
        }
        // The preview root is activated last, once the cards' materials, card info and
        // transparency are already set.
        CardsPreviewGO.SetActive(true);

    }
}
