/*
 * Sets up the non-slam scene in one step and finishes at once: it dims the ambient light, starts
 * AR and gyro control, hides the Braviren model and the show effect, and starts the sad music. It
 * also records the drum's start position for later resets and raises the prepared event.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace RENNOTIA.Town.BravirenHouse
{
    [Category("BravirenHouse")]
    public class BravirenHouseInitAction : ActionTask<BravirenHouseFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            RenderSettings.ambientLight = new Color(0.2f,0.2f,0.2f,1f);
            agent.VoidArCamera.StartAR();
            agent.BravirenModel.SetActive(false);
            agent.BgmAudioSource.clip = agent.BgmClipSad;
            agent.BgmAudioSource.Play();
            agent.GyroCamera.SetGyroEnable(true);
            agent.DrumStartPos = agent.Drum.transform.position;
            agent.ShowEffect.SetActive(false);
            agent.RaisePreparedEvent();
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
