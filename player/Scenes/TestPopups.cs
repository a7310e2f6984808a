// The Blaze popup test scene: a canvas with TestPopups and its four buttons, and "Popups"
// (PopupManager) holding the hidden popups: GenericPopup (title, message, icon, two buttons;
// the icons in Animals order), MyCustomPopup1 (a colour image) and MyCustomPopup2 (a number).
using Blaze;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static class TestPopups
	{
		public static void Build()
		{
			GameObject canvas = Kit.UI("Canvas", null);
			canvas.SetActive(false);
			Transform c = canvas.transform;
			global::TestPopups test = canvas.AddComponent<global::TestPopups>();
			Button("Generic", c, test.OnGeneric);
			Button("Custom1", c, test.OnCustom1);
			Button("Custom2", c, test.OnCustom2);
			Button("Error", c, test.OnSimulateError);

			GameObject popups = Kit.UI("Popups", c, typeof(PopupManager));
			GenericPopup generic = Popup<GenericPopup>("GenericPopup", popups.transform);
			Transform g = generic.transform;
			generic.title = Kit.Label("Title", g);
			generic.message = Kit.Label("Message", g);
			generic.image = Kit.UI("Icon", g, typeof(Image)).GetComponent<Image>();
			generic.Icons = System.Array.ConvertAll(new[] { "Beaver", "Bird", "Cat", "Goat", "Rabbit" }, Art.Sprite);
			// Wired to the popup itself, so that each copy's buttons call that copy.
			generic.button1 = Kit.UI("Button1", g, typeof(Image), typeof(Button)).GetComponent<Button>();
			generic.button1.onClick.AddListener(generic.OnButton1Pressed);
			generic.button1Label = Kit.Label("Label", generic.button1.transform);
			generic.button2 = Kit.UI("Button2", g, typeof(Image), typeof(Button)).GetComponent<Button>();
			generic.button2.onClick.AddListener(generic.OnButton2Pressed);
			generic.button2Label = Kit.Label("Label", generic.button2.transform);

			MyCustomPopup1 custom1 = Popup<MyCustomPopup1>("MyCustomPopup1", popups.transform);
			custom1.ColorImage = Kit.UI("ColorImage", custom1.transform, typeof(Image)).GetComponent<Image>();
			Button("Close", custom1.transform, custom1.Dismiss);
			MyCustomPopup2 custom2 = Popup<MyCustomPopup2>("MyCustomPopup2", popups.transform);
			custom2.NumberLabel = Kit.Label("NumberLabel", custom2.transform);
			Button("Close", custom2.transform, custom2.Dismiss);
			canvas.SetActive(true);
		}

		static T Popup<T>(string name, Transform parent) where T : Component
		{
			GameObject go = Kit.UI(name, parent, typeof(Image));
			go.SetActive(false);
			return go.AddComponent<T>();
		}

		static void Button(string name, Transform parent, System.Action onClick)
		{
			Kit.Label("Text", Kit.Button(name, parent, onClick).transform, name);
		}
	}
}
