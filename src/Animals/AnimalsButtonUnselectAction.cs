/*
 * Button FSM action that calls ShowImage on its agent, restoring the opaque, clickable thumbnail
 * and deactivating any model. It then ends with success in the same call.
 */
namespace RENNOTIA.Town.Animals
{
    using global::NodeCanvas.Framework;
    using ParadoxNotion.Design;
    
    [Category("Animals")]
    public class AnimalsButtonUnselectAction : ActionTask<AnimalsButtonFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }
        
        protected override void OnExecute()
        {
            agent.ShowImage();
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
