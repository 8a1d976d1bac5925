/*
 * First state of the shoot-sun machine. OnInit runs once when the task initializes: it builds the
 * arrow factory, tints the hero camera's skybox with the fire color and exposure, and wires the
 * controller's buttons. Each entry into the state then records the scene camera's pose, switches
 * to the scene camera, starts the intro music and hides every sun.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.GameShootSun
{
    [Category("ShootSun")]
    [Description("InitAction")]
    public class ShootSunInitAction : ActionTask<ShootSunFSMController>
    {
        private float _time = 0;

        protected override string OnInit()
        {
            this.agent.shootSunFactory = new ShootSunFactory();
            this.agent.shootSunFactory.InitialArrowHit(this.agent._arrowPrefab, this.agent._spawn.transform);
            this.agent.SkyBoxMat = this.agent._heroCamera.GetComponent<Skybox>().material;
            this.agent.SkyBoxMat.SetColor("_Tint", this.agent.fireColor);
            this.agent.SkyBoxMat.SetFloat("_Exposure", this.agent.fireExposure);
            this.agent.Init();
            return null;
        }

        protected override void OnExecute()
        {
            this.agent._startPosition = this.agent._sceneCamera.transform.position;
            this.agent._startRotation = this.agent._sceneCamera.transform.eulerAngles;
            EnterLocate();
        }

        protected override void OnUpdate()
        {
            // Fires the ready-shoot trigger once the timer passes 3 s and then subtracts 6. The
            // first trigger therefore comes after about 3 s, and each later one about 6 s after
            // the last.
            this._time += Time.deltaTime;
            if (_time > 3.0f)
            {
                this.agent._heroAnimator.SetTrigger(ShootSunFSMController.AnimationReadyShoot);
                _time -= 6;
            }
        }

        protected override void OnStop()
        {
            EndAction(true);
        }

        protected override void OnPause()
        {
        }

        internal void EnterLocate()
        {
            this.agent._sceneCamera.gameObject.SetActive(true);
            this.agent._heroCamera.gameObject.SetActive(false);
            this.agent.shootSunAudioPlay.PlayBgm("shootSun_startBGM");
            this.agent.shootSunAudioPlay.Play("0_Hello");
            for (int i = 0; i < this.agent._suns.Count; i++)
            {
                this.agent._suns[i].ActiveSun(false);
            }
        }
    }
}
