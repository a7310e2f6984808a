// The screen manager scene: a canvas with ScreenManager, its screen parent "Screens" holding the
// splash screen (SplashScreen, ready for the touch: its button calls OnClick) and the
// "TransitionShade" (a disabled Image with the Animatable that fades it).
using Blaze;
using GalviVia;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static class Splash
	{
		public static void Build()
		{
			GameObject canvas = Kit.UI("Canvas", null);
			canvas.SetActive(false);
			ScreenManager manager = canvas.AddComponent<ScreenManager>();
			manager.ScreenParent = (RectTransform)Kit.UI("Screens", canvas.transform).transform;
			GameObject splash = Kit.UI("SplashScreen", manager.ScreenParent, typeof(Image), typeof(Button));
			SplashScreen screen = splash.AddComponent<SplashScreen>();
			screen.isEnable = true;
			splash.GetComponent<Button>().onClick.AddListener(screen.OnClick);
			Kit.Label("Instructions", splash.transform);
			Kit.Label("Copyright", splash.transform);

			manager.TransitionShade = Kit.UI("TransitionShade", canvas.transform, typeof(Image)).GetComponent<Image>();
			manager.TransitionShade.enabled = false;
			manager.TransitionShade.gameObject.AddComponent<Animatable>().fade.alpha = AnimationCurve.Linear(0, 0, 0.5f, 1);
			canvas.SetActive(true);
		}
	}
}
