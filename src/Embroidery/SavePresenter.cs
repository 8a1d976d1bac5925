/*
 * Runs the save flow for the painted cloths. A click on the save button plays a click sound, opens
 * the SaveView and fades a white flash overlay to clear over half a second. SetSaveView runs only
 * when that fade completes. It reads the current sprite and color from each picker cloth of the
 * ColorPaintingManager and passes them to the view in the same order. Then it plays the capture
 * sound and starts the screen capture, so the view's images are filled before the screen is read.
 */
using System.Collections.Generic;
using DG.Tweening;
using RENNOTIA.Town.Common;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.Embroidery
{
    public class SavePresenter : MonoBehaviour
    {
        [SerializeField] private Button _saveButton;
        [SerializeField] private SaveView _saveView;
        [SerializeField] private Image _flashImage;

        [SerializeField] private ColorPaintingManager _colorPaintingManager;

        private void Start()
        {
            _saveButton.onClick.AddListener(() =>
                                            {
                                                Singleton<SoundManager>.Instance.PlayClick();
                                                _saveView.Open();
                                                // The overlay is reset to opaque white before the
                                                // tween, so each click fades from the same starting
                                                // color.
                                                _flashImage.color = Color.white;
                                                _flashImage.DOColor(Color.clear, 0.5f).SetEase(Ease.Linear)
                                                           .OnComplete(() => { SetSaveView(); });
                                            });
        }

        public void SetSaveView()
        {
            var pickerCloths = _colorPaintingManager.GetPickerCloths();

            var selectedCloths = new List<SelectedCloth>();

            // The list index matches the picker index, and SaveView.SetCloths applies entry i to
            // its child i. The picker order therefore decides which on-screen image gets which
            // cloth.
            for (var i = 0; i < pickerCloths.Count; i++)
            {
                var sprite = pickerCloths[i].Picker.CurrentPickerItemView.SelectedSprite;
                var color = pickerCloths[i].Picker.CurrentPickerItemView.GetSelectedColor();
                selectedCloths.Add(new SelectedCloth {SelectedSprite = sprite, SelectedColor = color});
            }

            _saveView.SetCloths(selectedCloths);

            Singleton<SoundManager>.Instance.PlayCapture();
            _saveView.CaptureScreen();
        }
    }

    /// <summary>
    /// A plain pair holding one cloth's sprite and tint. SetSaveView builds it and
    /// SaveView.SetCloths applies it by list position.
    /// </summary>
    public class SelectedCloth
    {
        public Sprite SelectedSprite;
        public Color SelectedColor;
    }
}
