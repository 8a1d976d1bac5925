/*
 * Stop state action for the embroidery controller that completes with success on entry without
 * touching the agent, so the stop state finishes right away.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace RENNOTIA.Town.Embroidery
{
    [Category("Embroidery")]
    public class GameStopAction : ActionTask<EmbroideryGameController>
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
