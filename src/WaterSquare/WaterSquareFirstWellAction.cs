/*
 * A NodeCanvas action that, like the bailer action, tells its WaterSquareGameControllerSlam agent
 * to show the bailer and ends with success in that same execution; its other hooks do nothing.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace RENNOTIA.Town.WaterSquare
{
    [Category("WaterSquare")]
    public class WaterSquareFirstWellAction : ActionTask<WaterSquareGameControllerSlam>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            agent.ShowBailer();
            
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
