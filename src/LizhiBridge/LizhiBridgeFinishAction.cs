/*
 * State-machine action that reports the game as finished. When it runs, it has the controller
 * raise GameEnded and then ends at once with success.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace RENNOTIA.Town.LizhiBridge
{
    [Category("LizhiBridge")]
    public class LizhiBridgeFinishAction : ActionTask<LizhiBridgeFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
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
