/*
 * A NodeCanvas action for the slam controller that raises the finished event, shows the reward
 * view, calls SetReward and then finishes successfully at once.
 */
using UnityEngine;
using UnityEngine.UI;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using RENNOTIA.Town.Games;

namespace RENNOTIA.Town.BravirenHouse
{
    [Category("BravirenHouse")]
    public class BravirenHouseFinishAction_slam : ActionTask<BravirenHouseFSMController_slam>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            agent.RaiseFinishedEvent();
            // The reward view is activated before SetReward runs, and EndAction(true) comes last
            // so the graph moves on only after both steps.
            agent.rewardView.SetActive(true);
            agent.SetReward();
            EndAction(true);
        }

        protected override void OnUpdate() { }

        protected override void OnStop() { }

        protected override void OnPause() { }
    }
}
