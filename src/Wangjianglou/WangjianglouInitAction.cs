/*
 * Sets a mid-grey ambient light, hides SceneRoot and activates TrackerManager, then ends at once.
 * The scene stays hidden until the locate action shows it again.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;

using UnityEngine;

namespace RENNOTIA.Town.Wangjianglou
{
    [Category ("Wangjianglou")]
    public class WangjianglouInitAction : ActionTask<WangjianglouFSMController> {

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
