/*
 * Keeps the game's debug and test switches as inspector-set fields on one persistent component,
 * and exposes each switch through a static property so any code can read or change it without
 * holding a reference. Every property goes through the static instance field. The first Cheats to
 * run Awake assigns that field, and any later Cheats destroys its own GameObject. The kept object
 * is marked to survive scene loads, so values changed at runtime stay in effect across scenes. No
 * property can be used before some Cheats has run Awake.
 */
using UnityEngine;

namespace GalviVia
{
    public class Cheats : MonoBehaviour
    {
        // These properties can be filled via inspector
        [SerializeField] private bool enableDebugPopup;
        /// <summary>
        /// Each field is private, so other code reaches it only through the matching static
        /// property below. The inspector value is only the starting point, and a setter can
        /// overwrite it while playing.
        /// </summary>
        [SerializeField] private bool noLoad;
        [SerializeField] private bool noSave;
        [SerializeField] private bool activitiesAreFree;
        [SerializeField] private bool predictableRandom;
        [SerializeField] private bool fpsDisplay;
        [SerializeField] private bool showDebugLabels;
        [SerializeField] private bool showCaseNamesOnBuildings;
        [SerializeField] private bool showBuildingClickZones;
        [SerializeField] private bool caseDetailsClosable;
        [SerializeField] private bool shortDialogs;
        [SerializeField] private bool shortResearch;
        [SerializeField] private bool shortEnergyRefill;
        [SerializeField] private bool shortAwayNotifications;
        [SerializeField] private bool shortSpecialEvent;
        [SerializeField] private bool shortSubscriptionAvailability;
        [SerializeField] private bool shortSubscriptionPeriod;
        [SerializeField] private bool allowDummyStoreItems;
        [SerializeField] private bool useTestStoreItems;
        [SerializeField] private bool useTestData;
        [SerializeField] private bool useLocalData;
        [SerializeField] private bool dontAskForInternetConnection;
        /// <summary>
        /// This is the only switch that is not a bool. It holds whichever UserGroup member was
        /// chosen in the inspector or later assigned through ActiveUserGroup.
        /// </summary>
        [SerializeField] private UserGroup activeUserGroup;
        [SerializeField] private bool forceDownloadData;
        [SerializeField] private bool debugAnalytics;
        [SerializeField] private bool disableAds;
        [SerializeField] private bool disablePowerUps;
        [SerializeField] private bool disableReceiptValidation;
        [SerializeField] private bool disableNotifications;
        [SerializeField] private bool disableAccountFeatures;

        // Cached reference to the instance
        private static Cheats instance;

