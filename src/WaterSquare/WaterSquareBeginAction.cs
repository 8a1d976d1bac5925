/*
 * A NodeCanvas action that starts the game on its WaterSquareGameControllerSlam agent when
 * executed.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace RENNOTIA.Town.WaterSquare
{
    [Category("WaterSquare")]
    public class WaterSquareBeginAction : ActionTask<WaterSquareGameControllerSlam>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            agent.BeginGame();
        }

        protected override void OnUpdate()
        {
            // Polled every update; the action stays running until the agent reports its begin
            // playable finished, then ends with success.
            if (agent.CheckBeginPlayableFinished())
            {
                EndAction();
            }
        }

        protected override void OnStop()
        {
        }

        protected override void OnPause()
        {
        }
    }
}
