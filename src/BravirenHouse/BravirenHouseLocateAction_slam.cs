/*
 * Runs once the scene has been located. It records the drum's current world position for later
 * resets, hides the model and the show effect, starts the sad music and sends StartEvent through
 * StartBtnListen, then finishes at once.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace RENNOTIA.Town.BravirenHouse
{
    [Category("BravirenHouse")]
    public class BravirenHouseLocateAction_slam : ActionTask<BravirenHouseFSMController_slam>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            agent.DrumStartPos = agent.Drum.transform.position;
            agent.ShowEffect.SetActive(false);
            agent.BravirenModel.SetActive(false);
            agent.bravirenAudioPlay.PlayBgm("BGM-Sad");
            agent.StartBtnListen();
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
