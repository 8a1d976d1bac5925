/*
 * Game FSM action that starts a round and ends with success at once. PrepareNewGame must run
 * before RandomModels: it dims every thumbnail to 10% alpha, so running it afterwards would dim
 * the freshly dealt thumbnails again.
 */
namespace RENNOTIA.Town.Animals
{
    using global::NodeCanvas.Framework;
    using ParadoxNotion.Design;
    
    [Category("Animals")]
    public class AnimalsStartAction : ActionTask<AnimalsGameFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }
        
        protected override void OnExecute()
        {
            agent.PrepareNewGame();
            agent.RandomModels();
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
