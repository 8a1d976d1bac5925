/*
 * Builds the song-select list at startup. It creates one button from the prefab under
 * _buttonParent for each GuitarGameplay playlist entry and labels it "Band - Name". A click starts
 * that song, shows the in-game panel, resets scores and raises OnSongStart.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.RhythmGirl
{
    public class StartUIPresenter : MonoBehaviour
    {
        [SerializeField] private GameUIPresenter _gameUiPresenter;
        [SerializeField] private GameObject _songSelectButton;
        [SerializeField] private GuitarGameplay _guitarGameplay;
        [SerializeField] private Transform _buttonParent;

        public EventHandler OnSongStart;
        
        private void Start()
        {
            var playList = _guitarGameplay.GetPlaylist();
            for (int i = 0; i < playList.Length; i++)
            {
                var button = Instantiate(_songSelectButton, _buttonParent);
                button.GetComponentInChildren<Text>().text = playList[i].Band + " - " + playList[i].Name;
                // The loop variable is copied so each button's lambda keeps its own index.
                // Capturing i directly would give every button the value it has after the loop.
                var index = i;
                button.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // ResetAllUI runs after the in-game panel is activated, so its text updates
                    // reach panels that are already visible.
                    _guitarGameplay.StartPlaying(index);
                    _gameUiPresenter.StartInGameMenu();
                    _gameUiPresenter.ResetAllUI();
                    if(OnSongStart != null){
                        OnSongStart(null, EventArgs.Empty);
                    }
                });
            }
        }
    }
}
