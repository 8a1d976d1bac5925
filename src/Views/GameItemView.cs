/*
 * A pooled list item for one game, with a thumbnail button and a name; a click on the button is
 * passed to the one listener set through SetListener. InteractiveId names the game that the item
 * currently shows. LoadImage fetches the thumbnail through CoroutineService and applies it only if
 * that id is unchanged when the download ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RENNOTIA.Town.Services;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.Views
{
    public class GameItemView : MonoBehaviour
    {
        public Button ThumbnailButton;

        public Text NameText;
        
        /// <summary>
        /// Checked by LoadImageAsync, so it must be set before LoadImage is called.
        /// </summary>
        public int InteractiveId;

        /// <summary>
        /// Holds one listener at a time; a click with none set does nothing.
        /// </summary>
        private Action<GameItemView> _listener;

        private Sprite _sprite;
            
        private CoroutineService _coroutineService;

        [Inject]
        private void Construct(CoroutineService coroutineService)
        {
            _coroutineService = coroutineService;
            // The click handler is wired once, at injection, so a reused pooled item is not
            // subscribed twice.
            ThumbnailButton.onClick.AddListener(OnClicked);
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
            // The texture passed in belongs to the view from then on, because the next call
            // destroys it.
            _sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            ThumbnailButton.image.overrideSprite = _sprite;
        }
        
        public void LoadImage(string path)
        {
            _coroutineService.StartCoroutine(LoadImageAsync(path));
        }

        private IEnumerator LoadImageAsync(string path)
        {
            // The id is captured before the download starts so it can be compared once the
            // download ends.
            var interactiveId = InteractiveId;
            WWW payload = new WWW(path);
            yield return payload;
            // A failed download leaves the previous image unchanged, and so does one that ends
            // after this item was reused for another game.
            if (string.IsNullOrEmpty(payload.error) && InteractiveId == interactiveId)
            {
                SetImage(payload.texture);
            }
        }

        public void SetName(string name)
        {
            NameText.text = name;
        }
        
        /// <summary>
        /// Replaces any listener set earlier, so a reused item reports only to its new owner.
        /// </summary>
        public void SetListener(Action<GameItemView> listener)
        {
            _listener = listener;
        }
    
        public class Pool : MonoMemoryPool<GameItemView>
        {
        }
    }
}
