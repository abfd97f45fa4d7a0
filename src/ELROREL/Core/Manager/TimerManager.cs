/*
 * Holds registered timers and advances them by the delta given to Update, calling each callback
 * once for every whole interval that has elapsed. Update walks a snapshot of the list, so a
 * callback can register new timers, which then start counting on the next update. At the end of
 * each pass it drops every timer that is in Stop, whether its count ran out or someone set it.
 */
using System;
using System.Collections.Generic;

namespace ELROREL.Core.Manager
{
    public class TimerManager
    {
        private readonly List<Timer> _timers = new List<Timer>();
        private readonly List<Timer> _running = new List<Timer>();

        public Timer Regist(Action<Timer> callback, float interval, int count = 1)
        {
            return Regist(new Timer(callback, interval, count));
        }

        public Timer Regist(Timer timer)
        {
            if (!_timers.Contains(timer))
            {
                _timers.Add(timer);
            }
            return timer;
        }

        public void Update(float deltaTime)
        {
            _running.Clear();
            _running.AddRange(_timers);
            foreach (Timer t in _running)
            {
                if (t.state != TimerStateType.Run)
                {
                    continue;
                }
                t.elapsed += deltaTime;
                // One update can catch up several intervals. With an interval of 1 and a delta of
                // 2.5, the callback fires twice and 0.5 carries over.
                while (t.state == TimerStateType.Run && t.elapsed >= t.interval)
                {
                    t.elapsed -= t.interval;
                    if (t.count > 0)
                    {
                        t.count--;
                    }
                    if (t.callback != null)
                    {
                        t.callback(t);
                    }
                    if (t.count == 0)
                    {
                        t.state = TimerStateType.Stop;
                    }
                    // An interval of zero or less would never reduce elapsed and would loop
                    // forever, so such a timer fires only once per update.
                    if (t.interval <= 0f)
                    {
                        break;
                    }
                }
            }
            _running.Clear();
            _timers.RemoveAll(t => t.state == TimerStateType.Stop);
        }

        public void RemoveAll()
        {
            foreach (Timer t in _timers)
            {
                t.state = TimerStateType.Stop;
            }
            _timers.Clear();
        }
    }
}
