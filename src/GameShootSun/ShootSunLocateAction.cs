/*
 * Finishes with success as soon as it executes, so the state machine can move on at once; its
 * other callbacks do nothing.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace RENNOTIA.Town.GameShootSun
{
    [Category("ShootSun")]
    [Description("LocateAction")]
    public class ShootSunLocateAction : ActionTask<ShootSunFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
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
