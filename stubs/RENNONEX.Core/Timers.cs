// Stand-in for the maker's framework RENNONEX.Core: timers counted down by the game time.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using RENNONEX.Core.Animation;
using RENNONEX.Core.Interfaces;

namespace RENNONEX.Core.Animation
{
    /// <summary>
    /// Runs count intervals one after the other; Enabled while running.
    /// </summary>
    public class TimeBasedAnimation
    {
        private TimeSpan interval;
        private TimeSpan left;
        private int count;

        public bool Enabled { get; private set; }

        public void Start(TimeSpan interval, int count)
        {
            this.interval = left = interval;
            this.count = count;
            Enabled = count > 0;
        }

        public void Stop()
        {
            Enabled = false;
        }

        public void Update(GameTime gameTime)
        {
            if (!Enabled) return;
            left -= gameTime.ElapsedGameTime;
            while (Enabled && left <= TimeSpan.Zero)
            {
                left += interval;
                Enabled = --count > 0;
            }
        }
    }
}

namespace RENNONEX.Core.Timer
{
    public class SimpleTimer : TimeBasedAnimation
    {
        public void Start(TimeSpan duration)
        {
            Start(duration, 1);
        }
    }

    /// <summary>
    /// Named timers: CheckTimer is true while a timer is not running, CheckTimerState once it ran out since its start.
    /// </summary>
    public class TimerController : ITimerController
    {
        private class Entry : SimpleTimer
        {
            public TimeSpan Duration;
            public bool Fired;
        }

        private Dictionary<string, Entry> timers = new Dictionary<string, Entry>();

        public void AddTimer(string name, TimeSpan duration)
        {
            timers[name] = new Entry { Duration = duration };
        }

        public void StartTimer(string name)
        {
            Entry timer = timers[name];
            timer.Fired = false;
            timer.Start(timer.Duration);
        }

        public void StartTimer(string name, TimeSpan duration)
        {
            timers[name].Duration = duration;
            StartTimer(name);
        }

        public void StopTimer(string name)
        {
            timers[name].Stop();
        }

        public bool CheckTimer(string name)
        {
            return !timers[name].Enabled;
        }

        public bool CheckTimerState(string name)
        {
            return timers[name].Fired;
        }

        public void SetTimerState(string name)
        {
            StopTimer(name);
            timers[name].Fired = true;
        }

        public void Update(GameTime gameTime)
        {
            foreach (Entry timer in timers.Values)
            {
                if (timer.Enabled)
                {
                    timer.Update(gameTime);
                    timer.Fired = !timer.Enabled;
                }
            }
        }
    }
}
