/*
 * Runs a markerless AR placement step. InitSLAM hides the game, waits two seconds, starts tracking
 * and shows a preview stage; Update then moves that preview to wherever the screen-centre ray
 * hits. StartSLAM starts tracking, shows the real stage and UI, and hides this object, which halts
 * Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using RENNOTIA.Town.VoidAR;
using Zenject;

namespace RENNOTIA.Town.RhythmGirl
{
	public class StartMarkerless : MonoBehaviour {

		public GameObject Stage;
		public GameObject VisualStage;
		public GameObject GameUI;
		public Camera ARCamera;
		private bool _arFlag;
		private int _frames = 30;
		private int _updateCount = 2;
		private VoidARCamera _voidArCamera;

		[Inject]
		private void Construct(VoidARCamera voidArCamera)
		{
			_voidArCamera = voidArCamera;
		}

		void Start () {
		}

		public void InitSLAM()
		{
			Stage.SetActive(false);
			VisualStage.SetActive(false);
			GameUI.SetActive(false);
			_arFlag = false;
			// StartSLAM hid this object, so a restart shows it again for the preview.
			gameObject.SetActive(true);
			StartCoroutine(IESlam());
		}

		private IEnumerator IESlam()
		{
			// Deactivating this object through StartSLAM during this wait stops the coroutine, so
			// the preview never appears.
			yield return new WaitForSeconds(2.0f);

			_voidArCamera.StartMarkerlessTracking();
			Stage.SetActive(false);
			VisualStage.SetActive(true);
			// Setting this flag enables the placement raycast in Update.
			_arFlag = true;
		}

		public void StartSLAM()
		{
			_voidArCamera.StartMarkerlessTracking();
			Stage.SetActive(true);
			GameUI.SetActive(true);
			gameObject.SetActive(false);
		}

		// Update is called once per frame
		void Update () {
			if(_arFlag)
			{
				Ray ray = ARCamera.ViewportPointToRay(new Vector2(0.5f, 0.5f));
				RaycastHit hit;
				Physics.Raycast(ray, out hit, 1000);
				Debug.DrawRay(ray.origin, ray.direction, Color.yellow);

				// When nothing is hit within 1000 units, hit keeps its default value with a null
				// collider, so the preview stays where it is; only an object named "TrackerPlane"
				// moves it.
				if (hit.collider != null && hit.collider.transform.name == "TrackerPlane")
				{
					VisualStage.transform.parent.localPosition = hit.point;
				}
			}
		}
	}
}
