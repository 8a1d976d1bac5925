/*
 * Test harness that turns inspector-assigned buttons into game launchers. After injection, button
 * i is bound to load GameBundlePaths[i]. A launch builds a platform-specific asset bundle path,
 * passes it to the test presenter and opens the presenter. The presenter is closed right after the
 * wiring, so it stays hidden until a button is pressed or Initialize is called.
 */
using System.Collections.Generic;
using RENNOTIA.Town.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.Controllers
{
    public class TestController : MonoBehaviour
    {
        private GameTestPresenter _gameTestPresenter;
        
        public List<Button> GameButtons = new List<Button>();
        
        /// <summary>
        /// Matched to GameButtons by index, so it needs at least as many entries as there are
        /// buttons.
        /// </summary>
        public List<string> GameBundlePaths = new List<string>();
        [Inject]
        private void Construct(GameTestPresenter gameTestPresenter)
        {
            _gameTestPresenter = gameTestPresenter;
            AddLinsterToButtons();
            _gameTestPresenter.Close();
        }

        public void Initialize()
        {
            _gameTestPresenter.Open();
        }

        public void Dispose()
        {
            _gameTestPresenter.Close();
        }
    
        private void AddLinsterToButtons()
        {
            for (var i = 0; i < GameButtons.Count; i++)
            {
                // Copies the loop variable so each listener keeps its own index rather than the
                // final value of i.
                var index = i;
                GameButtons[i].onClick.AddListener(()=>{LoadGame(index);});
            }
        }
        public void LoadGame(int index)
        {
            var gamePath = GameBundlePaths[index];
            // The iPhone player and the macOS editor use the iOS folder, and every other platform
            // uses the Android one; for example, "Game1" on Android becomes
            // "Assetbundle/Android/Game1.assetbundle".
            switch (UnityEngine.Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.OSXEditor:
                    gamePath = "Assetbundle/iOS/" + gamePath + ".assetbundle";
                    break;
                default:
                    gamePath = "Assetbundle/Android/" + gamePath + ".assetbundle";
                    break;
            }
            _gameTestPresenter.SetBundlePath(gamePath);
            _gameTestPresenter.Open();
        }
    }
}
