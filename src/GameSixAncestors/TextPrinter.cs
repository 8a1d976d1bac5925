/*
 * Types text into the Text on this object one character at a time. PrintText stops any print still
 * running and starts IEPrint, which clears the label, appends a character every 0.05 s and raises
 * OnPrinterFinished.
 */
using System;

namespace RENNOTIA.Town.GameSixAncestors
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class TextPrinter : MonoBehaviour
    {
        [SerializeField]
        private string _text2Print;

        private float delaySeconds = 0.05f;

        private IEnumerator IEPrinter;

        private Text _text;

        public EventHandler OnPrinterFinished;

        void Awake()
        {
            _text = GetComponent<Text>();
        }

        public void PrintText(string text2Print)
        {
            // A null or empty argument keeps the previous _text2Print, so calling with nothing
            // replays it.
            if (!string.IsNullOrEmpty(text2Print))
            {
                _text2Print = text2Print;
            }
            if (IEPrinter != null)
            {
                // Without this, two coroutines would append to the same label and interleave
                // characters.
                StopCoroutine(IEPrinter);
            }
            IEPrinter = IEPrint();
            StartCoroutine(IEPrinter);
        }

        IEnumerator IEPrint()
        {
            _text.text = string.Empty;
            for (int i = 0; i < _text2Print.Length; i++)
            {
                _text.text += _text2Print[i];
                yield return new WaitForSeconds(delaySeconds);
            }

            // Reached only when the loop completes; a print cut off by a new PrintText never
            // raises it.
            if (OnPrinterFinished != null)
            {
                OnPrinterFinished(this, EventArgs.Empty);
            }
        }

        public void ClearText()
        {
            _text.text = string.Empty;
        }
    }
}
