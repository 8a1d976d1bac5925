using UnityEngine;

namespace RENNOTIA.Town.RhythmGirl
{
    /// <summary>
    /// Base of the IMGUI menus: a subclass's OnGUI draws it only while isVisible, in CustomSkin,
    /// with TextStyle for its labels.
    /// </summary>
    public abstract class BaseMenu : MonoBehaviour
    {
        public bool isVisible;
        public GUISkin CustomSkin;
        public GUIStyle TextStyle;

        /// <summary>
        /// A box over the whole screen, behind the menu's text and buttons.
        /// </summary>
        protected void DrawBackground()
        {
            GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty);
        }

        public void ShowMenu()
        {
            isVisible = true;
            OnShowMenu();
        }

        public void HideMenu()
        {
            isVisible = false;
        }

        /// <summary>
        /// Called each time the menu is shown.
        /// </summary>
        protected virtual void OnShowMenu()
        {
        }
    }
}
