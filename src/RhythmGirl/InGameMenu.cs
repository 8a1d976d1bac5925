/*
 * Pause overlay. Showing it pauses the sibling SongPlayer, and while it is visible OnGUI draws a
 * title, the song name and two vertically centered buttons. One button resumes playback; the other
 * stops GuitarGameplay and opens MainMenu.
 */
using UnityEngine;

namespace RENNOTIA.Town.RhythmGirl
{
    public class InGameMenu : BaseMenu
    {

        /// <summary>
        /// Runs when the menu is shown, so opening the pause menu is what halts the song.
        /// </summary>
        protected override void OnShowMenu()
        {
            GetComponent<SongPlayer>().Pause();
        }

        void OnGUI()
        {
            if (!isVisible)
                return;

            if (CustomSkin)
                GUI.skin = CustomSkin;

            DrawBackground();
            DrawText();
            DrawButtons();
        }
        
        private void DrawText()
        {
            TextStyle.fontSize = 106;
            GUI.Label(new Rect(0, 50, Screen.width, 110), "Pause", TextStyle);

            TextStyle.fontSize = 48;
            GUI.Label(new Rect(0, 210, Screen.width, 50), GetComponent<SongPlayer>().Song.Name, TextStyle);
        }

        protected void DrawButtons()
        {
            // Height for two stacked buttons, e.g. fixedHeight 40 and vertical margin 10 give 90.
            // The area's top is then half the screen height minus 45, so the pair sits centered.
            float h = CustomSkin.button.fixedHeight * 2 + CustomSkin.button.margin.vertical;
            
            GUILayout.BeginArea(new Rect((Screen.width/2f)-(250), Screen.height / 2f - h / 2, 500, h));
            if (GUILayout.Button ("Resume"))
            {
                HideMenu();
                GetComponent<SongPlayer>().Play();
            }
            if (GUILayout.Button ("Back to Main Menu"))
            {
                HideMenu();
                GetComponent<GuitarGameplay>().StopPlaying();
                GetComponent<MainMenu>().ShowMenu();
            }
            GUILayout.EndArea();
        }
    }
}
