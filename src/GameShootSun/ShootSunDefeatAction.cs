/*
 * Runs when the shoot-sun state machine enters defeat. It reports the result to GameEnded
 * listeners, then clears the round: the HP bar, every sun stone, the game UI and the force input.
 * It shows the restart button at once, and two seconds later shows the defeat text and swaps the
 * background music for the defeat clip.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.GameShootSun
{
    [Category("ShootSun")]
    [Description("DefeatAction")]
    public class ShootSunDefeatAction : ActionTask<ShootSunFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            // Reports the result right away; DefeatLogic only shows it two seconds later.
            this.agent.RaiseFinishedEvent();
            this.DefeatGame();
            this.agent._restart.gameObject.SetActive(true);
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

        internal void DefeatGame()
        {
            this.agent._hpBarSlider.gameObject.SetActive(false);
			for(int i =0;i<agent.sunStones.Count;i++)
			{
				UnityEngine.Object.Destroy(agent.sunStones[i]);
			}
			agent.sunStones.Clear();
            agent.ShowGameUI(false);
            agent.addForce.isExecute = false;
            // The delayed part runs as a coroutine, so the restart button shown in OnExecute
            // appears before the finish text does.
            StartCoroutine(DefeatLogic());
        }

        private IEnumerator DefeatLogic()
        {
            yield return new WaitForSeconds(2);
            this.agent.ShowFinishUI(true, "1");
            this.agent.shootSunAudioPlay.StopBgm();
            this.agent.shootSunAudioPlay.Play("shootSun_defeat");
        }
    }
}
