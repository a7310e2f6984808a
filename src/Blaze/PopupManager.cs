/*
 * Awake publishes the manager through the static Instance and adds the one AudioSource that plays
 * every popup's show and dismiss sound. ShowPopup opens a popup at once when none is showing,
 * preempts the current one when the new priority is strictly higher, and queues it otherwise.
 * DismissPopup hides the current popup and opens the highest-priority waiter. Generic and error
 * popups are fresh copies of the GenericPopup child and are destroyed when dismissed, while other
 * children are only hidden and reused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Blaze
{
    // Shows one popup (a child of this object) at a time: the one of the highest priority; the others wait in the queue.
    public class PopupManager : MonoBehaviour
    {
        /// <summary>
        /// Set by Awake, so it is null until that runs; the last manager to wake wins.
        /// </summary>
        private static PopupManager instance;

        private PopupBase current;
        private List<PopupBase> queue = new List<PopupBase>();
        /// <summary>
        /// Only the clones made by NewGenericPopup are listed here, so DismissPopup destroys those
        /// and never the template children.
        /// </summary>
        private List<PopupBase> copies = new List<PopupBase>();
        private AudioSource audioSource;

        public static PopupManager Instance
        {
            get
            {
                return instance;
            }
        }

        void Awake()
        {
            instance = this;
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        /// <summary>
        /// Returns the first direct child with a T component in hierarchy order, active or not.
        /// Copies are parented after the template, so GetPopup&lt;GenericPopup&gt; finds the
        /// template.
        /// </summary>
        public T GetPopup<T>() where T : PopupBase
        {
            foreach (Transform child in transform)
            {
                T popup = child.GetComponent<T>();
                if (popup != null)
                {
                    return popup;
                }
            }
            return null;
        }

        public void ShowGeneric(string title, string message, string button1Text, Action button1Callback,
            string button2Text, Action button2Callback, int? icon = null)
        {
            NewGenericPopup().Show(PopupPriority.Generic, title, message, button1Text, button1Callback, button2Text, button2Callback, icon);
        }

        public void ShowError(string title, string message, Action callback, int? icon = null)
        {
            NewGenericPopup().Show(PopupPriority.Error, title, message, "OK", callback, icon);
        }

        public void ShowPopup(PopupBase popup)
        {
            // A popup that is already showing or waiting is not added a second time.
            if (popup == current || queue.Contains(popup))
            {
                return;
            }

            if (current == null)
            {
                Open(popup);
            }
            else if (popup.Priority > current.Priority)
            {
                // The preempted popup goes to the front of the queue. Example: a Generic popup is
                // showing and an Error arrives; the Generic popup is hidden at index 0 and returns
                // first once the Error is dismissed.
                current.gameObject.SetActive(false);
                queue.Insert(0, current);
                Open(popup);
            }
            else
            {
                // An equal priority does not preempt, so same-priority popups wait their turn.
                queue.Add(popup);
            }
        }

        public void DismissPopup(PopupBase popup)
        {
            // Removing the popup from the queue first lets a waiting popup be dismissed before it
            // is ever shown.
            queue.Remove(popup);
            if (popup == current)
            {
                popup.gameObject.SetActive(false);
                Play(popup.DismissSound);
                current = null;
                ShowNext();
            }

            // Copies are destroyed only after ShowNext has run; a template child is just hidden.
            if (copies.Remove(popup))
            {
                Destroy(popup.gameObject);
            }
        }

        // Each generic or error popup is a copy of the GenericPopup child, so that several can wait in the queue.
        private GenericPopup NewGenericPopup()
        {
            GameObject copy = Instantiate(GetPopup<GenericPopup>().gameObject);
            // worldPositionStays false keeps the template's local layout under this object.
            copy.transform.SetParent(transform, false);
            GenericPopup popup = copy.GetComponent<GenericPopup>();
            copies.Add(popup);
            return popup;
        }

        private void ShowNext()
        {
            if (queue.Count == 0)
            {
                return;
            }

            PopupBase next = queue[0];
            // The comparison is strict, so among equal priorities the earliest in the queue wins,
            // which keeps each priority first-in first-out.
            foreach (PopupBase popup in queue)
            {
                if (popup.Priority > next.Priority)
                {
                    next = popup;
                }
            }
            queue.Remove(next);
            Open(next);
        }

        private void Open(PopupBase popup)
        {
            current = popup;
            popup.gameObject.SetActive(true);
            Play(popup.ShowSound);
        }

        private void Play(AudioClip clip)
        {
            // Replacing the clip on the single source cuts off any sound still playing.
            audioSource.clip = clip;
            audioSource.Play();
        }
    }
}
