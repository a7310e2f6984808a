using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using Blaze;

namespace GalviVia
{
	public class ScreenManager : MonoBehaviour 
	{
		// Public members

	    private ScreenBase currentScreen;

        // The screen parent that owns the screens as children.
        public RectTransform ScreenParent;

        /// <summary>
        /// The full screen shade is activated during transitions between
        /// screens.
        /// </summary>
        public Image TransitionShade;

		// Private

		private Dictionary<System.Type, ScreenBase> screensPerType
            = new Dictionary<System.Type, ScreenBase>();
        /// <summary>
        /// Kept alongside screensPerType so ShowScreen can walk every screen in child order.
        /// </summary>
        private List<ScreenBase> screenList
            = new List<ScreenBase>();

		// Singleton
		public static ScreenManager Instance { get; private set; }

        #region Screen Manager API
        /// <summary>
        /// Fade the screen back from black and callback.
        /// </summary>
        public void FadeToLight(Action callback = null)
        {
            TransitionShade.enabled = true;
            // The callback runs before the shade is turned off again.
            TransitionShade.FadeOut(() =>
            {
                if (callback != null)
                    callback();
                TransitionShade.enabled = false;
            });
        }

        public void FadeToBlack(Action callback = null)
        {
            // The shade is left enabled after fading in; ShowScreen disables it when the next
            // screen appears.
            TransitionShade.enabled = true;
            TransitionShade.FadeIn(callback);
        }

        public void RefreshCurrentScreen()
        {
            if (currentScreen != null)
                currentScreen.Refresh();
        }

        /// <summary>
        /// Gets the screen of the given type.
        /// </summary>
        public T GetScreen<T>()
            where T : ScreenBase
        {
            Type type = typeof(T);

            // Lookup is by exact runtime type, so a subclass screen is not found under its base
            // type. Returns null when absent.
            if (screensPerType.ContainsKey(type))
                return (T)screensPerType[type];
            
            return null;
        }

        /// <summary>
        /// Show the screen of the given type. Returns the prefab instance.
        /// </summary>
        public T ShowScreen<T>()
            where T : ScreenBase
        {
            // If no screen of type T exists, ShowScreen(null) hides every screen and leaves none
            // current.
            T screen = GetScreen<T>();

            ShowScreen(screen);

            return screen;
        }
        #endregion

        void Awake()
        {
            Instance = this;

            // Build a list of all children of the screen parent (they should
            // always be screens since nothing else should be placed there).
            foreach (Transform child in ScreenParent)
            {
                ScreenBase screenBase = child.GetComponent<ScreenBase>();

                if (screenBase != null)
                {
                    Type type = screenBase.GetType();

                    screensPerType.Add(type, screenBase);
                    screenList.Add(screenBase);
                }
            }
        }
            
		// Show the given screen.
		void ShowScreen(ScreenBase screen)
		{
            // Reshowing the current screen does nothing, so Activate is not called twice.
            if (currentScreen == screen)
                return; // screen already active

            // Deactivate any screens that are active (other than the new one)

            foreach (ScreenBase b in screenList)
            {
                if (b.gameObject.activeInHierarchy &&
                    (b != screen))
                {
                    // Deactivate runs while the screen is still active, before its GameObject is
                    // switched off.
                    b.Deactivate();
                    b.gameObject.SetActive(false);
                }
            }

            // Show the new screen

            currentScreen = screen;
            TransitionShade.enabled = false;

		    if (screen != null)
            {
                screen.gameObject.SetActive(true);
                screen.Activate();
            }
        }
    }
}
