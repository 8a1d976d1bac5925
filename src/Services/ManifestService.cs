/*
 * Provides the app's configuration lists (models, videos, recognition images, thumbnails, games,
 * interactive items and images, locations, trophies, debris, activate items), each read as JSON
 * from the native service and parsed with Json.NET. Each list is loaded lazily: its getter calls
 * the matching private Load method only while the cached field is still null, and after that
 * returns the same list instance. A failed load logs the exception message and leaves the field
 * null, so the getter returns null and the next access calls the native side again. The project id
 * is not cached and is asked of the native service on every read.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace RENNOTIA.Town.Services
{
    public class ManifestService : IManifestService
    {
        /// <summary>
        /// Platform bridge supplied through the constructor; every load and the project id go
        /// through it, so it must be non-null before any getter is used.
        /// </summary>
        private INativeService _nativeService;

        public ManifestService(INativeService nativeService)
        {
            _nativeService = nativeService;
        }


        /// <summary>
        /// Lazy caches, one per config type; null means "not loaded yet or last load failed", while
        /// an empty list (from JSON "[]") counts as loaded and is kept.
        /// </summary>
        List<ResourceItem> _modelManifest;
        List<ResourceItem> _videoManifest;
        List<ResourceItem> _recognizeImageManifest;
        List<ResourceItem> _thumbnailManifest;
        List<ResourceItem> _gameManifest;
        List<InteractiveItem> _interactiveItems;
        List<InteractiveImage> _interactiveImages;
        List<LocationItem> _locationItems;
        List<TrophyItem> _trophies;
        List<DebrisItem> _debrises;
        List<ActivateItem> _activateItems;

        /// <summary>
        /// In-memory counter only; nothing here persists it or resets it, so it starts at 0 for
        /// each new instance.
        /// </summary>
        int _arLookOpenCount;


        /// <summary>
        /// 项目id
        /// </summary>
        public int ProjectId
        {
            // Read fresh from the native side each time, so a value that changes natively is seen
            // at once; on Android with no plugin this yields 0.
            get
            {
                return _nativeService.GetProjectId();
            }
        }


        public List<ResourceItem> ModelManifest
        {
            get
            {
                // The Load method's bool result is ignored; the null check on the field is what
                // decides whether to load, so a failed load is retried on the next access.
                if (_modelManifest == null)
                {
                    LoadModelManifest();
                }
                return _modelManifest;
            }
        }

        public List<ResourceItem> VideoManifest
        {
            get
            {
                if (_videoManifest == null)
                {
                    LoadVideoManifest();
                }
                return _videoManifest;
            }
        }

        public List<ResourceItem> RecognizeImageManifest
        {
            get
            {
                if (_recognizeImageManifest == null)
                {
                    LoadRecognizeImageManifest();
                }
                return _recognizeImageManifest;
            }
        }

        public List<ResourceItem> ThumbnailManifest
        {
            get
            {
                if (_thumbnailManifest == null)
                {
                    LoadThumbnailManifest();
                }
                return _thumbnailManifest;
            }
        }

        public List<ResourceItem> GameManifest
        {
            get
            {
                if (_gameManifest == null)
                {
                    // Same lazy pattern as the other lists, backed by ConfigType.Game.
                    LoadGameManifest();
                }
                return _gameManifest;
            }
        }

        public List<InteractiveItem> InteractiveItems
        {
            get
            {
                if (_interactiveItems == null)
                {
                    // Parsed as InteractiveItem rather than ResourceItem, from
                    // ConfigType.Interactive.
                    LoadInteractiveItems();
                }
                return _interactiveItems;
            }
        }

        public List<InteractiveImage> InteractiveImages
        {
            get
            {
                if (_interactiveImages == null)
                {
                    // Uses ConfigType.InteractiveImage; the test substitute returns an empty
                    // string for this type.
                    LoadInteractiveImages();
                }
                return _interactiveImages;
            }
        }

        public List<LocationItem> LocationItems
        {
            get
            {
                if (_locationItems == null)
                {
                    // Filled from ConfigType.Location and parsed into LocationItem entries.
                    LoadLocationItems();
                }
                return _locationItems;
            }
        }

        public List<TrophyItem> Trophies
        {
            get
            {
                if (_trophies == null)
                {
                    // Filled from ConfigType.Trophy and parsed into TrophyItem entries.
                    LoadTrophies();
                }
                return _trophies;
            }
        }

        public List<DebrisItem> Debrises
        {
            get
            {
                if (_debrises == null)
                {

                    // Filled from ConfigType.Debris and parsed into DebrisItem entries.
                    LoadDebrises();
                }
                return _debrises;
            }
        }

        public List<ActivateItem> ActivateItems
        {
            get
            {
                if (_activateItems==null)
                {
                    // Filled from ConfigType.Activate and parsed into ActivateItem entries.
                    LoadActivateItems();
                }
                return _activateItems;

            }
        }

        /// <summary>
        /// Plain read/write property with no validation; any int, including negative values, is
        /// stored as given.
        /// </summary>
        public int ArLookOpenCount
        {
            get
            {
                return _arLookOpenCount;

            }

            set
            {
                _arLookOpenCount=value;

            }

        }





        #region Load
        /// <summary>
        /// Fetches the model config JSON and parses it into the cache, returning whether the cache
        /// ended up non-null.
        /// </summary>
        private bool LoadModelManifest()
        {

            // The JSON text comes straight from the platform bridge; this call sits outside the
            // try, so an exception thrown by the bridge reaches the getter's caller.
            string json = _nativeService.GetConfig(ConfigType.Model);


            // Only parsing is guarded: malformed JSON is logged and swallowed instead of crashing
            // the getter.
            try
            {

                _modelManifest = JsonConvert.DeserializeObject<List<ResourceItem>>(json);

            }
            catch (Exception e)
            {
                // Only the message is logged, not the stack trace or the JSON text, and the field
                // keeps its previous value (null on a first load).
                Debug.LogError(e.Message);
            }

            // True only when parsing produced a list; JSON such as "null" parses without error but
            // still returns false here.
            return _modelManifest != null;
        }


        /// <summary>
        /// Same steps as the model load, reading ConfigType.Video into the video cache.
        /// </summary>
        private bool LoadVideoManifest()
        {
            string json = _nativeService.GetConfig(ConfigType.Video);


            try
            {

                _videoManifest = JsonConvert.DeserializeObject<List<ResourceItem>>(json);

            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            return _videoManifest != null;
        }

        /// <summary>
        /// Same steps, reading ConfigType.Recognition into the recognition image cache.
        /// </summary>
        private bool LoadRecognizeImageManifest()
        {
            string json = _nativeService.GetConfig(ConfigType.Recognition);

            try
            {

                _recognizeImageManifest = JsonConvert.DeserializeObject<List<ResourceItem>>(json);

            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            return _recognizeImageManifest != null;
        }

        /// <summary>
        /// Same steps, reading ConfigType.Thumbnail into the thumbnail cache.
        /// </summary>
        private bool LoadThumbnailManifest()
        {
            string json = _nativeService.GetConfig(ConfigType.Thumbnail);

            try
            {

                _thumbnailManifest = JsonConvert.DeserializeObject<List<ResourceItem>>(json);

            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            return _thumbnailManifest != null;
        }

        /// <summary>
        /// Same steps, reading ConfigType.Game into the game cache.
        /// </summary>
        private bool LoadGameManifest()
        {
            string json = _nativeService.GetConfig(ConfigType.Game);

            try
            {

                _gameManifest = JsonConvert.DeserializeObject<List<ResourceItem>>(json);

            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            return _gameManifest != null;
        }

        /// <summary>
        /// Same steps, but deserializes into InteractiveItem; with the substitute service this
        /// yields an empty list because it returns "[]".
        /// </summary>
        private bool LoadInteractiveItems()
        {
            string json = _nativeService.GetConfig(ConfigType.Interactive);

            try
            {
                _interactiveItems  = JsonConvert.DeserializeObject<List<InteractiveItem>>(json);

            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);

            }

            return _interactiveItems!=null;

        }

        /// <summary>
        /// Same steps for InteractiveImage entries read from ConfigType.InteractiveImage.
        /// </summary>
        private bool LoadInteractiveImages()
        {
            string json=_nativeService.GetConfig(ConfigType.InteractiveImage);
            try
            {
                _interactiveImages=JsonConvert.DeserializeObject<List<InteractiveImage>>(json);

            }
            catch (Exception e)
            {

                Debug.LogError(e.Message);
            }

            return _interactiveImages!=null;




        }

        /// <summary>
        /// Same steps for location entries read from ConfigType.Location.
        /// </summary>
        private bool LoadLocationItems()
        {

            string json = _nativeService.GetConfig(ConfigType.Location);

            try
            {

                _locationItems = JsonConvert.DeserializeObject<List<LocationItem>>(json);

            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            return _locationItems != null;

        }


        /// <summary>
        /// Same steps for trophy entries read from ConfigType.Trophy.
        /// </summary>
        private bool LoadTrophies()
        {

            string json = _nativeService.GetConfig(ConfigType.Trophy);

            try
            {

                _trophies = JsonConvert.DeserializeObject<List<TrophyItem>>(json);

            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            return _trophies != null;

        }


        /// <summary>
        /// Same steps for debris entries read from ConfigType.Debris.
        /// </summary>
        private bool LoadDebrises()
        {
            string json=_nativeService.GetConfig(ConfigType.Debris);

            try
            {

                _debrises= JsonConvert.DeserializeObject<List<DebrisItem>>(json);

            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);

            }

               return _debrises != null;

        }


        /// <summary>
        /// Same steps for activate entries read from ConfigType.Activate.
        /// </summary>
        private bool LoadActivateItems()
        {
            string json=_nativeService.GetConfig(ConfigType.Activate);

            try
            {

                _activateItems=JsonConvert.DeserializeObject<List<ActivateItem>>(json);
                
            }
            catch (Exception e)
            {

                Debug.LogError(e.Message); 
                
            }

            return _activateItems!=null;

        }



        #endregion







    }

}
