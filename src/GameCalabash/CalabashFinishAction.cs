/*
 * NodeCanvas action that calls FinishGame on the agent and ends at once with success, so the graph
 * continues in the same step. The other hooks are empty.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace RENNOTIA.Town.GameCalabash
{
    [Category("GameCalabash")]
    public class CalabashFinishAction : ActionTask<CalabashFSMGameController>
    {

        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            agent.FinishGame();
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
