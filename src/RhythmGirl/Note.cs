/*
 * Holds one note's time, string index and length, serializable by Unity.
 */
using System;

namespace RENNOTIA.Town.RhythmGirl
{
    [Serializable]
    public class Note
    {
        public float Time;
        public int StringIndex;
        public float Length;
    }
}
