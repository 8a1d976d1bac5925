/*
 * A NodeCanvas action that, when run, has the controller raise its GameEnded event and then
 * finishes successfully straight away.
 */
using UnityEngine;
using UnityEngine.UI;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using RENNOTIA.Town.Games;

namespace RENNOTIA.Town.BravirenHouse
{
    [Category("BravirenHouse")]
    public class BravirenHouseFinishAction : ActionTask<BravirenHouseFSMController>
    {
        protected override string OnInit()
        {
            // Returning null from OnInit tells NodeCanvas that initialization succeeded.
            return null;
        }

        protected override void OnExecute()
        {
            agent.RaiseFinishedEvent();
            EndAction(true);
        }

        protected override void OnUpdate() { }

        protected override void OnStop() { }

        protected override void OnPause() { }
    }
}
