using System;

namespace Assets.Game.Scripts.Data
{
    public static class ConstValue
    {
        /// <summary>
        /// Minutes to wait for the next free gold box after the n-th claim (the last one repeats).
        /// </summary>
        private static readonly int[] INTERVAL_MINUTES = new int[] { 5, 10, 30, 60, 120 };

        public static string GetRandomNickname()
        {
            return "Player" + UnityEngine.Random.Range(1000, 10000);
        }

        public static int GetNextIntervalMinute(int claimsSoFar)
        {
            return INTERVAL_MINUTES[Math.Min(Math.Max(claimsSoFar - 1, 0), INTERVAL_MINUTES.Length - 1)];
        }
    }
}
