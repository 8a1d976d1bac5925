/*
 * Button FSM action that calls ShowModel on its agent, hiding the thumbnail and activating the 3D
 * model with its collider. It then finishes at once with success, so its other hooks stay empty.
 */
namespace RENNOTIA.Town.Animals
{
    using global::NodeCanvas.Framework;
    using ParadoxNotion.Design;
    
    [Category("Animals")]
    public class AnimalsButtonSelectedAction : ActionTask<AnimalsButtonFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }
        
        protected override void OnExecute()
        {
            agent.ShowModel();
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
