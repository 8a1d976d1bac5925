/*
 * Waits for a tap on the start marker, then plays its yell and shrinks it. Each mouse-down casts a
 * ray up to 100 units from _camera, and only a hit collider named Heihuqiao_Start counts. The
 * first such hit triggers Yell and the sound, then shrinks ModelTransform to 0.1 and raises
 * OnStartFinished. isTouched blocks repeats until StartTiger or ResetIsTouched clears it, and
 * StartTiger also restores the scale saved in Awake.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace RENNOTIA.Town.GameBlackTigerBridge
{
    /// <summary>
    /// 启动地标控制
    /// </summary>
    public class TigerStartController : MonoBehaviour
    {
        [SerializeField]
        private Camera _camera;
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private AudioSource _tigerYell;
        [SerializeField]
        public Transform ModelTransform;
        private Vector3 _originScale = Vector3.zero;
        private bool isTouched = false;
        public EventHandler OnStartFinished;
        private void Awake()
        {
            // Saves the starting scale that StartTiger restores.
            _originScale = new Vector3(ModelTransform.localScale.x, ModelTransform.localScale.y, ModelTransform.localScale.z);
        }
        public void StartTiger()
        {
            
            isTouched = false;
            ModelTransform.localScale = _originScale;

        }

        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = _camera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // The bool result is unused; with no hit, hit stays default and its collider is
                // null.
                Physics.Raycast(ray, out hit, 100);
                if (hit.collider != null && hit.collider.name == "Heihuqiao_Start" && !isTouched)
                {
                    _animator.SetTrigger("Yell");
                    _tigerYell.Play();
                    // The 2 s delay plus the 2 s tween means OnStartFinished arrives about 4 s
                    // after the tap.
                    ModelTransform.DOScale(new Vector3(0.1f, 0.1f, 0.1f), 2f).SetDelay(2f).OnComplete(() => {
                        if (OnStartFinished!=null)
                        {
                            OnStartFinished(this.transform, EventArgs.Empty);
                        }
                    });
                    // Blocks further taps until StartTiger or ResetIsTouched is called.
                    isTouched = true;
                }
            }
        }

        public void ResetIsTouched()
        {
            isTouched = false;

        }
    }
}
