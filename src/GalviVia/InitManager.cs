/*
 * Boots the game by waiting for the account login, fetching the data version and directory from
 * title data, and deciding whether the CSV configuration files must be downloaded. When they are,
 * it downloads them one at a time, saves them, and checks each against a CRC-32 listed in the last
 * CSV. It then hands their text to components on GameToActivate and activates it. Update drives
 * this through flags: waitForLogin until the account connects, then readyToDownload, with
 * downloadBlocked held while a single GetFile coroutine runs. Cheat flags can skip the login, the
 * downloads or both, and failures surface through the shared system popup, whose Retry calls back
 * into RetryGetTitleData or ForceDownload.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.IO;
using System.Xml.Serialization;

using Blaze;
using System;
using System.Runtime.CompilerServices;
using System.Globalization;



namespace GalviVia
{

    public class InitManager : MonoBehaviour
    {
        public GameObject GameToActivate;
        public GameObject pSystemPopUp;
        public GameObject pSplashScreen;

        public BackEnd ActiveBackEnd;
        public string userGroup;

        public string remotedirectory;
        public string remoteversion;

        /// <summary>
        /// Names of the remote CSVs without extension; the last entry is treated as the metadata
        /// file, holding a FileName and CRC32INT row for each of the others, so it must stay last.
        /// </summary>
        public string[] CloudCSVname;
        /// <summary>
        /// Text of each CSV at the same index as its name; GetFile fills it during a download and
        /// LoadCSVs fills it from disk.
        /// </summary>
        private string[] CloudCSVtext;
        /// <summary>
        /// Expected checksums from the metadata CSV, compared with CloudCSVCRC32 (computed from the
        /// saved files) at the same indices; the metadata's own slot is 0 in both.
        /// </summary>
        public int[] CloudCSVCRC32MetaData;
        public int[] CloudCSVCRC32;

        private bool waitForLogin;
        /// <summary>
        /// readyToDownload starts the download loop in Update; downloadBlocked holds that loop
        /// while one file's request is in flight, and only a successful GetFile clears it.
        /// </summary>
        private bool readyToDownload;
        private bool downloadBlocked;
        /// <summary>
        /// currentPosition is the index being fetched, nextPosition the one Update starts next;
        /// reaching CloudCSVname.Length ends the loop.
        /// </summary>
        private int currentPosition;
        private int nextPosition;

        private bool pingEnable = true;
        private bool pingInProgress;
        private DateTime lastPingTime;
        private Ping latencyTest;
        public string pingAddress;
        private const bool doNotPing = true;
        private bool gameIsReady;
        /// <summary>
        /// Counts CRC mismatches over the whole run and is never reset, so only the first mismatch
        /// retries on its own.
        /// </summary>
        private int crcMismatches;

        public GameObject Shade;
        public GameObject InProgressText;

        private static InitManager m_Instance;

        /// <summary>
        /// Linear search by exact name; returns null when no name matches or when that file's text
        /// has not been loaded yet.
        /// </summary>
        public string GetCSVText(string name)
        {
            for (int i = 0; i < CloudCSVname.Length; i++)
            {
                if (name == CloudCSVname[i])
                {
                    return CloudCSVtext[i];
                }
            }
            return null;
        }

        public static InitManager Instance
        {
            get
            {
                // Finds the scene's instance lazily for callers that run before Awake; one must
                // exist, because its gameObject is dereferenced right away.
                if (m_Instance == null)
                {
                    m_Instance = FindObjectOfType<InitManager>();
                    DontDestroyOnLoad(m_Instance.gameObject);
                }

                return m_Instance;
            }
        }

        void Awake()
        {
            DontDestroyOnLoad(this);
            gameIsReady = false;

            // The first InitManager becomes the singleton and sets the initial UI; any later one
            // destroys its own GameObject, so the persistent one keeps running.
            if (m_Instance == null)
            {
                m_Instance = this;
                pSplashScreen.SetActive(true);
                pSystemPopUp.SetActive(false);
                Shade.SetActive(false);
                InProgressText.SetActive(false);

                    // With local data and no account features there is nothing to wait for or
                    // download, so the game starts here and Update's login branches never run.
                    if (Cheats.UseLocalData && Cheats.DisableAccountFeatures)
                    {
                        gameIsReady = true;
                        GameToActivate.SetActive(true);
                    }
            }
            else
            {
                Destroy(this.gameObject);
            }
        }

        void Start()
        {
            // Start the game music

            GetComponent<AudioManagerScript>().Init();
            GetComponent<AudioManagerScript>().SetupClip(0, AudioTag.ambient, 1);
            GetComponent<AudioManagerScript>().SetVolume(0, 0.4f);
            GetComponent<AudioManagerScript>().Loop(0, true);
            GetComponent<AudioManagerScript>().Play(0);

            // Sized to CloudCSVname so indices line up for GetFile and LoadCSVs.
            CloudCSVtext = new string[CloudCSVname.Length];
            waitForLogin = true;
            readyToDownload = false;
            downloadBlocked = false;
            currentPosition = 0;
            nextPosition = 0;

            // Only a stored value of exactly "True" keeps the music on; any other stored value
            // disables the AudioSource, and a missing key leaves it as it is.
            if (PlayerPrefs.HasKey("MusicEnable"))
            {
                if (PlayerPrefs.GetString("MusicEnable") == "True")
                {
                   
                }
                else
                {
                    GetComponent<AudioSource>().enabled = false;    
                }
            }
            else
            {
                
            }

            // Under either cheat the splash screen goes straight to its touch-to-start state
            // instead of showing download progress.
            if (Cheats.UseLocalData || Cheats.DisableAccountFeatures)
            {
                pSplashScreen.SetActive(true);
                pSplashScreen.GetComponent<SplashScreen>().isEnable = true;
            }

            AnalyticsManager.DebugMode = Cheats.DebugAnalytics;
        }

        void Update()
        {
            // Once the account connects, record the backend and take the user group from Cheats
            // when one is set (also pushing it to AccountManager), otherwise adopt the account's
            // group, then request title data; clearing waitForLogin first makes this run once.
            if (waitForLogin && !Cheats.UseLocalData && !Cheats.DisableAccountFeatures)
            {
                if (AccountManager.accountconnected)
                {
                    waitForLogin = false;
                    AnalyticsManager.Instance.superparameters.dataBackend = ActiveBackEnd.ToString();

                    if (Cheats.ActiveUserGroup != UserGroup.None)
                    {
                        userGroup = Cheats.ActiveUserGroup.ToString();
                        AccountManager.userGroup = userGroup;
                    }
                    else
                    {
                        userGroup = AccountManager.userGroup;
                    }

                    ClientGetTitleData();
                }

            }
            else if (waitForLogin && !Cheats.DisableAccountFeatures && Cheats.UseLocalData && AccountManager.accountconnected)
            {
                // Local data with an account: the same login bookkeeping runs, but the game starts
                // on the locally shipped files with no title data or downloads.
                waitForLogin = false;

                AnalyticsManager.Instance.superparameters.dataBackend = ActiveBackEnd.ToString();

                if (Cheats.ActiveUserGroup != UserGroup.None)
                {
                    userGroup = Cheats.ActiveUserGroup.ToString();
                    AccountManager.userGroup = userGroup;
                }
                else
                {
                    userGroup = AccountManager.userGroup;
                }

                // bypass downloads and use local data files
                gameIsReady = true;
                GameToActivate.SetActive(true);
            }

            // Each pass starts at most one file, and downloadBlocked keeps the next one from
            // starting until GetFile finishes the current one.
            if (readyToDownload && !downloadBlocked)
            {
                if (nextPosition != CloudCSVname.Length)
                {
                    // Progress counts files started against Length - 1; with 4 names the splash
                    // shows 0%, 33%, 66%, then 100% while the last file is still in flight.
                    pSplashScreen.GetComponent<SplashScreen>().totalsteps = CloudCSVname.Length - 1;
                    pSplashScreen.GetComponent<SplashScreen>().progress = nextPosition;
                    currentPosition = nextPosition;
                    downloadBlocked = true;
                    GetContentDownloadURL();
                    nextPosition++;
                }
                else
                {
                    pSplashScreen.GetComponent<SplashScreen>().totalsteps = CloudCSVname.Length;
                    pSplashScreen.GetComponent<SplashScreen>().progress = nextPosition;
                    readyToDownload = false;
                    downloadBlocked = false;
                    UnityEngine.Debug.Log("Download complete!");

                    // SaveToDrive runs LoadCSVs synchronously, so the CRC check and game
                    // activation happen before CSV_VERSION is written.
                    SaveToDrive();
                    PlayerPrefs.SetString("CSV_VERSION", remoteversion);

                    AnalyticsManager.Instance.TrackUpdateFinish();
                }
            }
        }

        private static void DebugLog(string format, params object[] args)
        {
        }

        /// <summary>
        /// Losing focus turns pinging off; regaining it starts a fresh ping.
        /// </summary>
        void OnApplicationFocus(bool focusStatus)
        {
            if (!focusStatus)
            {
                pingEnable = false;
            }
            else
                RetryPing();
        }

        /// <summary>
        /// Replaces any existing Ping, destroying the old one first, and stamps the start time.
        /// </summary>
        public void RetryPing()
        {
            pingEnable = true; ;
            lastPingTime = DateTime.Now;
            pingInProgress = true;
            if (latencyTest != null)
                latencyTest.DestroyPing();
            latencyTest = new Ping(pingAddress);


        }

        public void StopPing()
        {
        }

        public void RestartPing()
        {
        }


        public void AnimateInProgress()
        {
            InProgressText.SetActive(true);
            InProgressText.GetComponent<InProgress>().Execute();
        }

        /// <summary>
        /// Creates the data directory and writes every downloaded text, metadata included; LoadCSVs
        /// then rereads and checks those files from disk.
        /// </summary>
        private void SaveToDrive()
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/" + remotedirectory + "");

            for (int i = 0; i < CloudCSVname.Length; i++)
            {
                // The path joins remotedirectory and the name with no separator, so
                // remotedirectory needs its own trailing slash for the files to land inside the
                // directory created above.
                File.WriteAllText(Application.persistentDataPath + "/" + remotedirectory + CloudCSVname[i] + ".csv", CloudCSVtext[i]);
            }

            UnityEngine.Debug.Log("Downloaded files saved on drive");
            LoadCSVs();
        }

        private void ClientGetTitleData()
        {
            // A null result is treated as the server being unreachable; the popup's Retry calls
            // RetryGetTitleData.
            Dictionary<string, string> data = TitleDataServer.GetTitleData();
            if (data == null)
            {
                ShowSystemPopup(Popup_owner.initManager_ServerOffline, "Server offline", "The game server can't be reached. Please try again.", "Retry");
                return;
            }

            // Both keys are read with the indexer, so a missing entry throws KeyNotFoundException.
            remoteversion = data["remoteversion"];
            remotedirectory = data["remotedirectory"];
            UnityEngine.Debug.Log("Title data: version " + remoteversion + ", directory " + remotedirectory);
            VerifyIfDownloadNeeded();
        }

        /// <summary>
        /// The fields are set before activation because SystemPopup.Show copies them into its
        /// labels.
        /// </summary>
        private void ShowSystemPopup(Popup_owner owner, string title, string message, string button)
        {
            SystemPopup popup = pSystemPopUp.GetComponent<SystemPopup>();
            popup.popup_owner = owner;
            popup.title = title;
            popup.message = message;
            popup.button = button;
            pSystemPopUp.SetActive(true);
            popup.Show();
            UnityEngine.Debug.Log("System popup: " + title);
        }

        public void RetryGetTitleData()
        {
            ClientGetTitleData();
        }

        /// <summary>
        /// Restarts the whole download from the first file; it is also the Retry target after a
        /// failed request or a CRC mismatch, when downloadBlocked may still be set.
        /// </summary>
        public void ForceDownload()
        {
            // Start download
            readyToDownload = true;
            downloadBlocked = false;
            nextPosition = 0;

            RetryPing();

            AnalyticsManager.Instance.TrackUpdateStart();
        }

        /// <summary>
        /// No stored version, or the force cheat, means a download; otherwise a newer remote
        /// version downloads, and an equal or older one loads the files on disk if the metadata
        /// file exists, else downloads.
        /// </summary>
        void VerifyIfDownloadNeeded()
        {
             if (!PlayerPrefs.HasKey("CSV_VERSION"))
            {
                UnityEngine.Debug.Log("First time running the game on this device, download most recent CSVs...");

                // First time this application is running
                // Start first download
                readyToDownload = true;

                AnalyticsManager.Instance.TrackUpdateStart();
            }
            else if (Cheats.ForceDownloadData)
            {
                UnityEngine.Debug.Log("Force Download");
                // Start download
                readyToDownload = true;

                AnalyticsManager.Instance.TrackUpdateStart();
            }
            else
            {
                // Compare version numbers
                float newValue = float.Parse(remoteversion, CultureInfo.InvariantCulture);
                float oldValue = float.Parse(PlayerPrefs.GetString("CSV_VERSION"), CultureInfo.InvariantCulture);

                // Versions are compared as floats in invariant culture, so "1.10" parses as 1.1
                // and is not newer than "1.9"; a non-numeric string makes float.Parse throw.
                if (newValue > oldValue)
                {
                    UnityEngine.Debug.Log("A newer version of the CSVs is available, download starting...");
                    // Start download
                    readyToDownload = true;

                    AnalyticsManager.Instance.TrackUpdateStart();
                }
                else
                {
                    // Only the metadata file's presence is checked here; changed contents in the
                    // other files are caught by the CRC check in LoadCSVs.
                    if (File.Exists(Application.persistentDataPath + "/" + remotedirectory + "MetaData.csv"))
                    {
                        UnityEngine.Debug.Log("CSVs are up to date, no download required!");
                        pSplashScreen.GetComponent<SplashScreen>().totalsteps = 1;
                        pSplashScreen.GetComponent<SplashScreen>().progress = 1;
                        LoadCSVs();
                    }
                    else
                    {
                        UnityEngine.Debug.Log("Files not present!");

                        readyToDownload = true;
                    }
                }
            }
        }

        /// <summary>
        /// Reads Length - 1 rows, each a file name with ".csv" and a signed CRC; a row matching no
        /// name is ignored, and a name with no row keeps 0.
        /// </summary>
        private void ParseCRC32FromMetaData()
        {
            CloudCSVCRC32MetaData = new int[CloudCSVname.Length];

            string[] fields = new string[] { "FileName", "CRC32INT" };
            // Uses the metadata text that LoadCSVs has just read into the last slot.
            using (CsvDocument csvReader = new CsvDocument(CloudCSVtext[CloudCSVname.Length - 1], fields))
            {
                for (int i = 0; i < CloudCSVname.Length - 1; i++)
                {
                    CsvRecord record = csvReader.ReadRecord();
                    string name = record.NextField();
                    int value = record.NextField<int>();
                    for (int j = 0; j < CloudCSVname.Length - 1; j++)
                    {
                        if (name == CloudCSVname[j] + ".csv")
                        {
                            CloudCSVCRC32MetaData[j] = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checksums the bytes on disk, not the text in memory, so exactly what was saved is
        /// checked.
        /// </summary>
        private void GenerateCRC32FromDownloadedFiles()
        {
            CloudCSVCRC32 = new int[CloudCSVname.Length];

            // MetaData holds no row for itself: its own entry stays 0
            for (int i = 0; i < CloudCSVname.Length - 1; i++)
            {
                CloudCSVCRC32[i] = CRC32(File.ReadAllBytes(Application.persistentDataPath + "/" + remotedirectory + CloudCSVname[i] + ".csv"));
            }
        }

        // CRC-32 (IEEE), as a signed int like MetaData's CRC32INT column
        private static int CRC32(byte[] bytes)
        {
            // Table-free reflected CRC-32: start from all ones, shift out eight bits per byte
            // (XOR-ing the polynomial when the low bit is 1), then invert; the check string
            // "123456789" gives 0xCBF43926, returned as -873187034.
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return unchecked((int)~crc);
        }

        /// <summary>
        /// Reads the metadata, compares the checksums, and only when all of them match loads every
        /// data file, routes it to its component and activates the game.
        /// </summary>
        private void LoadCSVs()
        {
            // The metadata is reread from disk even straight after a download, so both paths check
            // the saved files.
            CloudCSVtext[CloudCSVname.Length - 1] = File.ReadAllText(Application.persistentDataPath + "/" + remotedirectory + CloudCSVname[CloudCSVname.Length - 1] + ".csv");
            ParseCRC32FromMetaData();
            GenerateCRC32FromDownloadedFiles();
            // The metadata's own slot is 0 in both arrays and so always matches.
            for (int i = 0; i < CloudCSVCRC32MetaData.Length; i++)
            {
                if (CloudCSVCRC32MetaData[i] != CloudCSVCRC32[i])
                {
                    UnityEngine.Debug.Log("CRC Mismatch");
                    // a new download that mismatches again is left to the player's Retry
                    if (++crcMismatches > 1)
                    {
                        ShowSystemPopup(Popup_owner.initManager_CSVMismatch, "Data mismatch", "The game data could not be checked. Please try again.", "Retry");
                        return;
                    }
                    // First mismatch: ForceDownload only sets flags, so the new download runs in
                    // later frames and ends in another LoadCSVs.
                    this.ForceDownload();
                    return;
                }

            }

            UnityEngine.Debug.Log("CRC Match");
            UnityEngine.Debug.Log(Application.persistentDataPath + "/" + remotedirectory + CloudCSVname[CloudCSVname.Length - 1] + ".csv");

            // Each known name goes to the field of the component that reads it; any other name is
            // only kept in CloudCSVtext for GetCSVText.
            for (int i = 0; i < CloudCSVname.Length - 1; i++)
            {
                CloudCSVtext[i] = File.ReadAllText(Application.persistentDataPath + "/" + remotedirectory + CloudCSVname[i] + ".csv");
                if (CloudCSVname[i] == "Tactical - Design Configuration - DialogsInstance")
                {
                    GameToActivate.GetComponent<MissionsScript>().sDialogsFile = CloudCSVtext[i];
                }
                else if (CloudCSVname[i] == "Tactical - Design Configuration - GlobalParameters")
                {
                    GameToActivate.GetComponent<MetaWorldScript>().sGlobalParametersFile = CloudCSVtext[i];
                }
                else if (CloudCSVname[i] == "Tactical - Design Configuration - Localization")
                {
                    GameToActivate.GetComponent<Localization>().slocalizationFile = CloudCSVtext[i];
                }
                else if (CloudCSVname[i] == "Tactical - Design Configuration - Missions")
                {
                    GameToActivate.GetComponent<MissionsScript>().sMissionsFile = CloudCSVtext[i];
                }
                else if (CloudCSVname[i] == "Tactical - Design Configuration - Opponents")
                {
                    GameToActivate.GetComponent<LevelsScript>().sLevelsFile = CloudCSVtext[i];
                }
                else if (CloudCSVname[i] == "Tactical - Design Configuration - OpponentsInstance")
                {
                }
                else if (CloudCSVname[i] == "Tactical - Design Configuration - Shamans")
                {
                    GameToActivate.GetComponent<MetaWorldScript>().sShamansFile = CloudCSVtext[i];
                }
                else if (CloudCSVname[i] == "Tactical - Design Configuration - SkinsInstance")
                {
                    GameToActivate.GetComponent<MetaWorldScript>().sSkinsFile = CloudCSVtext[i];
                }
                else if (CloudCSVname[i] == "Tactical - Design Configuration - Spirits")
                {
                    GameToActivate.GetComponent<SpiritsScript>().sSpiritsFile = CloudCSVtext[i];
                }
                else if (CloudCSVname[i] == "Tactical - Design Configuration - Store_Tickets")
                {
                    GameToActivate.GetComponent<StoreManager>().sStoreTicketsData = CloudCSVtext[i];
                }
                else if (CloudCSVname[i] == "Tactical - Design Configuration - Store")
                {
                    GameToActivate.GetComponent<StoreManager>().sStoreData = CloudCSVtext[i];
                }
                else if (CloudCSVname[i] == "Tactical - Design Configuration - Tickets")
                {
                    GameToActivate.GetComponent<MetaWorldScript>().sTicketsFile = CloudCSVtext[i];
                }
            }
            // The splash switches to touch-to-start as the game object is activated.
            pSplashScreen.GetComponent<SplashScreen>().isEnable = true;
            gameIsReady = true;
            GameToActivate.SetActive(true);
        }

        /// <summary>
        /// currentPosition is passed by value, so the text lands at the right index even after
        /// Update moves on.
        /// </summary>
        private void GetContentDownloadURL()
        {
            string url = TitleDataServer.GetContentDownloadUrl(remotedirectory + CloudCSVname[currentPosition] + ".csv");
            UnityEngine.Debug.Log("GET " + url);
            StartCoroutine(GetFile(url, currentPosition));
        }

        /// <summary>
        /// Waits for the request; on an error it shows the popup and returns with downloadBlocked
        /// still set, which stops the loop until Retry calls ForceDownload.
        /// </summary>
        public IEnumerator GetFile(string getURL, int index)
        {
            using (WWW www = new WWW(getURL))
            {
                yield return www;

                if (www.error != null)
                {
                    ShowSystemPopup(Popup_owner.initManager_CSVMismatch, "Server offline", "The game server can't be reached. Please try again.", "Retry");
                    yield break;
                }

                UnityEngine.Debug.Log("...HTTP GET Successful");
            
                CloudCSVtext[index] = www.text;
            }

            // Cleared only after a success, so Update can start the next file.
            downloadBlocked = false;
        }
    }
}
