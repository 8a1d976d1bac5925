/*
 * Gives lazy access to the scene's instance of T, searching the scene when none is cached or the
 * cached one was destroyed. It returns null when none exists.
 */
using UnityEngine;

namespace RENNOTIA.Town.Common
{
    public class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        private static T instance;

        public static T Instance 
        {
            get
            {
                if (!instance)
                {
                    instance = FindObjectOfType<T>();
                }

                return instance;
            }
        }

        protected virtual void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
