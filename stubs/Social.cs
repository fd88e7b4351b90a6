// Stands in for the sign-in service (Social, the game services): the player is never signed in,
// and every report answers false.
using System;

namespace UnityEngine
{
    public static class Social
    {
        public class LocalUser
        {
            public bool authenticated { get { return false; } }
        }

        public static LocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
    }
}
