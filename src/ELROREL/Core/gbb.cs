/*
 * Creates one root object named "[ELROREL]" on first use, carrying a SoundManager, a UIManager and
 * a TimeManager, and returns them through static getters. Each getter calls make first, and
 * DontDestroyOnLoad keeps the root across scene loads. GetRandomPitch returns a pitch around 1: a
 * range of 0.1 gives a value from 0.9 to 1.1.
 */
using UnityEngine;
using ELROREL.Audio;
using ELROREL.Core.Manager;

namespace ELROREL.Core
{
    public static class gbb
    {
        private static GameObject _root;
        private static SoundManager _soundManager;
        private static UIManager _uiManager;
        private static TimeManager _timeManager;

        public static SoundManager GetSoundManager
        {
            get { make(); return _soundManager; }
        }

        public static UIManager GetUIManager
        {
            get { make(); return _uiManager; }
        }

        public static TimeManager GetTimeManager
        {
            get { make(); return _timeManager; }
        }

        public static float GetRandomPitch(float range)
        {
            return 1f + Random.Range(-range, range);
        }

        private static void make()
        {
            // Unity's equality makes a destroyed root compare as null, so make would then rebuild
            // the root and all three managers.
            if (_root != null)
            {
                return;
            }
            _root = new GameObject("[ELROREL]");
            Object.DontDestroyOnLoad(_root);
            _soundManager = _root.AddComponent<SoundManager>();
            _uiManager = _root.AddComponent<UIManager>();
            _timeManager = _root.AddComponent<TimeManager>();
        }
    }
}
