/*
 * Converts between seconds and beats at a tempo, e.g. 2 seconds at 120 bpm is 4 beats.
 */
using UnityEngine;

namespace RENNOTIA.Town.RhythmGirl
{
    public static class MyMath
    {
        public static float SecondsToBeats(float seconds, float bpm)
        {
            return seconds * bpm / 60f;
        }

        public static float BeatsToSeconds(float beats, float bpm)
        {
            return beats * 60f / bpm;
        }
    }
}
