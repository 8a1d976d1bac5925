/*
 * A list entry for one video that shows a name and a thumbnail loaded from a URL, and reports
 * clicks to one listener. The image load checks InteractiveId at its end, so a late download does
 * not land on a view that has been reused for another video.
 */
using System;
using RENNOTIA.Town.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.Views
{
    public class VideoItemView : MonoBehaviour
    {
        public Button ThumbnailButton;
        public Text NameText;
        /// <summary>
        /// The list must set this before calling LoadImage, because the load captures the value
        /// when it starts.
        /// </summary>
        public int InteractiveId;
        private Action<VideoItemView> _listener;
        private Sprite _sprite;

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
            // The previous image's sprite and texture are destroyed, so a reused view keeps one.
            if (_sprite != null)
            {
                Destroy(_sprite.texture);
                Destroy(_sprite);
            }
            _sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            ThumbnailButton.image.overrideSprite = _sprite;
        }

        public void LoadImage(string path)
        {
            // The coroutine runs on the injected CoroutineService rather than on this view.
            _coroutineService.StartCoroutine(LoadImageAsync(path));
        }

        private System.Collections.IEnumerator LoadImageAsync(string path)
        {
            var interactiveId = InteractiveId;
            WWW www = new WWW(path);
            yield return www;
            // On a failed load the previous image stays in place; a view reused for another video
            // meanwhile keeps its own.
            if (string.IsNullOrEmpty(www.error) && InteractiveId == interactiveId)
            {
                SetImage(www.texture);
            }
            // The request is disposed whether or not the load succeeded or was applied.
            www.Dispose();
        }

        public void SetName(string name)
        {
            NameText.text = name;
        }

        public void SetListener(Action<VideoItemView> listener)
        {
            _listener = listener;
        }

        /// <summary>
        /// A Zenject memory pool for these views; the list spawns and despawns them through it.
        /// </summary>
        public class Pool :  MonoMemoryPool<VideoItemView>
        {
        }
    }
}
