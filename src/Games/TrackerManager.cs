/*
 * Runs AR plane placement as a NodeCanvas state machine whose agent is a TrackerManager. Each
 * action sets up one stage by toggling panels, the plane collider and the tracker point, then ends
 * at once, and stages advance through events sent to FSMController. The panel buttons send the
 * start, reset and end-locating events, while StartLocating and EndLocateFSM send the other two.
 * While IsLocatingStart is true, Update eases TrackerPoint toward where a ray from the screen
 * centre meets the plane collider, and EndLocatingAction copies the point's local pose onto
 * SceneRoot. A _facingCamera other than None also turns TrackerPoint's yaw toward or away from the
 * camera.
 */
using System.Collections;
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using NodeCanvas.StateMachines;
using RENNOTIA.Town.VoidAR;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.Games
{
    [Category("Games")]
    public class TrackerInitAction : ActionTask<TrackerManager>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            agent.ARCamera.SetMarkerlessParent(agent.MarkerlessTracker);
            // The panel buttons send events only after this action has run, since their listeners
            // are added here.
            agent.AddButtonEvents();
            agent.TrackPlanePanel.gameObject.SetActive(true);
            agent.ResetPlaneButton.gameObject.SetActive(false);
            agent.TrackMachinePanel.gameObject.SetActive(false);
            agent.IsLocatingStart = false;
            agent.MarkerlessTracker.gameObject.SetActive(true);
            agent.SceneRoot.gameObject.SetActive(false);
            agent.TrackerPoint.gameObject.SetActive(false);
            agent.TrackerPlaneCollider.gameObject.SetActive(false);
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

    [Category("Games")]
    public class StartMarkerlessAction : ActionTask<TrackerManager>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            // Starts plane tracking and replaces the search panel with the reset button, the
            // placement panel and the plane collider that the locating ray must hit.
            agent.ARCamera.StartMarkerlessTracking();
            agent.TrackPlanePanel.gameObject.SetActive(false);
            agent.ResetPlaneButton.gameObject.SetActive(true);
            agent.TrackMachinePanel.gameObject.SetActive(true);
            agent.TrackerPlaneCollider.gameObject.SetActive(true);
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

    [Category("Games")]
    public class StartLocatingAction : ActionTask<TrackerManager>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            agent.TrackerPoint.SetActive(true);
            // Setting this lets Update start moving TrackerPoint along the plane.
            agent.IsLocatingStart = true;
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

    [Category("Games")]
    public class ResetMarkerlessAction : ActionTask<TrackerManager>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            // Returns to the search stage: tracking is reset, the scene and the tracker point are
            // hidden, and locating stops.
            agent.ARCamera.ResetMarkerlessTracking();
            agent.TrackerPlaneCollider.gameObject.SetActive(false);
            agent.TrackMachinePanel.gameObject.SetActive(false);
            agent.ResetPlaneButton.gameObject.SetActive(false);
            agent.TrackPlanePanel.gameObject.SetActive(true);
            agent.SceneRoot.gameObject.SetActive(false);
            agent.TrackerPoint.SetActive(false);
            agent.IsLocatingStart = false;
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

    [Category("Games")]
    public class EndLocatingAction : ActionTask<TrackerManager>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            agent.TrackMachinePanel.gameObject.SetActive(false);
            agent.TrackPlanePanel.gameObject.SetActive(false);
            agent.ResetPlaneButton.gameObject.SetActive(false);
            agent.TrackerPoint.SetActive(false);
            agent.SceneRoot.SetActive(true);
            agent.IsLocatingStart = false;
            agent.TrackerPlaneCollider.gameObject.SetActive(false);
            // Local position and rotation are copied, so SceneRoot takes TrackerPoint's world pose
            // only when both objects share the same parent.
            agent.SceneRoot.transform.localPosition = agent.TrackerPoint.transform.localPosition;
            agent.SceneRoot.transform.localRotation = agent.TrackerPoint.transform.localRotation;
            // EndLocateFSMEvent is sent before this action reports success.
            agent.EndLocateFSM();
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
    
    [Category("Games")]
    public class EndLocateFSMAction : ActionTask<TrackerManager>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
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
    
    [Category("Games")]
    public class ShowCarpetAction : ActionTask<TrackerManager>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            // The action ends right away, and StartLocating runs from the coroutine after a
            // zero-second wait, so StartLocatingEvent is sent later rather than during OnExecute.
            StartCoroutine(IELateExecuteState());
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
        
        private IEnumerator IELateExecuteState()
        {
            yield return new WaitForSeconds(0f);
            agent.StartLocating();
        }
    }

    public class TrackerManager : MonoBehaviour
    {
        public FSMOwner FSMController;
        public VoidARCamera ARCamera;
        public GameObject MarkerlessTracker;
        public GameObject SceneRoot;
        public GameObject TrackerPoint;
        public Collider TrackerPlaneCollider;
        public GameObject TrackPlanePanel;
        public Button ResetPlaneButton;
        public GameObject TrackMachinePanel;
        /// <summary>
        /// Read every frame by Update and set by the actions above.
        /// </summary>
        private bool _isLocatingStart;

        public bool IsLocatingStart
        {
            get { return _isLocatingStart; }
            set { _isLocatingStart = value; }
        }         
        /// <summary>
        /// None skips the facing step, Forward points TrackerPoint toward the camera, and Inverse
        /// points it away.
        /// </summary>
        public FacingCamera _facingCamera;
        private Vector3 _tempEuler = Vector3.zero;
        private Camera _camera;

        /// <summary>
        /// These strings are sent to FSMController by name, so they have to match the event names
        /// used in the state machine graph.
        /// </summary>
        private const string StartMarkerlessEvent = "StartMarkerlessEvent";
        private const string ResetMarkerlessEvent = "ResetMarkerlessEvent";
        private const string StartLocatingEvent = "StartLocatingEvent";
        private const string EndLocatingEvent = "EndLocatingEvent";
        private const string EndLocateFSMEvent = "EndLocateFSMEvent";
        private void Awake()
        {
            // Requires a Camera component on the ARCamera object, because the locating ray is cast
            // from it.
            _camera = ARCamera.GetComponent<Camera>();
        }

        void Update()
        {
            if (_isLocatingStart)
            {
                // Viewport (0.5, 0.5) is the screen centre, and the ray is cast up to 100 units.
                Ray ray = _camera.ViewportPointToRay(new Vector2(0.5f,0.5f));
                RaycastHit hit;
                // The first collider along the ray wins, so the point moves only when
                // TrackerPlaneCollider is the nearest hit; on a miss, hit.collider is null and the
                // point stays put.
                Physics.Raycast(ray, out hit, 100f);
                if (hit.collider == TrackerPlaneCollider)
                {
                    Debug.DrawLine(ray.origin, ray.direction*100,Color.yellow,0.1f);
                    // A lerp factor of Time.deltaTime × 5 moves the point a share of the remaining
                    // gap each frame; at 60 fps that share is about 8%, which closes roughly 93%
                    // of the gap in half a second.
                    TrackerPoint.transform.position = Vector3.Lerp(
                        TrackerPoint.transform.position,
                        hit.point,Time.deltaTime*5);
                }
            }


            if (_facingCamera != FacingCamera.None)
            {
                // Pitch and roll are saved before forward is changed and restored afterwards, so
                // only the yaw from the new direction survives and the point keeps its earlier
                // tilt.
                var pitch = TrackerPoint.transform.localEulerAngles.x;
                var roll = TrackerPoint.transform.localEulerAngles.z;
                var forword = Vector3.zero;
                if (_facingCamera == FacingCamera.Forward)
                {
                    forword = (ARCamera.transform.position - TrackerPoint.transform.position).normalized;
                }
                else if (_facingCamera == FacingCamera.Inverse)
                {
                    forword = (TrackerPoint.transform.position - ARCamera.transform.position).normalized;
                }
                if (TrackerPoint.transform.forward != forword)
                {
                    TrackerPoint.transform.forward = forword ;
                }

                _tempEuler.Set(
                    pitch,
                    TrackerPoint.transform.localEulerAngles.y,
                    roll);
                TrackerPoint.transform.localRotation = Quaternion.Euler(_tempEuler);
            }
        }

        /// <summary>
        /// GetComponentInChildren(true) finds the first Button under each panel even while that
        /// panel is inactive.
        /// </summary>
        public void AddButtonEvents()
        {
            //认识环境，使用平面
            TrackPlanePanel.GetComponentInChildren<Button>(true).onClick
                .AddListener(()=>{FSMController.SendEvent(StartMarkerlessEvent);});
            //重新认识
            ResetPlaneButton.onClick.AddListener(()=> { FSMController.SendEvent(ResetMarkerlessEvent); });
            //返回，音符
            TrackMachinePanel.GetComponentInChildren<Button>(true).onClick
                .AddListener(()=> { FSMController.SendEvent(EndLocatingEvent); });
        }

        /// <summary>
        /// Called from ShowCarpetAction's deferred coroutine.
        /// </summary>
        public void StartLocating()
        {
            FSMController.SendEvent(StartLocatingEvent);
        }
        /// <summary>
        /// Called from EndLocatingAction before it ends.
        /// </summary>
        public void EndLocateFSM()
        {
            FSMController.SendEvent(EndLocateFSMEvent);
        }
    }
}
