/*
 * Moves one shared video controller onto a tracked target to play a URL, and hides it on Stop. The
 * controller starts hidden when injection runs.
 */
using RENNOTIA.Town.Vuforia;
using UnityEngine;
using Zenject;

namespace RENNOTIA.Town.Presenters
{
    public class VideoPresenter : MonoBehaviour, IVideoPresenter
    {
        [SerializeField] private VideoController _videoController;
        
        [Inject]
        private void Construct()
        {
            _videoController.gameObject.SetActive(false);
        }
        
        public void Play(string url, Transform parent)
        {
            if (parent != null)
            {
                // The local transform is kept relative to the target. A null parent does nothing.
                _videoController.transform.SetParent(parent, false);
                _videoController.SetUrl(url);
                
                _videoController.Play();
                _videoController.gameObject.SetActive(true);
            }
        }

        public void Stop()
        {
            // After stopping, the controller stays under the last target.
            _videoController.Pause();
            _videoController.gameObject.SetActive(false);
        }
    }
}
