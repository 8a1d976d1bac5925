/*
 * Game FSM action that first raises GameEnded through RaiseFinishedEvent and then calls
 * FinishGame. FinishGame sends FinishEvent to the game FSM, opens the reward page and fills it
 * from the game service. The action then ends with success.
 */
namespace RENNOTIA.Town.Animals
{
    using global::NodeCanvas.Framework;
    using ParadoxNotion.Design;
    
    [Category("Animals")]
    public class AnimalsFinishAction : ActionTask<AnimalsGameFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }
        
        protected override void OnExecute()
        {
            agent.RaiseFinishedEvent();
            agent.FinishGame();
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
