using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.UI
{
    /// <summary>
    /// One trophy tile on a picker page; owned tiles are enabled, the others greyed out with their
    /// collect progress.
    /// </summary>
    public class TrophyItemView : MonoBehaviour
    {
        [SerializeField]
        private Material _greyMaterial;
        private Action<TrophyItemView> _listener;

        public Button SelectButton;
        [SerializeField]
        private Text _progressText;
        public int TrophyId;
        public int Order;

        [Inject]
        private void Construct()
        {
            SelectButton.onClick.AddListener(OnClicked);
        }

        /// <summary>
        /// A disabled tile cannot be selected and shows the grey material.
        /// </summary>
        public void SetEnable(bool enable)
        {
            SelectButton.interactable = enable;
            SelectButton.image.material = enable ? null : _greyMaterial;
        }

        public void SetProgress(string progress)
        {
            _progressText.text = progress;
        }

        public void SetImage(Texture2D texture)
        {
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

        public void SetListener(Action<TrophyItemView> listener)
        {
            _listener = listener;
        }

        public class Factory : Factory<TrophyItemView>
        {
        }
    }
}
