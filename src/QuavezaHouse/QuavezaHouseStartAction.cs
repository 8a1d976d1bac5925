/*
 * Drives the house story through three timelines on a single PlayableDirector. OnExecute loads the
 * start timeline and plays it, and OnUpdate then advances a private state each frame. Once the
 * start timeline pauses, the bell timeline loops until the camera enters the move target's
 * collider bounds. The book timeline then plays once, and the action ends with success when the
 * director pauses.
 */
using System;
using DG.Tweening;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using RENNOTIA.Town.Games;
using RENNOTIA.Town.VoidAR;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace RENNOTIA.Town.QuavezaHouse
{
    [Category("QuavezaHouse")]
    public class QuavezaHouseStartAction : ActionTask<QuavezaHouseFSMController>
    {
        /// <summary>
        /// This private enum hides UnityEngine.Playables.PlayState, which is why director states
        /// below are written fully qualified.
        /// </summary>
        private enum PlayState
        {
            start,
            ringBell,
            talk
        }
        private PlayState _currentPlayState;

        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            PrepareNewGame(agent.StartTimeline);

            agent.PlayableDirector.Play();
        }

        protected override void OnUpdate()
        {
            switch (_currentPlayState)
            {
                case PlayState.start:
                    // A Paused director marks the end of the start timeline; clearing the asset
                    // tells the next state to load its own timeline.
                    if (agent.PlayableDirector.state == UnityEngine.Playables.PlayState.Paused)
                    {
                        _currentPlayState = PlayState.ringBell;
                        agent.PlayableDirector.playableAsset = null;
                    }
                    break;
                case PlayState.ringBell:
                    // A null asset means this state has not loaded its timeline yet, so the load
                    // runs only once.
                    if (agent.PlayableDirector.playableAsset == null)
                    {
                        agent.PlayableDirector.playableAsset = agent.YaolingTimeline;
                        // Loop keeps the bell going however long the player takes to reach the
                        // target.
                        agent.PlayableDirector.extrapolationMode = DirectorWrapMode.Loop;
                        agent.PlayableDirector.Play();
                    }
                    
                    // The camera position is tested against the move target's collider bounds
                    // every frame; the target must carry a Collider.
                    if (agent.MoveTarget.GetComponent<Collider>().bounds.Contains(agent.Camera.position))
                    {
                        _currentPlayState = PlayState.talk;
                        agent.PlayableDirector.playableAsset = null;
                    }

                    break;
                case PlayState.talk:
                    if (agent.PlayableDirector.playableAsset == null)
                    {
                        agent.PlayableDirector.playableAsset = agent.BookTimeline;
                        // With None the book timeline halts at its end, so the pause check below
                        // can see it finish.
                        agent.PlayableDirector.extrapolationMode = DirectorWrapMode.None;
                        agent.PlayableDirector.Play();
                    }

                    if (agent.PlayableDirector.playableAsset == agent.BookTimeline)
                    {
                        if (agent.PlayableDirector.state == UnityEngine.Playables.PlayState.Paused)
                        {
                            //play end
                            EndAction(true);
                        }
                    }
                    break;
            }
}

        protected override void OnStop()
        {
        }

        protected override void OnPause()
        {
        }

        private void PrepareNewGame(TimelineAsset timelineAsset)
        {
            // Resetting to start lets each execution run the whole sequence again from the first
            // timeline.
            _currentPlayState = PlayState.start;
            agent.PlayableDirector.playableAsset = timelineAsset;
        }
    }
}
