/*
 * A pooled list item for one debris piece, with a thumbnail button, a name and a collected label.
 * OnClicked passes the item to the one listener set through SetListener. InteractiveId names the
 * piece that the item currently shows. An image load runs through CoroutineService and is
 * discarded if the item has since been given another id.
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
    public class DebrisItemView : MonoBehaviour
    {
        /// <summary>
        /// Applied to the thumbnail by SetCollected for pieces not yet collected.
        /// </summary>
        public Material GreyMaterial;

        public Button ThumbnailButton;

        public Text NameText;

        public Text CollectText;

        /// <summary>
        /// Checked by LoadImageAsync, so it must be set before LoadImage is called.
        /// </summary>
        public int InteractiveId;

        /// <summary>
        /// Label texts that SetCollected writes for collected and not-collected pieces.
        /// </summary>
        private const string CollectedString = "已收集";
        private const string NotCollectedString = "未收集";

        /// <summary>
        /// Holds one listener at a time; SetListener replaces it, and with none set a click does
        /// nothing.
        /// </summary>
        private Action<DebrisItemView> _listener;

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

        /// <summary>
        /// The texture passed in belongs to the view from then on, because the next call destroys
        /// it.
        /// </summary>
        public void SetImage(Texture2D texture)
        {
            // Each call creates a new sprite covering the whole texture with its pivot at the
            // centre, and destroys the previous one with its texture.
            if (_sprite != null)
            {
                Destroy(_sprite.texture);
                Destroy(_sprite);
            }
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
            // A load that ends after this item was reused for another piece is dropped.
            if (string.IsNullOrEmpty(payload.error) && InteractiveId == interactiveId)
            {
                SetImage(payload.texture);
            }
        }

        public void SetName(string name)
        {
            NameText.text = name;
        }

        public void SetCollected(bool collected)
        {
            if (collected)
            {
                // Collected pieces clear the material back to the default; not-collected ones get
                // the grey material.
                ThumbnailButton.image.material = null;
                CollectText.text = CollectedString;
            }
            else
            {
                ThumbnailButton.image.material = GreyMaterial;
                CollectText.text = NotCollectedString;
            }
        }
        
        /// <summary>
        /// Replaces any listener set earlier, which matters when a pooled item is reused.
        /// </summary>
        public void SetListener(Action<DebrisItemView> listener)
        {
            _listener = listener;
        }
    
        public class Pool : MonoMemoryPool<DebrisItemView>
        {
        }
    }
}
