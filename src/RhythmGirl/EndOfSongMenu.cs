/*
 * Draws the end-of-song screen with Unity's immediate-mode GUI while the menu is visible. It shows
 * a title and the current song's name from the sibling SongPlayer, plus a button that stops
 * GuitarGameplay and hands control back to MainMenu.
 */
using UnityEngine;

namespace RENNOTIA.Town.RhythmGirl
{
    public class EndOfSongMenu : BaseMenu
    {

        void OnGUI()
        {
            if (!isVisible)
                return;

            if (CustomSkin)
                GUI.skin = CustomSkin;

            DrawBackground();
            DrawText();
            DrawBackToMainButton();
        }
        
        protected void DrawText()
        {
            // TextStyle is shared by both labels, so its font size is set before each one.
            TextStyle.fontSize = 106;
            GUI.Label(new Rect(0, 50, Screen.width, 110), "Finished", TextStyle);

            TextStyle.fontSize = 48;
            GUI.Label(new Rect(0, 210, Screen.width, 50), GetComponent<SongPlayer>().Song.Name, TextStyle);

            float notesHit = GetComponent<GuitarGameplay>().GetNumNotesHit();
            float notesMissed = GetComponent<GuitarGameplay>().GetNumNotesMissed();
            float total = notesHit + notesMissed;
            // Floor of the hit share as a whole percent, e.g. 3 hit and 1 missed give floor(0.75 *
            // 100) = 75.
            float percent = Mathf.Floor(((notesHit) / total) * 100);
        }
            
        protected void DrawBackToMainButton()
        {
            // A 500-wide, 30-high area centered horizontally, since its left edge is half the
            // screen width minus 250.
            GUILayout.BeginArea(new Rect((Screen.width/2f)-(250), 500, 500, 30));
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
