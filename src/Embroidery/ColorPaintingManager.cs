/*
 * Pairs each cloth image with the picker and colour button at the same child index and keeps the
 * three in step. When a picker stops on an item, the cloth fades to clear, takes that item's
 * sprite and fades to its colour. A colour button click recolours its cloth and the picker's
 * current item. Init runs from Awake, so the pairing exists before PickerPresenter's Start queries
 * it through GetPickerCloth.
 */
using System.Collections.Generic;
using DG.Tweening;
using RENNOTIA.Town.Common;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.Embroidery
{
    public class ColorPaintingManager : MonoBehaviour
    {
        [SerializeField] private Transform _cloths;
        [SerializeField] private Transform _pickers;
        [SerializeField] private Transform _colorButtons;

        private List<PickerCloth> _pickerCloths;

        private Camera _vuforiaCamera;

        private void Awake()
        {
            Init();
        }

        public void Init()
        {
            Singleton<SoundManager>.Instance.PlayBack();
            BindPickerWithClothImage();
            InitRecalls();
        }

        private void BindPickerWithClothImage()
        {
            _pickerCloths = new List<PickerCloth>();

            // Child counts must line up: _pickers and _colorButtons need at least as many children
            // as _cloths, or GetChild throws. ColorNumber starts at 0.
            for (int i = 0; i < _cloths.childCount; i++)
            {
                _pickerCloths.Add(new PickerCloth
                {
                    Picker = _pickers.GetChild(i).GetComponent<PickerPresenter>(),
                    Cloth = _cloths.GetChild(i).GetComponent<Image>(),
                    ButtonView = _colorButtons.GetChild(i).GetComponent<ColorButtonView>(),
                    ColorNumber = 0
                });
            }
        }

        private void InitRecalls()
        {
            for (int i = 0; i < _pickerCloths.Count; i++)
            {
                // Copied into a local so each lambda captures its own pair rather than the shared
                // loop variable.
                PickerCloth pickerCloth = _pickerCloths[i];

                pickerCloth.Picker.OnEndDraging = (sender, args) =>
                {
                    pickerCloth.ButtonView.SetColor(args.SelectionView.ColorSelectionInt);

                    // Fade out first and swap the sprite in OnComplete, so the new sprite only
                    // appears while the cloth is invisible, then fade in to the item's colour; two
                    // seconds in all.
                    pickerCloth.Cloth.DOColor(Color.clear, 1.0f).OnComplete(() =>
                    {
                        pickerCloth.Cloth.sprite = args.SelectionView.SelectedSprite;
                        pickerCloth.Cloth.DOColor(args.SelectionView.GetSelectedColor(), 1.0f);
                    });
                };

                pickerCloth.Picker.OnColorChanged = (sender, args) =>
                {
                    pickerCloth.Cloth.DOColor(args.SelectedColor, 1.0f);
                };
            }

            for (int i = 0; i < _colorButtons.childCount; i++)
            {
                ColorButtonView buttonView = _colorButtons.GetChild(i).GetComponent<ColorButtonView>();

                buttonView.OnColorChanged = (sender, args) =>
                {
                    for (int j = 0; j < _pickerCloths.Count; j++)
                    {
                        // Finds the pair whose ButtonView is the clicked button; a button with no
                        // cloth gets null and nothing changes.
                        PickerCloth pickerCloth = _pickerCloths.Find(x => x.ButtonView == buttonView);

                        if (pickerCloth != null)
                        {
                            pickerCloth.ColorNumber = args.ColorNumber;

                            pickerCloth.Cloth.DOColor(args.SelectedColor, 1.0f);
                            
                            // Also recolours the picker's current item, so the item and the cloth
                            // show the same colour index.
                            pickerCloth.Picker.CurrentPickerItemView.SetColor(args.ColorNumber);
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes by callers alter the pairing itself.
        /// </summary>
        public List<PickerCloth> GetPickerCloths()
        {
            return _pickerCloths;
        }

        public PickerCloth GetPickerCloth(PickerPresenter pickerPresenter)
        {
            return _pickerCloths.Find(x => x.Picker == pickerPresenter);
        }

        public PickerCloth GetPickerCloth(Image cloth)
        {
            return _pickerCloths.Find(x => x.Cloth == cloth);
        }

        public PickerCloth GetPickerCloth(ColorButtonView buttonView)
        {
            return _pickerCloths.Find(x => x.ButtonView == buttonView);
        }
    }

    /// <summary>
    /// One row of the pairing; ColorNumber is updated only by the colour button handler.
    /// </summary>
    public class PickerCloth
    {
        public PickerPresenter Picker;
        public Image Cloth;
        public ColorButtonView ButtonView;
        public int ColorNumber;
    }
}
