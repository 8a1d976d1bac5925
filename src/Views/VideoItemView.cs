using System;
using RENNOTIA.Town.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.Views
{
    /// <summary>
    /// List entry for a video activity, created from a memory pool and given its id, name, listener
    /// and image by the list panel.
    /// </summary>
    public class VideoItemView : MonoBehaviour
    {
        public Button ThumbnailButton;
        public Text NameText;
        public int InteractiveId;
        private Action<VideoItemView> _listener;

        private CoroutineService _coroutineService;

        [Inject]
        private void Construct(CoroutineService coroutineService)
        {
            _coroutineService = coroutineService;
        }

        public void OnClicked()
        {
            if (_listener != null)
            {
                _listener(this);
            }
        }

        public void SetImage(Texture2D texture)
        {
            Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            ThumbnailButton.image.overrideSprite = sprite;
        }

        public void LoadImage(string path)
        {
            // The coroutine runs on the shared coroutine service, not on this object, so loading
            // continues even if this view is inactive.
            _coroutineService.StartCoroutine(LoadImageAsync(path));
        }

        private System.Collections.IEnumerator LoadImageAsync(string path)
        {
            WWW www = new WWW(path);
            yield return www;
            // On a failed load the previous image stays in place.
            if (string.IsNullOrEmpty(www.error))
            {
                SetImage(www.texture);
            }
        }

        public void SetName(string name)
        {
            NameText.text = name;
        }

        public void SetListener(Action<VideoItemView> listener)
        {
            _listener = listener;
        }

        public class Pool :  MonoMemoryPool<VideoItemView>
        {
        }
    }
}
