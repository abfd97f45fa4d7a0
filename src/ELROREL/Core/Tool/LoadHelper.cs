/*
 * Loads scenes by name through SceneManager. The overload with a callback also starts a coroutine
 * on the shared TimeManager. That coroutine checks once per frame, starting the frame after the
 * call, until the active scene's name equals the requested name, then invokes the callback.
 */
using System;
using System.Collections;
using UnityEngine.SceneManagement;

namespace ELROREL.Core.Tool
{
    public static class LoadHelper
    {
        public static void LoadScene(string name)
        {
            SceneManager.LoadScene(name);
        }

        public static void LoadScene(string name, Action callback)
        {
            SceneManager.LoadScene(name);
            if (callback != null)
            {
                gbb.GetTimeManager.StartCoroutine(waitLoaded(name, callback));
            }
        }

        private static IEnumerator waitLoaded(string name, Action callback)
        {
            do
            {
                yield return null;
            }
            while (SceneManager.GetActiveScene().name != name);
            callback();
        }
    }
}
