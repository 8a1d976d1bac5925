/*
 * Scales the gate model in and out with DOTween. InitGate records the authored scale. ShowGate
 * snaps the gate to 0.1 scale, grows it back over 2 seconds and then moves the tiger state machine
 * to ShowTiger. HideGate shrinks the gate over 2 seconds and deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using RENNOTIA.Town.UI;

namespace RENNOTIA.Town.GameBlackTigerBridge
{
	/// <summary> controll the gate model about tweening </summary>
	public class GateModelController : MonoBehaviour {
		[SerializeField]
		private TigerGameStateController _tigerGameStateController;
		
		private Vector3 _gateOriginScale = Vector3.zero;
		private Vector3 _minimumScale = new Vector3(0.1f, 0.1f, 0.1f);

		public void InitGate()
		{
			// InitGate must run before ShowGate; otherwise the stored scale is still zero and
			// Magnify tweens the gate to nothing.
			_gateOriginScale = new Vector3(
				transform.localScale.x,
				transform.localScale.y,
				transform.localScale.z);
		}

		public void ResetGate()
		{
			gameObject.SetActive(true);
			transform.localScale = _minimumScale;
		}

		public void ShowGate()
		{
			ResetGate();
			Magnify();

		}
		public void HideGate()
		{
			Minify();
		}




		public void Magnify()
		{
            transform.DOScale(_gateOriginScale, 2f).SetEase(Ease.Linear).OnComplete(() => 
                { _tigerGameStateController.ExecuteState(TigerGameState.ShowTiger); }
			);
		}
		
		public void Minify()
		{
			transform.DOScale(_minimumScale, 2f).SetEase(Ease.Linear).OnComplete(()=>gameObject.SetActive(false));
		}

	}
}
