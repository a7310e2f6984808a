/*
 * Keeps a single meta-game controller alive across scene loads and drives the spirit collection
 * screen. Awake makes the first instance the shared one, clones the config, player-info, spirit,
 * unit, level, mission and dialog prefabs, and destroys any later copy. The spirit screen works on
 * SortedFilteredSpiritList, which holds indices into the parallel SpiritCardsList and
 * SpiritCardsInstance arrays. A filter method rebuilds that list, Spirit_InitializeSplashArts
 * shows six entries of the current page, and Spirit_NumberOfPages recomputes the page count and
 * its controls. Spirit_UpdateStats fills the detail panel for selectedSpiritIndex and ends by
 * refreshing the evolve info, which sets canEvolve.
 */
using UnityEngine.Purchasing;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;
using Blaze;

public partial class MetaWorldScript : MonoBehaviour {

    //Window management
    private GameObject[] Cards = new GameObject[6];
    /// <summary>
    /// Frames and Selected line up slot by slot with Cards. Slot i on page p shows list position i
    /// + 6*(p-1), so page 2 covers positions 6 to 11.
    /// </summary>
    private GameObject[] Frames = new GameObject[6];
    private GameObject[] Selected = new GameObject[6];
    public GameObject MapToActivate;
    public GameObject DebugMenuToActivate;
    public GameObject PlayerInfoGO;
    private GameObject iPlayerInfoGO;
    [HideInInspector]
	public PlayerInfoListScript sPlayerInfoGO;
    public GameObject ConfigGO;
    private GameObject iConfigGO;
    [HideInInspector]
	public ConfigScript sConfigGO;
    public GameObject UnitTemplateGO;
    private GameObject iUnitTemplateGO;
    public SkinScript sSkinsList;
    public TicketScript sTicketList;
	List<int[]> sTicketPacks; 
    public bool isMission;
    public bool tutorialDone;
    public bool firstTimeTutorialDone;

    //HUD
    public bool bottomRightHUDEnable;
    public bool HUDmovedIn;

    //Spirit Variables
    public GameObject SpiritTemplateGO;
    private GameObject iSpiritTemplateGO;
    private SpiritTemplateScript sSpiritTemplate;

    /// <summary>
    /// Holds the element the spirit screen is filtered to. The filters compare it with
    /// SpiritElement strings such as "Factor_Element_Fire", so it must use the same spelling.
    /// </summary>
    public string Type;

    //Save Game temp var
    public bool ActivateSaveGame;

    //PanelButtons in Spirit Screen
    private GameObject Equip;
    private Text EquipText;
    private GameObject EvolveImage;
    private GameObject EvolveImage2;
    private Text EvolveText;
    private GameObject SpiritStats;
    private GameObject placeHolderLeft;
    private GameObject Enhance;
    private GameObject Evolve;
    private GameObject PreviousToShaman;
    private GameObject DropDownFilter;
    private GameObject DropDownSorting;
    private GameObject MyTextGO;
    private GameObject PageNumber;
    private GameObject SpiritLevel;
    private GameObject SpiritEvolve;
    private GameObject SpiritEvolveButton;
    private GameObject PreviousCards;
    private GameObject NextCards;
    public GameObject StoreWarning;

    //Spirit Screen
    private int spiritPage = 1;
    /// <summary>
    /// Is never below 1 once Spirit_NumberOfPages has run, even when the filtered list is empty.
    /// </summary>
    private int spiritMaxPage;
    private int previousSelected = -1;
    /// <summary>
    /// Indexes SpiritCardsList and SpiritCardsInstance directly, not a position in
    /// SortedFilteredSpiritList.
    /// </summary>
    private int selectedSpiritIndex;
    /// <summary>
    /// Holds template indices, not spirits. Each filter clears and refills it, so its order and
    /// contents only last until the next filter call.
    /// </summary>
    public List<int> SortedFilteredSpiritList;

    //Center Windows for Center Screen Spirit Screen
    private GameObject uSpiritsCenter;
    private GameObject uTeamCenter;
    private GameObject uShamanCenter;
    private GameObject uAutoEquipWarning;
    private GameObject uEvolveWarning;
    private GameObject uEvolveResult;

