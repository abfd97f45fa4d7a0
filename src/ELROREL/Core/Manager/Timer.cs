/*
 * Per-timer state that TimerManager reads and writes. A count of 1 or 0 fires once, a negative
 * count repeats without end, and Stop drops the timer at the next update.
 */
using System;

namespace ELROREL.Core.Manager
{
    public enum TimerStateType
    {
        Run,
        Stop
    }

    public class Timer
    {
        public Action<Timer> callback;
        public float interval;
        public int count;
        public float elapsed;
        public TimerStateType state = TimerStateType.Run;

        public Timer(Action<Timer> callback, float interval, int count = 1)
        {
            this.callback = callback;
            this.interval = interval;
            this.count = count;
        }
    }
}
