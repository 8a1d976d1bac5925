/*
 * Sets a trophy's name text and replaces the trophy button's image with a sprite loaded from a
 * local file path.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using RENNOTIA.Town.Utils;

namespace RENNOTIA.Town.UI
{
    public class GameAwardView : MonoBehaviour
    {
        [SerializeField]
        Button _trophyButton;
        [SerializeField]
        Text _trophyText;

        public void SetTrophy(string trophyName, string thumbnailPath)
        {
            _trophyText.text = trophyName;
            // Uses this component's own StartCoroutine, so the GameObject must be active when
            // SetTrophy is called; Unity does not start coroutines on inactive objects.
            StartCoroutine(LoadImageAsync(thumbnailPath));
        }

        IEnumerator LoadImageAsync(string path)
        {
            WWW www = new WWW(SGUtils.GetFileURL(path));
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                // Load sprite successfully
                Sprite s = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
                _trophyButton.image.overrideSprite = s;
            }
        }
    }
}
