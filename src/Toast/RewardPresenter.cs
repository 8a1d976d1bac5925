/*
 * Shows an end-of-game panel with the award for the current game, fetched from the injected
 * IGameService. Zenject calls Construct to supply the service, and Start wires the cancel button
 * to OnCancel and hides the panel. SetAward fills in the thumbnail and name, and Open and Close
 * toggle the panel.
 */
using System;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.Utils;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.Toast
{
    public class RewardPresenter : MonoBehaviour
    {
        [SerializeField]
        private GameObject _endPanel;
        [SerializeField]
        private Button _cancelButton;
        [SerializeField]
        private Image _thumbnailImage;
        [SerializeField]
        private Text _awardNameText;

        private IGameService _gameService;
        private GameAwardData _gameAwardData;

        public EventHandler OnCancel;

        [Inject]
        private void Construct(IGameService gameService)
        {
            _gameService = gameService;
        }
            
        void Start()
        {
            _cancelButton.onClick.AddListener(() =>
            {
                OnCancel?.Invoke(this, EventArgs.Empty);
            });
            // Hiding the panel in Start means it is off once the scene starts, even if it was left
            // active in the scene.
            Close();
        }

        private void SetGameAwardData()
        {
            _gameAwardData = _gameService.GetAward(_gameService.CurrentGameId);
        }

        private void SetImage()
        {
            var url = SGUtils.GetFileURL(_gameAwardData.ThumbnailPath);
            SGUtils.SetImage(this,_thumbnailImage, url);
        }

        private void SetName()
        {
            _awardNameText.text = _gameAwardData.AwardName;
        }

        public void SetAward(int score)
        {
            SetGameAwardData();
            // When no award is returned, the image and name keep whatever an earlier SetAward set.
            if (_gameAwardData != null)
            {
                SetImage();
                SetName();
            }
        }

        public void Open()
        {
            _endPanel.SetActive(true);
        }

        public void Close()
        {
            _endPanel.SetActive(false);
        }
    }

}
