using System;
using System.Collections.Generic;

namespace buffet
{
    /// <summary>
    /// Timers advanced by update(dt). A once timer is removed before its call; a repeating one
    /// waits another interval after each call. Ids start at 1.
    /// </summary>
    public class GameTimer
    {
        private class Timer
        {
            public float interval;
            public float left;
            public bool once;
            public Action callback;
        }

        private long _lastId;
        private Dictionary<long, Timer> _timers = new Dictionary<long, Timer>();

        public long addTimer(float seconds, bool once, Action callback)
        {
            var timer = new Timer();
            timer.interval = seconds;
            timer.left = seconds;
            timer.once = once;
            timer.callback = callback;
            _timers[++_lastId] = timer;
            return _lastId;
        }

        public void removeTimer(long id)
        {
            _timers.Remove(id);
        }

        public void removeAllTimer()
        {
            _timers.Clear();
        }

        public void update(float dt)
        {
            // Ids are copied first: a callback may add or remove timers. A timer removed by an
            // earlier callback in this pass does not fire.
            foreach (long id in new List<long>(_timers.Keys))
            {
                Timer timer;
                if (!_timers.TryGetValue(id, out timer))
                    continue;
                timer.left -= dt;
                if (timer.left > 0)
                    continue;
                if (timer.once)
                    _timers.Remove(id);
                else
                    timer.left += timer.interval;
                timer.callback();
            }
        }
    }
}
