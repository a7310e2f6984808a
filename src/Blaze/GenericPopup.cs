/*
 * A reusable popup with a title, a message, an optional icon and one or two buttons. Callers fill
 * it through Show, which stores a callback for each button. Each button handler runs its stored
 * callback and then dismisses the popup through PopupBase.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Blaze
{
    public class GenericPopup : PopupBase
    {
        public Text title;
        public Text message;
        public Button button1;
        public Button button2;
        public Image image;
        public Text button1Label;
        public Text button2Label;
        public Sprite[] Icons;

        private Action button1Callback;
        private Action button2Callback;

        public GenericPopup() : base(PopupPriority.Generic)
        {
        }

        public void Show(PopupPriority priority, string title, string message, string button1Text, Action button1Callback, int? icon = null)
        {
            // Passes an empty second label, which hides the second button.
            Show(priority, title, message, button1Text, button1Callback, string.Empty, null, icon);
        }

        public void Show(PopupPriority priority, string title, string message, string button1Text,
            Action button1Callback, string button2Text, Action button2Callback, int? icon = null)
        {
            // Priority is set before the base Show, so the popup carries this call's priority
            // rather than the constructor's Generic one when it is handed to PopupManager.
            Priority = priority;

            this.title.text = title;
            this.message.text = message;
            button1Label.text = button1Text;
            this.button1Callback = button1Callback;
            button2.gameObject.SetActive(!string.IsNullOrEmpty(button2Text));
            button2Label.text = button2Text;
            this.button2Callback = button2Callback;
            if (icon.HasValue)
            {
                // icon is an index into Icons and must be within the array's bounds.
                image.sprite = Icons[icon.Value];
                image.gameObject.SetActive( true );
            }
            else
            {
                image.gameObject.SetActive(false);
            }
            Show();
        }

        public void OnButton1Pressed()
        {
            if (button1Callback != null)
            {
                button1Callback();
            }

            // Dismiss runs even when no callback was given, so either button closes the popup.
            Dismiss();
        }

        public void OnButton2Pressed()
        {
            if (button2Callback != null)
            {
                button2Callback();
            }

            Dismiss();
        }
    }
}
