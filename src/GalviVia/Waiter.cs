/*
 * A coroutine yielding it waits while MoveNext returns true, that is until Signal sets the flag;
 * Reset rearms it, and Current is always null.
 */
using System.Collections;

namespace GalviVia
{
    // Yielded in a coroutine, waits until Signal() is called.
    public class Waiter : IEnumerator
    {
        private bool signaled;

        public void Signal()
        {
            signaled = true;
        }

        public bool MoveNext()
        {
            return !signaled;
        }

        public void Reset()
        {
            signaled = false;
        }

        public object Current
        {
            get { return null; }
        }
    }
}
