/*
 * Base for screens: Activate and Deactivate forward to overridable hooks, and Refresh is an empty
 * virtual that subclasses may replace.
 */
using UnityEngine;

namespace GalviVia
{
    public class ScreenBase : MonoBehaviour
    {
        public void Activate()
        {
            OnActivate();
        }

        public void Deactivate()
        {
            OnDeactivate();
        }

        protected virtual void OnActivate()
        {
        }

        protected virtual void OnDeactivate()
        {
        }

        public virtual void Refresh()
        {
        }
    }
}
