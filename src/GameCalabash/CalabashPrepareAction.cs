/*
 * A NodeCanvas action task that calls PrepareNewGame on its CalabashFSMGameController agent and
 * ends successfully in that same execution, so its update, stop and pause hooks have nothing to
 * do.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace RENNOTIA.Town.GameCalabash
{
    [Category("GameCalabash")]
    public class CalabashPrepareAction : ActionTask<CalabashFSMGameController>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            agent.PrepareNewGame();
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
