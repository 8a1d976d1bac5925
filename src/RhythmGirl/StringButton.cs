/*
 * Holds a color and a key code for a string button.
 */
using UnityEngine;

namespace RENNOTIA.Town.RhythmGirl
{
    public class StringButton : MonoBehaviour
    {
        public Color Color;
        public KeyCode Key;
    }
}
