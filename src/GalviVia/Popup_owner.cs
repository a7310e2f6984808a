namespace GalviVia
{
    // Which of InitManager's system popups is shown; SystemPopup.Retry takes its path.
    public enum Popup_owner
    {
        initManager_ServerOffline,
        initManager_CSVMismatch,
        initManager_ConnectionTimeout,
        initManager_AccountNotConnected,
        initManager_TitleUpdateRequired
    }
}
