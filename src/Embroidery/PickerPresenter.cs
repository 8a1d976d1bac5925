/*
 * Runs one scrolling picker. Start fills the scroll content with one item per sprite, using the
 * colours of the button paired with this picker, and starts a polling coroutine. Every 0.1 s the
 * coroutine compares the content position with the last sample: the first change raises
 * OnStartDraging, and the first still sample after it stores the selected item as
 * CurrentPickerItemView and raises OnEndDraging. The scroll rect's selection callback plays a
 * swipe sound and leaves only the selected item's button interactable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RENNOTIA.Town.Common;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.Embroidery
{
    public class PickerPresenter : MonoBehaviour
    {
        public EventHandler OnStartDraging;
        public EventHandler<EventPickerArgs> OnEndDraging;

        public EventHandler<EventColorArgs> OnColorChanged;

        [SerializeField] private PickerItemView _itemPrefab;

        [SerializeField] private List<Sprite> _contentSprites;
        private ColorPaintingManager _colorPaintingManager;

        private Picker.PickerScrollRect _pickerScrollRect;

        public PickerItemView CurrentPickerItemView { get; private set; }
        // sound
        private int _selectedSoundCount;
        private int _dragEndSoundCount;

        private void Awake()
        {
            // Found in Awake so it is set before InitButtons in Start asks it for the paired
            // colour button.
            _colorPaintingManager = FindObjectOfType<ColorPaintingManager>();
            _pickerScrollRect = GetComponentInChildren<Picker.PickerScrollRect>();
        }

        private void Start()
        {
            InitDragEvent();
            InitButtons();
        }

        private Vector3 lastPosition;
        private bool _isMoving;

        private void InitDragEvent()
        {
            lastPosition = _pickerScrollRect.content.position;
            StartCoroutine(IECheckMoving());
        }

        private IEnumerator IECheckMoving()
        {
            while (true)
            {
                // Unity's Vector3 == is approximate, so tiny drift between two samples counts as
                // stopped.
                if (lastPosition == _pickerScrollRect.content.position)
                {
                    if (_isMoving)
                    {
                        _isMoving = false;
                        CurrentPickerItemView = _pickerScrollRect.GetSelectedItem().GetComponent<PickerItemView>();

                        // The first drag end is silent and only bumps the counter; every later one
                        // plays the change-image sound.
                        if (_dragEndSoundCount == 0)
                        {
                            _dragEndSoundCount++;
                        }
                        else
                        {
                            Singleton<SoundManager>.Instance.PlayChangeImage();
                        }
                        
                        if (OnEndDraging != null)
                        {
                            OnEndDraging(transform, new EventPickerArgs { SelectionView = CurrentPickerItemView });
                        }
                    }
                }
                else
                {
                    if (!_isMoving)
                    {
                        _isMoving = true;

                        if (OnStartDraging != null)
                        {
                            OnStartDraging(transform, EventArgs.Empty);
                        }
                    }
                }

                // Sampled after the checks, so the next pass compares against this pass's
                // position.
                lastPosition = _pickerScrollRect.content.position;
                yield return new WaitForSeconds(0.1f);
            }
        }

        private void InitButtons()
        {
            for (int i = 0; i < _contentSprites.Count; i++)
            {
                PickerItemView pickerItemView = Instantiate(_itemPrefab, _pickerScrollRect.content);
                pickerItemView.SetName(_itemPrefab.name + "_" + i);

                // Needs the manager to hold a pair for this picker, or GetPickerCloth returns null
                // and the ButtonView access throws; each new item starts at colour index 0.
                pickerItemView.InitPickerItemView(_itemPrefab.name + "_" + i,
                    _colorPaintingManager.GetPickerCloth(this).ButtonView.Colors,
                    0, this, _contentSprites[i]
                );
            }

            // Gathered once after the items exist, so items added later are not in this array.
            Button[] btns = _pickerScrollRect.content.GetComponentsInChildren<Button>();

            _pickerScrollRect.onSelectItem.AddListener(selection =>
            {
                // The same silent first event as for the drag-end sound, here for the swipe sound.
                if (_selectedSoundCount == 0)
                {
                        _selectedSoundCount++;
                }
                else
                {
                        Singleton<SoundManager>.Instance.PlaySwipe();
                }
                
                for (int i = 0; i < btns.Length; i++)
                {
                    var btn = btns[i];

                    // Expects each Button to sit directly under the item object the scroll rect
                    // reports as selected; every other button is disabled.
                    if (btn.transform.parent.gameObject != selection)
                    {
                        btn.interactable = false;
                    }

                    selection.GetComponentInChildren<Button>().interactable = true;
                }
            });
        }
    }

    public class EventPickerArgs : EventArgs
    {
        public PickerItemView SelectionView;
    }

    /// <summary>
    /// Used by the colour button and the picker's OnColorChanged: the colour plus its index in the
    /// colour list.
    /// </summary>
    public class EventColorArgs : EventArgs
    {
        public Color SelectedColor;
        public int ColorNumber;
    }
}
