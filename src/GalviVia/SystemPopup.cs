/*
 * Displays the modal popup that InitManager fills in: title, message and button text are set
 * before Show copies them onto the labels. The single button's Retry acts according to
 * popup_owner.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalviVia
{
    public class SystemPopup : MonoBehaviour
    {
        public Popup_owner popup_owner;
        public string message = string.Empty;
        public string title = string.Empty;
        public string button = string.Empty;

        public void Show()
        {      
            // Turns on the shared shade and makes the popup clickable again after Retry disabled
            // it.
            InitManager.Instance.Shade.SetActive(true);
            if (GetComponent<CanvasGroup>() != null)
            {
                GetComponent<CanvasGroup>().interactable = true;
            }

            // Needs children named Instructions, Title and StartButton/Text.
            transform.FindChild("Instructions").GetComponent<Text>().text = message;
            transform.FindChild("Title").GetComponent<Text>().text = title;
            transform.FindChild("StartButton/Text").GetComponent<Text>().text = button;
        }

        /// <summary>
        /// Disables input and hides the popup first; each owner then hides the shade and retries
        /// the title data or the download, or runs a ping or account retry.
        /// </summary>
        public void Retry()
        {
            if (GetComponent<CanvasGroup>() != null)
            {
                GetComponent<CanvasGroup>().interactable = false;
            }
            this.gameObject.SetActive(false);
            if (popup_owner == Popup_owner.initManager_ServerOffline)
            {
                InitManager.Instance.Shade.SetActive(false);
                InitManager.Instance.RetryGetTitleData();
                return;
            }

            if (popup_owner == Popup_owner.initManager_CSVMismatch)
            {
                InitManager.Instance.Shade.SetActive(false);
                InitManager.Instance.ForceDownload();
                return;
            }

            // The shade stays on while the in-progress animation runs.
            if (popup_owner == Popup_owner.initManager_ConnectionTimeout)
            {
                InitManager.Instance.AnimateInProgress();
                InitManager.Instance.RetryPing();
                return;
            }

            if (popup_owner == Popup_owner.initManager_AccountNotConnected)
            {
                InitManager.Instance.Shade.SetActive(false);
                InitManager.Instance.RetryPing();
                Blaze.AccountManager.Restart();
                return;
            }

            if (popup_owner == Popup_owner.initManager_TitleUpdateRequired)
            {
                // the popup stays up: the update is the only way on
                this.gameObject.SetActive(true);
                // Reactivating and calling Show restores the shade and interactability removed
                // above, then the store page opens.
                Show();
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.norrovik.galvivia");
                return;
            }
        }
    }
}
