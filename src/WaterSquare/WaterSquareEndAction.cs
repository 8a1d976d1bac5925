/*
 * A NodeCanvas action that leaves its WaterSquareGameControllerSlam agent untouched and ends with
 * success as soon as it executes, so the graph passes straight through it.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace RENNOTIA.Town.WaterSquare
{
    [Category("WaterSquare")]
    public class WaterSquareEndAction : ActionTask<WaterSquareGameControllerSlam>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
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
