/*
 * A pooled list entry that holds an interactive id and type, shows a name and reports clicks to
 * one listener. Its owner sets the id, type, name and listener each time the view is spawned, and
 * switches its look with OnSelected and OnDeselect.
 */
using System;
using Zenject;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.Views
{
    public class InteractiveItemView : MonoBehaviour
    {
        public Button ItemButton;
        public Text NameText;
        public Color NormalTextColor;
        public Color SelectedTextColor;

        private int _interactiveId;
        private int _interactiveType;
        private Action<InteractiveItemView> _listener;

        /// <summary>
        /// Registers the click handler once per instance; pool reuse keeps it, and only the
        /// listener changes.
        /// </summary>
        [Inject]
        private void Construct()
        {
            ItemButton.onClick.AddListener(OnClicked);
        }

        private void OnClicked()
        {
            _listener?.Invoke(this);
        }

        /// <summary>
        /// Replaces any earlier listener, so a reused view does not call an old handler.
        /// </summary>
        public void SetListener(Action<InteractiveItemView> listener)
        {
            _listener = listener;
        }

        public void SetInfo(int interactiveId, int interactiveType, string name)
        {
            _interactiveId = interactiveId;
            _interactiveType = interactiveType;
            NameText.text = name;
        }

        public void OnSelected()
        {
            ItemButton.image.color = new Color(1f, 1f, 1f, 1f);
            NameText.color = SelectedTextColor;
        }
        
        public void OnDeselect()
        {
            // Alpha 0 makes the button background invisible while the entry is not selected.
            ItemButton.image.color = new Color(1f, 1f, 1f, 0f);
            NameText.color = NormalTextColor;
        }

        /// <summary>
        /// Zenject memory pool through which these entries are spawned and despawned.
        /// </summary>
        public class Pool : MonoMemoryPool<InteractiveItemView>
        {
            
        }

        public int InteractiveId => _interactiveId;

        public int InteractiveType => _interactiveType;
    }
}
