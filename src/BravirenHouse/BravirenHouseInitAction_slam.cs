/*
 * Setup action for the slam scene. OnInit runs the controller's one-time Init, and OnExecute dims
 * the ambient light, hides the scene root and turns on the tracker object, then finishes at once.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace RENNOTIA.Town.BravirenHouse
{
    [Category("BravirenHouse")]
    public class BravirenHouseInitAction_slam : ActionTask<BravirenHouseFSMController_slam>
    {
        protected override string OnInit()
        {
            // NodeCanvas runs OnInit once per task, not on each state entry, so the listeners are
            // added only once.
            agent.Init();
            return null;
        }

        protected override void OnExecute()
        {
            RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
            agent.SceneRoot.gameObject.SetActive(false);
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