    //Center Windows
    private GameObject uTopLeft;
    private GameObject uTopRight;
    private GameObject uRewardCenter;
    private GameObject uTicketRewardCenter;
    private GameObject uCardCenter;
    private Debug_Menu uDebugMenu;
    private GameObject uLevelUpR;
	private LevelUpR levelupWindowPopup;
    [HideInInspector]
    public GameObject uEnergyCenter;
    private GameObject uStartScreen;
    private GameObject RiverCamera;
	bool firstInit=true;

     private GameObject TypeImage;
    private GameObject SetTo_Frame;
    /// <summary>
    /// Mirrors the last evolve check in Spirit_UpdateEvolveInfo: true when the selected spirit owns
    /// at least the extra cards its level requires.
    /// </summary>
    private bool canEvolve;
    public GlobalParametersScript sGlobalParameters;
    const int BaseNumberMaxCost = 50;
    const float HealthPenalty = 0.5f;
     private GameObject RangedCard;
     private GameObject MeleeCard;
     private GameObject SupportCard;
     private GameObject AutoEquip;
     private GameObject ShamanImage;
    private int unitIndex;


    private GameObject Details1;
    private GameObject Details2;
    private GameObject Details3;

    private GameObject Text1;
    private GameObject Text2;

    private GameObject Shaman1;
    private GameObject Shaman2;
    private GameObject Shaman3;

    private GameObject Lock1;
    private GameObject Lock2;

    public bool[] temporaryShamanIndice = new bool[3];

    //Map Variables

    public mapStruct sMap;

    public GameObject UnitsListGO;
    private GameObject iUnitsListGO;
    public ShamansListScript sShamanList;
    public GameObject LevelsListGO;
    private GameObject iLevelsListGO;
    public LevelsListScript sLevelsList;
    public GameObject MissionsListGO;
    private GameObject iMissionsListGO;
    private MissionsListScript sMissionsList;
    public GameObject ActiveMissionsListGO;
    private GameObject iActiveMissionsListGO;
    private ActiveMissionsListScript sActiveMissionsList;
    public GameObject InstanceMissionsListGO;
    private GameObject iInstanceMissionsListGO;
    private InstanceMissionsListScript sInstanceMissionsList;
    public GameObject DialogsGO;
    private GameObject iDialogsGO;
    private MissionDialogsScript sMissionDialogs;

    public TextAsset GlobalParametersFile;
    public TextAsset ShamansFile;
    public TextAsset SkinsFile;
	public TextAsset TicketsFile;

    [HideInInspector]
    public string sGlobalParametersFile;
    [HideInInspector]
    public string sShamansFile;
    [HideInInspector]
    public string sSkinsFile;
	[HideInInspector]
	public string sTicketsFile;

    private int nMissions;
    private GameObject uMission;
    private GameObject uMissionComplete;
    private GameObject uMissionDialog;
    public List<int> collectedCards;


    //Reward icons
    public Sprite SoftCash;
    public Sprite HardCash;
    public Sprite Energy;
    public int cardIndexCloudAnimation;
    float[] UpdateIconStartTimer;
    bool[] UpdateIconEnable;
    private GameObject hleft;
    bool Intro;
    float CollectStartTime;
    bool CollectEnable;
    public CrystalReward crystalRewardPrefab;

    //Animation Cache
    OnEnableStartAnimation showCloudsFromTopAnimation;
    OnEnableStartAnimation hideCloudsToBottomAnimation;

    OnEnableStartAnimation showCloudsFromBottomAnimation;
    OnEnableStartAnimation hideCloudsToTopAnimation;

    OnEnableStartAnimation showCloudsToInGameAnimation;

    OnEnableTweenPosition hideMapAnimation;
    OnEnableTweenPosition showMapAnimation;
    CrystalReward crystalInst;

    HUDTopRight hudTopRight;
    HUDTopLeft hudTopLeft;

    public DateTime? LastEnergyRefillTime;
    public DateTime? LastCrystalFillTime;
    public int TotalCrystalFills;

