/*
 * State-machine action with every hook empty and no EndAction call, so it keeps running until the
 * graph leaves the state.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace RENNOTIA.Town.Embroidery
{
    [Category("Embroidery")]
    public class GamePlayingAction : ActionTask<EmbroideryGameController>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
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
