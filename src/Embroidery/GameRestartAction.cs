/*
 * Restart state action for the embroidery controller; it does no work and ends with success as
 * soon as it is entered, letting the graph move on.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace RENNOTIA.Town.Embroidery
{
    [Category("Embroidery")]
    public class GameRestartAction : ActionTask<EmbroideryGameController>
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
