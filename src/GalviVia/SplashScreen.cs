/*
 * Shows download progress as a percentage until InitManager sets isEnable, then prompts the player
 * to touch the screen. The first touch fades to black through ScreenManager and then signals
 * WaitForUser.
 */
using UnityEngine;
using System.Collections;
using Blaze;
using UnityEngine.UI;

namespace GalviVia
{
	public class SplashScreen : ScreenBase {

        public bool isEnable;
        public int progress;
        public Waiter WaitForUser = new Waiter();
        public int totalsteps = 1;
        private bool continuing;

		// Use this for initialization
		void Start () {

			// Text is picked by the device's system language: French, or English for any other
			// language.
			if (Application.systemLanguage == SystemLanguage.French)
            {
                transform.FindChild("Instructions").GetComponent<Text>().text = "Chargement...";
				transform.FindChild("Copyright").GetComponent<Text>().text = "© 2016 Northbeam Studio.";
			}
			else
			{
				transform.FindChild("Instructions").GetComponent<Text>().text = "Loading...";
				transform.FindChild("Copyright").GetComponent<Text>().text = "© 2016 Northbeam Studio.";
			}
		}
		
		// Update is called once per frame
		void Update () {
            if (isEnable)
            {
				if (Application.systemLanguage == SystemLanguage.French)
                {
                    transform.FindChild("Instructions").GetComponent<Text>().text = "Touchez pour commencer";
                }
				else
				{
					transform.FindChild("Instructions").GetComponent<Text>().text = "Touch to start";
                }
            }
            else
            {
                // Set by InitManager and truncated to an int; 2 of 3 steps gives 66.67, shown as
                // 66.
                int value = (int)(100f * progress / totalsteps);
                if (Application.systemLanguage == SystemLanguage.French)
                {
                    transform.FindChild("Instructions").GetComponent<Text>().text = "Chargement... " + value + "% complété";
                }
				else
				{
					transform.FindChild("Instructions").GetComponent<Text>().text = "Loading... " + value + "% completed";
                }
            }
        }

        public void OnClick()
        {
            // continuing ignores further taps while a fade is running.
            if (isEnable && !continuing)
            {
                continuing = true;
                StartCoroutine(Continue());
            }

        }

        IEnumerator Continue()
        {
            bool waiting = true;

            // The fade callback clears the local flag, which the loop below polls once per frame.
            ScreenManager.Instance.FadeToBlack(() =>
                        {
                waiting = false;
            });

            while (waiting)
            {
                yield return null;
            }
            // Signalled only after the fade to black has finished.
            WaitForUser.Signal();
            continuing = false;
        }
    }
}
