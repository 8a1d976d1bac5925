/*
 * NodeCanvas action for the dance controller that hides the heart manager's object and finishes at
 * once with success.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace RENNOTIA.Town.DanceBeat
{
    [Category("DanceBeat")]
    public class GameInitAction : ActionTask<DanceBeatController>
    {
        protected override string OnInit()
        {
            // Returning null reports that initialisation raised no error.
            return null;
        }

        protected override void OnExecute()
        {
            agent.HeartManager.gameObject.SetActive(false);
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
