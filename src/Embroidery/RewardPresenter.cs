/*
 * Embroidery version of the reward panel: Zenject injects the game service, Start routes the
 * cancel button to OnCancel and hides the panel, and SetAward fills the thumbnail and name from
 * the award for the current game id. Unlike the dance-beat panel it shows no score and has no rank
 * panel, and when no award is found the image and name keep whatever they showed before.
 */
using System;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.Utils;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.Embroidery
{
    public class RewardPresenter : MonoBehaviour
    {
        [SerializeField] private GameObject _endPanel;
        [SerializeField] private Button _cancelButton;

        [SerializeField] private Image _thumbnailImage;
        [SerializeField] private Text _awardNameText;

        public EventHandler OnCancel;

        private IGameService _gameService;
        private GameAwardData _gameAwardData;
        #region Zenject Methods

        [Inject]
        private void Construct(IGameService gameService)
        {
            _gameService = gameService;
        }

        #endregion

        private void Start()
        {
            _cancelButton.onClick.AddListener(() =>
            {
                OnCancel?.Invoke(this, EventArgs.Empty);
            });
            
            // close widow
            Close();
        }
        
        private void SetGameAwardData()
        {
            // Unlike the dance-beat lookup, an exception from GetAward is not caught here and
            // passes up to SetAward's caller.
            _gameAwardData = _gameService.GetAward(_gameService.CurrentGameId);
        }
        
        private void SetImage()
        {
            string path = SGUtils.GetFileURL(_gameAwardData.ThumbnailPath);
            SGUtils.SetImage(this, _thumbnailImage, path);
        }

        private void SetName()
        {
            _awardNameText.text = _gameAwardData.AwardName;
        }
        
        public void SetAward(int score)
        {
            SetGameAwardData();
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
