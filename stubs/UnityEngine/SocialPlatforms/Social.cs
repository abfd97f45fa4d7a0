// Stand-in for Unity's Social API and its local platform (in memory: best score per board, printed leaderboard).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform _active;

        /// <summary>
        /// Only a getter here, lazily creating the in-memory platform; Unity's Social.Active can
        /// also be assigned to swap in another platform.
        /// </summary>
        public static ISocialPlatform Active
        {
            get { return _active ?? (_active = new Local()); }
        }

        // A restart starts a new in-memory platform.
        internal static void reset()
        {
            _active = null;
        }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }

    public class LocalUser : ILocalUser
    {
        public string userName { get; set; } = "Local User";
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback?.Invoke(true);
        }
    }

    public class Local : ISocialPlatform
    {
        private readonly LocalUser _user = new LocalUser();

        public Dictionary<string, long> Scores { get; } = new Dictionary<string, long>();

        public ILocalUser localUser
        {
            get { return _user; }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!_user.authenticated)
            {
                Debug.LogError("Social: the local user is not authenticated");
                callback?.Invoke(false);
                return;
            }
            if (!Scores.TryGetValue(board, out long best) || score > best)
            {
                Scores[board] = score;
            }
            callback?.Invoke(true);
        }

        public void ShowLeaderboardUI()
        {
            Console.WriteLine("[Leaderboard]");
            if (Scores.Count == 0)
            {
                Console.WriteLine("  (no scores)");
            }
            foreach (KeyValuePair<string, long> entry in Scores)
            {
                Console.WriteLine("  " + entry.Key + ": 1. " + _user.userName + " " + entry.Value);
            }
        }
    }
}
