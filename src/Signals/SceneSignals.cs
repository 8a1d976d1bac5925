/*
 * Declares the Zenject signals SceneService fires around an async scene load; LoadProgressed
 * carries the load progress as a float.
 */
using UnityEngine;
using Zenject;

namespace RENNOTIA.Town.Signals
{
    public static class SceneSignals
    {
        public class LoadStarted : Signal<LoadStarted>
        {
        }
        public class LoadFinished : Signal<LoadFinished>
        {
        }

        /// <summary>
        /// The float is the Unity load request's progress, sent once per frame while the load is
        /// unfinished.
        /// </summary>
        public class LoadProgressed : Signal<LoadProgressed,float>
        {
        }
    }
}
