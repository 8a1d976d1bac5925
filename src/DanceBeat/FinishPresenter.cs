using System;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.DanceBeat
{
    /// <summary>
    /// Panel shown after the reward, with a button to dance again.
    /// </summary>
    public class FinishPresenter : MonoBehaviour
    {
        [SerializeField] private GameObject _finishPanel;
        [SerializeField] private Button _restartButton;

        /// <summary>
        /// Public delegate field rather than an event, so assigning it replaces any earlier
        /// handler.
        /// </summary>
        public EventHandler OnRestart;

        private void Start()
        {
            // The restart button only raises OnRestart; closing the panel is left to the restart
            // itself.
            _restartButton.onClick.AddListener(() =>
            {
                OnRestart?.Invoke(this, EventArgs.Empty);
            });

            Close();
        }

        public void Open()
        {
            _finishPanel.SetActive(true);
        }

        public void Close()
        {
            _finishPanel.SetActive(false);
        }
    }
}
