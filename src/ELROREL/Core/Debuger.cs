/*
 * Thin wrappers that pass messages straight to Unity's Debug log and warning log.
 */
namespace ELROREL.Core
{
    public static class Debuger
    {
        public static void Log(object message)
        {
            UnityEngine.Debug.Log(message);
        }

        public static void LogWarning(object message)
        {
            UnityEngine.Debug.LogWarning(message);
        }
    }
}
