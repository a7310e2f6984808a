using System;
using UnityEngine;

namespace Blaze
{
    // Stand-in for sign-in and Facebook: a local account that is signed in at once; Facebook is not reachable here.
    public static class AccountManager
    {
        public static bool accountconnected;
        public static string userGroup;

        // The sign-in: done at once on first use.
        static AccountManager()
        {
            accountconnected = true;
            Debug.Log("[Account] signed in (local account)");
        }

        public static bool IsFacebookInProductionConfiguration
        {
            get { return false; }
        }

        public static bool WasConnectedToFacebook
        {
            get { return false; }
        }

        public static bool WasFacebookLiked { get; private set; }

        public static void ConnectToFacebook(Action<bool> result)
        {
            Debug.Log("[Account] Facebook sign-in: not connected");
            result(false);
        }

        public static void FacebookLike()
        {
            WasFacebookLiked = true;
            Debug.Log("[Account] Facebook like");
        }

        public static void Restart()
        {
            Debug.Log("[Account] sign-in restarted");
            accountconnected = true;
        }
    }
}
