/*
 * Shows SceneRoot, starts the background music as a looping track, calls RaisePreparedEvent and
 * ends at once. playOnAwake is cleared so that the source only plays when this action starts it.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;

using UnityEngine;

namespace RENNOTIA.Town.Wangjianglou
{
    [Category ("Wangjianglou")]
    public class WangjianglouLocateAction : ActionTask<WangjianglouFSMController> {

		protected override string OnInit()
		{
			return null;
		}

		protected override void OnExecute()
		{
			agent.SceneRoot.SetActive(true);
			agent.BgmAudioSource.Play();
            agent.BgmAudioSource.loop = true;
            agent.BgmAudioSource.playOnAwake = false;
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
