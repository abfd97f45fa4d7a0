/*
 * Advances the shared TimerManager once per frame by unscaled time, so its timers ignore
 * Time.timeScale.
 */
using UnityEngine;

namespace ELROREL.Core.Manager
{
    public class TimeManager : MonoBehaviour
    {
        public TimerManager timerManager = new TimerManager();

        void Update()
        {
            timerManager.Update(Time.unscaledDeltaTime);
        }
    }
}
