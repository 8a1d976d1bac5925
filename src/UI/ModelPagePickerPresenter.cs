/*
 * Tracks a horizontal picker's items and a matching row of page-indicator circles. When the picker
 * reports a selected GameObject, OnSelectItem records its index in the item list and lights the
 * circle at the same index while darkening the rest. SelectItem scrolls the picker to the item
 * whose ItemId matches. Circles and items are paired by list position, so both lists must be kept
 * in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Picker;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using RENNOTIA.Town.Services;

namespace RENNOTIA.Town.UI
{
    public class ModelPagePickerPresenter : MonoBehaviour
    {
        [SerializeField]
        private PickerScrollRect _scrollRect;

        [SerializeField] private float minDistance;

        [SerializeField]
        private Sprite _circleDark;
        [SerializeField]
        private Sprite _circleLight;
        [SerializeField]
        private GameObject _selectFrame;

        private List<ModelPagePickerItem> _modelPagePickerItems = new List<ModelPagePickerItem>();
        private List<GameObject> _circles = new List<GameObject>(); 

        /// <summary>
        /// -1 means nothing is selected.
        /// </summary>
        int _selectedIndex = -1;

        public List<GameObject> Circles
        {
            get { return _circles; }
            set { _circles = value; }
        }

        public List<ModelPagePickerItem> ModelPagePickerItems
        {
            get { return _modelPagePickerItems; }
            set { _modelPagePickerItems = value; }
        }

        public PickerScrollRect ScrollRect
        {
            get { return _scrollRect; }
        }

        private void Update()
        {
        }

        void Start()
        {
        }

        /// <summary>
        /// An index of -1 or one past the end of the list leaves every circle dark.
        /// </summary>
        void Circle(int index)
        {
            for (int i = 0; i < _circles.Count; i++)
            {
                if (i != index)
                {
                    _circles[i].GetComponent<Image>().sprite = _circleDark;
                }
                else
                {
                    _circles[i].GetComponent<Image>().sprite = _circleLight;
                }
            }
        }

        void UnSelectItemByIndex(int index)
        {
            // Ignores -1, so clearing an empty selection does nothing.
            if (index != -1)
            {
                _selectedIndex = -1;
            }
        }

        void SelectItemByIndex(int index)
        {
            // Ignores -1, so an item that is not in the list (IndexOf returns -1) leaves the
            // selection cleared.
            if (index != -1)
            {
                _selectedIndex = index;
            }
        }

        void HandleItemButtonClicked(int index)
        {
            UnSelectItemByIndex(_selectedIndex);
            SelectItemByIndex(index);
        }

        public void SelectItem(string id)
        {
            // Matches by ItemId with ==, so the first item with that id wins; an unknown id does
            // nothing.
            var item = _modelPagePickerItems.Find(x => x.ItemId == id);
            if (item != null)
            {
                _scrollRect.ScrollTo(item, false);
            }
        }

        private IEnumerator SelectItemDelay(string id)
        {
            // Waits until the end of the frame before looking up the item and scrolling.
            yield return new WaitForEndOfFrame();
            var item = _modelPagePickerItems.Find(x => x.ItemId == id);
            _scrollRect.ScrollTo(item, false);
        }

        public void OnScroll(Vector2 normalizedPosition)
        {
            // The detection window is the scroll rect's centre x plus or minus half its width.
            float screenCenterX = this._scrollRect.transform.position.x;
            float scrollableWidth = this._scrollRect.transform.GetComponent<RectTransform>().sizeDelta.x * 0.5f;
            float minDetectX = screenCenterX - scrollableWidth;
            float maxDetectX = screenCenterX + scrollableWidth;

            for (int i = 0; i < (_modelPagePickerItems).Count; i++)
            {
                var item = _modelPagePickerItems[i];
                var itemX = item.transform.position.x;
                var itemWidth = item.gameObject.GetComponent<RectTransform>().sizeDelta.x * 0.5f;
                // Example: centre 500 and width 800 give a window of 100–900. An item at 950 with
                // width 100 reaches 900 and is not skipped, so touching the edge counts as
                // visible.
                if (itemX + itemWidth < minDetectX || maxDetectX < itemX - itemWidth) continue;
            }
        }

        public void OnSelectItem(GameObject selectedObject)
        {
            // Objects without a ModelPagePickerItem component are ignored.
            var item = selectedObject.GetComponent<ModelPagePickerItem>();
            if (item != null)
            {
                UnSelectItemByIndex(_selectedIndex);
                SelectItemByIndex(_modelPagePickerItems.IndexOf(item));
                // Uses the same index as the selection; an item not in the list gives -1, which
                // darkens every circle.
                Circle(_modelPagePickerItems.IndexOf(item));
            }
        }
    }
}
