/*
 * Plays one round in the non-slam scene. Entry makes sure the sad music plays, resets the drum and
 * the timeline, shows the Braviren model and plays the start timeline once. Each update watches
 * the director: the drum collider is enabled when the start timeline stops, and the action ends
 * once the cure timeline is set and has stopped.
 */
using DG.Tweening;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using UnityEngine.Playables;

namespace RENNOTIA.Town.BravirenHouse
{
    [Category("BravirenHouse")]
    public class BravirenHouseStartAction : ActionTask<BravirenHouseFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            PrepareNewGame();
            EnterGaming();
        }

        protected override void OnUpdate()
        {
            // PlayState has only Playing and Paused, so Paused also means the timeline has
            // finished; the collider check makes this block run once per round.
            if (agent.PlayableDirector.state==UnityEngine.Playables.PlayState.Paused&& !agent.DrumCollider.enabled)
            {
                agent.ShowEffect.SetActive(false);
                agent.DrumCollider.enabled = true;
            }
            
            if (agent.PlayableDirector.playableAsset == agent.CureTimelineAsset&&agent.PlayableDirector.state==UnityEngine.Playables.PlayState.Paused)
            {
                EndAction(true);
            }
        }
        
        protected override void OnStop()
        {
        }
        protected override void OnPause()
        {
        }

        private void PrepareNewGame()
        {
            // The clip is swapped and restarted only if it differs, so sad music that is already
            // playing does not start over.
            if (agent.BgmAudioSource.clip != agent.BgmClipSad)
            {
                agent.BgmAudioSource.clip = agent.BgmClipSad;
                agent.BgmAudioSource.Play();
            }
            agent.DrumCollider.enabled = false;
            agent.PlayableDirector.playableAsset = null;
            agent.Drum.transform.position = agent.DrumStartPos;
            agent.Drum.SetActive(true);
            agent.BingRenAni.SetBool("isStop",false);

        }

        void EnterGaming()
        {
            agent.BravirenModel.SetActive(true);
            agent.PlayableDirector.playableAsset = agent.StartTimelineAsset;
            agent.PlayableDirector.extrapolationMode = DirectorWrapMode.None;
            agent.PlayableDirector.Play();
        }

    }
}
