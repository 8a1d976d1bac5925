/*
 * Records named time intervals measured in real time since startup. Only one interval runs at a
 * time. StopTimer turns the newest entry's start timestamp into an elapsed duration. Lookups and
 * totals read those stored values.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RENNOTIA.Town.RhythmGirl
{
    public class Timer
    {
        private List<TimerData> Timers;
        private bool _running;

        public Timer()
        {
            Timers = new List<TimerData>();
        }

        public void StartTimer(string name)
        {
            // Starting a timer first closes the previous one if it still runs, so intervals never
            // overlap.
            StopTimer();
            TimerData timer = new TimerData();
            timer.Time = Time.realtimeSinceStartup;
            timer.Name = name;
            Timers.Add(timer);
            _running = true;
        }
        public void StopTimer()
        {
            if (Timers.Count == 0 || !_running)
                return;
            _running = false;
            TimerData timer = Timers[Timers.Count - 1];
            // The last entry's start timestamp becomes its elapsed duration, then the entry is put
            // back in the same last position.
            timer.Time = Time.realtimeSinceStartup - timer.Time;
            Timers.RemoveAt(Timers.Count - 1);
            Timers.Add(timer);
        }
        /// <summary>
        /// Returns the first entry with a matching name, or 0 if none matches. If that entry is
        /// still running, its Time still holds the start timestamp, not a duration.
        /// </summary>
        public float GetTime(string name)
        {
            for (int i = 0; i < Timers.Count; i++)
            {
                TimerData timer = Timers[i];
                if (timer.Name == name)
                {
                    return Timers[i].Time;
                }
            }
            return 0;
        }
        /// <summary>
        /// Returns the class's own list, so changes made by the caller affect this Timer.
        /// </summary>
        public List<TimerData> GetTimers()
        {
            return Timers;
        }
        public void Clear()
        {
            Timers.Clear();
        }
        /// <summary>
        /// Sums every entry. An entry that is still running adds its start timestamp rather than a
        /// duration.
        /// </summary>
        public float GetTotalTime()
        {
            float result = 0;
            for (int i = 0; i < Timers.Count; i++)
            {
                result += Timers[i].Time;
            }
            return result;
        }
    }
}
