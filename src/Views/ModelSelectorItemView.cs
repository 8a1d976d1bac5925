/*
 * A selectable button in a model list: it shows a progress text, greys itself out while that text
 * is non-empty, shows a texture as its sprite and forwards clicks to one listener.
 */
using System;
using RENNOTIA.Town.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.Views
{
    public class ModelSelectorItemView : MonoBehaviour
    {
        [SerializeField]
        private Material _greyMaterial;
        private Action<ModelSelectorItemView> _listener;

        public Button SelectButton;
        [SerializeField]
        private Text _progressText;
        public int TrophyId;
        public int Order;

        /// <summary>
        /// The click handler is wired at injection, so SelectButton must already be assigned.
        /// </summary>
        [Inject]
        private void Construct()
        {
            SelectButton.onClick.AddListener(OnClicked);
        }

        /// <summary>
        /// Empty or null progress enables the button with its default material. Any other text,
        /// such as "50%", disables it and applies the grey material.
        /// </summary>
        public void SetProgress(string progress)
        {
            _progressText.text = progress;
            if (string.IsNullOrEmpty(progress))
            {
                SelectButton.interactable = true;
                SelectButton.image.material = null;
            }
            else
            {
                SelectButton.interactable = false;
                SelectButton.image.material = _greyMaterial;
            }
        }

        public void SetImage(Texture2D texture)
        {
            // The sprite covers the whole texture with a centred pivot. overrideSprite changes the
            // shown image without replacing the button's base sprite.
            Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            SelectButton.image.overrideSprite = sprite;
        }

        public void OnClicked()
        {
            if (_listener != null)
            {
                _listener(this);
            }
        }

        /// <summary>
        /// This replaces any earlier listener, and clicks made before the first call do nothing.
        /// </summary>
        public void SetListener(Action<ModelSelectorItemView> listener)
        {
            _listener = listener;
        }

        public class Factory : Factory<ModelSelectorItemView>
        {
        }
    }
}
