/*
 * Drives the playing phase of the slam round. Entry shows the exit button and the Braviren model
 * and plays the start timeline once. When that timeline stops, the first update block enables the
 * drum collider, sets isFind and starts the guide finger; it runs only once because the collider
 * stays on. The action ends once the director holds the cure timeline, set by a drum tap or by
 * IDrumLogic, and that timeline has stopped.
 */
using DG.Tweening;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using UnityEngine.Playables;

namespace RENNOTIA.Town.BravirenHouse
{
    [Category("BravirenHouse")]
    public class BravirenHouseStartAction_slam : ActionTask<BravirenHouseFSMController_slam>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            agent.exitBtn.gameObject.SetActive(true);
            EnterGaming();
        }

        protected override void OnUpdate()
        {
            // Paused also covers a timeline that has reached its end, since PlayState has no
            // stopped value.
            if (agent.PlayableDirector.state == UnityEngine.Playables.PlayState.Paused && !agent.DrumCollider.enabled)
            {
                agent.ShowEffect.SetActive(false);
                agent.DrumCollider.enabled = true;
                agent.isFind = true;
                agent.GuideFinger();
            }

            if (agent.PlayableDirector.playableAsset == agent.CureTimelineAsset &&
                agent.PlayableDirector.state == UnityEngine.Playables.PlayState.Paused)
            {
                EndAction(true);
            }
            // Runs after the end check, so the hint timer still ticks on the frame the action
            // ends.
            agent.UpdateGame();
        }

        protected override void OnStop()
        {
        }

        protected override void OnPause()
        {
        }

        void EnterGaming()
        {
            agent.BravirenModel.SetActive(true);
            Debug.Log("--------SetPlayableAsset : agent.StartTimelineAsset");
            agent.PlayableDirector.playableAsset = agent.StartTimelineAsset;
            agent.PlayableDirector.extrapolationMode = DirectorWrapMode.None;
            agent.PlayableDirector.Play();
        }

        /// <summary>
        /// Casts a ray from the screen centre through the AR camera, up to 100 units on the
        /// GameScene layer, and only logs which of three named objects it hits.
        /// </summary>
        public void LookForBox()
        {
            Ray ray = agent.VoidARCamera.GetComponent<Camera>().ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2));
            RaycastHit hit;
            bool raycast = Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("GameScene"));
            if (raycast)
            {
                if (hit.collider.name == "daoju_xiangzi02_2")
                {
                    Debug.LogError("点中了箱子：daoju_xiangzi02_2");
                }
                else if (hit.collider.name == "zidian")
                {
                    Debug.LogError("点中了字典：zidian");
                }
                else if (hit.collider.name == "zhitiao")
                {
                    Debug.LogError("点中了绳条：zhitiao");
                }
            }

        }
    }
}
