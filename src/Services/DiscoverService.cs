/*
 * Tracks which debris ids the player has collected and whether those ids complete a trophy.
 * Collected ids live in an in-memory list. AddDebris extends the list and saves it as JSON under a
 * key built from a constant user id and the manifest's project id, and Load replaces the list from
 * that key. The trophy queries compare this list with the manifest's debris entries, grouped by
 * TrophyId.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

namespace RENNOTIA.Town.Services
{
    public class DiscoverService : IDiscoverService
    {
        private const string DiscoverPersistFormatter = "Discover-{0}-{1}";
        /// <summary>
        /// Collected debris ids in insertion order. AddDebris keeps them unique, but Load replaces
        /// the list with whatever the stored JSON holds.
        /// </summary>
        private List<int> _debrises = new List<int>();
        private IManifestService _manifestService;
        private IPersistenceService _persistenceService;

        private const string FakeUserId = "test";


        public DiscoverService(IManifestService manifestService, IPersistenceService persistenceService)
        {
            _manifestService = manifestService;
            _persistenceService = persistenceService;
        }

        /// <summary>
        /// Duplicates are ignored, so a repeated id neither changes the list nor writes to storage.
        /// Each new id saves the whole list at once.
        /// </summary>
        public void AddDebris(int id)
        {
            if (!_debrises.Contains(id))
            {
                _debrises.Add(id);
                Save();
            }
        }

        private void Save()
        {
            _persistenceService.Save(FormatKey(), JsonConvert.SerializeObject(_debrises));
        }

        private string FormatKey()
        {
            // Example: project id 7 gives the key "Discover-test-7", so each project keeps its own
            // list.
            return string.Format(DiscoverPersistFormatter, FakeUserId, _manifestService.ProjectId);
        }

        /// <summary>
        /// Ids added before this call are lost unless they are in the stored data, because the list
        /// is replaced rather than merged. A missing key, empty data or a parse error leaves the
        /// current list in place and only logs.
        /// </summary>
        public void Load()
        {
            if (_persistenceService.Exists(FormatKey()))
            {
                string jsonData = _persistenceService.Load(FormatKey());
                if (!string.IsNullOrEmpty(jsonData))
                {
                    try
                    {
                        _debrises = JsonConvert.DeserializeObject<List<int>>(jsonData);
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e.Message);
                    }
                }
            }
            else
            {
                Debug.Log("Load Discover failed:" + FormatKey());
            }
        }

        /// <summary>
        /// Example: trophy 5 owns debris 1, 2 and 3, and ids 1 and 2 are collected, so asking about
        /// 2 gives false. Once 3 is added, asking about any of the three gives true. An uncollected
        /// id, or one whose trophy resolves to 0, gives false.
        /// </summary>
        public bool IsCompleted(int id)
        {
            if (!_debrises.Contains(id))
            {
                return false;
            }

            int trophyId = GetTargetTrophy(id);
            if (trophyId == 0)
            {
                return false;
            }

            foreach (var debris in _manifestService.Debrises.Where(x => x.TrophyId == trophyId))
            {
                if (!_debrises.Contains(debris.Id))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns 0 when no manifest debris has this id. Callers cannot tell this apart from a
        /// debris whose TrophyId is itself 0.
        /// </summary>
        public int GetTargetTrophy(int id)
        {
            int trophyId = 0;
            var resultDebris = _manifestService.Debrises.Find(x => x.Id == id);
            if (resultDebris != null)
            {
                trophyId = resultDebris.TrophyId;
            }

            return trophyId;
        }

        public bool IsCollected(int id)
        {
            return _debrises.Contains(id);
        }

        public bool IsTrophyCollectable(int trophyId)
        {
            // True when at least one manifest debris belongs to the trophy, whether or not it has
            // been collected.
            return _manifestService.Debrises.Find(x => x.TrophyId == trophyId) != null;
        }

        public int GetTrophyProgress(int trophyId)
        {
            // Counts the collected debris of the trophy. Paired with GetTrophyDebrisCount it gives
            // progress such as 2 of 3.
            return _manifestService.Debrises.Count(x => x.TrophyId == trophyId && _debrises.Contains(x.Id));
        }

        public int GetTrophyDebrisCount(int trophyId)
        {
            return _manifestService.Debrises.Count(x => x.TrophyId == trophyId);
        }
    }
}
