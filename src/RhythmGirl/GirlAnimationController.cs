/*
 * Drives a girl's Animator from gameplay and UI events: Start finds the scene's gameplay and UI
 * presenters and subscribes handlers that pause, resume, start, boost, finish or reset the
 * animation. The public methods set an integer dancing level of 1 or 0 and fire one-shot triggers.
 */
using UnityEngine;
using System;

namespace RENNOTIA.Town.RhythmGirl
{
    public class GirlAnimationController : MonoBehaviour, IGirlAnimationController
    {
        [SerializeField] private Animator _girlAni;
    
        #region Animator Controller Status
        // Dancing
        // Special
        // Miss
        // Finish
        #endregion
        
        #region Init
        private void Start()
        {
            // FindObjectOfType returns null when no such object is active, and the subscriptions
            // below would then throw, so these objects must already exist in the scene.
            GuitarGameplay guitarGameplay = FindObjectOfType<GuitarGameplay>();
            GameUIPresenter gameUIPresenter = FindObjectOfType<GameUIPresenter>();
            PauseUIPresenter pauseUIPresenter = gameUIPresenter.PauseUiPresenter;
            InGameUIPresenter inGameUIPresenter = gameUIPresenter.InGameUiPresenter;
            StartUIPresenter startUIPresenter = gameUIPresenter.StartUiPresenter;

            // Speed 0 freezes the Animator in place; the resume handler below restores speed 1.
            guitarGameplay.OnSongPause += delegate(object sender, EventArgs args) { _girlAni.speed = 0; };
            guitarGameplay.OnSongFinish += delegate(object sender, EventArgs args) { SetFinishAni(); };
            gameUIPresenter.OnStartMainMenu += delegate(object sender, EventArgs args) { ResetAni(); };
            pauseUIPresenter.OnSongResume += delegate(object sender, EventArgs args) { _girlAni.speed = 1; };
            inGameUIPresenter.OnEnergyComplete += delegate(object sender, EventArgs args) { SetSpecialAni(); };
            startUIPresenter.OnSongStart += delegate(object sender, EventArgs args) { SetNormalAni(); };
        }

        #endregion
        
        #region Interface
        public void SetNormalAni()
        {
            _girlAni.SetInteger("DacingLevel",1);
        }

        public void SetSpecialAni()
        {
            _girlAni.SetTrigger("Special");
        }

        public void SetMissAni()
        {
            _girlAni.SetTrigger("Miss");
            // After the trigger fires, level 0 keeps dancing off until SetNormalAni sets 1 again.
            _girlAni.SetInteger("DacingLevel",0);
        }

        public void SetFinishAni()
        {
            _girlAni.SetTrigger("Finish");
            _girlAni.SetInteger("DacingLevel",0);
        }

        public void ResetAni()
        {
            _girlAni.SetInteger("DacingLevel",0);
        }

        #endregion
    }
}
