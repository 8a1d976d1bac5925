/*
 * Runs once the target has been located. It shows the scene content, starts the background music
 * and calls the controller's prepared hook, which has an empty body, then ends with success right
 * away.
 */
using DG.Tweening;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using RENNOTIA.Town.Games;
using RENNOTIA.Town.VoidAR;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace RENNOTIA.Town.QuavezaHouse
{
    [Category("QuavezaHouse")]
    public class QuavezaHouseLocateAction : ActionTask<QuavezaHouseFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            agent.SceneRoot.SetActive(true);
            // The controller's StopGame stops this music again.
            agent.BgmAudioSourse.Play();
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