    /// <summary>
    /// Backing field for the instance property and the marker Awake checks to decide whether an
    /// object is the kept one or a duplicate.
    /// </summary>
    private static MetaWorldScript m_Instance;
    /// <summary>
    /// Lazy accessor. If nothing has registered yet, it searches the loaded scenes for a
    /// MetaWorldScript and marks its GameObject to survive scene loads.
    /// </summary>
    public static MetaWorldScript instance {
        get {
            if (m_Instance == null) {
                m_Instance = FindObjectOfType<MetaWorldScript>();
                DontDestroyOnLoad(m_Instance.gameObject);

            }
            return m_Instance;
        }
    }
    /// <summary>
    /// Singleton setup that runs when the component wakes.
    /// </summary>
    void Awake() {
        DontDestroyOnLoad(this);
        // The first object to wake claims m_Instance and builds the helper objects. A later copy,
        // for example one in a scene loaded again, finds m_Instance already set and removes itself
        // in the else branch.
        if (m_Instance == null) {
            m_Instance = this;
            DontDestroyOnLoad(gameObject);

            // Each Instantiate call clones an assigned prefab. The i-prefixed fields keep the
            // clones, and the public fields stay untouched templates.
            iConfigGO = Instantiate(ConfigGO);

            iPlayerInfoGO = Instantiate(PlayerInfoGO);

            iSpiritTemplateGO = Instantiate(SpiritTemplateGO);

            iUnitTemplateGO = Instantiate(UnitTemplateGO);

            iUnitsListGO = Instantiate(UnitsListGO);
            iLevelsListGO = Instantiate(LevelsListGO);
            iMissionsListGO = Instantiate(MissionsListGO);
            iActiveMissionsListGO = Instantiate(ActiveMissionsListGO);
            iInstanceMissionsListGO = Instantiate(InstanceMissionsListGO);
            iDialogsGO = Instantiate(DialogsGO);
        }
        else {
            // Destroys the whole duplicate GameObject, not just this component, so nothing
            // attached to the copy stays behind.
            Destroy(gameObject);
        }
    }

	/// <summary>
	/// Maps a reward type to its HUD icon sprite.
	/// </summary>
	Sprite DisplayReturnIcon(RewardType reward) {
		switch (reward) {
		case RewardType.Energy:
			return Energy;
		case RewardType.SoftCash:
			return SoftCash;
		case RewardType.HardCash:
			return HardCash;
		default:
			// Any reward type without its own case, including values added to RewardType later,
			// shows the Energy icon.
			return Energy;
		}
	}
    public void Spirit_NumberOfPages() {
        // Ceiling division by six cards per page. For example, 7 spirits give (7+5)/6 = 2 pages, 6
        // give 11/6 = 1, and 0 give 5/6 = 0, which Math.Max raises to 1.
        spiritMaxPage = Math.Max(1, (SortedFilteredSpiritList.Count + 5) / 6);

        // With a single page, the page label, both dropdowns and both arrows are hidden. The label
        // text is only rewritten when there is more than one page.
        if (spiritMaxPage == 1) {
			PageNumber.SetActive (false);
			DropDownFilter.SetActive (false);
			DropDownSorting.SetActive (false);
			PreviousCards.SetActive (false);
			NextCards.SetActive (false);
			

        }
        else {
			PageNumber.SetActive (true);
			DropDownFilter.SetActive (true);
			DropDownSorting.SetActive (true);
			PreviousCards.SetActive (true);
			NextCards.SetActive (true);

			// spiritPage is 1-based, so the first page reads "Page 1 of N".
			PageNumber.GetComponent<Text> ().text = "Page " + spiritPage + " of " + spiritMaxPage;
        }
    }

