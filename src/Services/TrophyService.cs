/*
 * Keeps a set of owned trophy ids for the current project and persists it as a JSON int array
 * under a key built from a fixed user id and the manifest's ProjectId. AddTrophy reloads the
 * stored list first, then appends and saves only if the id is new. IsOwned reads the in-memory
 * list only, so it reflects stored data only after Load or AddTrophy has run. Dependencies arrive
 * through the injected Construct method.
 */
using UnityEngine;
using Zenject;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;

namespace RENNOTIA.Town.Services
{
    public class TrophyService : ITrophyService
    {
        const string TrophyPersistFormatter = "Trophy-{0}-{1}";
        const string FakeUserId = "test";

        private IManifestService _manifestService;
        private IPersistenceService _persistenceService;

        /// <summary>
        /// Behaves as a set: AddTrophy skips ids that are already present, so each id appears at
        /// most once.
        /// </summary>
        private List<int> _trophies = new List<int>();

        public TrophyService()
        {

        }

        [Inject]
        void Construct(IManifestService manifestService, IPersistenceService persistenceService)
        {
            _manifestService = manifestService;
            _persistenceService = persistenceService;
        }

        public void AddTrophy(int trophyId)
        {
            // Reloading first merges the new id into whatever is persisted rather than into a
            // possibly stale copy.
            Load();
            if (!_trophies.Contains(trophyId))
            {
                _trophies.Add(trophyId);
                Save();
            }
        }

        public bool IsOwned(int trophyId)
        {
            return _trophies.Contains(trophyId);
        }

        private void Save()
        {
            _persistenceService.Save(FormatKey(), JsonConvert.SerializeObject(_trophies));
        }

        private string FormatKey()
        {
            // With ProjectId 7 this yields "Trophy-test-7", so each project stores its own list.
            return string.Format(TrophyPersistFormatter, FakeUserId, _manifestService.ProjectId);
        }

        public void Load()
        {
            if (_persistenceService.Exists(FormatKey()))
            {
                string data = _persistenceService.Load(FormatKey());
                // An empty stored string leaves the current list unchanged.
                if (!string.IsNullOrEmpty(data))
                {
                    try
                    {
                        _trophies = JsonConvert.DeserializeObject<List<int>>(data);
                    }
                    catch (Exception e)
                    {
                        // On bad JSON the message is only logged and the previous in-memory list
                        // is kept.
                        Debug.Log(e.Message);
                    }
                }
            }
            else
            {
                Debug.Log("Load Trophy failed:" + FormatKey());
            }
        }
    }
}
