/*
 * Adapts the rhythm game to the IGameController interface. Start and restart both begin with
 * StartMarkerless.InitSLAM. Restart first stops the current song and clears the scores.
 */
using System;
using UnityEngine;
using RENNOTIA.Town.Games;

namespace RENNOTIA.Town.RhythmGirl
{
    public class RhythmGirlController : MonoBehaviour, IGameController
    {
        [SerializeField] private StartMarkerless _startMarkerless;
        [SerializeField] private GuitarGameplay _guitarGameplay;
        [SerializeField] private GameUIPresenter _gameUiPresenter;

        public void PrepareGame()
        {
        }

        public void StartGame()
        {
            _startMarkerless.InitSLAM();
        }

        public void StopGame()
        {
            // GameEnded is raised with a null sender and null result args.
            if (GameEnded != null)
            {
                GameEnded(null,null);
            }
        }

        public void RestartGame()
        {
            // Order: the song is stopped first, then counters and panels are cleared, then
            // InitSLAM runs again.
            _guitarGameplay.StopPlaying();
            _gameUiPresenter.ResetAllUI();
            _startMarkerless.InitSLAM();
        }

        public GameObject RootGameObject
        {
            get { return gameObject; }
        }

        public event EventHandler<GameResultEventArgs> GameEnded;
        public event EventHandler GameStarted;
        public event EventHandler GameExited;
    }
}
