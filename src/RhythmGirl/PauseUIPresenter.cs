/*
 * Handles the pause panel's buttons. Resume restarts the SongPlayer and then raises OnSongResume,
 * which GameUIPresenter sets to bring back the in-game panel. Back stops gameplay and returns to
 * the start menu through GameUIPresenter.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.RhythmGirl
{
    public class PauseUIPresenter : MonoBehaviour
    {
        [SerializeField] private GuitarGameplay _guitarGameplay;
        [SerializeField] private SongPlayer _songPlayer;
        [SerializeField] private GameUIPresenter _gameUiPresenter;
        [SerializeField] private Button _resumeButton;
        [SerializeField] private Button _backButton;

        public EventHandler OnSongResume;
        
        private void Start()
        {
            _resumeButton.onClick.AddListener(() =>
            {
                // The song is restarted before the event fires, so the in-game panel appears with
                // the music already playing.
                _songPlayer.Play();
                if(OnSongResume != null){
                    OnSongResume(null, EventArgs.Empty);
                }
            });

            _backButton.onClick.AddListener(() =>
            {
                _guitarGameplay.StopPlaying();
                _gameUiPresenter.StartGameMenu();
            });
        }
        
        private void Update()
        {
            
        }
    }
}
