/*
 * Tracks which of four strings are held, merging keyboard keys with the touch states of a
 * TouchButton. Start reads each string's key from the StringButton1 to StringButton4 children of
 * _stringButtonParent and caches those objects. Each Update then clears the just-pressed flags
 * and, for each string, checks the key before the touch. OnStringChange is the one place that sets
 * ButtonsPressed and ButtonsJustPressed and toggles each button's Light child. Other components
 * read these flags through IsButtonPressed and WasButtonJustPressed.
 */
using UnityEngine;

namespace RENNOTIA.Town.RhythmGirl
{
	public class KeyboardControl : MonoBehaviour
    {
        private const int NumStrings = 4;
        protected GameObject[] StringButtons;
        protected bool[] ButtonsPressed;
        protected bool[] ButtonsJustPressed;
        protected KeyCode[] StringKeys;

        private TouchButton touchButton;

        [SerializeField] private Transform _stringButtonParent;
        
		void Start ()
		{
            ButtonsPressed = new bool[NumStrings];
            ButtonsJustPressed = new bool[NumStrings];

            for (int i = 0; i < NumStrings; i++)
            {
                ButtonsPressed[i] = false;
                ButtonsJustPressed[i] = false;
            }

            UpdateStringKeyArray();
            SaveReferencesToStringButtons();
            
            // Searches the parent's children, inactive ones included, so the touch controls may
            // start disabled.
            touchButton = transform.parent.GetComponentInChildren<TouchButton>(true);
        }

        protected void UpdateStringKeyArray()
        {
            StringKeys = new KeyCode[NumStrings];
            for (int i = 0; i < NumStrings; i++)
            {
                // Button i+1 maps to array index i, e.g. StringButton1 is index 0.
                var button = _stringButtonParent.Find("StringButton" + (i + 1));
                StringKeys[i] = button.GetComponent<StringButton>().Key;
            }               
        }

        private void SaveReferencesToStringButtons()
        {
            StringButtons = new GameObject[NumStrings];
            for (int i = 0; i < NumStrings; i++)
            {
                StringButtons[i] = _stringButtonParent.Find("StringButton" + (i + 1)).gameObject;
            }
        }
        
        private void Update()
        { 
            ProcessKeyInput();
        }

        private void ProcessKeyInput()
        {
            // Cleared first each frame, so a just-pressed flag is true only during the frame in
            // which the string became pressed.
            ResetButtonsJustPressedArray();
            for (int stringIndex = 0; stringIndex < NumStrings; stringIndex++) 
            {
                CheckKeyCode(StringKeys[stringIndex], stringIndex);
                CheckTouch(stringIndex);
            }
        }

        private void CheckKeyCode(KeyCode code, int stringIndex)
        {
            if (Input.GetKeyDown(code))
            {
                OnStringChange(stringIndex, true);        
            }
                
            if (Input.GetKeyUp(code))
            {
                OnStringChange(stringIndex, false);
            }
                
            // Presses a string whose key is held but which is not marked pressed, and counts that
            // as a fresh press.
            if (Input.GetKey(code) && !ButtonsPressed[stringIndex])
            {
                OnStringChange(stringIndex, true);
            }
        }

        private void CheckTouch(int stringIndex)
        {
            // btnPresseds is indexed like the strings, so touch slot i drives string i.
            var btnPressed = touchButton.btnPresseds[stringIndex];
            if (btnPressed.IsPressed && !ButtonsPressed[stringIndex])      
            {
                OnStringChange(stringIndex, true);
            }
            // A string still held by its key stays pressed when no touch is on it.
            else if (!btnPressed.IsPressed && !Input.GetKey(StringKeys[stringIndex]))
            {
                // Runs on every frame in which a string has neither a touch nor its key, so the
                // release and the Light deactivation repeat while it stays idle.
                OnStringChange(stringIndex, false);
            }
        }
                
        protected void ResetButtonsJustPressedArray()
        {
            for (int i = 0; i < NumStrings; i++)
            {
                ButtonsJustPressed[i] = false;
            }
        }

        protected int GetNumButtonsPressed()
        {
            int count = 0;
            for (int i = 0; i < NumStrings; i++)
            {
                if (ButtonsPressed[i])
                    count++;
            }
            return count;
        }

        public GameObject GetStringButton(int index)
        {
            return StringButtons[index];
        }

        public bool IsButtonPressed(int index)
        {
            return ButtonsPressed[index];
        }

        public bool WasButtonJustPressed(int index)
        {
            return ButtonsJustPressed[index];
        }
        
        private void OnStringChange(int stringIndex, bool pressed)
        {
            if (pressed)
            {
                if (GetNumButtonsPressed() < 6)
                {
                    StringButtons[stringIndex].transform.Find("Light").gameObject.SetActive(true);
                    ButtonsPressed[stringIndex] = true;
                    ButtonsJustPressed[stringIndex] = true;
                }
            }
            else
            {
                // Releasing leaves ButtonsJustPressed alone; that flag is cleared only by the
                // reset at the start of the next frame.
                StringButtons[stringIndex].transform.Find("Light").gameObject.SetActive(false);
                ButtonsPressed[stringIndex] = false;
            }        
        }
    }
}
