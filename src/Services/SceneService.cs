/*
 * Scene navigation kept as a back stack. LoadSceneAsync pushes the current scene name and loads
 * the new one, and BackToLastScene pops and loads the previous one. Both start the same coroutine,
 * which fires LoadStarted, then LoadProgressed once per frame while loading, then LoadFinished.
 * The stack, the current name and SourceData are static, so every instance shares them and they
 * persist after the scenes that created the service are unloaded.
 */
using UnityEngine;
using System.Collections;
using Zenject;
using RENNOTIA.Town.Utils;
using RENNOTIA.Town.Signals;
using System.Collections.Generic;

namespace RENNOTIA.Town.Services
{
    public class SceneService : ISceneService
    {
        private CoroutineService _coroutineService;
        /// <summary>
        /// Starts empty with "Entry" as the current scene. Example: LoadSceneAsync("A") pushes
        /// Entry and LoadSceneAsync("B") pushes A; two BackToLastScene calls then load A and then
        /// Entry, and a third only logs an error.
        /// </summary>
        private static Stack<string> _sceneStack = new Stack<string>();
        private static string _currentScene = "Entry";
        /// <summary>
        /// Holds a string that is kept between scene loads because the field is static; the service
        /// only stores and returns it.
        /// </summary>
        private static string _sourceData = string.Empty;
        private ZenjectSceneLoader _sceneLoader;
        SceneSignals.LoadStarted _loadStartedSignal;
        SceneSignals.LoadFinished _loadFinishedSignal;
        SceneSignals.LoadProgressed _loadProgressedSignal;


        public SceneService(CoroutineService coroutineService,
            ZenjectSceneLoader sceneLoader, SceneSignals.LoadStarted loadStartedSignal,
            SceneSignals.LoadFinished loadFinishedSignal,
            SceneSignals.LoadProgressed loadProgressedSignal)
        {
            _coroutineService = coroutineService;
            _sceneLoader = sceneLoader;
            _loadStartedSignal = loadStartedSignal;
            _loadFinishedSignal = loadFinishedSignal;
            _loadProgressedSignal = loadProgressedSignal;
        }

        public string SourceData
        {
            get { return _sourceData; }
            set { _sourceData = value; }
        }

        public void LoadSceneAsync(string name)
        {
            // The push must come before _currentScene is overwritten, so that the scene being left
            // is the one recorded.
            _sceneStack.Push(_currentScene);
            _currentScene = name;
            _coroutineService.StartCoroutine(LoadScene(name));
        }

        IEnumerator LoadScene(string name)
        {
            _loadStartedSignal.Fire();
            var request = _sceneLoader.LoadSceneAsync(name);
            // Progress is fired only while the request is unfinished, so the last value sent can
            // be below 1; listeners should treat LoadFinished as completion.
            while (!request.isDone)
            {
                _loadProgressedSignal.Fire(request.progress);
                yield return null;
            }
            _loadFinishedSignal.Fire();
        }

        public void BackToLastScene()
        {
            if (_sceneStack.Count == 0)
            {
                Debug.LogError("No last scene in stack to back!");
                return;
            }
            // Popping without pushing means going back never grows the stack, so repeated back
            // calls walk down to the first scene.
            string lastScene = _sceneStack.Pop();
            _currentScene = lastScene;
            _coroutineService.StartCoroutine(LoadScene(lastScene));
        }
    }

}
