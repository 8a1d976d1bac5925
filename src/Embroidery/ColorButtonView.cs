/*
 * A button that steps its Image colour through the Colors list on each click, plays the click
 * sound and raises OnColorChanged with the new colour and index. SetColor also lets other code set
 * the index directly and ignores indexes outside the list.
 */
using System;
using System.Collections.Generic;
using RENNOTIA.Town.Common;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.Embroidery
{
    public class ColorButtonView : MonoBehaviour
    {
        [SerializeField] private Button button;
        public List<Color> Colors;
        private int colorSelectionInt = 0;
        public EventHandler<EventColorArgs> OnColorChanged;
        public Color SelectedColor { get; private set; }

        private void Start()
        {
            InitButton();
        }

        private void InitButton()
        {
            button.onClick.AddListener(() =>
            {
                Singleton<SoundManager>.Instance.PlayClick();
                // Wrap: at the last index the counter goes to -1, so the increment below lands on
                // 0; with 3 colours the clicks go 0, 1, 2, 0.
                if (colorSelectionInt == Colors.Count - 1)
                {
                    colorSelectionInt = -1;
                }

                colorSelectionInt++;
                SetColor(colorSelectionInt);

                if (OnColorChanged != null)
                {
                    OnColorChanged(this, new EventColorArgs{ SelectedColor = SelectedColor, ColorNumber = colorSelectionInt});
                }
            });
        }

        public void SetColor(int colorNumber)
        {
            if (colorNumber > -1 && colorNumber < Colors.Count)
            {
                SelectedColor = Colors[colorNumber];
                colorSelectionInt = colorNumber;
                button.GetComponent<Image>().color = SelectedColor;
            }
        }
    }
}
