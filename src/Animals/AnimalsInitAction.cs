/*
 * Game FSM action that runs InitGame, which hides the reward, billboard and restart UI, starts the
 * music and copies the AR camera's field of view. The action then ends with success in the same
 * call.
 */
namespace RENNOTIA.Town.Animals
{
    using global::NodeCanvas.Framework;
    using ParadoxNotion.Design;
    
    [Category("Animals")]
    public class AnimalsInitAction : ActionTask<AnimalsGameFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }
        
        protected override void OnExecute()
        {
            agent.InitGame();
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
