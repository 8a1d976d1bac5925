/*
 * Button FSM action that, when run, calls DisableButton on its AnimalsButtonFSMController agent to
 * clear the button's image and destroy its model. It then ends with success in the same call.
 */
namespace RENNOTIA.Town.Animals
{
    using global::NodeCanvas.Framework;
    using ParadoxNotion.Design;
    
    [Category("Animals")]
    public class AnimalsButtonEmptyAction : ActionTask<AnimalsButtonFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }
        
        protected override void OnExecute()
        {
            agent.DisableButton();
            // Ending inside OnExecute finishes the action in one tick, so OnUpdate, OnStop and
            // OnPause have nothing to do.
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
