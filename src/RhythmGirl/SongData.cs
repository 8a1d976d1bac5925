using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Town.RhythmGirl
{
    /// <summary>
    /// One song of the playlist: its name and band, its audio, its tempo and its chart, whose note
    /// times and lengths are in beats.
    /// </summary>
    [Serializable]
    public class SongData
    {
        public string Name;
        public string Band;
        public AudioClip BackgroundSong;
        public float Bpm;
        /// <summary>
        /// In time order: notes are put on the strings in list order.
        /// </summary>
        public List<Note> Notes = new List<Note>();
    }
}
