/*
 * Every event carries its arguments, joined with commas, followed by the player figures held in
 * superparameters. Callers reach the single shared object through Instance and update
 * superparameters first, so each line shows the current level, XP, soft and hard cash, energy and
 * crowns. Every Track method funnels into the private Track, and nothing leaves the log.
 */
using UnityEngine;

namespace Blaze
{
    // Analytics events, each printed as one line; the analytics service behind them is not rebuilt.
    public class AnalyticsManager
    {
        public enum PLAYER_STEP
        {
            GAIN_NEW_SPELL_POINT
        }

        public class SuperParameters
        {
            public string dataBackend;
            public int hardCashCurrent;
            public int softCashCurrent;
            public int energyCurrent;
            public int xpCurrent;
            public int crownsCurrent;
            public int playerLevel;
        }

        public static bool DebugMode;

        /// <summary>
        /// Created by the static initializer, so Instance is never null.
        /// </summary>
        private static AnalyticsManager instance = new AnalyticsManager();

        public SuperParameters superparameters = new SuperParameters();

        public static AnalyticsManager Instance
        {
            get { return instance; }
        }

        public void TrackPlayerStep(int step)
        {
            Track("PlayerStep", step);
        }

        /// <summary>
        /// The enum overload logs the step by its name (GAIN_NEW_SPELL_POINT), while the int
        /// overload above logs a bare number, both under "PlayerStep".
        /// </summary>
        public void TrackPlayerStep(PLAYER_STEP step)
        {
            Track("PlayerStep", step);
        }

        public void TrackUpdateStart()
        {
            Track("UpdateStart");
        }

        public void TrackUpdateFinish()
        {
            Track("UpdateFinish");
        }

        public void TrackGameFreeze()
        {
            Track("GameFreeze");
        }

        public void TrackEvolveSpirit(string spiritID, int level)
        {
            Track("EvolveSpirit", spiritID, level);
        }

        public void TrackFacebookTutorialComplete(string missionID)
        {
            Track("FacebookTutorialComplete", missionID);
        }

        public void TrackMatchStart(string levelID)
        {
            Track("MatchStart", levelID);
        }

        public void TrackMatchComplete(string opponentName, int suns)
        {
            Track("MatchComplete", opponentName, suns);
        }

        public void TrackMissionStart(string missionID)
        {
            Track("MissionStart", missionID);
        }

        public void TrackMissionComplete(string missionID)
        {
            Track("MissionComplete", missionID);
        }

        public void TrackOpenTicket(string ticketID, string spiritID, int cost)
        {
            Track("OpenTicket", ticketID, spiritID, cost);
        }

        /// <summary>
        /// Example: Track("MatchComplete", "Rival", 3) logs "[Analytics] MatchComplete(Rival, 3)
        /// level …", and Track("UpdateStart") logs "UpdateStart()". string.Join writes a null value
        /// as an empty string.
        /// </summary>
        private void Track(string eventName, params object[] values)
        {
            Debug.Log("[Analytics] " + eventName + "(" + string.Join(", ", values) + ") level " + superparameters.playerLevel +
                " xp " + superparameters.xpCurrent + " soft cash " + superparameters.softCashCurrent +
                " hard cash " + superparameters.hardCashCurrent + " energy " + superparameters.energyCurrent +
                " crowns " + superparameters.crownsCurrent);
        }
    }
}