    public void Spirit_UpdateEvolveInfo() {
        // Looks the label up by name on every call, so a GameObject named "EvolveInfo" must be
        // active in the scene or GetComponent fails.
        var EvolveInfo_GO = GameObject.Find("EvolveInfo");
        var EvolveInfo_txt = EvolveInfo_GO.GetComponent<Text>();
        SpiritTemplate sSpiritCard = sSpiritTemplate.SpiritCardsList[selectedSpiritIndex];
        SpiritInstance sSpiritCardInstance = sSpiritTemplate.SpiritCardsInstance[selectedSpiritIndex];
        // Builds "owned count, localized text, required count, localized text". The requirement
        // comes from Evolve_ExtraCards at Level - 1, so levels start at 1 and must not exceed the
        // array length.
        EvolveInfo_txt.text = sSpiritTemplate.SpiritCardsInstance[selectedSpiritIndex].NumberOfCards.ToString() + " " + Localization.Get("EvolveLine1") + " " + sGlobalParameters.Evolve_ExtraCards[sSpiritTemplate.SpiritCardsInstance[selectedSpiritIndex].Level - 1].ToString() + " " + Localization.Get("EvolveLine2");

        // Evolve is enabled when owned cards reach the requirement. For example, at Level 2, if
        // Evolve_ExtraCards[1] is 4, owning 4 or 5 cards passes and owning 3 does not.
        if (sSpiritTemplate.SpiritCardsInstance[selectedSpiritIndex].NumberOfCards >= sGlobalParameters.Evolve_ExtraCards[sSpiritTemplate.SpiritCardsInstance[selectedSpiritIndex].Level - 1]) {
            SpiritEvolveButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("AtlasFonts/ResizableButtons/Button_Yellow_Normal");
            // Enabled look: yellow button sprite, with one brown tint shared by the label and both
            // evolve icons.
            EvolveText.color = new Color(0.45490196f, 0.19607843f, 0.015686275f, 1f);
            EvolveImage.GetComponent<Image>().color = new Color(0.45490196f, 0.19607843f, 0.015686275f, 1f);
            EvolveImage2.GetComponent<Image>().color = new Color(0.45490196f, 0.19607843f, 0.015686275f, 1f);
            canEvolve = true;

        }
        else {
            // Disabled look: grey pressed sprite and a dark tint, and canEvolve is cleared.
            SpiritEvolveButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("AtlasFonts/ResizableButtons/Button_Grey_Down");
            EvolveText.color = new Color(0.1764706f, 0.13725491f, 0.105882354f, 1f);
            EvolveImage.GetComponent<Image>().color = new Color(0.1764706f, 0.13725491f, 0.105882354f, 1f);
            EvolveImage2.GetComponent<Image>().color = new Color(0.1764706f, 0.13725491f, 0.105882354f, 1f);
            canEvolve = false;
        }
    }

    private float spiritEvolveTimeStart;
    private bool spiritEvolveTimeEnable = false;
    private float spiritEvolveTimeDelta = 0;
    int State_EquipButton = 0;