        /// <summary>
        /// Every property dereferences instance directly. Reading or writing any of them before a
        /// Cheats component has run Awake therefore throws NullReferenceException.
        /// </summary>
        public static bool EnableDebugPopup
        {
            get { return instance.enableDebugPopup; }
            // Setters write into the single shared instance's field, so a change made by one
            // caller is seen by every later getter for the rest of the session.
            set { instance.enableDebugPopup = value; }
        }
        public static bool NoLoad
        {
            get { return instance.noLoad; }
            set { instance.noLoad = value; }
        }
        public static bool NoSave
        {
            get { return instance.noSave; }
            set { instance.noSave = value; }
        }
        public static bool ActivitiesAreFree
        {
            get { return instance.activitiesAreFree; }
            set { instance.activitiesAreFree = value; }
        }
        public static bool PredictableRandom
        {
            get { return instance.predictableRandom; }
            set { instance.predictableRandom = value; }
        }
        public static bool FpsDisplay
        {
            get { return instance.fpsDisplay; }
            set { instance.fpsDisplay = value; }
        }
        public static bool ShowDebugLabels
        {
            get { return instance.showDebugLabels; }
            set { instance.showDebugLabels = value; }
        }
        public static bool ShowCaseNamesOnBuildings
        {
            get { return instance.showCaseNamesOnBuildings; }
            set { instance.showCaseNamesOnBuildings = value; }
        }
        public static bool ShowBuildingClickZones
        {
            get { return instance.showBuildingClickZones; }
            set { instance.showBuildingClickZones = value; }
        }
        public static bool CaseDetailsClosable
        {
            get { return instance.caseDetailsClosable; }
            set { instance.caseDetailsClosable = value; }
        }
        /// <summary>
        /// Like every other switch here, the Short flags are only stored; this class applies no
        /// shortening itself.
        /// </summary>
        public static bool ShortDialogs
        {
            get { return instance.shortDialogs; }
            set { instance.shortDialogs = value; }
        }
        public static bool ShortResearch
        {
            get { return instance.shortResearch; }
            set { instance.shortResearch = value; }
        }
        public static bool ShortEnergyRefill
        {
            get { return instance.shortEnergyRefill; }
            set { instance.shortEnergyRefill = value; }
        }
        public static bool ShortAwayNotifications
        {
            get { return instance.shortAwayNotifications; }
            set { instance.shortAwayNotifications = value; }
        }
        public static bool ShortSpecialEvent
        {
            get { return instance.shortSpecialEvent; }
            set { instance.shortSpecialEvent = value; }
        }
        public static bool ShortSubscriptionAvailability
        {
            get { return instance.shortSubscriptionAvailability; }
            set { instance.shortSubscriptionAvailability = value; }
        }
        public static bool ShortSubscriptionPeriod
        {
            get { return instance.shortSubscriptionPeriod; }
            set { instance.shortSubscriptionPeriod = value; }
        }
        public static bool AllowDummyStoreItems
        {
            get { return instance.allowDummyStoreItems; }
            set { instance.allowDummyStoreItems = value; }
        }
        public static bool UseTestStoreItems
        {
            get { return instance.useTestStoreItems; }
            set { instance.useTestStoreItems = value; }
        }
        public static bool UseTestData
        {
            get { return instance.useTestData; }
            set { instance.useTestData = value; }
        }
        public static bool UseLocalData
        {
            get { return instance.useLocalData; }
            set { instance.useLocalData = value; }
        }
        public static bool DontAskForInternetConnection
        {
            get { return instance.dontAskForInternetConnection; }
            set { instance.dontAskForInternetConnection = value; }
        }
        /// <summary>
        /// Returns the stored enum value as is. If nothing was chosen in the inspector, it holds
        /// the default value of UserGroup.
        /// </summary>
        public static UserGroup ActiveUserGroup
        {
            get { return instance.activeUserGroup; }
            set { instance.activeUserGroup = value; }
        }
        public static bool ForceDownloadData
        {
            get { return instance.forceDownloadData; }
            set { instance.forceDownloadData = value; }
        }
        public static bool DebugAnalytics
        {
            get { return instance.debugAnalytics; }
            set { instance.debugAnalytics = value; }
        }
        public static bool DisableAds
        {
            get { return instance.disableAds; }
            set { instance.disableAds = value; }
        }
        public static bool DisablePowerUps
        {
            get { return instance.disablePowerUps; }
            set { instance.disablePowerUps = value; }
        }
        public static bool DisableReceiptValidation
        {
            get { return instance.disableReceiptValidation; }
            set { instance.disableReceiptValidation = value; }
        }
        public static bool DisableNotifications
        {
            get { return instance.disableNotifications; }
            set { instance.disableNotifications = value; }
        }
        public static bool DisableAccountFeatures
        {
            get { return instance.disableAccountFeatures; }
            set { instance.disableAccountFeatures = value; }
        }

        /// <summary>
        /// Either registers this component as the shared instance or removes it when another
        /// instance already holds that role.
        /// </summary>
        void Awake()
        {
            if (!EnforceSingleton())
                return;
        }

        /// <summary>
        /// Returns true when this object is or becomes the shared instance, and false when it is a
        /// duplicate. For example, if a scene is loaded again and brings in a second Cheats,
        /// instance already points at the first one. The second then destroys its GameObject, and
        /// the first keeps its current values.
        /// </summary>
        private bool EnforceSingleton()
        {
            // Unity's overloaded null check also treats a destroyed former instance as null, so a
            // new Cheats can take over after the kept one is gone.
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                // Destroys the whole duplicate GameObject, not just this component, so anything
                // else attached to it is removed too. Destroy takes effect later in the frame, not
                // immediately.
                Destroy(gameObject);
                return false;
            }
            
            // Keep the game alive between scenes
            DontDestroyOnLoad(gameObject);

            // Reached both on the first claim and when instance already equals this, so
            // DontDestroyOnLoad is applied to the kept object in either case.
            return true;
        }
    }
}
