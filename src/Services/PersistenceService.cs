/*
 * Stores and reads string values by key through ES2's static API; each method forwards one call.
 */
using UnityEngine;

namespace RENNOTIA.Town.Services
{
    public class PersistenceService : IPersistenceService
    {
        public void Delete(string key)
        {
            ES2.Delete(key);
        }

        public bool Exists(string key)
        {
            return ES2.Exists(key);
        }

        public string Load(string key)
        {
            // Reads the stored value as a string; use Exists first, since this does not check
            // whether the key is present.
            return ES2.Load<string>(key);
        }

        public void Save(string key, string value)
        {
            // ES2.Save takes the value first and the key second, the reverse of this method's
            // parameters.
            ES2.Save(value,key);
        }
    }
}
