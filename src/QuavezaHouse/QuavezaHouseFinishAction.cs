/*
 * Ends the house game. If a timeline is still playing, the director is stopped. Completion is then
 * reported through the controller's GameEnded event, and the action finishes with success in the
 * same call.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using RENNOTIA.Town.Games;
using UnityEngine;
using UnityEngine.Playables;

namespace RENNOTIA.Town.QuavezaHouse
{
    [Category("QuavezaHouse")]
    public class QuavezaHouseFinishAction : ActionTask<QuavezaHouseFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            // Only a playing director is stopped; a paused or idle one is left as it is.
            if (agent.PlayableDirector.state == PlayState.Playing)
            {
                agent.PlayableDirector.Stop();
            }

            agent.RaiseFinishedEvent();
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
    }
}
