/*
 * Resets the slam scene for a new round and finishes at once, leaving a fade running. The sad
 * music restarts and the drum goes back to DrumStartPos. The transition image fades in over 0.5 s
 * and out over 2 s, and the controller's PrepareGame runs 0.4 s into the fade-in, while the screen
 * is almost covered.
 */
using System.Collections;
using DG.Tweening;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace RENNOTIA.Town.BravirenHouse
{
    [Category("BravirenHouse")]
    [Description("PrepareAction")]
    public class BravirenHousePrepareAction_slam : ActionTask<BravirenHouseFSMController_slam>
    {
        private bool isFirst = false;
        protected override string OnInit()
        {
           
            return null;
        }

        protected override void OnExecute()
        {
            isFirst = true;
            PrepareNewGame();
            EndAction(true);
        }

        protected override void OnUpdate()
        {
          
        }
        
        protected override void OnStop()
        {
        }
        protected override void OnPause()
        {
        }

        private void PrepareNewGame()
        {
            agent.bravirenAudioPlay.PlayBgm("BGM-Sad");
            // The drum collider stays off until the start action turns it on when the start
            // timeline ends.
            agent.DrumCollider.enabled = false;
            // Clearing the asset matters: the start action ends when the director holds the cure
            // timeline and has stopped, and IDrumLogic skips its work when the cure timeline is
            // already set.
            agent.PlayableDirector.playableAsset = null;
            agent.Drum.transform.position = agent.DrumStartPos;
            agent.BingRenAni.SetBool("isStop",false);
            StartCoroutine(Transitions());
        }

        IEnumerator Transitions()
        {
            TurnScene();
            yield return new WaitForSeconds (0.4f);
            agent.PrepareGame();
            yield return null;
        }
        internal void TurnScene()
        {
            agent._transitionImage.gameObject.SetActive(true);
            Tweener fadeTween = agent._transitionImage.DOFade(1, 0.5f);
            fadeTween.OnComplete(OnTurnScenen);
        }

        internal void OnTurnScenen()
        {
            Tweener fadeTween = agent._transitionImage.DOFade(0, 2f);
            fadeTween.OnComplete(OnCloseTurnScenen);
        }

        internal void OnCloseTurnScenen()
        {
            agent._transitionImage.gameObject.SetActive(false);
        }



    }
}
