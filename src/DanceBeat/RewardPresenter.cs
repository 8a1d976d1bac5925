/*
 * Drives the end-of-game reward panel: Zenject injects the game service, Start wires the cancel
 * and rank buttons and hides the panel, and SetAward looks up the award for the service's current
 * game id and fills thumbnail, name and score. Callers then call Open to show it. The cancel
 * button only raises OnCancel, so the subscriber decides whether to Close. The rank sub-panel is
 * shown and hidden by its own two buttons, independent of the end panel.
 */
using System;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.Utils;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.DanceBeat
{
    public class RewardPresenter : MonoBehaviour
    {
        [SerializeField] private GameObject _endPanel;
        [SerializeField] private Button _cancelButton;
        [SerializeField] private Button _rankButton;
        [SerializeField] private GameObject _rankPanel;
        [SerializeField] private Button _rankCloseButton;

        [SerializeField] private Image _thumbnailImage;
        [SerializeField] private Text _awardNameText;
        [SerializeField] private Text _scoreText;

        /// <summary>
        /// A public delegate field rather than an event, so assigning it replaces any handler set
        /// before.
        /// </summary>
        public EventHandler OnCancel;

        private IGameService _gameService;
        private GameAwardData _gameAwardData;
        #region Zenject Methods

        /// <summary>
        /// Must run before SetAward, which reads _gameService to look up the award.
        /// </summary>
        [Inject]
        private void Construct(IGameService gameService)
        {
            _gameService = gameService;
        }

        #endregion

        /// <summary>
        /// The panel is hidden here, so it stays hidden until Open is called; an Open that ran
        /// before Start would be undone by this Close.
        /// </summary>
        private void Start()
        {
            _cancelButton.onClick.AddListener(() =>
            {
                OnCancel?.Invoke(this, EventArgs.Empty);
            });

            _rankButton.onClick.AddListener(() =>
            {
                _rankPanel.SetActive(true);
            });
            
            _rankCloseButton.onClick.AddListener(() =>
            {
                _rankPanel.SetActive(false);
            });
            
            // close widow
            Close();
        }
        
        /// <summary>
        /// Any exception from the lookup is logged and turned into a null award, so SetAward falls
        /// back to clearing the image and name instead of throwing.
        /// </summary>
        private void SetGameAwardData()
        {
            try
            {
                _gameAwardData = _gameService.GetAward(_gameService.CurrentGameId);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                _gameAwardData = null;
            }
        }
        
        /// <summary>
        /// Needs a non-null _gameAwardData; it is only reached from SetAward after that check.
        /// </summary>
        private void SetImage()
        {
            string path = SGUtils.GetFileURL(_gameAwardData.ThumbnailPath);
            SGUtils.SetImage(this, _thumbnailImage, path);
        }

        private void SetName()
        {
            _awardNameText.text = _gameAwardData.AwardName;
        }

        public void SetScore(int score)
        {
            _scoreText.text = score.ToString();
        }
        
        /// <summary>
        /// Image and name are filled when award data was found, else cleared; the score is always
        /// written, even when the lookup failed.
        /// </summary>
        public void SetAward(int score)
        {
            SetGameAwardData();
            if (_gameAwardData != null)
            {
                SetImage();
                SetName();
            }
            else
            {
                // Clearing stops a previous game's image and name from staying on screen when this
                // lookup finds nothing.
                _thumbnailImage.sprite = null;
                _awardNameText.text = string.Empty;
            }

            SetScore(score);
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
