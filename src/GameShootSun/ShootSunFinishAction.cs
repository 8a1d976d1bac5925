/*
 * Ends the game when this behaviour-tree action runs: it hides the HP bar and game UI, stops force
 * input, disables the shooting UI and destroys every stone in the agent's list. A coroutine then
 * tweens the skybox tint and exposure toward the agent's target values over 4 seconds, after which
 * it raises the finished event, switches to the victory sound and shows the reward.
 */
using System;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using NodeCanvas.Framework;
using NodeCanvas.BehaviourTrees;
using NodeCanvas.StateMachines;
using ParadoxNotion;
using ParadoxNotion.Design;
using NodeCanvas.DialogueTrees;

namespace RENNOTIA.Town.GameShootSun
{
	[Category("ShootSun")]
	[Description("FinishAction")]
	public class ShootSunFinishAction : ActionTask<ShootSunFSMController> {

		protected override string OnInit() {
			return null;
		}

		protected override void OnExecute() {

			FinishGame();
			// Success is reported as soon as the coroutine starts, without waiting for the
			// 4-second sky change.
			EndAction(true);
        }

		protected override void OnUpdate() {
			
		}

		protected override void OnStop() {
			
		}

		protected override void OnPause() {
			
		}

		internal void FinishGame() {
			
			agent._hpBarSlider.gameObject.SetActive(false);
			agent.ShowGameUI(false);
			agent.addForce.isExecute = false;
			agent.shootSunUI.enabled = false;
			for (int i = 0; i < agent.sunStones.Count; i++) {
				// The list entries stay in place, so the count does not change during the loop.
				UnityEngine.Object.Destroy(agent.sunStones[i]);
			}
			StartCoroutine(ChangeSkeBox());
		}

		 IEnumerator ChangeSkeBox() {

			DOTween.To(()=> agent.SkyBoxMat.GetColor("_Tint"), x=> agent.SkyBoxMat.SetColor("_Tint", x), agent.fineColor, 4);
			DOTween.To(()=> agent.SkyBoxMat.GetFloat("_Exposure"), x=> agent.SkyBoxMat.SetFloat("_Exposure", x), agent.fineExposure,4);
			 // Matches the 4-second tween length, so the finish event and reward come after the
			 // sky change.
			 yield return new WaitForSeconds(4);
			 agent.RaiseFinishedEvent();
			agent.shootSunAudioPlay.StopBgm();
			agent.shootSunAudioPlay.Play("shootSun_victory");
			agent.rewardView.SetActive(true);
			 agent.SetReward();
		 }
	}
}
