/*
 * Moves a stone toward a random point near the player until it reaches the ground or is shot. Init
 * aims it at a point at the player's height. Update then moves it forward each frame. On landing
 * it plays the crash sound, invokes the refresh callback and destroys itself. In the guide variant
 * it also calls the end-guide callback once. DestorySelf stops the movement and swaps the stone
 * mesh for the effect but keeps the object alive.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace RENNOTIA.Town.GameShootSun {
	public class SunStoneCtr : MonoBehaviour {
		UnityAction _refresh;
		Vector3 targerPoint;
		Vector3 playerPoint;
		UnityAction _endGuide;
		bool isGuide;
		bool isShoot;
		public GameObject effect;
		public GameObject stone;

		public void Init(UnityAction refresh, Transform player) {
			_refresh = refresh;
			playerPoint = player.transform.position;
			GetTargetPoint(playerPoint.y);
			transform.LookAt(targerPoint);
		}
		/// <summary>
		/// For引导
		/// </summary>
		public void Init(UnityAction refresh, Transform player, UnityAction endGuide) {
			_refresh = refresh;
			playerPoint = player.transform.position;
			GetTargetPoint(playerPoint.y);
			transform.LookAt(targerPoint);
			_endGuide = endGuide;
			isGuide = true;
		}
		/// <summary>
		/// 隨機獲得一個坐標
		/// </summary>
		void GetTargetPoint(float targetY) {
		    // For a player at x=0, z=0, the target x falls in -5..5 and the target z in 10..20.
		    float _x = UnityEngine.Random.Range(playerPoint.x - 5, playerPoint.x + 5);
            float _z = UnityEngine.Random.Range(playerPoint.z + 10, playerPoint.z + 20);
			targerPoint = new Vector3(_x, targetY, _z);
		}
		void Update() {
			if (isShoot == false) {
				transform.position += transform.forward
									* 2.5f * Time.deltaTime;

                // Once the stone sinks to -1.34 it counts as landed.
                if (transform.position.y <= -1.34f) {
					ShootSunAudioPlay.Instance.Play("shootSun_sunStoneCrash");
					_refresh();
					Destroy(gameObject);
					// Destroy takes effect at the end of the frame, so the guide callback still
					// runs here.
					if (isGuide) {
						_endGuide();
						isGuide = false;
					}
				}
			}
		}
		/// <summary>
		/// 炸彈接觸太陽銷毀自己
		/// </summary>
		public void DestorySelf() {
			//關閉指示手
			if (transform.Find("guideFinger") != null) {
				transform.Find("guideFinger").gameObject.SetActive(false);
			}

			// Setting this flag stops all further movement and the landing check, so refresh is
			// not invoked for a shot stone.
			isShoot = true;
			Destroy(stone);
			effect.SetActive(true);
		}
	}
}
