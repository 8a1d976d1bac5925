/*
 * A NodeCanvas action that calls FinishGame on its WaterSquareGameControllerSlam agent and ends
 * with success in that same execution; its update, stop and pause hooks do nothing.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace RENNOTIA.Town.WaterSquare
{
    [Category("WaterSquare")]
    public class WaterSquareFinishAction : ActionTask<WaterSquareGameControllerSlam>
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
