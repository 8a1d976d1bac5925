// Working replacement for the Picker asset's scroll picker: the selected item is the child of content nearest the
// picker's centre; ScrollTo moves content to centre an item, and onSelectItem fires when the selection changes
// (after ScrollTo, or at the end of a frame in which content was moved, e.g. by a drag).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Picker
{
    /// <summary>An entry of a picker list.</summary>
    public class PickerItem : MonoBehaviour { }

    public class PickerScrollRect : ScrollRect
    {
        [Serializable] public class ItemSelectEvent : UnityEvent<GameObject> { }

        public ItemSelectEvent onSelectItem = new ItemSelectEvent();
        private GameObject _selected;

        /// <summary>The active child of content nearest the centre, or null when there is none.</summary>
        public GameObject GetSelectedItem()
        {
            GameObject nearest = null;
            var best = float.MaxValue;
            var centre = (Vector2)transform.position;
            foreach (Transform child in content)
            {
                if (!child.gameObject.activeInHierarchy) continue;
                var d = ((Vector2)child.position - centre).sqrMagnitude;
                if (d < best) { best = d; nearest = child.gameObject; }
            }
            return nearest;
        }

        /// <summary>Centres the item (at once, animated or not); a null item is ignored.</summary>
        public void ScrollTo(PickerItem item, bool animated)
        {
            if (item == null) return;
            var offset = (Vector2)transform.position - (Vector2)item.transform.position;
            content.position += (Vector3)offset;
            UpdateSelection();
        }

        private void LateUpdate() { UpdateSelection(); }

        private void UpdateSelection()
        {
            var item = GetSelectedItem();
            if (item == _selected) return;
            _selected = item;
            if (item != null) onSelectItem.Invoke(item);
        }

        internal override void ResetEngineState()
        {
            base.ResetEngineState();
            _selected = null;
        }
    }
}