    public void Spirit_UpdateStats() {

        // SpiritStats and PlaceHolderLeft are found by name on each call, so both must be active
        // when stats refresh.
        var Spirit_Stat_GO = GameObject.Find("SpiritStats");
        var Spirit_Stat_txt = Spirit_Stat_GO.GetComponent<Text>();
        var PlaceHolderLeft_GO = GameObject.Find("PlaceHolderLeft");
        var PlaceHolderLeft_GO_Image = PlaceHolderLeft_GO.GetComponent<Image>();

        SpiritTemplate sSpiritCard = sSpiritTemplate.SpiritCardsList[selectedSpiritIndex];
        SpiritInstance sSpiritCardInstance = sSpiritTemplate.SpiritCardsInstance[selectedSpiritIndex];
        // Card art is loaded from a Resources folder path built from the template's Card_Asset_2D
        // name. A missing asset leaves the sprite null.
        string resource = "SpiritSprites/" + sSpiritTemplate.SpiritCardsList[selectedSpiritIndex].Card_Asset_2D;
        Sprite sprite = Resources.Load<Sprite>(resource);
        PlaceHolderLeft_GO_Image.sprite = sprite;
        // All three branches set the same text colors. Only the type icon differs: Fire gets the
        // ranged icon, Water the melee icon, and any other element the support icon.
        if (sSpiritCard.SpiritElement == "Factor_Element_Fire") {


            Spirit_Stat_GO.transform.FindChild("SpiritName").GetComponent<Text>().color = new Color32(253, 234, 154, 255);
            Spirit_Stat_GO.transform.FindChild("Element").GetComponent<Text>().color = new Color32(219, 204, 140, 255);
            Spirit_Stat_GO.transform.FindChild("Power").GetComponent<Text>().color = new Color32(219, 204, 140, 255);
            Spirit_Stat_GO.transform.FindChild("Area").GetComponent<Text>().color = new Color32(219, 204, 140, 255);
            Spirit_Stat_GO.transform.FindChild("Effect").GetComponent<Text>().color = new Color32(219, 204, 140, 255);
            Spirit_Stat_GO.transform.FindChild("Element/TypeIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>("AtlasFonts/FullSizedIcons/Icon_Ranged");

        }
        else if (sSpiritCard.SpiritElement == "Factor_Element_Water") {
            Spirit_Stat_GO.transform.FindChild("SpiritName").GetComponent<Text>().color = new Color32(253, 234, 154, 255);
            Spirit_Stat_GO.transform.FindChild("Element").GetComponent<Text>().color = new Color32(219, 204, 140, 255);
            Spirit_Stat_GO.transform.FindChild("Power").GetComponent<Text>().color = new Color32(219, 204, 140, 255);
            Spirit_Stat_GO.transform.FindChild("Area").GetComponent<Text>().color = new Color32(219, 204, 140, 255);
            Spirit_Stat_GO.transform.FindChild("Effect").GetComponent<Text>().color = new Color32(219, 204, 140, 255);
            Spirit_Stat_GO.transform.FindChild("Element/TypeIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>("AtlasFonts/FullSizedIcons/Icon_Melee");
        }
        else {
            Spirit_Stat_GO.transform.FindChild("SpiritName").GetComponent<Text>().color = new Color32(253, 234, 154, 255);
            Spirit_Stat_GO.transform.FindChild("Element").GetComponent<Text>().color = new Color32(219, 204, 140, 255);
            Spirit_Stat_GO.transform.FindChild("Power").GetComponent<Text>().color = new Color32(219, 204, 140, 255);
            Spirit_Stat_GO.transform.FindChild("Area").GetComponent<Text>().color = new Color32(219, 204, 140, 255);
            Spirit_Stat_GO.transform.FindChild("Effect").GetComponent<Text>().color = new Color32(219, 204, 140, 255);
            Spirit_Stat_GO.transform.FindChild("Element/TypeIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>("AtlasFonts/FullSizedIcons/Icon_Support");
        }
        Spirit_Stat_GO.transform.FindChild("SpiritName").GetComponent<Text>().text = Localization.Get(sSpiritCard.SpiritName);
        Spirit_Stat_GO.transform.FindChild("Element").GetComponent<Text>().text = Localization.Get("SpiritStatsLine2") + "      " + Localization.Get(sSpiritCard.SpiritElement);
        // Converts the Duration string to its enum member and takes the integer value. Enum.Parse
        // throws if the string names no Duration member.
        int turns = (int)(Duration)Enum.Parse(typeof(Duration), sSpiritCard.Duration);
        // The shown turn count is the enum's integer value plus one.
        turns++;
        // One-turn spirits show only the level's power value. Longer durations append " /" and the
        // turn count.
        if (sSpiritCard.Duration == Duration.Factor_Duration_Turns1.ToString()) {
            // Power is indexed by Level - 1 and truncated to an int for display.
            Spirit_Stat_GO.transform.FindChild("Power").GetComponent<Text>().text = Localization.Get("SpiritStatsLine4") + (int)sSpiritCard.Power[sSpiritCardInstance.Level - 1];
        }
        else {
            Spirit_Stat_GO.transform.FindChild("Power").GetComponent<Text>().text = Localization.Get("SpiritStatsLine4") + (int)sSpiritCard.Power[sSpiritCardInstance.Level - 1] + " /" + turns.ToString();
        }
        Spirit_Stat_GO.transform.FindChild("Area").GetComponent<Text>().text = Localization.Get("SpiritStatsLine6") + Localization.Get(sSpiritCard.AOEShape);
        // Clears the effect text first because the next lines append to it.
        Spirit_Stat_GO.transform.FindChild("Effect").GetComponent<Text>().text = string.Empty;
        if (sSpiritCard.BoostEffect != Factor_BoostEffect.Factor_BoostEffect_None.ToString()) {
            // The boost effect is followed by a line break. Boost type and forced movement are
            // appended with no separator between them.
            Spirit_Stat_GO.transform.FindChild("Effect").GetComponent<Text>().text = Localization.Get(sSpiritCard.BoostEffect) + "\n\r";
        }
        if (sSpiritCard.BoostType != Factor_BoostType.Factor_BoostType_None.ToString()) {
            Spirit_Stat_GO.transform.FindChild("Effect").GetComponent<Text>().text += Localization.Get(sSpiritCard.BoostType);
        }
        if (sSpiritCard.ForcedMovement != Factor_ForcedMovement.Factor_ForcedMovement_None.ToString()) {
            Spirit_Stat_GO.transform.FindChild("Effect").GetComponent<Text>().text += Localization.Get(sSpiritCard.ForcedMovement);
        }
        SpiritLevel.GetComponent<Text>().text = (sSpiritCardInstance.Level).ToString();
        // The evolve cost uses level and star rarity. For "Factor_Rarity_3star", TrimStart removes
        // leading characters from the set in "Factor_Rarity_" and stops at '3', and TrimEnd
        // removes the 's','t','a','r' characters, leaving "3". The cost is then read from
        // Evolve_Cost[Level - 1, 2].
        SpiritEvolveButton.transform.FindChild("EvolveText").GetComponent<Text>().text = sGlobalParameters.Evolve_Cost[sSpiritCardInstance.Level - 1, (int.Parse(sSpiritCard.Rarities.TrimStart("Factor_Rarity_".ToCharArray()).TrimEnd("star".ToCharArray()))) - 1].ToString() + " " + Localization.Get("EvolveButton");
        // Refreshing stats also refreshes the evolve label, button look and canEvolve for the same
        // spirit.
        Spirit_UpdateEvolveInfo();
    }
    public void Spirit_InitializeSplashArts() {
        // Fills all six slots every time, so cards left from the previous page never stay visible.
        for (int i = 0; i < 6; i++) {
            // Clears every selection highlight, so changing page or filter drops the visible
            // selection.
            Selected[i].SetActive(false);
            // Slots past the end of the filtered list are hidden. For example, 8 spirits on page 2
            // fill slots 0 and 1 and hide slots 2 to 5.
            if ((i + 6 * (spiritPage - 1)) < (SortedFilteredSpiritList.Count)) {
                Cards[i].SetActive(true);
                Frames[i].SetActive(true);

                // Turns the page slot into a template index through the filtered list.
                int Index = SortedFilteredSpiritList[i + 6 * (spiritPage - 1)];

                SpiritTemplate sSpiritCard = sSpiritTemplate.SpiritCardsList[Index];
                string resource = "SpiritSprites/" + sSpiritTemplate.SpiritCardsList[Index].Card_Asset_2D;
                Sprite sprite = Resources.Load<Sprite>(resource);
                Cards[i].GetComponent<Image>().sprite = sprite;
                // Passes the slot's frame and the template index to Spirit_Frame.
                Spirit_Frame(Frames[i], Index);
            }
            else {
                Cards[i].SetActive(false);
                Frames[i].SetActive(false);
            }
        }
    }
    public void debug_SoftCash() {
        try {
            // Writes into the first player record. Empty or non-numeric input throws, the empty
            // catch swallows it, and the old value stays.
            sPlayerInfoGO.playerinfo[0].SoftCash = int.Parse(GameObject.Find("SoftCashField").GetComponent<InputField>().text);
        }
        catch {
        }
        // The HUD refresh runs even when parsing failed.
        TopHUD_Update(true);
    }
    public void debug_Energy() {
        try {
            sPlayerInfoGO.playerinfo[0].Energy = int.Parse(GameObject.Find("EnergyField").GetComponent<InputField>().text);
        }
        catch {
        }
        TopHUD_Update(true);
    }
    public void debug_XP() {
        try {
            sPlayerInfoGO.playerinfo[0].Experience = int.Parse(GameObject.Find("XPField").GetComponent<InputField>().text);
			// Raises the level-up flag when XP reaches the threshold for the current level, read
			// from PlayerXP_Level at PlayerLevel - 1. Lower values never clear a flag that is
			// already set.
			if (sPlayerInfoGO.playerinfo [0].Experience >= sGlobalParameters.PlayerXP_Level [sPlayerInfoGO.playerinfo [0].PlayerLevel - 1]) {
				sPlayerInfoGO.playerinfo [0].WaitingToLevelUp = true;
			}
        }
        catch {
        }
        TopHUD_Update(true);
    }
    public void debug_HardCash() {
        try {
            sPlayerInfoGO.playerinfo[0].HardCash = int.Parse(GameObject.Find("HCField").GetComponent<InputField>().text);
        }
        catch {
        }
        TopHUD_Update(true);
    }
    public void debug_Language() {
        try {
            // A "Default" caption leaves the current locale as it is. Any other caption text is
            // used directly as the locale name.
            if (GameObject.Find("LanguageDD").GetComponent<Dropdown>().captionText.text != "Default") {
                Localization.Locale = GameObject.Find("LanguageDD").GetComponent<Dropdown>().captionText.text;
            }

        }
        catch {
        }
    }

    public void ToggleWithOverlay(GameObject Window, Vector3 Position, float delay = 0.0f) {
        Window.SetActive(true);
        // Activates the window and starts its pop-in animation after the given delay, which
        // defaults to none.
        Window.GetComponent<Animatable>().PopIn().Delay(delay);
    }

    public void Toggle(GameObject Window, float delay = 0.33f) {
        if (!Window.activeSelf) {
            Window.SetActive(true);
        }
        // The pop-in is restarted even if the window was already active. The default delay is 0.33
        // seconds.
        Window.GetComponent<Animatable>().PopIn().Delay(delay);
    }

    public void RefreshWindow(GameObject Window) {
        // Only windows with a SettingsPopup component are refreshed. Any other window is left
        // unchanged.
        if (Window.GetComponent<SettingsPopup>() != null) {
            Window.GetComponent<SettingsPopup>().Refresh();
        }
    }
    public void ToggleInvisible(GameObject Window) {

        // Starts the pop-out animation first, so the window is still visible while it plays.
        Window.GetComponent<Animatable>().PopOut();
        // Deactivation waits 0.3 seconds. Disabling the window at once would cut the pop-out
        // animation off.
        StartCoroutine(WaitPopOut(0.3f, Window));
    }
    IEnumerator WaitPopOut(float waitTime,GameObject window) {
        yield return new WaitForSeconds(waitTime);
        // The coroutine runs on this component, so the window is only turned off if this object is
        // still active when the wait ends.
        window.SetActive(false);
    }

    public void Spirit_NextCards() {
        // Does nothing on the last page. Paging redraws the slots first, then the page label.
        if (spiritPage < spiritMaxPage) {
            spiritPage += 1;
            Spirit_InitializeSplashArts();
            Spirit_NumberOfPages();
        }
    }

    public void Spirit_PreviousCards() {
        // Does nothing on page 1, so spiritPage never drops below 1.
        if (spiritPage > 1) {
            spiritPage -= 1;
            Spirit_InitializeSplashArts();
            Spirit_NumberOfPages();
        }
    }

    public void Spirit_FilterDropDown() {
        // Dropdown values 0 to 4 map to: all of the element, 1 to 2 stars, 3 to 5 stars,
        // unequipped, and above level 1.
        switch (DropDownFilter.GetComponent<Dropdown>().value) {
            case 0:
                Spirit_FilterAll();
                break;
            case 1:
                Spirit_Filter12();
                break;
            case 2:
                Spirit_Filter345();
                break;
            case 3:
                Spirit_FilterAvailable();
                break;
            case 4:
                Spirit_FilterLevelled();
                break;
            // Any other dropdown value leaves the current list untouched.
            default:
                break;
        }
        // Every filter result is then passed to Spirit_SortingDropDown.
        Spirit_SortingDropDown();
    }

    void Spirit_FilterAll() {
        SortedFilteredSpiritList.Clear();
        // Relies on SpiritCardsList and SpiritCardsInstance sharing indices, so entry i of one
        // matches entry i of the other.
        for (int i = 0; i < (sSpiritTemplate.SpiritCardsList.Length); i++) {
            // Lists every owned spirit of the current element. Spirits with zero cards are never
            // listed.
            if (sSpiritTemplate.SpiritCardsList[i].SpiritElement == Type && sSpiritTemplate.SpiritCardsInstance[i].NumberOfCards > 0) {
                SortedFilteredSpiritList.Add(i);
            }
        }
    }
    /// <summary>
    /// Same as Spirit_FilterAll but ignores the element, listing every owned spirit.
    /// </summary>
    void Spirit_NoFilter() {
        SortedFilteredSpiritList.Clear();
        for (int i = 0; i < (sSpiritTemplate.SpiritCardsList.Length); i++) {
            if ( sSpiritTemplate.SpiritCardsInstance[i].NumberOfCards > 0) {
                SortedFilteredSpiritList.Add(i);
            }
        }
    }
    /// <summary>
    /// Lists every spirit whose card count meets its evolve requirement, using the same test as
    /// Spirit_UpdateEvolveInfo. It checks neither element nor ownership.
    /// </summary>
    void Spirit_FilterToEvolve() {
        SortedFilteredSpiritList.Clear();
        for (int i = 0; i < (sSpiritTemplate.SpiritCardsList.Length); i++) {
            // Evolve_ExtraCards is indexed by Level - 1, so every instance needs a level from 1 up
            // to the array length.
            if (sSpiritTemplate.SpiritCardsInstance[i].NumberOfCards >= sGlobalParameters.Evolve_ExtraCards[sSpiritTemplate.SpiritCardsInstance[i].Level - 1]) {
                SortedFilteredSpiritList.Add(i);
            }
        }
    }


    void Spirit_Filter12() {
        SortedFilteredSpiritList.Clear();
        for (int i = 0; i < (sSpiritTemplate.SpiritCardsList.Length); i++) {
            string rare = sSpiritTemplate.SpiritCardsList[i].Rarities;
            string type = sSpiritTemplate.SpiritCardsList[i].SpiritElement;
            // Rarity is compared as the enum member's name, so Rarities strings must match
            // Factor_Rarity names exactly.
            if (rare == Factor_Rarity.Factor_Rarity_1star.ToString() || rare == Factor_Rarity.Factor_Rarity_2star.ToString()) {
                if (type == Type && sSpiritTemplate.SpiritCardsInstance[i].NumberOfCards > 0) {
                    SortedFilteredSpiritList.Add(i);
                }
            }
        }
    }

    void Spirit_Filter345() {
        SortedFilteredSpiritList.Clear();
        for (int i = 0; i < (sSpiritTemplate.SpiritCardsList.Length); i++) {
            string rare = sSpiritTemplate.SpiritCardsList[i].Rarities;
            string type = sSpiritTemplate.SpiritCardsList[i].SpiritElement;
            // Keeps 3-, 4- and 5-star spirits that are owned and of the current element.
            if (rare == Factor_Rarity.Factor_Rarity_3star.ToString() || rare == Factor_Rarity.Factor_Rarity_4star.ToString() || rare == Factor_Rarity.Factor_Rarity_5star.ToString()) {
                if (type == Type && sSpiritTemplate.SpiritCardsInstance[i].NumberOfCards > 0) {
                    SortedFilteredSpiritList.Add(i);
                }
            }
        }
    }

    void Spirit_FilterAvailable() {
        SortedFilteredSpiritList.Clear();
        for (int i = 0; i < (sSpiritTemplate.SpiritCardsList.Length); i++) {
            // Available means not equipped. Owned spirits of the current element that are equipped
            // are left out.
            bool equipped = sSpiritTemplate.SpiritCardsInstance[i].Equipped;
            string type = sSpiritTemplate.SpiritCardsList[i].SpiritElement;
            if (equipped == false && type == Type && sSpiritTemplate.SpiritCardsInstance[i].NumberOfCards > 0) {
                SortedFilteredSpiritList.Add(i);
            }
        }
    }

    void Spirit_FilterLevelled() {
        SortedFilteredSpiritList.Clear();
        for (int i = 0; i < (sSpiritTemplate.SpiritCardsList.Length); i++) {
            // Levelled means above level 1, among owned spirits of the current element.
            int level = sSpiritTemplate.SpiritCardsInstance[i].Level;
            string type = sSpiritTemplate.SpiritCardsList[i].SpiritElement;
            if (level > 1 && type == Type && sSpiritTemplate.SpiritCardsInstance[i].NumberOfCards > 0) {
                SortedFilteredSpiritList.Add(i);
            }
        }
    }

    bool State_Spirit_Center_FromEvolveButton = false;

    //Spirits
    SpiritTemplate MySpirit;
    SpiritInstance MySpiritInstance;
    string temp_currentType;

    bool SpiritScreenDelayOpening = false;

    bool AutoEquipWarningGoToSpiritScreen;

    public Color fireColor = Color.white;
    public Color waterColor = Color.white;
    public Color grassColor = Color.white;

    /////////////
    // SAVES

    bool saveRequest = false;
    string saveRequestString = string.Empty;


    bool PauseToggle = false;

    bool StartLevelingUp;
    float StartLevelingUpStart;

    string away24hNotificationID;
    string away48hNotificationID;
    string refillNotificationID;
    string crystalNotificationID;
}
