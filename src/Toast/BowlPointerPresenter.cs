/*
 * A tappable bowl that reports one click and rises on request. Update casts a ray from the
 * ToastController's AR camera on each mouse-down and raises OnClick when the first hit is this
 * object's collider. After that it ignores clicks until Init or ResetBowl re-arms it. MoveUp
 * raises the local Y by 0.5 over 2 s and then raises OnTweenEnd.
 */
using System;
using UnityEngine;
using DG.Tweening;
using RENNOTIA.Town.Common;

namespace RENNOTIA.Town.Toast
{
    public class BowlPointerPresenter : MonoBehaviour
    {
        public EventHandler OnClick;
        public EventHandler OnTweenEnd;

        private Camera _camera;
        private Collider _collider;
        private bool _isAvailable;

        Vector3 _originPosition = Vector3.zero;
        private float _moveTime = 2.0f;
        private float _moveYDistance = 0.5f;

        private void Awake()
        {
            // Needs a child named VoidARCamera with a Camera under the ToastController singleton's
            // object.
            _camera = RENNOTIA.Town.Common.Singleton<ToastController>.Instance.transform.Find("VoidARCamera")
                .GetComponent<Camera>();
            _collider = GetComponent<Collider>();
            // The start position is a local position, as MoveUp tweens the local Y from its value.
            _originPosition = new Vector3(
                transform.localPosition.x,
                transform.localPosition.y,
                transform.localPosition.z
            );
        }

        public void Init()
        {
            _isAvailable = true;
            gameObject.SetActive(false);
        }

        private void Update()
        {
            if (_isAvailable && Input.GetMouseButtonDown(0))
            {
                Ray ray = _camera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // A miss leaves hit.collider null, so it does not count as a click.
                Physics.Raycast(ray, out hit);
                if (hit.collider == _collider)
                {
                    if (OnClick != null)
                    {
                        OnClick(this, EventArgs.Empty);
                    }

                    _isAvailable = false;
                }
            }
        }

        public void MoveUp()
        {
            // The target comes from the saved start, not the current position: with a start Y of
            // 1.0 the bowl moves linearly to 1.5 over 2 s.
            transform
                .DOLocalMoveY(_originPosition.y + _moveYDistance, _moveTime)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    if (OnTweenEnd != null)
                    {
                        OnTweenEnd(this, EventArgs.Empty);
                    }
                });
        }

        public void ResetBowl()
        {
            // Unlike Init, this also puts the bowl back at the local position Awake recorded.
            transform.localPosition = _originPosition;
            _isAvailable = true;
            gameObject.SetActive(false);
        }
    }
}
