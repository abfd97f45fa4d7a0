/*
 * Sets up Google Play Games as the backend for Unity's Social API and wraps sign-in, score
 * reporting and the leaderboard UI in a lazily created singleton. Authenticate configures and
 * activates the platform before signing in, and the other calls go through Social, so Authenticate
 * should come first. Results are only logged, with no retries.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using ELROREL.Core;

namespace Assets.Game.Scripts.Data
{
    public class SocialHelper
    {
        #region 单例
        private static SocialHelper _Instance;
        private SocialHelper() { }
        public static SocialHelper Instance
        {
            get
            {
                if (_Instance == null) { _Instance = new SocialHelper(); }
                return _Instance;
            }
        }
        #endregion

        public void Authenticate(bool enableLog)
        {
            // The configuration must be set before Activate, which makes Social.* calls route to
            // Play Games.
            PlayGamesPlatform.InitializeInstance(PlayGamesClientConfiguration.DefaultConfiguration);
            PlayGamesPlatform.DebugLogEnabled = enableLog;
            PlayGamesPlatform.Activate();

            // Skips the sign-in request when the local user is already authenticated.
            if (!Social.localUser.authenticated)
            {
                Social.localUser.Authenticate(onAndroidAuthenticateHandler);
            }
        }

        private void onIOSAuthenticateHandler(bool result)
        {
            Debuger.Log("[SocialHelper IOS]: Authenticate result = " + result.ToString());
        }

        private void onAndroidAuthenticateHandler(bool result)
        {
            Debuger.Log("[SocialHelper Android]: Authenticate result = " + result.ToString());
        }

        /// <summary>
        /// board is the leaderboard id; the outcome is only logged.
        /// </summary>
        public void ReportScore(long score,string board)
        {
            Social.ReportScore(score, board, onAndroidReportScoreHandler);
        }

        private void onIOSReportScoreHandler(bool result)
        {
            Debuger.Log("[SocialHelper IOS]: ReportScore result = " + result.ToString());
        }

        private void onAndroidReportScoreHandler(bool result)
        {
            Debuger.Log("[SocialHelper Android]: ReportScore result = " + result.ToString());
        }

        public void ShowLeaderBoard()
        {
            Debuger.Log("[SocialHelper]: ShowLeaderBoard");
            Social.ShowLeaderboardUI();
        }
    }

}
