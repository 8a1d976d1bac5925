/*
 * Displays the running counts, the total score and an energy slider during play. GameUIPresenter
 * pushes values in through the Set*, ShowEnergy, MaximumEnergy and Reset* methods. The slider is
 * not set at once: ShowEnergy stores a target ratio, and Update moves the slider toward it a small
 * step each frame until it arrives.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.RhythmGirl
{
    public class InGameUIPresenter : MonoBehaviour
    {
        public EventHandler OnEnergyComplete;

        [SerializeField] private Text _perfectText;
        [SerializeField] private Text _goodText;
        [SerializeField] private Text _okText;
        [SerializeField] private Text _missText;
        [SerializeField] private Text _totalScoreText;
        [SerializeField] private Slider _energySlider;
        /// <summary>
        /// While true, Update keeps stepping the slider toward _energyScoreRate. MaximumEnergy and
        /// ResetEnergy clear this flag.
        /// </summary>
        private bool _isEnergyNeedsChanging;
        private float _energyScoreRate;
        /// <summary>
        /// Slider step per frame. Going from 0 to a target of 0.1 takes about 20 frames.
        /// </summary>
        private float _energyEveryChanged = 0.005f;

        public void ResetNoteLevelCount()
        {
            _perfectText.text = 0.ToString();
            _goodText.text = 0.ToString();
            _okText.text = 0.ToString();
            _missText.text = 0.ToString();
        }

        private void ClearEnergyScore()
        {
            _energySlider.value = 0f;
        }
        public void SetTotalScore(int score)
        {
            _totalScoreText.text = score.ToString();
        }

        public void SetPerfectCount(int count)
        {
            _perfectText.text = count.ToString();
        }

        public void SetGoodCount(int count)
        {
            _goodText.text = count.ToString();
        }

        public void SetOkCount(int count)
        {
            _okText.text = count.ToString();
        }

        public void SetMissCount(int count)
        {
            _missText.text = count.ToString();
        }

        /// <summary>
        /// Only records the target ratio and starts the animation. The slider itself moves in
        /// Update.
        /// </summary>
        public void ShowEnergy(float energyScoreRate)
        {
            _energyScoreRate = energyScoreRate;
            _isEnergyNeedsChanging = true;
        }

        /// <summary>
        /// Stops the animation and empties the slider right away, then raises OnEnergyComplete with
        /// a null sender.
        /// </summary>
        public void MaximumEnergy()
        {
            _isEnergyNeedsChanging = false;
            _energySlider.value = 0f;
            if(OnEnergyComplete != null){
                OnEnergyComplete(null, EventArgs.Empty);
            }
        }

        public void ResetEnergy()
        {
            _isEnergyNeedsChanging = false;
            _energySlider.value = 0f;
            _energyScoreRate = 0f;
            ClearEnergyScore();
        }
        
        private void Update()
        {
            // The slider only moves upward. If the target is below the current value, neither
            // branch matches, so the flag stays set and nothing moves. The flag is cleared only
            // when the value equals the target exactly.
            if (_isEnergyNeedsChanging)
            {
                if (_energySlider.value < _energyScoreRate)
                {
                    _energySlider.value += _energyEveryChanged;
                }
                else if (_energySlider.value == _energyScoreRate)
                {
                    _isEnergyNeedsChanging = false;
                }
            }
            
        }
    }
}
