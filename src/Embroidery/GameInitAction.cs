/*
 * State-machine action for the embroidery controller: on entry it asks the controller to send the
 * episode event and finishes at once with success; the other hooks do nothing.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace RENNOTIA.Town.Embroidery
{
    [Category("Embroidery")]
    public class GameInitAction : ActionTask<EmbroideryGameController>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            agent.SendEpisodeEvent();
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
