/*
 * State-machine action that shows the scene root, starts the background music and calls
 * RaisePreparedEvent, which raises no event in the controller. It then ends at once with success.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace RENNOTIA.Town.LizhiBridge
{
    [Category("LizhiBridge")]
    public class LizhiBridgeLocateAction : ActionTask<LizhiBridgeFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            agent.SceneRoot.SetActive(true);
            agent.BGMAudioSource.Play();
            agent.RaisePreparedEvent();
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
