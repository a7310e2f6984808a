/*
 * Runs the mission flow of the meta game. It parses mission and dialog CSV text into shared lists,
 * builds one progress instance per mission row, and keeps a fixed array of active-mission slots,
 * each drawn by a child icon of the HUD_Left object. Opening a slot plays its intro dialog once
 * and then shows the mission window. TestComplete or TestCompleteReal mark objectives and missions
 * complete, which leads through the outro dialog to the completion popup; collecting there frees
 * the slot and unlocks dependent missions. Reconnect must run first, and every missionindex is a
 * CSV row position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Blaze;
using GalviVia;

/// <summary>
/// Missions
/// Takes care of the missions
/// </summary>
public class MissionsScript : MonoBehaviour // INIT ORDER 6.000
{
    /// <summary>
    /// When true, Update does none of its per-frame work: no timer countdown, no expiry, no hiding
    /// of update arrows and no collect timeout. Awake resets it to false, so it has to be set again
    /// after the component wakes.
    /// </summary>
    public bool DisableInGame; // Used Not to get affected by the Missions
    // GameObjects
    private GameObject ConfigGO;
    private GameObject iConfigGO;
    /// <summary>
    /// ConfigScript on ConfigGO, bound by Reconnect; DialogContinue writes the opened mission's
    /// MissionID into its ingameinput during every intro step.
    /// </summary>
    private ConfigScript sConfigGO;

    private GameObject UnitTemplateGO;
    private GameObject iUnitTemplateGO;
    private SkinScript sUnitTemplate;

    private GameObject SpiritsListGO;
    private GameObject iSpiritsListGO;

    private GameObject SpiritTemplateGO;
    private GameObject iSpiritTemplateGO;
    private SpiritTemplateScript sSpiritTemplate;

    private GameObject UnitsListGO;
    private GameObject iUnitsListGO;
    private ShamansListScript sUnitsList;

    private GameObject LevelsListGO;
    private GameObject iLevelsListGO;
    /// <summary>
    /// Searched by LevelID in Mission_ToggleInvisible to find the list position of a mission's
    /// prebuilt level before it is added to the map.
    /// </summary>
    private LevelsListScript sLevelsList;

    private GameObject MissionsListGO;
    private GameObject iMissionsListGO;
    /// <summary>
    /// Static mission rows read from the CSV in file order; every missionindex in this class, in
    /// slots and in instances alike, is a position in its mission array.
    /// </summary>
    private MissionsListScript sMissionsList;

    private GameObject ActiveMissionsListGO;
    private GameObject iActiveMissionsListGO;
    /// <summary>
    /// Fixed-length array of HUD slots, each holding active, missionindex and newdone; slot i is
    /// drawn by child i of hleft. It is the only state that SaveMissionInfo writes and
    /// LoadMissionInfo restores.
    /// </summary>
    private ActiveMissionsListScript sActiveMissionsList;

    private GameObject InstanceMissionsListGO;
    private GameObject iInstanceMissionsListGO;
    /// <summary>
    /// Per-mission progress: one MissionInstance per row of sMissionsList.mission at the same
    /// index, created by InitializeMissionInstances and read by the timers, dialogs and HUD code
    /// below.
    /// </summary>
    [HideInInspector]
    public InstanceMissionsListScript sInstanceMissionsList;

    private GameObject DialogsGO;
    private GameObject iDialogsGO;
    /// <summary>
    /// Dialog lines in CSV order. A dialog group is the run of consecutive lines sharing one
    /// DialogID, located by scanning for its first line and then walked one index at a time.
    /// </summary>
    private MissionDialogsScript sMissionDialogs;

    private GameObject MapGO;
    /// <summary>
    /// MapScript on the object tagged Map; it receives prebuilt levels from Mission_ToggleInvisible
    /// and is asked to refresh its states there.
    /// </summary>
    private MapScript sMap;


    // Missions
    public TextAsset MissionsFile; // Missions CSV File
    /// <summary>
    /// The bundled CSV assets are read only when Cheats.UseLocalData or
    /// Cheats.DisableAccountFeatures is set; otherwise the two string fields below supply the text.
    /// </summary>
    public TextAsset DialogsFile; // Mission Dialogs CSV file
    [HideInInspector]
    public string sMissionsFile; // serverless/cdn ref #Test#
    [HideInInspector]
    public string sDialogsFile; // serverless/cdn ref #Test#

    // Missions Collect
    private GameObject MC_Elixir;
    private GameObject MC_XP;
    private GameObject MC_Crystal;
    private GameObject MC_SkinSelection;
    private GameObject MC_TicketSelection;

    // Limits
    private int nMissions;
    private int nDialogLines;
    private int nLevels;
    private int nOpponents;
    private int nSkins;
    private int nSpirits;

    // Shortcuts
    private GameObject uMission;

    /// <summary>
    /// Completion popup found by the tag MissionComplete; its MissionCompleteWindowPopup component
    /// receives the title, completion text, portrait and reward list.
    /// </summary>
    private GameObject uMissionComplete;
    MissionCompleteWindowPopup missionCompleteWindowPopup;

    /// <summary>
    /// Dialog window found by the tag MissionDialog. Its first Animatable pops it out and its
    /// second pops it in; the children Character, Text (speaker name), Text3 (the line) and Collect
    /// make up its content.
    /// </summary>
    private GameObject uMissionDialog;

    // Prefetch Icons
    public Sprite SoftCash;
    /// <summary>
    /// Icons returned by DisplayReturnIcon, one per reward type that has its own case there.
    /// </summary>
    public Sprite HardCash;
    public Sprite Energy;

    /// <summary>
    /// Per-slot Time.time at which the update arrow was last shown; Update hides that slot's arrow
    /// once a second has passed since this value.
    /// </summary>
    private float [] UpdateIconStartTimer;
    /// <summary>
    /// Per-slot guard so an arrow already showing is not restarted; Update clears it at the same
    /// moment it hides the arrow.
    /// </summary>
    private bool [] UpdateIconEnable;

    // Shortcuts
    private GameObject hleft;

    // First Load
    private bool Intro;
    // Collect scaling
    private float CollectStartTime;
    /// <summary>
    /// Goes true in CollectMissionReward, and Update turns it off again one second after
    /// CollectStartTime.
    /// </summary>
    private bool CollectEnable;

    /// <summary>
    /// Set by DialogContinue and cleared at the end of MissionIntroDisplay and MissionOutroDisplay;
    /// while it is true, a new line from the same speaker only swaps its text instead of popping
    /// the window out and in.
    /// </summary>
    private bool DialogContinueEnable; // Used to enable the collect button analytics

    /// <summary>
    /// True while the first line of a dialog group is pending: the display methods then fill the
    /// window and pop it in at once, with no pop-out of a previous speaker first.
    /// </summary>
    private bool firstDialog;


    // Internals
    private int mPos;
    /// <summary>
    /// Set true when MissionDisplay runs and false when TestMissionComplete hides the mission
    /// window.
    /// </summary>
    private bool mVisible;
    /// <summary>
    /// Every display, test and collect method reads the mission through activemission[aPos], so it
    /// has to point at the wanted slot before they run.
    /// </summary>
    public int aPos;  // ID of active mission being selected

    /// <summary>
    /// Position in sMissionDialogs.dialogline of the line on screen; set to a group's first line by
    /// the search loops, then stepped by one in DialogContinue.
    /// </summary>
    private int DialogIndex;
    //=============================================================
    void Awake()
    {
        // Starting on slot 0 gives code that reads aPos before any selection a defined slot to
        // index.
        aPos = 0;
        DisableInGame = false;
    }

    //=============================================================
    // Called when mission selected
    public void Mission_ToggleInvisible()
    {
        //analytics tutorial end
        AnalyticsManager.Instance.TrackPlayerStep(3);

        // Resolves the selected slot to its CSV row, then places the mission's prebuilt level on
        // the map, when the row names one, before the mission window closes.
        int mission_index = sActiveMissionsList.activemission[aPos].missionindex;

        string prebuiltlevel = sMissionsList.mission[mission_index].PreBuiltLevel;

        int prebuiltlevelzone = 0;
        bool prebuiltlevelfound = false;
        int prebuiltlevelindex = 0;

        prebuiltlevelzone = sMissionsList.mission[mission_index].Zone;

        // Linear search by LevelID; when no level matches, prebuiltlevelindex stays 0 and that
        // value is what reaches AddLevel.
        for (int i = 0; i < sLevelsList.level.Length; i++)
        {
            if (sLevelsList.level[i].LevelID == prebuiltlevel)
            {
                prebuiltlevelindex = i;
                prebuiltlevelfound = true;
                break;
            }
        }

        // Both "NA" and the empty string mean the mission has no prebuilt level, so AddLevel is
        // skipped and only the map states are refreshed.
        if (prebuiltlevel != "NA" && prebuiltlevel != string.Empty)
        {
            sMap.AddLevel(prebuiltlevelzone, prebuiltlevel, prebuiltlevelindex);
        }

        sMap.RefreshStates();
        // PopOut starts the close animation; WaitPopOut then deactivates the window 0.3 s later.
        uMission.GetComponent <Animatable>().PopOut(null);

        StartCoroutine(WaitPopOut(0.3f, uMission));
    }

    //=============================================================
    // Called when mission is selected
    public void Mission_ToggleVisible(int index)
    {
        // The slot is stored first because everything called below, including the dialog and
        // display methods, reads the mission through aPos.
        aPos = index;

        // The New flag is cleared on the first opening, so the intro dialog and the mission-start
        // analytics event happen only once; later openings go straight to MissionDisplay.
        if (sInstanceMissionsList.missioninstance[sActiveMissionsList.activemission[index].missionindex].New)
        {
            sInstanceMissionsList.missioninstance[sActiveMissionsList.activemission[aPos].missionindex].New = false;
            GetComponent<MetaWorldScript>().AM_UpdateSuperParameters();

            AnalyticsManager.Instance.TrackMissionStart(sMissionsList.mission[sActiveMissionsList.activemission[aPos].missionindex].MissionID);

            string dialoggroupid = sMissionsList.mission[sActiveMissionsList.activemission[aPos].missionindex].DialogIntro;

            // Search for the first dialog instance with matching dialoggroudpID
            bool firstdialogfound = false;
            // The intro begins at the first line whose DialogID equals the mission's DialogIntro;
            // DialogContinue walks the following lines while their ID still matches.
            for (int i = 0; i < sMissionDialogs.dialogline.Length; i++)
            {
                if (sMissionDialogs.dialogline[i].DialogID == dialoggroupid)
                {
                    DialogIndex = i;
                    firstdialogfound = true;
                    break;
                }
            }

            // No line carries the intro ID, so the mission window is shown directly and made
            // interactable.
            if (!firstdialogfound)
            {
                uMission.transform.GetComponent<CanvasGroup>().interactable = true;
                MissionDisplay();
            }
            else
            {
                // Intro makes DialogContinue follow the DialogIntro group, and firstDialog makes
                // MissionIntroDisplay fill the window and pop it in without a preceding pop-out.
                Intro = true;
                firstDialog = true;

                uMissionDialog.transform.Find("Collect").GetComponent<CanvasGroup>().interactable = true;


                MissionIntroDisplay();
            }
        }
        else
        {
            uMission.GetComponent<CanvasGroup>().interactable = true;
            MissionDisplay();
        }
    }

    //=============================================================
    // Called from other scripts to get the number of spirits
    public int GetnSpirits()
    {
        return nSpirits;
    }
    //=============================================================
    // Called from other scripts to get the number of levels
    public int GetnLevels()
    {
        return nLevels;
    }
    //=============================================================
    // Called from other scripts to get the number of opponents
    public int GetnOpponents()
    {
        return nOpponents;
    }
    //=============================================================
    // Called from other scripts to get the number of skins
    public int GetnSkins()
    {
        return nSkins;
    }
    //=============================================================
    public void DialogContinue()
    {
        //analytics tutorial continue
        AnalyticsManager.Instance.TrackPlayerStep(1);

        // Marks that the next display call comes from a continue press, which lets a line by the
        // same speaker just swap its text.
        DialogContinueEnable = true;
        if (Intro)
        {
            DialogIndex++;

            string dialoggroupid = sMissionsList.mission[sActiveMissionsList.activemission[aPos].missionindex].DialogIntro;
            // The in-game input is given the mission ID on every intro step, so it holds the
            // mission that is being opened.
            sConfigGO.ingameinput.MissionID = sMissionsList.mission[sActiveMissionsList.activemission[aPos].missionindex].MissionID;

            if (DialogIndex < sMissionDialogs.dialogline.Length)
            {
                if (sMissionDialogs.dialogline[DialogIndex].DialogID == dialoggroupid)
                {
                    MissionIntroDisplay();
                }
                else
                {

                    // End of the intro: the dialog closes through its first Animatable and the
                    // mission window opens; WaitPopOut deactivates the dialog 0.3 s later.
                    uMissionDialog.GetComponents<Animatable>()[0].PopOut(null);
                    MissionDisplay();

                    StartCoroutine(WaitPopOut(0.3f, uMissionDialog));
                }
            }
            else
            {
                uMissionDialog.GetComponents<Animatable>()[0].PopOut(null);
                MissionDisplay();

                StartCoroutine(WaitPopOut(0.3f, uMissionDialog));
            }
        }
        else
        {
            DialogIndex++;

            // Outro path: the same stepping over the DialogOutro group. At its end MissionDisplay
            // finds the mission complete and opens the completion popup instead of the mission
            // window.
            string dialoggroupid = sMissionsList.mission[sActiveMissionsList.activemission[aPos].missionindex].DialogOutro;

            if (DialogIndex < sMissionDialogs.dialogline.Length)
            {
                if (sMissionDialogs.dialogline[DialogIndex].DialogID == dialoggroupid)
                {
                    MissionOutroDisplay();
                }
                else
                {
                    uMissionDialog.GetComponents<Animatable>()[0].PopOut(null);
                    MissionDisplay();

                    StartCoroutine(WaitPopOut(0.3f, uMissionDialog));
                }
            }
            else
            {
                uMissionDialog.GetComponents<Animatable>()[0].PopOut(null);
                MissionDisplay();

                StartCoroutine(WaitPopOut(0.3f, uMissionDialog));
            }
        }
    }

    /// <summary>
    /// Waits, then deactivates the given window, leaving a PopOut started by the caller time to
    /// play before the object is switched off.
    /// </summary>
    private IEnumerator WaitPopOut(float waitTime, GameObject window)
    {
        yield return new WaitForSeconds(waitTime);
        window.SetActive(false);
    }

    //=============================================================
    // DIALOGS
    //=============================================================
    public void MissionIntroDisplay()
    {
        // samespeaker compares the speaker name now on screen with the localized name of the new
        // line; equal names mean the same character keeps talking.
        bool samespeaker = false;
        if (uMissionDialog.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text == Localization.Get(sMissionDialogs.dialogline[DialogIndex].CharacterName))
        {
            samespeaker = true;
        }

        // Enable Collect Button Once First Dialog has completed (avoid test-monkey reporting)
        if (GameObject.Find("MissionDialog_Center/Collect"))
        {
            // Looks the collect button up by its scene path on every call; GameObject.Find returns
            // only active objects, so nothing happens here while the dialog window is inactive.
            GameObject.Find("MissionDialog_Center/Collect").GetComponent<CanvasGroup>().interactable = true;
        }


        // Pop In only for new speakers
        if (!samespeaker || !DialogContinueEnable || firstDialog)
        {

            // Except on the first line, the window pops out first and WaitDialog swaps portrait,
            // name and text after 0.3 s before popping it back in.
            if (!firstDialog)
            {
                uMissionDialog.GetComponents<Animatable>()[0].PopOut(null);
                StartCoroutine(WaitDialog(0.3f));
            }
            else
            {
                // DONE WAIT
                firstDialog = false;

                // First line: no previous line is on screen to pop out, so the content is filled
                // at once and the second Animatable pops the window in. The portrait loads from
                // Resources under SkinSprites/ plus the line's CharacterAsset.
                string dialogchar = "SkinSprites/" + sMissionDialogs.dialogline[DialogIndex].CharacterAsset;
                Sprite character = Resources.Load<Sprite>(dialogchar);
                uMissionDialog.transform.Find("Character").GetComponent<Image>().sprite = character;
                uMissionDialog.transform.Find("Text3").GetComponent<Text>().text = Localization.Get(sMissionDialogs.dialogline[DialogIndex].TextLine);
                uMissionDialog.transform.Find("Text").GetComponent<Text>().text = Localization.Get(sMissionDialogs.dialogline[DialogIndex].CharacterName);
                uMissionDialog.GetComponents<Animatable>()[1].PopIn(null);

                uMissionDialog.transform.Find("Text").GetComponent<Animatable>().FadeIn(null);
                uMissionDialog.transform.Find("Text3").GetComponent<Animatable>().FadeIn(null);

                uMissionDialog.transform.Find("Collect").GetComponent<Animatable>().FadeIn(null);
                uMissionDialog.transform.Find("Collect/CollectText/Check").GetComponent<Animatable>().FadeIn(null);
                uMissionDialog.transform.Find("Collect/CollectText").GetComponent<Animatable>().FadeIn(null);

            }
        }
        else 
        {
            // Same speaker during a continue press: only the line text is replaced and faded in,
            // and the portrait, name and window stay where they are.
            uMissionDialog.transform.Find("Text3").GetComponent<Text>().text = Localization.Get(sMissionDialogs.dialogline[DialogIndex].TextLine);
            uMissionDialog.transform.Find("Text3").GetComponent<Animatable>().FadeIn(null);
        }

        // Cleared so the next display call counts as a continue only if DialogContinue sets the
        // flag again.
        DialogContinueEnable = false;
    }

    /// <summary>
    /// Runs after the pop-out delay and reads DialogIndex when it resumes, so the line shown is
    /// whichever one is current at that moment.
    /// </summary>
    private IEnumerator WaitDialog(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        string dialogchar = "SkinSprites/" + sMissionDialogs.dialogline[DialogIndex].CharacterAsset;
        Sprite character = Resources.Load<Sprite>(dialogchar);
        uMissionDialog.transform.Find("Character").GetComponent<Image>().sprite = character;
        uMissionDialog.transform.Find("Text3").GetComponent<Text>().text = Localization.Get(sMissionDialogs.dialogline[DialogIndex].TextLine);
        uMissionDialog.transform.Find("Text").GetComponent<Text>().text = Localization.Get(sMissionDialogs.dialogline[DialogIndex].CharacterName);
        uMissionDialog.GetComponents<Animatable>()[1].PopIn(null);

        uMissionDialog.transform.Find("Text").GetComponent<Animatable>().FadeIn(null);
        uMissionDialog.transform.Find("Text3").GetComponent<Animatable>().FadeIn(null);

        uMissionDialog.transform.Find("Collect").GetComponent<Animatable>().FadeIn(null);
        uMissionDialog.transform.Find("Collect/CollectText/Check").GetComponent<Animatable>().FadeIn(null);
        uMissionDialog.transform.Find("Collect/CollectText").GetComponent<Animatable>().FadeIn(null);
    }

    /// <summary>
    /// Same content swap as WaitDialog, but it also clears firstDialog; MissionOutroDisplay starts
    /// it when the speaker changes.
    /// </summary>
    private IEnumerator Wait(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        string dialogchar = "SkinSprites/" + sMissionDialogs.dialogline[DialogIndex].CharacterAsset;
        Sprite character = Resources.Load<Sprite>(dialogchar);
        uMissionDialog.transform.Find("Character").GetComponent<Image>().sprite = character;
        uMissionDialog.transform.Find("Text").GetComponent<Text>().text = Localization.Get(sMissionDialogs.dialogline[DialogIndex].CharacterName);
        uMissionDialog.transform.Find("Text3").GetComponent<Text>().text = Localization.Get(sMissionDialogs.dialogline[DialogIndex].TextLine);
        firstDialog = false;
        uMissionDialog.GetComponents<Animatable>()[1].PopIn(null);

        uMissionDialog.transform.Find("Text").GetComponent<Animatable>().FadeIn(null);
        uMissionDialog.transform.Find("Text3").GetComponent<Animatable>().FadeIn(null);
        uMissionDialog.transform.Find("Collect").GetComponent<Animatable>().FadeIn(null);
        uMissionDialog.transform.Find("Collect/CollectText/Check").GetComponent<Animatable>().FadeIn(null);
        uMissionDialog.transform.Find("Collect/CollectText").GetComponent<Animatable>().FadeIn(null);
    }

    public void MissionOutroDisplay()
    {
        // Switches DialogContinue over to the DialogOutro group for the following presses.
        Intro = false;

        bool samespeaker = false;
        if (uMissionDialog.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text == Localization.Get(sMissionDialogs.dialogline[DialogIndex].CharacterName))
        {
            samespeaker = true;
        }

        // Enable Collect Button Once First Dialog has completed (avoid test-monkey reporting)
        if (GameObject.Find("MissionDialog_Center/Collect"))
        {
            GameObject.Find("MissionDialog_Center/Collect").GetComponent<CanvasGroup>().interactable = true;
        }

        // The window may have been deactivated by an earlier WaitPopOut, so it is switched back on
        // before being animated.
        uMissionDialog.SetActive(true);
        // Pop In only for new speakers
        if (!samespeaker || !DialogContinueEnable)
        {

            // Unlike the intro, firstDialog is not part of the outer test here; it only picks
            // between the delayed swap and filling the window directly.
            if (!firstDialog)
            {
                uMissionDialog.GetComponents<Animatable>()[0].PopOut(null);
                StartCoroutine(Wait(0.3f));
            }
            else
            {
                // Direct dialog. no wait.
                uMissionDialog.transform.Find("Text").GetComponent<Text>().text = Localization.Get(sMissionDialogs.dialogline[DialogIndex].CharacterName);
                uMissionDialog.transform.Find("Text3").GetComponent<Text>().text = Localization.Get(sMissionDialogs.dialogline[DialogIndex].TextLine);
                firstDialog = false;

                // The portrait comes from Resources at SkinSprites/ plus CharacterAsset;
                // Resources.Load returns null for a missing asset, which leaves the Image with no
                // sprite.
                string dialogchar = "SkinSprites/" + sMissionDialogs.dialogline[DialogIndex].CharacterAsset;
                Sprite character = Resources.Load<Sprite>(dialogchar);
                uMissionDialog.transform.Find("Character").GetComponent<Image>().sprite = character;
                firstDialog = false;

                uMissionDialog.GetComponents<Animatable>()[1].PopIn(null);

                uMissionDialog.transform.Find("Text").GetComponent<Animatable>().FadeIn(null);
                uMissionDialog.transform.Find("Text3").GetComponent<Animatable>().FadeIn(null);

                uMissionDialog.transform.Find("Collect").GetComponent<Animatable>().FadeIn(null);
                uMissionDialog.transform.Find("Collect/CollectText/Check").GetComponent<Animatable>().FadeIn(null);
                uMissionDialog.transform.Find("Collect/CollectText").GetComponent<Animatable>().FadeIn(null);
            }

        }
        else
        {
            uMissionDialog.transform.Find("Text3").GetComponent<Text>().text = Localization.Get(sMissionDialogs.dialogline[DialogIndex].TextLine);
            uMissionDialog.transform.Find("Text3").GetComponent<Animatable>().FadeIn(null);
        }

        DialogContinueEnable = false;
    }

    //=============================================================
    // MISSIONS
    //=============================================================
    public void MissionDisplay()
    {
        // Clears the mission's Update flag and redraws the HUD slots before anything is shown.
        sInstanceMissionsList.missioninstance[sActiveMissionsList.activemission[aPos].missionindex].Update = false;
        UpdateActiveMissions();

        mVisible = true;

        // A completed mission skips the mission window and, after 0.33 s, plays the completion
        // popup instead.
        if (sInstanceMissionsList.missioninstance[sActiveMissionsList.activemission[aPos].missionindex].MissionCompleted)
        {
            StartCoroutine(WaitBeforeAnimating(0.33f));
        }
        else
        {
            uMission.SetActive(true);
            uMission.transform.Find("Cancel").GetComponent<CanvasGroup>().interactable = true;
            // The mission window's PopIn is delayed by 0.33 s, the same wait the completion branch
            // uses before its popup.
            uMission.GetComponent<Animatable>().PopIn(null).Delay(0.33f);

            // All other animatables
            Component[] objects;
            // With includeInactive true, Animatables on inactive children are returned as well.
            // The counter skips the first entry, which is the root's own Animatable when uMission
            // carries one and has already been popped in above.
            objects = uMission.GetComponentsInChildren(typeof(Animatable), true);

            int i = 0;
            foreach (Animatable anim in objects)
            {
                if (i > 0)
                {
                    // The child named TestComplete is left without a fade-in.
                    if(anim.transform.name != "TestComplete")
                        anim.FadeIn(null);
                }
                else 
                {
                    // DO NOTHING
                }
                i = i + 1;
            }

            UpdateMissionUI();
        }
    }

    IEnumerator WaitBeforeAnimating(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // Plays the celebratesmall clip through the AudioManagerScript on the object tagged Init,
        // then shows the completion popup, makes its collect button usable, starts its animation
        // and fills its content.
        AudioManagerScript audiomanager = GameObject.FindGameObjectWithTag("Init").GetComponent<AudioManagerScript>();
        audiomanager.SetupClip(2, AudioTag.celebratesmall, 2);
        audiomanager.Play(2);
        uMissionComplete.SetActive(true);
        uMissionComplete.transform.Find("CollectButton").GetComponent<CanvasGroup>().interactable = true;
        missionCompleteWindowPopup.Animate();
        UpdateMissionCompleteUI();

    }

    /// <summary>
    /// Maps a reward type to one of the three prefetched sprites; any type without its own case,
    /// None included, gets the Energy sprite.
    /// </summary>
    private Sprite DisplayReturnIcon(RewardType reward)
    {
        switch (reward)
        {
            case RewardType.Energy: return Energy;
            case RewardType.SoftCash: return SoftCash;
            case RewardType.HardCash: return HardCash;
            default: return Energy;
        }
    }

    public void UpdateMissionCompleteUI()
    {
        // Fills the popup with the localized title and completion text, the mission character's
        // portrait and the mission's reward list.
        int mission_index = sActiveMissionsList.activemission[aPos].missionindex;

        missionCompleteWindowPopup.OnCompleteUpdateInfos(
            Localization.Get(sMissionsList.mission[mission_index].TitleString),
            Localization.Get(sMissionsList.mission[mission_index].CompletionString),
            Resources.Load<Sprite>("SkinSprites/" + sMissionsList.mission[mission_index].Character_SkinID));

        missionCompleteWindowPopup.CreateRewardList(sMissionsList.mission[mission_index]);

        // Also clears the New mark of the mission's zone on the map held by the MetaWorldScript
        // found in the scene, indexed by the mission's Zone column.
        UnityEngine.Object.FindObjectOfType<MetaWorldScript>().sMap.ZoneNew[sMissionsList.mission[mission_index].Zone]
            = false;
    }

    public void UpdateMissionUI()
    {
        // Reward rows and texts for the mission window, drawn from the selected slot's row and
        // instance.
        int mission_index = sActiveMissionsList.activemission[aPos].missionindex;

        // All reward types
        foreach (RewardType type in Enum.GetValues(typeof(RewardType)))
        {
            // Every RewardType except None has its own child under BG_Trans3 named Mission_ plus
            // the enum name; each is either shown in the row of the reward slot that uses it or
            // hidden.
            if (type != RewardType.None)
            {
                GameObject missionReward = uMission.transform.Find("BG_Trans3/Mission_" + type.ToString()).gameObject;

                // Rows sit at y 100, -80 and -260, 180 units apart. Example: RewardType1 SoftCash
                // and RewardType2 Energy place Mission_SoftCash at (-100, 100) and Mission_Energy
                // at (-100, -80) and hide the rest. When two slots name the same type, only the
                // earlier slot's quantity and row are used.
                if (sMissionsList.mission[mission_index].RewardType1 == type)
                {
                    missionReward.SetActive(true);
                    missionReward.GetComponentInChildren<UnityEngine.UI.Text>().text = sMissionsList.mission[mission_index].RewardQty1.ToString();
                    missionReward.GetComponent<RectTransform>().anchoredPosition = new Vector2(-100f, 100f);
                }
                else if (sMissionsList.mission[mission_index].RewardType2 == type)
                {
                    missionReward.gameObject.SetActive(true);
                    missionReward.GetComponentInChildren<UnityEngine.UI.Text>().text = sMissionsList.mission[mission_index].RewardQty2.ToString();
                    missionReward.GetComponent<RectTransform>().anchoredPosition = new Vector2(-100f, -80f);
                }
                else if (sMissionsList.mission[mission_index].RewardType3 == type)
                {
                    missionReward.gameObject.SetActive(true);
                    missionReward.GetComponentInChildren<UnityEngine.UI.Text>().text = sMissionsList.mission[mission_index].RewardQty3.ToString();
                    missionReward.GetComponent<RectTransform>().anchoredPosition = new Vector2(-100f, -260f);
                }
                else
                {
                    missionReward.gameObject.SetActive(false);
                }

            }
        }


        // Update Elements
        if (sActiveMissionsList.activemission[aPos].active)
        {
            // Texts are filled only while the selected slot is active; for an inactive slot the
            // texts from the previous mission stay on screen.
            uMission.transform.Find("Text2").GetComponent<UnityEngine.UI.Text>().text = Localization.Get(sMissionsList.mission[mission_index].TitleString);
            uMission.transform.Find("Text3").GetComponent<UnityEngine.UI.Text>().text = Localization.Get(sMissionsList.mission[mission_index].DescriptionString);
            uMission.transform.Find("Character").GetComponent<Image>().sprite =
                Resources.Load<Sprite>("SkinSprites/" + sMissionsList.mission[mission_index].Character_SkinID);

            // OBJECTIVES 1 2 3
            if (sMissionsList.mission[mission_index].ObjectiveType1 != ObjectiveType.None)
            {
                // Progress reads as count/target, for example 3/10, and the label is the localized
                // key ObjectiveType_ plus the enum name; an objective of type None blanks both
                // texts.
                uMission.transform.Find("BG_Trans2/M1Tag").GetComponent<Text>().text = sInstanceMissionsList.missioninstance[mission_index].Objective1Count.ToString() + "/" +
                    sMissionsList.mission[mission_index].ObjectiveQty1.ToString();
                uMission.transform.Find("BG_Trans2/M1Tag/M1Text").GetComponent<Text>().text =
                    Localization.Get("ObjectiveType_" + sMissionsList.mission[mission_index].ObjectiveType1.ToString());
            }
            else
            {
                uMission.transform.Find("BG_Trans2/M1Tag").GetComponent<Text>().text = string.Empty;
                uMission.transform.Find("BG_Trans2/M1Tag/M1Text").GetComponent<Text>().text = string.Empty;
            }

            if (sMissionsList.mission[mission_index].ObjectiveType2 != ObjectiveType.None)
            {
                uMission.transform.Find("BG_Trans2/M2Tag").GetComponent<Text>().text = sInstanceMissionsList.missioninstance[mission_index].Objective2Count.ToString() + "/" +
                    sMissionsList.mission[mission_index].ObjectiveQty2.ToString();
                uMission.transform.Find("BG_Trans2/M2Tag/M2Text").GetComponent<Text>().text =
                    Localization.Get("ObjectiveType_" + sMissionsList.mission[mission_index].ObjectiveType2.ToString());
            }
            else
            {
                uMission.transform.Find("BG_Trans2/M2Tag").GetComponent<Text>().text = string.Empty;
                uMission.transform.Find("BG_Trans2/M2Tag/M2Text").GetComponent<Text>().text = string.Empty;
            }

            if (sMissionsList.mission[mission_index].ObjectiveType3 != ObjectiveType.None)
            {
                uMission.transform.Find("BG_Trans2/M3Tag").GetComponent<Text>().text = sInstanceMissionsList.missioninstance[mission_index].Objective3Count.ToString() + "/" +
                    sMissionsList.mission[mission_index].ObjectiveQty3.ToString();
                uMission.transform.Find("BG_Trans2/M3Tag/M3Text").GetComponent<Text>().text =
                    Localization.Get("ObjectiveType_" + sMissionsList.mission[mission_index].ObjectiveType3.ToString());
            }
            else
            {
                uMission.transform.Find("BG_Trans2/M3Tag").GetComponent<Text>().text = string.Empty;
                uMission.transform.Find("BG_Trans2/M3Tag/M3Text").GetComponent<Text>().text = string.Empty;
            }
        }
    }

    //=============================================================
    // Test Check mission state
    public void TestComplete(int index)
    {
        // Forces one objective of the selected mission to its target count: index 0, 1 and 2 pick
        // objectives 1 to 3, and other values change no count.
        int mission_index = sActiveMissionsList.activemission[aPos].missionindex;

        if (index == 0)
        {
            sInstanceMissionsList.missioninstance[mission_index].Objective1Count = sMissionsList.mission[mission_index].ObjectiveQty1;
        }
        else if (index == 1)
        {
            sInstanceMissionsList.missioninstance[mission_index].Objective2Count = sMissionsList.mission[mission_index].ObjectiveQty2;
        }
        else if (index == 2)
        {
            sInstanceMissionsList.missioninstance[mission_index].Objective3Count = sMissionsList.mission[mission_index].ObjectiveQty3;
        }

        // ValidateMission marks the objective complete and may open the outro;
        // CheckIfActiveMissionUpdate then raises update arrows for any newly completed objectives.
        ValidateMission(index, aPos);
        CheckIfActiveMissionUpdate();

        // Additional Mission save in case of app exit
        GetComponent<MetaWorldScript>().SavePlayerInfo("MissionScript TestComplete", false);
    }

    //=============================================================
    public void TestCompleteReal()
    {
        // Checks every slot of the array, active or not, comparing each objective's count with its
        // target; the Completed flags keep an objective from being validated twice.
        for (int i = 0; i < sActiveMissionsList.activemission.Length; i++)
        {
            int mission_index = sActiveMissionsList.activemission[i].missionindex;

            if (!sInstanceMissionsList.missioninstance[mission_index].Objective1Completed && sInstanceMissionsList.missioninstance[mission_index].Objective1Count >= sMissionsList.mission[mission_index].ObjectiveQty1)
            {
                // ValidateMission receives the slot index i, but its TestMissionComplete call
                // looks at the aPos mission, so the outro opens only when the selected mission is
                // the one complete.
                ValidateMission(0, i);
            }

            if (!sInstanceMissionsList.missioninstance[mission_index].Objective2Completed && sInstanceMissionsList.missioninstance[mission_index].Objective2Count >= sMissionsList.mission[mission_index].ObjectiveQty2)
            {
                ValidateMission(1, i);
            }

            if (!sInstanceMissionsList.missioninstance[mission_index].Objective3Completed && sInstanceMissionsList.missioninstance[mission_index].Objective3Count >= sMissionsList.mission[mission_index].ObjectiveQty3)
            {
                ValidateMission(2, i);
            }
        }

        CheckIfActiveMissionUpdate();

        // Additional Mission save in case of app exit
        GetComponent<MetaWorldScript>().SavePlayerInfo("MissionScript TestCompleteReal", false);
    }

    //=============================================================
    public void ValidateMission(int index, int pos)
    {
        bool boolcheck = true;
        int mission_index = sActiveMissionsList.activemission[pos].missionindex;

        // Index 0 to 2 selects which objective flag is set; any other value sets none but still
        // reruns the completion test.
        if (index == 0)
        {
            sInstanceMissionsList.missioninstance[mission_index].Objective1Completed = true;
        }
        else if (index == 1)
        {
            sInstanceMissionsList.missioninstance[mission_index].Objective2Completed = true;
        }
        else if (index == 2)
        {
            sInstanceMissionsList.missioninstance[mission_index].Objective3Completed = true;
        }

        // The single & evaluates all three comparisons. The mission becomes complete only when all
        // three flags are true, and objectives of type None start true, so they never hold
        // completion back. Nothing here clears MissionCompleted once set.
        if (sInstanceMissionsList.missioninstance[mission_index].Objective1Completed == boolcheck &
            sInstanceMissionsList.missioninstance[mission_index].Objective2Completed == boolcheck &
            sInstanceMissionsList.missioninstance[mission_index].Objective3Completed == boolcheck)
        {
            sInstanceMissionsList.missioninstance[mission_index].MissionCompleted = true;
        }

        TestMissionComplete();
    }

    //=============================================================
    // IsMissionComplete
    public void TestMissionComplete()
    {
        // Acts only on the selected mission: when it is complete, its window is hidden, the HUD
        // redrawn and control handed to the outro dialog.
        int mission_index = sActiveMissionsList.activemission[aPos].missionindex;

        if (sInstanceMissionsList.missioninstance[mission_index].MissionCompleted)
        {
            uMission.SetActive(false);
            mVisible = false;
            UpdateActiveMissions();

            DisplayOutroDialog();
        }
    }
    //=============================================================
    // IsMissionComplete
    private void DisplayOutroDialog()
    {
        // Looks up the first line of the outro group; with none, MissionDisplay goes straight to
        // the completion popup because the mission is already complete.
        string dialoggroupid = sMissionsList.mission[sActiveMissionsList.activemission[aPos].missionindex].DialogOutro;

        bool dialogfound = false;
        for (int i = 0; i < sMissionDialogs.dialogline.Length; i++)
        {
            if (sMissionDialogs.dialogline[i].DialogID == dialoggroupid)
            {
                DialogIndex = i;
                dialogfound = true;
                break;
            }
        }
        if (dialogfound)
        {
            // firstDialog lets MissionOutroDisplay fill the window at once, with no pop-out of a
            // previous line.
            firstDialog = true;
            MissionOutroDisplay();
        }
        else
        {
            MissionDisplay();
        }
    }
    //=============================================================
    // Save mission info
    public void SaveMissionInfo()
    {
        // Serializes only the slot array, as XML, to MissionInfo.xml under
        // Application.persistentDataPath, overwriting any earlier file because append is false.
        XmlSerializer serializer = new XmlSerializer(typeof(ActiveMission[]));
        string filename;

        filename = Application.persistentDataPath + "/" + "MissionInfo.xml";
        using (StreamWriter stream = new StreamWriter(filename, false))
        {
            serializer.Serialize(stream, sActiveMissionsList.activemission);
            stream.Close();
        }
    }
    //=============================================================
    // Load settings
    public void LoadMissionInfo()
    {
        // Replaces the slot array with the saved one. FileMode.Open throws when the file does not
        // exist, which Init avoids by checking File.Exists first.
        string filepath = Application.persistentDataPath + "/" + "MissionInfo.xml";
        XmlSerializer serializer = new XmlSerializer(typeof(ActiveMission[]));
        using (FileStream stream = new FileStream(filepath, FileMode.Open))
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // A null XmlResolver keeps the reader from fetching external resources referenced by
            // the document.
            settings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(stream, settings))
            {
                sActiveMissionsList.activemission = serializer.Deserialize(reader) as ActiveMission[];
            }
        }
    }
    //=============================================================
    public void CollectMissionReward()
    {
        // Only opens a one-second window that Update closes; the reward bookkeeping itself happens
        // in CollectMissionReward_P2.
        CollectEnable = true;
        CollectStartTime = Time.time;
    }
    //=============================================================
    // Collect rewards related to mission
    public void CollectMissionReward_P2(bool nopopout = false)
    {
        int mission_index = sActiveMissionsList.activemission[aPos].missionindex;

        // In-game reward collected
        if (!nopopout)
        {
            // With nopopout true the popup is hidden at once; otherwise it pops out and
            // SetInactiveMissionReward deactivates it when the animation's callback fires.
            uMissionComplete.PopOut(SetInactiveMissionReward);
        }
        else
        {
            uMissionComplete.SetActive(false);
        }

        // The mission leaves play but stays completed, so neither UpdateMissionsRequirements nor
        // UpdateActiveMissions lists it again.
        sInstanceMissionsList.missioninstance[mission_index].MissionActive = false;
        sInstanceMissionsList.missioninstance[mission_index].MissionCompleted = true;

        // Unlocks every mission that names this one as a requirement.
        UpdateMissionsRequirements(sMissionsList.mission[mission_index].MissionID);

        // Freeing the slot before UpdateActiveMissions lets the compaction shift later slots down
        // and lets newly unlocked missions fill the end of the array.
        sActiveMissionsList.activemission[aPos].active = false;
        UpdateActiveMissions();

        // Progress is saved right after the change, then the analytics completion event is sent.
        GetComponent<MetaWorldScript>().SavePlayerInfo("MissionsScript CollectMissionReward_P2", false);
        GetComponent<MetaWorldScript>().AM_UpdateSuperParameters();

        AnalyticsManager.Instance.TrackMissionComplete(sMissionsList.mission[mission_index].MissionID);

        // When this mission's ID equals the FacebookLogAppEvent global parameter, a Facebook
        // tutorial-complete event is sent as well.
        if (sMissionsList.mission[mission_index].MissionID == GetComponent<MetaWorldScript>().sGlobalParameters.FacebookLogAppEvent)
        {
            AnalyticsManager.Instance.TrackFacebookTutorialComplete(sMissionsList.mission[mission_index].MissionID);
        }

    }

    private void SetInactiveMissionReward()
    {
        uMissionComplete.SetActive(false);
    }

    //=============================================================
    // UPDATE THE MISSION REQUIREMENTS
    private void UpdateMissionsRequirements(string mission_ID)
    {
        // For each mission row, marks every requirement naming mission_ID as done, then activates
        // the mission once all three requirements are done and it is not completed. Empty
        // requirement columns were already set done by InitializeMissionInstances. Example: B
        // requires A and C; collecting A sets B's first flag, and B turns active only after C is
        // collected too.
        bool condition = true;
        // Relies on missioninstance and mission having the same length and order, which
        // InitializeMissionInstances sets up.
        for (int i = 0; i < sInstanceMissionsList.missioninstance.Length; i++)
        {
            if (sMissionsList.mission[i].MissionRequirement1 == mission_ID)
            {
                sInstanceMissionsList.missioninstance[i].MissionRequirement1Done = true;
            }
            if (sMissionsList.mission[i].MissionRequirement2 == mission_ID)
            {
                sInstanceMissionsList.missioninstance[i].MissionRequirement2Done = true;
            }
            if (sMissionsList.mission[i].MissionRequirement3 == mission_ID)
            {
                sInstanceMissionsList.missioninstance[i].MissionRequirement3Done = true;
            }

            if (sInstanceMissionsList.missioninstance[i].MissionRequirement1Done == condition &
                sInstanceMissionsList.missioninstance[i].MissionRequirement2Done == condition &
                sInstanceMissionsList.missioninstance[i].MissionRequirement3Done == condition & sInstanceMissionsList.missioninstance[i].MissionCompleted == false)
            {
                sInstanceMissionsList.missioninstance[i].MissionActive = true;
            }
        }
    }

    //=============================================================
    public void UpdateActiveMissionsCopy()
    {
        // Packs active slots to the front and redraws the icons, like UpdateActiveMissions; unlike
        // it, this does not append newly active missions, skip expired ones or start timers.
        int slot = 0;
        int total = sActiveMissionsList.activemission.Length;

        int[] compactslot = new int[total];
        int[] activeslots = new int[total];
        bool[] isactive = new bool[total];

        int activecount = 0;
        // compactslot[index] is the slot an active entry moves to, its rank among active entries.
        // Example: active flags F, T, F, T give compactslot 0 for slot 1 and 1 for slot 3, and
        // activecount 2.
        for (int index = 0; index < total; index++)
        {
            isactive[index] = sActiveMissionsList.activemission[index].active;
            if (isactive[index])
            {
                activeslots[index] = index;
                compactslot[index] = activecount;
                activecount++;
            }
        }

        // Pack active missions at the front of the list
        for (int index = 0; index < total; index++)
        {
            // Each target is at or below its source and sources are visited in ascending order, so
            // a copy never lands on an active entry that has not moved yet.
            int target = compactslot[index];
            if (!isactive[index] || target == index)
                continue;

            ActiveMission source = sActiveMissionsList.activemission[index];
            ActiveMission dest = sActiveMissionsList.activemission[target];
            dest.active = true;
            dest.missionindex = source.missionindex;
            dest.newdone = source.newdone;

            // The icon at the target slot gets the moved mission's sprite and slides from the
            // source slot's position to its own after a one-second delay.
            Transform targeticon = hleft.transform.GetChild(target);
            targeticon.Find("MissionIcon").GetComponent<Image>().sprite =
                Resources.Load<Sprite>("MissionIcons/" + sMissionsList.mission[dest.missionindex].MissionIcon);

            source.active = false;

            Vector3 frompos = new Vector3();
            frompos = hleft.transform.GetChild(index).transform.localPosition;
            Vector3 topos = new Vector3();
            topos = targeticon.transform.localPosition;

            targeticon.GetComponent<Animatable>().Move(null).from = frompos;
            targeticon.GetComponent<Animatable>().Move(null).to = topos;
            targeticon.GetComponent<Animatable>().Move(null).Delay(1.0f);
        }

        // Refresh the icons of active missions
        for (int index = 0; index < total; index++)
        {
            // After packing, active entries fill slots 0 to activecount-1, so slot equals index
            // for each entry drawn here.
            if (!sActiveMissionsList.activemission[index].active)
                continue;

            int missionindex = sActiveMissionsList.activemission[index].missionindex;
            Transform icon = hleft.transform.GetChild(slot);

            // The NEW badge pops in and pulsates once per slot entry, with newdone recording that
            // it has played; a mission no longer New has its badge hidden.
            if (sInstanceMissionsList.missioninstance[missionindex].New)
            {
                if (!sActiveMissionsList.activemission[slot].newdone)
                {
                    icon.Find("NewSymbol").gameObject.SetActive(true);
                    sActiveMissionsList.activemission[slot].newdone = true;

                    icon.GetComponent<Animatable>().PopIn(null).Delay(1.0f);
                    icon.Find("NewSymbol").GetComponent<Animatable>().PopIn(null).Delay(1.33f);
                    icon.Find("NewSymbol").GetComponent<Animatable>().Pulsate().Delay(1.33f);
                }
            }
            else
            {
                icon.Find("NewSymbol").gameObject.SetActive(false);
            }

            icon.gameObject.SetActive(true);
            icon.Find("MissionIcon").GetComponent<Image>().sprite =
                Resources.Load<Sprite>("MissionIcons/" + sMissionsList.mission[missionindex].MissionIcon);

            if (sInstanceMissionsList.missioninstance[missionindex].DisplayTimer)
            {
                // RelativeDuration is the hours argument of TimeSpan. Example: 24 with a start 3
                // hours ago leaves 21 hours, shown as 21h 0m 0s.
                TimeSpan duration = new TimeSpan(0, sMissionsList.mission[missionindex].RelativeDuration, 0, 0, 0);
                TimeSpan remaining = duration - (DateTime.Now - sInstanceMissionsList.missioninstance[missionindex].StartTime);

                icon.Find("TimerText").GetComponent<Text>().text = DisplayDateTimeInGameString(remaining);
                icon.Find("TimerText").gameObject.SetActive(true);
            }
            else
            {
                icon.Find("TimerText").gameObject.SetActive(false);
            }

            slot++;
        }

        // Hide the unused slots
        for (int index = activecount; index < total; index++)
        {
            // Slots past the active ones get every marker cleared and are hidden.
            Transform icon = hleft.transform.GetChild(index);
            icon.Find("NewSymbol").gameObject.SetActive(false);
            icon.Find("UpdateArrow").gameObject.SetActive(false);
            icon.Find("TimerText").gameObject.SetActive(false);
            icon.gameObject.SetActive(false);
        }
    }


    //=============================================================
    // Main routine to update the Active Missions which are displayed
    public void UpdateActiveMissions()
    {
        // j counts the icons actually drawn in the display pass, which can trail index when a slot
        // holds an expired mission.
        int j = 0;

        // MapToCompact gives each active slot its rank among active slots, and countactives ends
        // as their number. Example: flags F, T, F, T give ranks 0 and 1 to slots 1 and 3, and
        // countactives 2.
        int[] MapToCompact = new int[sActiveMissionsList.activemission.Length];
        int[] activecheck = new int[sActiveMissionsList.activemission.Length];
        bool[] clearcheck = new bool[sActiveMissionsList.activemission.Length];

        int countactives = 0;
        for (int index = 0; index < sActiveMissionsList.activemission.Length; index++)
        {
            if (sActiveMissionsList.activemission[index].active)
            {
                activecheck[index] = index;
                MapToCompact[index] = countactives;
                clearcheck[index] = true;
                countactives++;
            }
            else
            {
                clearcheck[index] = false;
            }
        }

        // SCALE DOWN THE ARRAY
        for (int index = 0; index < sActiveMissionsList.activemission.Length; index++)
        {
            if (clearcheck[index])
            {
                // MOVE a(N) if N != M
                if (MapToCompact[index] != index)
                {
                    // Copies the entry down to its rank; a target never exceeds its source, so
                    // moving in ascending order never overwrites an active entry that is still
                    // waiting to move.
                    sActiveMissionsList.activemission[MapToCompact[index]].active = true;
                    sActiveMissionsList.activemission[MapToCompact[index]].missionindex = sActiveMissionsList.activemission[index].missionindex;
                    sActiveMissionsList.activemission[MapToCompact[index]].newdone = sActiveMissionsList.activemission[index].newdone;

                    string missionicon = "MissionIcons/" + sMissionsList.mission[sActiveMissionsList.activemission[MapToCompact[index]].missionindex].MissionIcon;
                    Sprite icon = Resources.Load<Sprite>(missionicon);
                    hleft.transform.GetChild(MapToCompact[index]).Find("MissionIcon").GetComponent<Image>().sprite = icon;

                    // DESACTIVATE a(M)
                    sActiveMissionsList.activemission[index].active = false;

                    // Animate a(M)
                    Vector3 destpos;
                    destpos = new Vector3();
                    destpos = hleft.transform.GetChild(index).transform.localPosition;

                    Vector3 srcpos;
                    srcpos = new Vector3();
                    srcpos = hleft.transform.GetChild(MapToCompact[index]).transform.localPosition;

                    // The icon at the new slot animates from the old slot's position to its own
                    // after a one-second delay.
                    hleft.transform.GetChild(MapToCompact[index]).GetComponent<Animatable>().Move(null).from = destpos;
                    hleft.transform.GetChild(MapToCompact[index]).GetComponent<Animatable>().Move(null).to = srcpos;
                    hleft.transform.GetChild(MapToCompact[index]).GetComponent<Animatable>().Move(null).Delay(1.0f);

                }
            }
        }

        // Add new missions
        for (int i = 0; i < sInstanceMissionsList.missioninstance.Length; i++)
        {
            // Appends every MissionActive instance not already in an active slot directly after
            // the packed entries, with newdone false so its badge can play. Example: with two
            // packed slots, a newly unlocked mission goes into slot 2.
            if (sInstanceMissionsList.missioninstance[i].MissionActive)
            {
                bool alreadylisted = false;
                // Membership is checked by missionindex across all slots, counting only those
                // whose active flag is set.
                for (int k = 0; k < sActiveMissionsList.activemission.Length; k++)
                {
                    if (i == sActiveMissionsList.activemission[k].missionindex && sActiveMissionsList.activemission[k].active)
                    {
                        alreadylisted = true;
                    }
                }

                if (!alreadylisted)
                {
                    sActiveMissionsList.activemission[countactives].active = true;
                    sActiveMissionsList.activemission[countactives].missionindex = i;
                    sActiveMissionsList.activemission[countactives].newdone = false;
                    countactives++;
                }
            }
        }

        // DISPLAY ACTIVE MISSIONS
        for (int index = 0; index < sActiveMissionsList.activemission.Length; index++)
        {
            int missionindex = sActiveMissionsList.activemission[index].missionindex;
            // Expired missions stay active in the array but get no icon, and the child at their
            // own index is hidden. Example: slots A, expired B, C draw A on child 0, hide child 1,
            // then draw C on child 1.
            if (sActiveMissionsList.activemission[index].active && !sInstanceMissionsList.missioninstance[missionindex].Expired)
            {
                if (sInstanceMissionsList.missioninstance[missionindex].New)
                {
                    if (!sActiveMissionsList.activemission[index].newdone)
                    {
                        hleft.transform.GetChild(j).Find("NewSymbol").gameObject.SetActive(true);
                        sActiveMissionsList.activemission[index].newdone = true;

                        hleft.transform.GetChild(j).GetComponent<Animatable>().PopIn(null).Delay(1.0f);
                        hleft.transform.GetChild(j).Find("NewSymbol").GetComponent<Animatable>().PopIn(null).Delay(1.33f);
                        hleft.transform.GetChild(j).Find("NewSymbol").GetComponent<Animatable>().Pulsate().Delay(1.33f);
                    }
                }
                else
                {
                    hleft.transform.GetChild(j).Find("NewSymbol").gameObject.SetActive(false);
                }

                hleft.transform.GetChild(j).gameObject.SetActive(true);
                string missionicon = "MissionIcons/" + sMissionsList.mission[missionindex].MissionIcon;
                Sprite icon = Resources.Load<Sprite>(missionicon);
                hleft.transform.GetChild(j).Find("MissionIcon").GetComponent<Image>().sprite = icon;

                if (sInstanceMissionsList.missioninstance[missionindex].DisplayTimer)
                {
                    TimeSpan newduration = new TimeSpan(0, sMissionsList.mission[missionindex].RelativeDuration, 0, 0, 0);

                    TimeSpan elapsedTime = newduration - (DateTime.Now - sInstanceMissionsList.missioninstance[missionindex].StartTime);

                    hleft.transform.GetChild(j).Find("TimerText").GetComponent<Text>().text = DisplayDateTimeInGameString(elapsedTime);
                    hleft.transform.GetChild(j).Find("TimerText").gameObject.SetActive(true);
                }
                else
                {
                    hleft.transform.GetChild(j).Find("TimerText").gameObject.SetActive(false);
                }


                j++;
            }
            else
            {
                hleft.transform.GetChild(index).gameObject.SetActive(false);
            }
        }

        // CLEAN UP LEFT OVERS
        for (int index = countactives; index < sActiveMissionsList.activemission.Length; index++)
        {
            // Children from countactives on, which counts the appended missions too, get every
            // marker reset and are hidden.
            hleft.transform.GetChild(index).Find("NewSymbol").gameObject.SetActive(false);
            hleft.transform.GetChild(index).Find("UpdateArrow").gameObject.SetActive(false);
            hleft.transform.GetChild(index).Find("TimerText").gameObject.SetActive(false);

            hleft.transform.GetChild(index).gameObject.SetActive(false);
        }

        // Make sure active missions have a timer enabled
        for (int i = 0; i < sInstanceMissionsList.missioninstance.Length; i++)
        {
            // Starts the clock once for each active timed mission: StartTime is set to now and
            // kept as text in StartTime_Int, and StartTimerEnable stops later calls from
            // restarting it.
            if (sInstanceMissionsList.missioninstance[i].MissionActive && sInstanceMissionsList.missioninstance[i].DisplayTimer && !sInstanceMissionsList.missioninstance[i].StartTimerEnable)
            {
                sInstanceMissionsList.missioninstance[i].StartTime = DateTime.Now;
                sInstanceMissionsList.missioninstance[i].StartTime_Int = sInstanceMissionsList.missioninstance[i].StartTime.ToString();

                sInstanceMissionsList.missioninstance[i].StartTimerEnable = true;
            }
        }
    }

    //=============================================================
    void CheckIfActiveMissionUpdate()
    {
        // The Warning flags remember which completed objectives have already raised the update
        // arrow, so each objective triggers it once; objectives of type None start with both flags
        // true and never trigger it.
        for (int i = 0; i < sActiveMissionsList.activemission.Length; i++)
        {
            int missionindex = sActiveMissionsList.activemission[i].missionindex;
            bool LaunchUpdateCheck = false;

            if (sInstanceMissionsList.missioninstance[missionindex].Objective1Completed == true && sInstanceMissionsList.missioninstance[missionindex].Objective1Warning == false)
            {
                sInstanceMissionsList.missioninstance[missionindex].Objective1Warning = true;
                LaunchUpdateCheck = true;
            }
            if (sInstanceMissionsList.missioninstance[missionindex].Objective2Completed == true && sInstanceMissionsList.missioninstance[missionindex].Objective2Warning == false)
            {
                sInstanceMissionsList.missioninstance[missionindex].Objective2Warning = true;
                LaunchUpdateCheck = true;
            }
            if (sInstanceMissionsList.missioninstance[missionindex].Objective3Completed == true && sInstanceMissionsList.missioninstance[missionindex].Objective3Warning == false)
            {
                sInstanceMissionsList.missioninstance[missionindex].Objective3Warning = true;
                LaunchUpdateCheck = true;
            }


            if (LaunchUpdateCheck == true)
            {
                // The arrow is shown on child i of hleft, the icon of that slot.
                DisplayAndAnimateUpdateForActiveMission(i);
            }
        }
    }

    //=============================================================
    void DisplayAndAnimateUpdateForActiveMission(int index)
    {

        // Starts the arrow only when it is not already showing; Update hides it and clears the
        // flag one second after UpdateIconStartTimer.
        if (!UpdateIconEnable[index])
        {
            UpdateIconEnable[index] = true;
            UpdateIconStartTimer[index] = Time.time;

            hleft.transform.GetChild(index).Find("UpdateArrow").gameObject.SetActive(true);
            hleft.transform.GetChild(index).Find("UpdateArrow").GetComponent<Animatable>().FadeIn(null);
            hleft.transform.GetChild(index).Find("UpdateArrow").GetComponent<Animatable>().Move(null);

            hleft.transform.GetChild(index).Find("UpdateArrow/Text").GetComponent<Animatable>().FadeIn(null);
        }
    }

    //=============================================================
    string DisplayDateTimeInGameString(TimeSpan dt)
    {
        // Shows the largest nonzero unit and the one or two after it: 1 day 2 h 3 m 4 s gives "1d
        // 2h 3m", 2 h 5 m 9 s gives "2h 5m 9s", 45 s gives "45s". A zero or negative span falls
        // through to the seconds branch.
        string newstring = string.Empty;

        if (dt.Days > 0)
        {
            newstring = dt.Days + "d " + dt.Hours + "h " + dt.Minutes + "m";
        }
        else if (dt.Hours > 0)
        {
            newstring = dt.Hours + "h " + dt.Minutes + "m " + dt.Seconds + "s";
        }
        else if (dt.Minutes > 0)
        {
            newstring = dt.Minutes + "m " + dt.Seconds + "s";

        }
        else
        {
            newstring = dt.Seconds + "s";
        }

        return newstring;
    }

    //=============================================================
    void LoadDialogsFromCSV()
    {
        // Column names handed to CsvDocument; the NextField calls below read each record's fields
        // in this same order.
        string[] CsvFields = new string[] {
            "DialogID",
            "CharacterAsset",
            "CharacterName",
            "Text"
        };

        string dialogsfile;
        // #Test# MissionScript
        // *** SERVERLESS/CDN: Get Dialogs *** IF ENABLED // if Cheats.UseLocalData is false
        if (!Cheats.UseLocalData && !Cheats.DisableAccountFeatures)
        {
            // The downloaded text is used unless either Cheats flag is set, in which case the
            // bundled DialogsFile asset is read.
            dialogsfile = sDialogsFile;
        }
        else
        {
            dialogsfile = DialogsFile.text;
        }
        // #Test# MissionScript

        using (CsvDocument document = new CsvDocument(dialogsfile, CsvFields))
        {
            CsvRecord record;

            List<DialogLine> dialogline = new List<DialogLine>();
            int i = 0;

            // ReadRecord returns null once the text is exhausted. Lines keep file order, so a
            // group's lines must be consecutive in the file for DialogContinue to walk them.
            while ((record = document.ReadRecord()) != null)
            {
                // ID
                dialogline.Add(new DialogLine());

                dialogline[i].DialogID = record.NextField();
                dialogline[i].CharacterAsset = record.NextField();
                dialogline[i].CharacterName = record.NextField();
                dialogline[i].TextLine = record.NextField();

                i++;
            }

            sMissionDialogs.dialogline = new DialogLine[dialogline.Count];
            for (int j = 0; j < dialogline.Count; j++)
            {
                sMissionDialogs.dialogline[j] = new DialogLine();
            }

            sMissionDialogs.dialogline = dialogline.ToArray();
        }
    }

    //=============================================================
    void LoadMissionsFromCSV()
    {
        // The NextField calls below read the columns in exactly this order, so the two must change
        // together.
        string[] CsvFields = new string[] {
            "MissionID",
            "MissionIcon",
            "TitleString",
            "Character_SkinID",
            "DescriptionString",
            "CompletionString",
            "IsGeneric",
            "DialogIntro",
            "DialogOutro",
            "LevelRequirement",
            "MissionRequirement1",
            "MissionRequirement2",
            "MissionRequirement3",

            "ObjectiveType1",
            "ObjectiveQty1",
            "ObjectiveType2",
            "ObjectiveQty2",
            "ObjectiveType3",
            "ObjectiveQty3",

            "RewardType1",
            "RewardQty1",
            "RewardType2",
            "RewardQty2",
            "RewardType3",
            "RewardQty3",
            "PreBuiltLevel",
            "ActivationDateTime",

            "DeactivationDateTime",
            "DisplayTimer",
            "RelativeDuration",
            "SelectionRewardType",
            "Selection1",
            "Selection2",
            "Selection3",
            "Zone",
        };

        string missionsfile;
        // #Test# MissionScript
        // *** SERVERLESS/CDN: Get Missions File *** IF ENABLED // if Cheats.UseLocalData is false
        if(!Cheats.UseLocalData && !Cheats.DisableAccountFeatures)
       {
            missionsfile = sMissionsFile;
       }
       else
       {
            missionsfile = MissionsFile.text;
       }
        // #Test# MissionScript

        using (CsvDocument document = new CsvDocument(missionsfile, CsvFields))
        {
            CsvRecord record;

            List<Mission> mission = new List<Mission>();
            int i = 0;

            while ((record = document.ReadRecord()) != null)
            {
                // ID
                mission.Add(new Mission());

                mission[i].MissionID = record.NextField();
                mission[i].MissionIcon = record.NextField();
                mission[i].TitleString = record.NextField();
                mission[i].Character_SkinID = record.NextField();
                mission[i].DescriptionString = record.NextField();
                mission[i].CompletionString = record.NextField();

                // Only the exact text FALSE makes a mission non-generic; any other value, empty
                // included, gives true.
                string isGeneric = record.NextField();
                if (isGeneric == "FALSE")
                {
                    mission[i].IsGeneric = false;
                }
                else
                {
                    mission[i].IsGeneric = true;
                }

                mission[i].DialogIntro = record.NextField();
                mission[i].DialogOutro = record.NextField();
                mission[i].LevelRequirement = record.NextField<int>();
                mission[i].MissionRequirement1 = record.NextField();
                mission[i].MissionRequirement2 = record.NextField();
                mission[i].MissionRequirement3 = record.NextField();

                // Enum.Parse takes the enum member name as written and throws on an unknown or
                // empty name, so objective and reward columns must always hold a valid name such
                // as None.
                mission[i].ObjectiveType1 = (ObjectiveType)Enum.Parse(typeof(ObjectiveType), record.NextField());
                mission[i].ObjectiveQty1 = record.NextField<int>();
                mission[i].ObjectiveType2 = (ObjectiveType)Enum.Parse(typeof(ObjectiveType), record.NextField());
                mission[i].ObjectiveQty2 = record.NextField<int>();
                mission[i].ObjectiveType3 = (ObjectiveType)Enum.Parse(typeof(ObjectiveType), record.NextField());
                mission[i].ObjectiveQty3 = record.NextField<int>();

                mission[i].RewardType1 = (RewardType)Enum.Parse(typeof(RewardType), record.NextField());
                mission[i].RewardQty1 = record.NextField<int>();
                mission[i].RewardType2 = (RewardType)Enum.Parse(typeof(RewardType), record.NextField());
                mission[i].RewardQty2 = record.NextField<int>();
                mission[i].RewardType3 = (RewardType)Enum.Parse(typeof(RewardType), record.NextField());
                mission[i].RewardQty3 = record.NextField<int>();

                mission[i].PreBuiltLevel = record.NextField();

                // An empty date column leaves the defaults; otherwise Convert.ToDateTime parses
                // the text with the current culture, and the _Int field keeps the parsed value as
                // text.
                string textdate = record.NextField();
                if (textdate != string.Empty)
                {
                    mission[i].ActivationDateTime = Convert.ToDateTime(textdate);
                    mission[i].ActivationDateTime_Int = Convert.ToString(mission[i].ActivationDateTime);
                }

                textdate = record.NextField();
                if (textdate != string.Empty)
                {
                    mission[i].DeactivationDateTime = Convert.ToDateTime(textdate);
                    mission[i].DeactivationDateTime_Int = Convert.ToString(mission[i].DeactivationDateTime);
                }

                string isDisplayTimer = record.NextField();
                // Same rule as IsGeneric: anything but the exact text FALSE enables the timer.
                if (isDisplayTimer == "FALSE")
                {
                    mission[i].DisplayTimer = false;
                }
                else
                {
                    mission[i].DisplayTimer = true;
                }

                mission[i].RelativeDuration = record.NextField<int>();

                mission[i].SelectionRewardType = record.NextField();
                mission[i].Selection1 = record.NextField();
                mission[i].Selection2 = record.NextField();
                mission[i].Selection3 = record.NextField();

                // Zone indexes sMap.ZoneNew in UpdateMissionCompleteUI and is passed to
                // sMap.AddLevel in Mission_ToggleInvisible.
                mission[i].Zone = record.NextField<int>();

                i++;
            }

            sMissionsList.mission = new Mission[mission.Count];
            for (int j = 0; j < mission.Count; j++)
            {
                sMissionsList.mission[j] = new Mission();
            }

            // Each mission's position in this array is its missionindex everywhere else in the
            // class.
            sMissionsList.mission = mission.ToArray();
        }
    }

    //=============================================================
    void InitializeMissionInstances()
    {

        // Creates a fresh progress instance for each mission row at the same index; any progress
        // held in the list before is dropped.
        sInstanceMissionsList.missioninstance = new MissionInstance[sMissionsList.mission.Length];
        for (int i = 0; i < sMissionsList.mission.Length; i++)
        {
            sInstanceMissionsList.missioninstance[i] = new MissionInstance();

            sInstanceMissionsList.missioninstance[i].MissionCompleted = false;
            sInstanceMissionsList.missioninstance[i].MissionActive = false;
            sInstanceMissionsList.missioninstance[i].Expired = false;
            sInstanceMissionsList.missioninstance[i].New = true; // new default behaviour
            sInstanceMissionsList.missioninstance[i].Update = false; // new default behaviour

            sInstanceMissionsList.missioninstance[i].LevelRequirementDone = false;
            sInstanceMissionsList.missioninstance[i].MissionRequirement1Done = false;
            sInstanceMissionsList.missioninstance[i].MissionRequirement2Done = false;
            sInstanceMissionsList.missioninstance[i].MissionRequirement3Done = false;

            // An objective of type None starts completed and already warned, so it counts toward
            // completion at once and never raises the update arrow.
            if (sMissionsList.mission[i].ObjectiveType1 == ObjectiveType.None)
            {
                sInstanceMissionsList.missioninstance[i].Objective1Completed = true;
                sInstanceMissionsList.missioninstance[i].Objective1Warning = true;
            }
            else
            {
                sInstanceMissionsList.missioninstance[i].Objective1Completed = false;
                sInstanceMissionsList.missioninstance[i].Objective1Warning = false;
            }
            sInstanceMissionsList.missioninstance[i].Objective1Count = 0;

            if (sMissionsList.mission[i].ObjectiveType2 == ObjectiveType.None)
            {
                sInstanceMissionsList.missioninstance[i].Objective2Completed = true;
                sInstanceMissionsList.missioninstance[i].Objective2Warning = true;
            }
            else
            {
                sInstanceMissionsList.missioninstance[i].Objective2Completed = false;
                sInstanceMissionsList.missioninstance[i].Objective2Warning = false;
            }
            sInstanceMissionsList.missioninstance[i].Objective2Count = 0;

            if (sMissionsList.mission[i].ObjectiveType3 == ObjectiveType.None)
            {
                sInstanceMissionsList.missioninstance[i].Objective3Completed = true;
                sInstanceMissionsList.missioninstance[i].Objective3Warning = true;
            }
            else
            {
                sInstanceMissionsList.missioninstance[i].Objective3Completed = false;
                sInstanceMissionsList.missioninstance[i].Objective3Warning = false;
            }
            sInstanceMissionsList.missioninstance[i].Objective3Count = 0;

            // An empty requirement column counts as met from the start.
            if (sMissionsList.mission[i].MissionRequirement1 == string.Empty)
            {
                sInstanceMissionsList.missioninstance[i].MissionRequirement1Done = true;
            }
            if (sMissionsList.mission[i].MissionRequirement2 == string.Empty)
            {
                sInstanceMissionsList.missioninstance[i].MissionRequirement2Done = true;
            }
            if (sMissionsList.mission[i].MissionRequirement3 == string.Empty)
            {
                sInstanceMissionsList.missioninstance[i].MissionRequirement3Done = true;
            }

            // A mission whose requirements are all met starts active. Example: a row with no
            // requirements is active at once, while one requiring mission X waits for
            // UpdateMissionsRequirements to see X collected.
            sInstanceMissionsList.missioninstance[i].MissionActive = sInstanceMissionsList.missioninstance[i].MissionRequirement1Done &
                                         sInstanceMissionsList.missioninstance[i].MissionRequirement2Done &
                                         sInstanceMissionsList.missioninstance[i].MissionRequirement3Done;

            sInstanceMissionsList.missioninstance[i].DisplayTimer = sMissionsList.mission[i].DisplayTimer;
            sInstanceMissionsList.missioninstance[i].StartTimerEnable = false;
        }
    }

    //=============================================================
    public void Reconnect()
    {
        // Takes the list objects from the MetaWorldScript on the same GameObject and binds their
        // script components; every method that touches missions depends on these references.
        ConfigGO = GetComponent<MetaWorldScript>().ConfigGO;
        sConfigGO = ConfigGO.GetComponent<ConfigScript>();

        SpiritTemplateGO = GetComponent<MetaWorldScript>().SpiritTemplateGO;
        sSpiritTemplate = SpiritTemplateGO.GetComponent<SpiritTemplateScript>();

        UnitTemplateGO = GetComponent<MetaWorldScript>().UnitTemplateGO;
        sUnitTemplate = UnitTemplateGO.GetComponent<SkinScript>();

        UnitsListGO = GetComponent<MetaWorldScript>().UnitsListGO;
        sUnitsList = UnitsListGO.GetComponent<ShamansListScript>();

        LevelsListGO = GetComponent<MetaWorldScript>().LevelsListGO;
        sLevelsList = LevelsListGO.GetComponent<LevelsListScript>();

        MissionsListGO = GetComponent<MetaWorldScript>().MissionsListGO;
        sMissionsList = MissionsListGO.GetComponent<MissionsListScript>();

        ActiveMissionsListGO = GetComponent<MetaWorldScript>().ActiveMissionsListGO;
        sActiveMissionsList = ActiveMissionsListGO.GetComponent<ActiveMissionsListScript>();

        InstanceMissionsListGO = GetComponent<MetaWorldScript>().InstanceMissionsListGO;
        sInstanceMissionsList = InstanceMissionsListGO.GetComponent<InstanceMissionsListScript>();
        DialogsGO = GetComponent<MetaWorldScript>().DialogsGO;
        sMissionDialogs = DialogsGO.GetComponent<MissionDialogsScript>();

        MapGO = GameObject.FindGameObjectWithTag("Map");
        sMap = MapGO.GetComponent<MapScript>();

        // Shortcuts
        uMission = GameObject.FindGameObjectWithTag("Mission");
        // FindGameObjectWithTag returns only active objects, so each window is looked up while
        // still active and switched off afterwards; its static labels are localized once here.
        uMission.transform.Find("Text").GetComponent<Text>().text = Localization.Get("MissionTitle");
        uMission.transform.Find("BG_Trans3/Rewards").GetComponent<Text>().text = Localization.Get("MissionRewards");
        uMission.SetActive(false);

        uMissionComplete = GameObject.FindGameObjectWithTag("MissionComplete");
        missionCompleteWindowPopup = uMissionComplete.GetComponent<MissionCompleteWindowPopup>();

        // InitPopup runs only when the completion object carries the popup component.
        if (missionCompleteWindowPopup != null)
            missionCompleteWindowPopup.InitPopup(Localization.Get("MissionCompleteTitle"),
                Localization.Get("MissionCompleteRewards"),
                Localization.Get("MissionCompleteCollect"));

        uMissionComplete.SetActive(false);

        uMissionDialog = GameObject.FindGameObjectWithTag("MissionDialog");
        uMissionDialog.transform.Find("Collect/CollectText").GetComponent<Text>().text = Localization.Get("DialogContinue");
        uMissionDialog.SetActive(false);

        // Shortcuts
        hleft = GameObject.FindGameObjectWithTag("HUD_Left").gameObject;
    }

    //=============================================================
    public void ReconnectPhase2()
    {
        // Redraws the HUD slots from the current slot array and instances.
        UpdateActiveMissions();
    }

    //=============================================================
    public void Init()
    {
        // Order matters: references first, then the per-slot arrays sized by the slot count, then
        // mission rows before dialogs and instances, since the instances are built from the rows.
        Reconnect();

        UpdateIconStartTimer = new float[sActiveMissionsList.activemission.Length];
        UpdateIconEnable = new bool[sActiveMissionsList.activemission.Length];

        for (int i = 0; i < sActiveMissionsList.activemission.Length; i++)
        {
            UpdateIconEnable[i] = false;
        }

        // For Animation
        Intro = true;

        CollectEnable = false;

        LoadMissionsFromCSV(); // LoadFromCSV -> System.IO
        LoadDialogsFromCSV(); // LoadFromCSV -> System.IO (DIALOGS)

        InitializeMissionInstances(); // Slightly redundant

        // The saved slot array is loaded only when the file exists and
        // MetaWorldScript.ActivateSaveGame is set; otherwise the HUD is drawn from the fresh
        // instances. The load branch does not run ReconnectPhase2 here.
        if(File.Exists(Application.persistentDataPath+"/MissionInfo.xml") && UnityEngine.Object.FindObjectOfType<MetaWorldScript>().ActivateSaveGame)
        {
           LoadMissionInfo();
        }
        else
        {
            ReconnectPhase2(); // Need for Update Active Missions
        }

        // LevelsScript and SpiritsScript on the same GameObject are initialized after the
        // missions.
        GetComponent<LevelsScript>().Init();
        GetComponent<SpiritsScript>().Init();
    }


    //=============================================================
    //Update is called once per frame
    void Update()
    {
        if (!DisableInGame)
        {
            // timer update
            for (int i = 0; i < sActiveMissionsList.activemission.Length; i++)
            {
                // Per active slot, the remaining time is RelativeDuration hours minus the time
                // since StartTime, written into child i's TimerText each frame.
                if (sActiveMissionsList.activemission[i].active)
                {
                    int missionindex = sActiveMissionsList.activemission[i].missionindex;
                    TimeSpan newduration = new TimeSpan(0, sMissionsList.mission[missionindex].RelativeDuration, 0, 0, 0);

                    TimeSpan elapsedTime = newduration - (DateTime.Now - sInstanceMissionsList.missioninstance[missionindex].StartTime);

                    hleft.transform.GetChild(i).Find("TimerText").GetComponent<Text>().text = DisplayDateTimeInGameString(elapsedTime);

                    // Once the remaining time is below zero, a timed mission is marked Expired and
                    // the HUD redrawn, which hides its icon.
                    if (elapsedTime < new TimeSpan(0, 0, 0))
                    {
                        if (sInstanceMissionsList.missioninstance[missionindex].DisplayTimer)
                        {
                            sInstanceMissionsList.missioninstance[missionindex].Expired = true;
                            UpdateActiveMissions();
                        }
                    }
                }
            }

            // New and Update icon animation handling
            for (int i = 0; i < sActiveMissionsList.activemission.Length; i++)
            {
                // UpdateIconStartTimer starts at 0, so each slot's arrow is hidden on every frame
                // that comes more than a second after its last start.
                if (Time.time > UpdateIconStartTimer[i] + 1.0f)
                {
                    hleft.transform.GetChild(i).Find("UpdateArrow").gameObject.SetActive(false);
                    UpdateIconEnable[i] = false;
                }
            }
            // Collect animation handling
            if (CollectEnable)
            {
                // Closes the collect window one second after CollectMissionReward opened it.
                if (Time.time > CollectStartTime + 1.0f)
                {
                    CollectEnable = false;
                }
            }
        }
    }
}
