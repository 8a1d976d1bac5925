/*
 * Shows and hides an animated tiger guide. The GameObject starts hidden; Open activates it and
 * sets the animator's open state, and Close sets the closing state and deactivates the object two
 * seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace RENNOTIA.Town.Views
{
    public class TigerGuideView : MonoBehaviour
    {
        [SerializeField]
        private Animator _tigerAnimator;
        public Transform TigerRoot;
        private bool _isOpen;

        [Inject]
        private void Construct()
        {
            Init();
        }

        public void Open()
        {
            _isOpen = true;
            _tigerAnimator.SetBool("isClose", false);
            _tigerAnimator.SetBool("isOpen", _isOpen);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The coroutine is started only on an active object, since Unity cannot start a coroutine
        /// on an inactive GameObject.
        /// </summary>
        public void Close()
        {
            _isOpen = false;
            _tigerAnimator.SetBool("isClose", true);
            _tigerAnimator.SetBool("isOpen", _isOpen);
            if (gameObject.activeSelf)
            {
                StartCoroutine(DisableTiger());
            }
        }

        private void Init()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The _isOpen check after the two-second wait keeps an Open that came in meanwhile from
        /// being undone.
        /// </summary>
        private IEnumerator DisableTiger()
        {
            yield return new WaitForSeconds(2);
            if (!_isOpen)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
