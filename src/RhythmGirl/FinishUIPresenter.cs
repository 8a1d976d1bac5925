/*
 * Wires the finish panel's back button so that a click stops the song through GuitarGameplay and
 * then returns every panel to the start menu.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.RhythmGirl
{
    public class FinishUIPresenter : MonoBehaviour
    {
        [SerializeField] private GuitarGameplay _guitarGameplay;
        [SerializeField] private GameUIPresenter _gameUiPresenter;
        [SerializeField] private Button _backButton;

        private void Start()
        {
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
