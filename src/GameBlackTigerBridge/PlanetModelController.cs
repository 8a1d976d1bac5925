/*
 * Drives the earth reveal. InitPlanet records the earth's world position and scale and collects
 * every DOTweenPath under this object. ResetPlanet hides the earth at 0.1 scale and completes the
 * paths. ShowEarth places the earth at the tiger's end position, grows it over 2 seconds and moves
 * it home over 3 seconds, then restarts the paths and moves the state machine to EarthShow.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using RENNOTIA.Town.UI;

namespace RENNOTIA.Town.GameBlackTigerBridge
{
	/// <summary>控制星球模块(包括缩放)</summary>
	public class PlanetModelController : MonoBehaviour {
		[SerializeField]
		private TigerGameStateController _tigerGameStateController;
		[SerializeField]
		private Transform _earthTransform;
		private Vector3 _earthOriginPosition = Vector3.zero;
		private Vector3 _earthOriginScale = Vector3.zero;

		private DOTweenPath[] paths;

		public void InitPlanet()
		{
			// Passing true includes inactive children, so paths on disabled objects are controlled
			// as well.
			paths=transform.GetComponentsInChildren<DOTweenPath>(true);
			//earth
			_earthOriginPosition = new Vector3(
				_earthTransform.position.x,
				_earthTransform.position.y,
				_earthTransform.position.z);

			_earthOriginScale = new Vector3(
				_earthTransform.localScale.x,
				_earthTransform.localScale.y,
				_earthTransform.localScale.z);
		}

		public void ResetPlanet()
		{
			// InitPlanet must have run first, since paths stays null until then.
			_earthTransform.position = _earthOriginPosition;
			_earthTransform.localScale = new Vector3(0.1f,0.1f,0.1f);
			_earthTransform.gameObject.SetActive(false);
			EnableAllPaths(false);
		}

		public void ShowEarth(Vector3 tigerEndPosition)//星播放星球剧情动画
		{
			_earthTransform.position = tigerEndPosition; 
			_earthTransform.gameObject.SetActive(true);
			_earthTransform.DOScale(_earthOriginScale, 2f).SetEase(Ease.Linear).OnComplete(()=>
			{
				_earthTransform.DOMove(_earthOriginPosition,3f).SetEase(Ease.Linear).OnComplete(()=>
				{
					EnableAllPaths(true);
					_tigerGameStateController.ExecuteState(TigerGameState.EarthShow);
				 });
			});

		}

		private void EnableAllPaths(bool enable)
		{
			if(enable)
			{
				for (int i = 0; i < paths.Length; i++)
				{
					// Restart, as ResetPlanet left each path completed, where play does nothing.
					paths[i].DORestart();
				}
			} 
			else{
				for (int i = 0; i < paths.Length; i++)
				{
					paths[i].DOPause();
					paths[i].DOComplete();
				}

			}

		}


	}
}
