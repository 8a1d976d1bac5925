/*
 * Turns a left-button press or tap on this object's collider into one OnClick event, then stops
 * listening until SetAvailable(true) is called. Init finds the camera used for the ray and
 * deactivates the object, so Update does not run until the object is reactivated.
 */
using System;
using RENNOTIA.Town.Common;
using UnityEngine;

namespace RENNOTIA.Town.Toast
{
    public class ModelTouchView : MonoBehaviour
    {
        public EventHandler OnClick;
        
        private Camera _camera;
        private Collider _collider;
        private bool _isAvailable;

        void Awake()
        {
            _collider = GetComponent<Collider>();
        }

        public void Init()
        {
            _camera =  Singleton<ToastController>.Instance.transform.Find("VoidARCamera").GetComponent<Camera>();
            _isAvailable = true;
            gameObject.SetActive(false);
        }

        void Update()
        {
            if (_isAvailable && Input.GetMouseButtonDown(0))
            {
                Ray ray = _camera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // A miss leaves hit.collider null, which cannot equal the cached collider. Only
                // the first collider along the ray counts, so an object in front blocks the click.
                Physics.Raycast(ray, out hit);
                if (hit.collider == _collider)
                {
                    OnClick?.Invoke(this, EventArgs.Empty);
                    _isAvailable = false;
                }
            }
        }

        public void SetAvailable(bool isActive)
        {
            _isAvailable = isActive;
        }
    }
}
