/*
 * A base class for popups: it holds a priority and hands itself to the PopupManager singleton to
 * be shown or dismissed.
 */
using UnityEngine;

namespace Blaze
{
    public class PopupBase : MonoBehaviour
    {
        public AudioClip ShowSound;
        public AudioClip DismissSound;

        /// <summary>
        /// Set by the constructor; subclasses can change it through the protected setter, as
        /// GenericPopup does each time it is shown.
        /// </summary>
        private PopupPriority priority;

        protected PopupBase( PopupPriority priority = PopupPriority.Generic )
        {
            this.priority = priority;
        }

        public PopupPriority Priority
        {
            get
            {
                return priority;
            }

            protected set
            {
                priority = value;
            }
        }

        protected void Show()
        {
            PopupManager.Instance.ShowPopup( this );
        }

        public virtual void Dismiss()
        {
            PopupManager.Instance.DismissPopup( this );
        }
    }
}
