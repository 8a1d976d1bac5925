using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Town.RhythmGirl
{
    /// <summary>
    /// Plays a song of the playlist with the SongPlayer and KeyboardControl beside it: notes come down
    /// their strings toward the string buttons, and a press of a string is judged perfect, good or ok
    /// by how far it is from the note's time; a note passed unhit is a miss.
    /// </summary>
    public class GuitarGameplay : MonoBehaviour
    {
        public SongData[] Playlist;
        /// <summary>
        /// Put on a note's string and tinted with its string button's colour.
        /// </summary>
        public GameObject NotePrefab;

        public EventHandler OnPerfect;
        public EventHandler OnGood;
        public EventHandler OnOk;
        public EventHandler OnMiss;
        public EventHandler OnSongPause;
        public EventHandler OnSongFinish;

        private SongPlayer _songPlayer;
        private KeyboardControl _keyboardControl;
        private bool _isPlaying;
        private int _nextNoteIndex;
        /// <summary>
        /// Notes on the strings not yet judged, in time order, and the objects of all shown notes.
        /// </summary>
        private List<Note> _notesOnStrings = new List<Note>();
        private Dictionary<Note, GameObject> _noteObjects = new Dictionary<Note, GameObject>();
        /// <summary>
        /// Hit notes with a length stay on their string button while the string is held.
        /// </summary>
        private List<Note> _heldNotes = new List<Note>();
        private int _numNotesHit;
        private int _numNotesMissed;

        /// <summary>
        /// Seconds off the note's time within which a press is perfect, good or ok; a note more than
        /// the ok time past is missed.
        /// </summary>
        private float _perfectTime = 0.05f;
        private float _goodTime = 0.1f;
        private float _okTime = 0.2f;
        /// <summary>
        /// A note is shown this many beats ahead and comes this far down its string each beat.
        /// </summary>
        private float _beatsShownInAdvance = 4f;
        private float _noteDistancePerBeat = 1f;

        private void Awake()
        {
            _songPlayer = GetComponent<SongPlayer>();
            _keyboardControl = GetComponent<KeyboardControl>();
        }

        public SongData[] GetPlaylist()
        {
            return Playlist;
        }

        public void StartPlaying(int songIndex)
        {
            StopPlaying();
            _numNotesHit = 0;
            _numNotesMissed = 0;
            _nextNoteIndex = 0;
            _songPlayer.SetSong(Playlist[songIndex]);
            _songPlayer.Play();
            _isPlaying = true;
        }

        public void StopPlaying()
        {
            _isPlaying = false;
            _songPlayer.Stop();
            foreach (var noteObject in _noteObjects.Values)
            {
                Destroy(noteObject);
            }
            _noteObjects.Clear();
            _notesOnStrings.Clear();
            _heldNotes.Clear();
        }

        public float GetNumNotesHit()
        {
            return _numNotesHit;
        }

        public float GetNumNotesMissed()
        {
            return _numNotesMissed;
        }

        private void Update()
        {
            // A paused song is left as it is until the SongPlayer plays again.
            if (!_isPlaying || _songPlayer.IsPaused())
                return;

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                _songPlayer.Pause();
                Raise(OnSongPause);
                return;
            }

            // The audio has ended by itself.
            if (!_songPlayer.IsPlaying())
            {
                StopPlaying();
                Raise(OnSongFinish);
                return;
            }

            float beat = _songPlayer.GetCurrentBeat();
            ShowComingNotes(beat);
            for (int stringIndex = 0; stringIndex < 4; stringIndex++)
            {
                if (_keyboardControl.WasButtonJustPressed(stringIndex))
                {
                    JudgePress(stringIndex, beat);
                }
            }
            MissPassedNotes(beat);
            MoveNotes(beat);
        }

        private void ShowComingNotes(float beat)
        {
            var notes = _songPlayer.Song.Notes;
            while (_nextNoteIndex < notes.Count && notes[_nextNoteIndex].Time <= beat + _beatsShownInAdvance)
            {
                var note = notes[_nextNoteIndex++];
                var stringButton = _keyboardControl.GetStringButton(note.StringIndex);
                var noteObject = Instantiate(NotePrefab, stringButton.transform.parent);
                noteObject.GetComponent<Renderer>().material.color = stringButton.GetComponent<StringButton>().Color;
                _noteObjects.Add(note, noteObject);
                _notesOnStrings.Add(note);
            }
        }

        /// <summary>
        /// Judges the press against the string's next note; a press too early for it is ignored.
        /// </summary>
        private void JudgePress(int stringIndex, float beat)
        {
            var note = _notesOnStrings.Find(n => n.StringIndex == stringIndex);
            if (note == null)
                return;

            float offset = Mathf.Abs(MyMath.BeatsToSeconds(note.Time - beat, _songPlayer.Song.Bpm));
            EventHandler rating;
            if (offset <= _perfectTime)
                rating = OnPerfect;
            else if (offset <= _goodTime)
                rating = OnGood;
            else if (offset <= _okTime)
                rating = OnOk;
            else
                return;

            _numNotesHit++;
            _notesOnStrings.Remove(note);
            if (note.Length > 0)
            {
                _heldNotes.Add(note);
            }
            else
            {
                RemoveNoteObject(note);
            }
            Raise(rating);
        }

        private void MissPassedNotes(float beat)
        {
            while (_notesOnStrings.Count > 0 &&
                   MyMath.BeatsToSeconds(beat - _notesOnStrings[0].Time, _songPlayer.Song.Bpm) > _okTime)
            {
                _numNotesMissed++;
                RemoveNoteObject(_notesOnStrings[0]);
                _notesOnStrings.RemoveAt(0);
                Raise(OnMiss);
            }
        }

        /// <summary>
        /// Unjudged notes come down their strings; a held note stays on its string button until its
        /// length has passed or its string is let go.
        /// </summary>
        private void MoveNotes(float beat)
        {
            foreach (var note in _notesOnStrings)
            {
                var stringButton = _keyboardControl.GetStringButton(note.StringIndex).transform;
                _noteObjects[note].transform.localPosition = stringButton.localPosition +
                    Vector3.forward * (note.Time - beat) * _noteDistancePerBeat;
            }

            for (int i = _heldNotes.Count - 1; i >= 0; i--)
            {
                var note = _heldNotes[i];
                _noteObjects[note].transform.localPosition = _keyboardControl.GetStringButton(note.StringIndex).transform.localPosition;
                if (!_keyboardControl.IsButtonPressed(note.StringIndex) || beat > note.Time + note.Length)
                {
                    RemoveNoteObject(note);
                    _heldNotes.RemoveAt(i);
                }
            }
        }

        private void RemoveNoteObject(Note note)
        {
            Destroy(_noteObjects[note]);
            _noteObjects.Remove(note);
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }
    }
}
