// Stand-in for Google Play Games (PlayGamesPlatform): Social calls stay on the engine's local Social platform.
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform _instance;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayGamesPlatform(PlayGamesClientConfiguration.DefaultConfiguration);
                }
                return _instance;
            }
        }

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            _instance = new PlayGamesPlatform(configuration);
        }

        // Social.Active is left on the engine's local platform, which plays the part of Play Games here.
        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }
    }
}
