/*
 * Resets the house scene before tracking. It sets a mid-grey ambient light, hides the scene
 * content and turns on the tracker object, then ends successfully in the same frame.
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
    public class QuavezaHouseInitAction : ActionTask<QuavezaHouseFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            RenderSettings.ambientLight = new Color(0.5f, 0.5f, 0.5f, 1);
            // The content stays hidden until the locate action switches it back on.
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
