// Stand-in for Unity's runtime statics: Time, Debug, Application, Screen, QualitySettings, Input and touches.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class Time
    {
        internal static double _time;
        internal static double _unscaledTime;
        internal static float _deltaTime;
        internal static float _unscaledDeltaTime;
        internal static bool _inFixedStep;
        private static int _frameCount;
        private static float _timeScale = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float time
        {
            get { return (float)_time; }
        }

        public static float deltaTime
        {
            get { return _inFixedStep ? fixedDeltaTime : _deltaTime; }
        }

        public static float unscaledTime
        {
            get { return (float)_unscaledTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return _unscaledDeltaTime; }
        }

        public static float realtimeSinceStartup
        {
            // Advances only with the frame steps summed by beginFrame, so it always equals
            // unscaledTime; Unity reads the real clock, which also moves during a frame.
            get { return (float)_unscaledTime; }
        }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = Math.Max(0f, value); }
        }

        public static int frameCount
        {
            get { return _frameCount; }
        }

        internal static void beginFrame(float dt)
        {
            _frameCount++;
            _unscaledDeltaTime = dt;
            _deltaTime = dt * _timeScale;
            _time += _deltaTime;
            _unscaledTime += dt;
        }

        internal static void reset()
        {
            _time = _unscaledTime = 0;
            _deltaTime = _unscaledDeltaTime = 0f;
            _frameCount = 0;
            _timeScale = 1f;
            fixedDeltaTime = 0.02f;
            _inFixedStep = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        /// <summary>
        /// Only this method raises Application.logMessageReceived here; in Unity, Log, LogWarning
        /// and LogError raise it as well.
        /// </summary>
        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
            if (Application.logMessageReceived != null)
            {
                Application.logMessageReceived(exception.Message, exception.StackTrace, LogType.Exception);
            }
        }
    }

    public enum LogType
    {
        Exception
    }

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public enum SystemLanguage
    {
        Chinese, English, ChineseSimplified, ChineseTraditional
    }

    public static class Application
    {
        public static LogCallback logMessageReceived;

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                // Every culture other than Chinese reports English here, where Unity names the
                // system's own language.
                if (culture.TwoLetterISOLanguageName != "zh")
                {
                    return SystemLanguage.English;
                }
                string n = culture.Name;
                return n.Contains("Hant") || n.EndsWith("TW") || n.EndsWith("HK") || n.EndsWith("MO") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 in this stub; Unity reports the real window or display size.
        /// </summary>
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }
    }

    public static class QualitySettings
    {
        private static int _level = 1;

        public static string[] names
        {
            // Two fixed levels, and every setter ignores applyExpensiveChanges; Unity takes the
            // levels from the project's quality settings.
            get { return new[] { "Low", "High" }; }
        }

        public static int GetQualityLevel()
        {
            return _level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            _level = Mathf.Clamp(index, 0, names.Length - 1);
        }

        public static void IncreaseLevel(bool applyExpensiveChanges = false)
        {
            SetQualityLevel(_level + 1);
        }

        public static void DecreaseLevel(bool applyExpensiveChanges = false)
        {
            SetQualityLevel(_level - 1);
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static Touch[] _touches = new Touch[0];

        public static void SetTouches(params Touch[] touches)
        {
            _touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        }

        public static Touch[] touches
        {
            get { return (Touch[])_touches.Clone(); }
        }

        public static int touchCount
        {
            get { return _touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal readonly System.Collections.Generic.Stack<System.Collections.IEnumerator> _stack = new System.Collections.Generic.Stack<System.Collections.IEnumerator>();
        internal bool _done;
        internal int _resumeFrame;
        internal double _wakeTime;
        internal Coroutine _waitFor;
    }
}
