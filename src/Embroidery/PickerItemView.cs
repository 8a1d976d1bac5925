/*
 * One entry in a picker's scrolling list: a button that shows a sprite tinted with a colour from a
 * list. InitPickerItemView sets its name, colour list, owning picker and sprite. Each click
 * advances the colour index with wrap-around and raises OnClick with the item's GameObject as
 * sender. The painting manager reads SelectedSprite and GetSelectedColor when the picker stops on
 * this item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.Embroidery
{
    public class PickerItemView : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private List<Color> _colors;
        public EventHandler OnClick;
        public int ColorSelectionInt { get; private set; }
        public PickerPresenter Picker { get; set; }
        public Sprite SelectedSprite { get; private set; }

        private void Start()
        {
            InitButton();
        }

        public void InitPickerItemView(string name, List<Color> colors, int colorInt, PickerPresenter picker, Sprite sprite)
        {
            SetName(name);
            // The list is the same object as the paired colour button's Colors, not a copy, so
            // both index into the same colours.
            _colors = colors;
            Picker = picker;
            SetSprite(sprite);
            SetColor(ColorSelectionInt);
        }

        /// <summary>
        /// Called once from Start: each click moves to the next colour, wrapping to the first.
        /// </summary>
        private void InitButton()
        {
            _button.onClick.AddListener(() =>
            {
                if (ColorSelectionInt == _colors.Count - 1)
                {
                    ColorSelectionInt = -1;
                }

                ColorSelectionInt += 1;
                SetColor(ColorSelectionInt);
                
                if (OnClick != null)
                {
                    OnClick(this.gameObject, EventArgs.Empty);
                }
            });
        }

        public void SetName(string name)
        {
            transform.name = name;
        }

        public void SetSprite(Sprite sprite)
        {
            SelectedSprite = sprite;
            _button.GetComponent<Image>().sprite = sprite;
        }

        /// <summary>
        /// Indexes _colors directly, so colorInt must lie within 0 to Count-1 or the list indexer
        /// throws.
        /// </summary>
        public void SetColor(int colorInt)
        {
            ColorSelectionInt = colorInt;

            Color color = _colors[colorInt];

            _button.GetComponent<Image>().color = color;
        }

        public void SetColor()
        {
            Color color = _colors[ColorSelectionInt];
            _button.GetComponent<Image>().color = color;
        }

        public Color GetSelectedColor()
        {
            return _colors[ColorSelectionInt];
        }
    }
}
