/*
 * State-machine action that sets a mid-gray ambient light, hides the scene root and turns on the
 * tracker manager, then ends at once with success. The scene root stays hidden until the locate
 * action shows it.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace RENNOTIA.Town.LizhiBridge
{
    [Category("LizhiBridge")]
    public class LizhiBridgeInitAction : ActionTask<LizhiBridgeFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            RenderSettings.ambientLight = new Color(0.5f, 0.5f, 0.5f, 1);

            agent.SceneRoot.SetActive(false);
            agent.TrackerManager.SetActive(true);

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
