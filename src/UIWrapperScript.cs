/*
 * Turns single UI actions into calls on MetaWorldScript and MissionsScript, both found on the
 * object tagged "Meta", and many of these actions first play the button-press clip on audio
 * channel 2. InitAndConnect must run before any w-prefixed method, because the three references
 * stay null until it does. wSetStartPositionForOverlay stores a position that wToggleWithOverlay
 * later passes as the overlay origin. When wToggleInvisible hides a window, it moves the HUD back
 * in unless the window's name is on a fixed list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Blaze;

public class UIWrapperScript : MonoBehaviour {
	GameObject MetaGO;
	MetaWorldScript sMeta;
	MissionsScript sMission;
	AudioManagerScript audiomanager;
	/// <summary>
	/// Origin point for overlay windows. wSetStartPositionForOverlay writes it and
	/// wToggleWithOverlay reads it. It stays at the world origin until a position is stored.
	/// </summary>
	Vector3 UIState_StartPosition;

	/// <summary>
	/// Start runs once before this object's first frame, so a position stored before then is reset
	/// to zero here.
	/// </summary>
	void Start () {
		UIState_StartPosition = new Vector3(0f,0f,0f);
	}

	/// <summary>
	/// Resolves every reference by tag. This needs one object tagged "Meta" that carries both
	/// MetaWorldScript and MissionsScript, and one tagged "Init" that carries AudioManagerScript.
	/// If either tag has no object, FindGameObjectWithTag returns null and the GetComponent call
	/// that follows throws.
	/// </summary>
	public void InitAndConnect () {
		MetaGO = GameObject.FindGameObjectWithTag("Meta");
		sMeta = MetaGO.GetComponent<MetaWorldScript>();
		sMission = MetaGO.GetComponent<MissionsScript>();
		audiomanager = GameObject.FindGameObjectWithTag("Init").GetComponent<AudioManagerScript>();
	}

	
    public void wMission_ToggleInvisible() {
		
		// SetupClip loads the button-press clip into channel 2 and Play then starts that channel,
		// so the two calls must stay in this order. The same pair recurs throughout this class.
		audiomanager.SetupClip(2, AudioTag.button_press, AudioMix.UI_Dry);
		audiomanager.Play(2);
		sMission.Mission_ToggleInvisible();
		// GameObject.Find takes a hierarchy path and only finds active objects. If the Cancel
		// button is inactive or renamed, this line throws once the mission has already been
		// hidden.
		GameObject.Find("Mission_Center/Cancel").GetComponent<CanvasGroup>().interactable = false;
	}

    public void wMission_ToggleVisible(int index) {
		
		audiomanager.SetupClip(2, AudioTag.button_press, AudioMix.UI_Dry);
		audiomanager.Play(2);
		sMission.Mission_ToggleVisible(index);
	}

    public void wSaveGame(string context) {
		sMeta.SavePlayerInfo(context, immediately: false);
	}

    public void wDialogContinue() {
		audiomanager.SetupClip(2, AudioTag.button_press, AudioMix.UI_Dry);
		audiomanager.Play(2);
		// The Collect button is made non-interactable before the dialog advances.
		GameObject.Find("MissionDialog_Center/Collect").GetComponent<CanvasGroup>().interactable = false;
		sMission.DialogContinue();
	}

    public void wStartLevel(int levelindex) {
		// Always starts at sub-index 0 and with zone updates enabled.
		sMeta.StartLevel(levelindex, 0, NoZoneUpdate: false);
	}

    public void wTestComplete(int index) {
		sMission.TestComplete(index);
	}

    public void wCollectMissionReward() {
		sMission.CollectMissionReward();
	}

    public void wCollectMissionReward_P2(bool nopopout = false) {
		sMission.CollectMissionReward_P2(nopopout);
	}

    public void wToggle(GameObject Window) {

		// The window is made interactable before the toggle, which MetaWorldScript applies with a
		// 0.33-second delay.
		Window.GetComponent<CanvasGroup>().interactable = true;
		audiomanager.SetupClip(2, AudioTag.button_press, AudioMix.UI_Dry);
		audiomanager.Play(2);
		sMeta.Toggle(Window, delay: 0.33f);
	}

	//need custom no delay function for openning level victory screen directly from gamescene
    public void wToggleNoDelay(GameObject Window) {
		 
		// Unlike wToggle, this toggles with zero delay and then moves the HUD out.
		sMeta.Toggle(Window, delay: 0);
		audiomanager.SetupClip(2, AudioTag.button_press, AudioMix.UI_Dry);
		audiomanager.Play(2);
		Window.GetComponent<CanvasGroup>().interactable = true;
		sMeta.MoveOutHUD();
	}

	public void wSetStartPositionForOverlay(GameObject Origin) {
		UIState_StartPosition = Origin.transform.position;
	}

    public void wToggleWithOverlay(GameObject Window) {

		audiomanager.SetupClip(2, AudioTag.button_press, AudioMix.UI_Dry);
		
					audiomanager.Play(2);
		Window.GetComponent<CanvasGroup>().interactable = true;
		// The overlay starts from the position stored by wSetStartPositionForOverlay, or from zero
		// if none was stored.
		sMeta.ToggleWithOverlay(Window, Position: UIState_StartPosition, delay: 0);

	}
    public void wRefresh(GameObject Window) {
		sMeta.RefreshWindow(Window);
	}



    /// <summary>
    /// Concatenating with "" turns a null name into an empty string, so the name checks below never
    /// throw. Closing the window named LevelUpR also records an analytics step.
    /// </summary>
    public void wToggleInvisible(GameObject Window) {

	// SEND ANALYTIC EVENT --------------------------------------------
		if (("" + Window.name).Equals("LevelUpR")) {
			AnalyticsManager.Instance.TrackPlayerStep(AnalyticsManager.PLAYER_STEP.GAIN_NEW_SPELL_POINT);
		}
	//---------------------------------------------


		audiomanager.SetupClip(2, AudioTag.button_press, AudioMix.UI_Dry);
		audiomanager.Play(2);
		Window.GetComponent<CanvasGroup>().interactable = false;
		sMeta.ToggleInvisible(Window);
		// For these seven window names the HUD is left where it is. For every other window it
		// slides back in after the hide.
		if (!("" + Window.name).Equals("Store_Warning") &&
			!("" + Window.name).Equals("Shaman_Center") && 
			!("" + Window.name).Equals("Evolve_Warning") && 
			!("" + Window.name).Equals("Spirit_Center") && 
			!("" + Window.name).Equals("AutoEquip_Center") && 
			!("" + Window.name).Equals("Evolve_Result") && 
			!("" + Window.name).Equals("Energy_Center")) {
			sMeta.MoveInHUD();
		}

    }


    public void wShaman_Open() {
		// Always opens with argument 0.
		sMeta.Shaman_Open(0);
	}

    public void wSpirit_FilterDropDown() {
		sMeta.Spirit_FilterDropDown();
	}

    public void wSpirit_SortingDropDown() {
		sMeta.Spirit_SortingDropDown();
	}

    public void wSpirit_Equip() {
		audiomanager.SetupClip(2, AudioTag.button_press, AudioMix.UI_Dry);
		audiomanager.Play(2);
		sMeta.Spirit_Equip();
	}

    public void wSpirit_Evolve() {
		sMeta.Spirit_Evolve();
	}

    public void wSpirit_PreviousCards() {
		sMeta.Spirit_PreviousCards();
	}

    public void wSpirit_NextCards() {
		sMeta.Spirit_NextCards();
	}

    public void wSpirit_SelectCard(int i) {
		sMeta.Spirit_SelectCard(i);
	}

    public void wSpirit_UpdateStats() {
		sMeta.Spirit_UpdateStats();
	}

	public void wSpirit_AddCard() {
		sMeta.Spirit_AddCard();
	}

    public void wAutoEquip_Open(string currentyType) {
		sMeta.AutoEquip_Open(currentyType);
	}

    public void wShaman_AutoEquip() {
		audiomanager.SetupClip(2, AudioTag.button_press, AudioMix.UI_Dry);
		audiomanager.Play(2);
		sMeta.Shaman_AutoEquip();
	}

    public void wAutoEquipContinue() {
		audiomanager.SetupClip(2, AudioTag.button_press, AudioMix.UI_Dry);
		audiomanager.Play(2);
		sMeta.AutoEquipContinue();
	}

    public void wAutoEquipCancel() {
		sMeta.AutoEquipCancel();
	}
    public void wTeam_SetUnit(int i) {
		sMeta.Team_SetUnit(i);
	}

    public void wSpirit_Open(string str) {
		audiomanager.SetupClip(2, AudioTag.button_press, AudioMix.UI_Dry);
		audiomanager.Play(2);
		sMeta.Spirit_Open(str);
	}
    public void wSpirit_EvolveConfirm() {
		sMeta.Spirit_EvolveConfirm();
	}
    public void wUnlock_Shaman(int choice) {
		sMeta.Unlock_Shaman(choice);
	}

    public void wTeam_Open() {
		sMeta.Team_Open();
	}

    public void wCollectReward(bool nopopout = false) {
		sMeta.CollectRewards(nopopout: nopopout);
	}

    public void wUpdateActiveMissions() {
		sMission.UpdateActiveMissions();
	}

    public void wUpdateMissionUI() {
		sMission.UpdateMissionUI();
	}

    public void wMoveInHUD() {
		sMeta.MoveInHUD();
	}

    public void wMoveOutHUD() {
		sMeta.MoveOutHUD();
	}

    public void wTicketOpen() {
		sMeta.Ticket_Open();
	}

    public void wTicketSelection(int i) {
		audiomanager.SetupClip(2, AudioTag.button_press, AudioMix.UI_Dry);
		audiomanager.Play(2);
		sMeta.Ticket_Selection(i);
	}

    public void wDisableAutoEquip() {
		sMeta.DisableAutoEquip();
	}

    public void wCardOpen() {
		sMeta.CardOpen();
	}
	
    public void wRefreshPlayerStats() {
		sMeta.RefreshPlayerStats();
	}

    /// <summary>
    /// This and the next four methods forward to MetaWorldScript's debug_ methods.
    /// </summary>
    public void wSetSoftCash()
    {
		sMeta.debug_SoftCash();
	}

    public void wHardCash() {
		sMeta.debug_HardCash();
	}

    public void wXP() {
		sMeta.debug_XP();
	}
    
    public void wLanguage()
    {
		sMeta.debug_Language();
    }

    public void wEnergy()
    {
		sMeta.debug_Energy();
    }

    public void wStartScreenOnClick() {
		audiomanager.SetupClip(2, AudioTag.button_press, AudioMix.UI_Dry);
		audiomanager.Play(2);
		sMeta.StartScreenOnClick();
    }


}
