/*
 * Owns the score and energy state for one song, and decides which of the four panels (start,
 * in-game, pause, finish) is shown. In Start it subscribes to GuitarGameplay's judgement callbacks
 * (perfect, good, ok, miss). Each hit updates a counter, the total and the energy meter, and then
 * pushes the new values to InGameUIPresenter. The pause, finish and resume callbacks call the
 * Start*Menu methods to switch panels. ResetAllUI must run at each song start so that counters and
 * on-screen values begin at zero.
 */
using System;
using UnityEngine;

namespace RENNOTIA.Town.RhythmGirl
{
    public class GameUIPresenter : MonoBehaviour
    {
        [SerializeField] private StartUIPresenter _startUiPresenter;
        [SerializeField] private InGameUIPresenter _inGameUiPresenter;
        [SerializeField] private FinishUIPresenter _finishUiPresenter;
        [SerializeField] private PauseUIPresenter _pauseUiPresenter;
        [SerializeField] private GuitarGameplay _guitarGameplay;

        /// <summary>
        /// Raised with a null sender each time StartGameMenu runs, including the first call from
        /// Start.
        /// </summary>
        public EventHandler OnStartMainMenu;
        
        private int _perfectCount;
        private int _goodCount;
        private int _okCount;
        private int _missCount;
        /// <summary>
        /// _missScore is never assigned in this class, so it stays 0. A miss raises _missCount but
        /// adds nothing to the total or the energy.
        /// </summary>
        private int _missScore;
        private int _totalScore;

        private int _perfectScore = 3;
        private int _goodScore = 2;
        private int _okScore = 1;

        private int _energyScore;
        /// <summary>
        /// The meter fills at 30 points, for example after ten perfects (3 each), fifteen goods or
        /// thirty oks.
        /// </summary>
        private int _energyMaxScore = 30;
        /// <summary>
        /// Counts how many times the meter has filled. ClearEnergyScore resets it to zero.
        /// </summary>
        private int _energyCount;

        private void ResetNoteLevelCount()
        {
            _perfectCount = 0;
            _goodCount = 0; 
            _okCount = 0;
            _missCount = 0;
            _totalScore = 0;
        }

        private void ClearEnergyScore()
        {
            _energyScore = 0;
            _energyCount = 0;
        }

        /// <summary>
        /// The local counters are zeroed before SetTotalScore is called, so the total text shows 0.
        /// The energy slider is reset both here and in InGameUIPresenter.
        /// </summary>
        public void ResetAllUI()
        {
            ResetNoteLevelCount();
            _inGameUiPresenter.ResetNoteLevelCount();
            ClearEnergyScore();
            _inGameUiPresenter.ResetEnergy();
            _inGameUiPresenter.SetTotalScore(_totalScore);
        }
        
        private void Start()
        {
            StartGameMenu();
            
            // Handlers are assigned, not added, so any earlier listener on these delegates is
            // replaced; OnSongFinish, which GirlAnimationController also listens to, is added.
            _guitarGameplay.OnPerfect = (sender, args) =>
            {
                _perfectCount++;
                _totalScore += _perfectScore;
                ChangeEnergyScore(_perfectScore);
                _inGameUiPresenter.SetPerfectCount(_perfectCount);
                _inGameUiPresenter.SetTotalScore(_totalScore);
            };

            _guitarGameplay.OnGood = (sender, args) =>
            {
                _goodCount++;
                _totalScore += _goodScore;
                ChangeEnergyScore(_goodScore);
                _inGameUiPresenter.SetGoodCount(_goodCount);
                _inGameUiPresenter.SetTotalScore(_totalScore);
            };

            _guitarGameplay.OnOk = (sender, args) =>
            {
                _okCount++;
                _totalScore += _okScore;
                ChangeEnergyScore(_okScore);
                _inGameUiPresenter.SetOkCount(_okCount);
                _inGameUiPresenter.SetTotalScore(_totalScore);
            };

            _guitarGameplay.OnMiss = (sender, args) =>
            {
                _missCount++;
                _totalScore += _missScore;
                ChangeEnergyScore(_missScore);
                _inGameUiPresenter.SetMissCount(_missCount);
                _inGameUiPresenter.SetTotalScore(_totalScore);
            };

            _guitarGameplay.OnSongPause = (sender, args) => { StartPauseMenu(); };
            _guitarGameplay.OnSongFinish += (sender, args) => { StartFinishMenu(); };
            _pauseUiPresenter.OnSongResume = (sender, args) => { StartInGameMenu(); };
        }

        /// <summary>
        /// Shows the fill ratio first, then wraps it when full. Example: energy is 28 and a perfect
        /// adds 3, giving 31. ShowEnergy(31/30 ≈ 1.03) is called, then the 31 ≥ 30 check passes, so
        /// the count becomes 1, energy drops to 0 (the extra point is dropped) and MaximumEnergy
        /// clears the slider.
        /// </summary>
        private void ChangeEnergyScore(int score)
        {
            _energyScore += score;
            _inGameUiPresenter.ShowEnergy((float) _energyScore/ (float) _energyMaxScore);
            if (_energyScore >= _energyMaxScore)
            {
                _energyCount++;
                _energyScore = 0;
                _inGameUiPresenter.MaximumEnergy();
            }
        }

        /// <summary>
        /// Only this method hides the finish panel. The other Start*Menu methods each switch just
        /// the panels they name.
        /// </summary>
        public void StartGameMenu()
        {
            _startUiPresenter.gameObject.SetActive(true);
            _inGameUiPresenter.gameObject.SetActive(false);
            _finishUiPresenter.gameObject.SetActive(false);
            _pauseUiPresenter.gameObject.SetActive(false);
            
            if(OnStartMainMenu != null){
                OnStartMainMenu(null, EventArgs.Empty);
            }
        }

        public void StartInGameMenu()
        {
            _startUiPresenter.gameObject.SetActive(false);
            _inGameUiPresenter.gameObject.SetActive(true);
            _pauseUiPresenter.gameObject.SetActive(false);
        }

        /// <summary>
        /// The start panel is left as it is here, so it depends on StartInGameMenu having hidden it
        /// earlier.
        /// </summary>
        public void StartFinishMenu()
        {
            _inGameUiPresenter.gameObject.SetActive(false);
            _finishUiPresenter.gameObject.SetActive(true);
            _pauseUiPresenter.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only the in-game panel is hidden. Resuming goes back through
        /// PauseUIPresenter.OnSongResume to StartInGameMenu.
        /// </summary>
        public void StartPauseMenu()
        {
            _inGameUiPresenter.gameObject.SetActive(false);
            _pauseUiPresenter.gameObject.SetActive(true);
        }

        public StartUIPresenter StartUiPresenter
        {
            get { return _startUiPresenter; }
        }

        public InGameUIPresenter InGameUiPresenter
        {
            get { return _inGameUiPresenter; }
        }

        public FinishUIPresenter FinishUiPresenter
        {
            get { return _finishUiPresenter; }
        }

        public PauseUIPresenter PauseUiPresenter
        {
            get { return _pauseUiPresenter; }
        }
    
    }
}
