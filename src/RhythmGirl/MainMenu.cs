using UnityEngine;

namespace RENNOTIA.Town.RhythmGirl
{
    /// <summary>
    /// One button a song of the playlist, labelled "Band - Name"; a button hides the menu and plays
    /// that song.
    /// </summary>
    public class MainMenu : BaseMenu
    {

        void OnGUI()
        {
            if (!isVisible)
                return;

            if (CustomSkin)
                GUI.skin = CustomSkin;

            DrawBackground();
            DrawSongButtons();
        }

        private void DrawSongButtons()
        {
            var playList = GetComponent<GuitarGameplay>().GetPlaylist();
            GUILayout.BeginArea(new Rect((Screen.width/2f)-(250), 100, 500, Screen.height - 200));
            for (int i = 0; i < playList.Length; i++)
            {
                if (GUILayout.Button(playList[i].Band + " - " + playList[i].Name))
                {
                    HideMenu();
                    GetComponent<GuitarGameplay>().StartPlaying(i);
                }
            }
            GUILayout.EndArea();
        }
    }
}
