/*
 * Handles the mini-game side: it resolves an interactive item's load image and asset bundle paths
 * under the persistent data folder, reports enter, exit and finish events to the native host, and
 * draws a weighted random trophy when a game is won. EnterGame stores the serialized event payload
 * that ExitGame and FinishGame reuse, so it must run first for those events to be raised. GetAward
 * draws through GetTrophy, which records the trophy, and then follows the trophy, model and
 * thumbnail entries to build the award data.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RENNOTIA.Town.Services
{
    public class GameService : IGameService
    {
        private IManifestService _manifestService;
        private ITrophyService _trophyService;
        private INativeService _nativeService;
        /// <summary>
        /// Reused for every event. Only the target fields are set here, so the source id and name
        /// stay at 0 and empty in every payload.
        /// </summary>
        private UserEventData _userEventData = new UserEventData();
        /// <summary>
        /// The serialized event payload of the game entered last; EnterGame clears it for an id
        /// missing from the manifest, so no event names an earlier game.
        /// </summary>
        private string _eventData = string.Empty;
        /// <summary>
        /// A single shared instance: each successful GetAward overwrites and returns it, so a
        /// caller holding an earlier result sees it change.
        /// </summary>
        private GameAwardData _gameAwardData = new GameAwardData();
        private int _currentGameId;

        public GameService(IManifestService manifestService, ITrophyService trophyService, INativeService nativeService)
        {
            _manifestService = manifestService;
            _trophyService = trophyService;
            _nativeService = nativeService;
        }

        public int CurrentGameId { get { return _currentGameId; } }

        /// <summary>
        /// The current game id is stored even when the manifest has no matching item. In that case
        /// the payload is cleared and no enter event is raised.
        /// </summary>
        public void EnterGame(int interactiveId)
        {
            _currentGameId = interactiveId;
            var resultItem = _manifestService.InteractiveItems.Find(x => x.Id == interactiveId);
            if (resultItem != null)
            {
                _userEventData.dataTargetName = resultItem.Name;
                _userEventData.dataTargetId = resultItem.Id;
                _eventData = JsonConvert.SerializeObject(_userEventData);
            }
            else
            {
                _eventData = string.Empty;
            }

            // ISSUE #34 用户行为的通知.
            if (!string.IsNullOrEmpty(_eventData))
            {
                _nativeService.RaiseUserEvent(UserEventType.EnterGame, _eventData);
            }
        }

        /// <summary>
        /// Nothing is raised unless the last EnterGame call found its item.
        /// </summary>
        public void ExitGame()
        {
            // ISSUE #34 用户行为的通知.
            if (!string.IsNullOrEmpty(_eventData))
            {
                _nativeService.RaiseUserEvent(UserEventType.ExitGame, _eventData);
            }
        }

        /// <summary>
        /// Reuses the payload from the last EnterGame, so it reports that game regardless of what
        /// happened since.
        /// </summary>
        public void FinishGame()
        {
            // ISSUE #34 用户行为的通知.
            if (!string.IsNullOrEmpty(_eventData))
            {
                _nativeService.RaiseUserEvent(UserEventType.FinishGame, _eventData);
            }
        }

        /// <summary>
        /// Builds persistentDataPath/projects/project_{ProjectId}/thumbnail/{FileName} from the
        /// item's LoadImageId. For example, project 3 with file a.png gives
        /// .../projects/project_3/thumbnail/a.png. An empty string means the item list is null, the
        /// item is absent or the image id has no thumbnail entry.
        /// </summary>
        public string GetGameImagePath(int gameId)
        {
            string gameLoadImageFullPath = string.Empty;

            if (_manifestService.InteractiveItems != null)
            {
                var result = _manifestService.InteractiveItems.Find(x => x.Id == gameId);
                if (result != null)
                {
                    var resultImage = _manifestService.ThumbnailManifest.Find(x => x.Id == result.LoadImageId);
                    if (resultImage != null)
                    {
                        gameLoadImageFullPath = string.Format("{0}/projects/project_{1}/thumbnail/{2}",
                                                    Application.persistentDataPath,
                                                    _manifestService.ProjectId,
                                                    resultImage.FileName);
                    }
                }
            }

            return gameLoadImageFullPath;
        }

        /// <summary>
        /// Uses the same scheme with the game folder, matched through the item's ResourceId.
        /// Returns an empty string when either lookup fails.
        /// </summary>
        public string GetGameBundlePath(int gameId)
        {
            string gameAssetBundleFullPath = string.Empty;
            var result = _manifestService.InteractiveItems.Find(x => x.Id == gameId);
            if (result != null)
            {
                var resultGame = _manifestService.GameManifest.Find(x => x.Id == result.ResourceId);
                if (resultGame != null)
                {
                    gameAssetBundleFullPath = string.Format("{0}/projects/project_{1}/game/{2}",
                                                    Application.persistentDataPath,
                                                    _manifestService.ProjectId,
                                                    resultGame.FileName);
                }
            }

            return gameAssetBundleFullPath;
        }

        /// <summary>
        /// Each call draws anew, so repeated calls for one game can return different trophies, and
        /// every nonzero draw is added to the trophy service. Returns 0 when the item list is null,
        /// the game is absent or the draw yields nothing.
        /// </summary>
        public int GetTrophy(int gameId)
        {
            int trophyId = 0;
            if (_manifestService.InteractiveItems == null)
            {
                return trophyId;
            }

            var resultItem = _manifestService.InteractiveItems.Find(x => x.Id == gameId);
            if (resultItem != null)
            {
                trophyId = GenerateTrophy(resultItem.Trophies);
            }

            if (trophyId != 0)
            {
                _trophyService.AddTrophy(trophyId);
            }

            return trophyId;
        }

        /// <summary>
        /// Picks an entry with probability proportional to its Weight by walking cumulative sums.
        /// Example: weights 3 for trophy A and 1 for trophy B sum to 4. A roll of 0, 1 or 2 falls
        /// below 3 and gives A; a roll of 3 falls below 4 and gives B. So A wins three times in
        /// four.
        /// </summary>
        private int GenerateTrophy(List<TrophyWeight> weights)
        {
            int sum = weights.Sum(x => x.Weight);
            int lowerWeight = 0;
            // Unity's integer Range excludes the upper bound, so the roll lies between 0 and sum
            // minus 1. With a sum of 0 it returns 0.
            int randomWeight = UnityEngine.Random.Range(0, sum);
            for (int index = 0; index < weights.Count; index++)
            {
                lowerWeight += weights[index].Weight;
                if (randomWeight < lowerWeight)
                {
                    return weights[index].TrophyId;
                }
            }

            // Reached when the weights sum to zero, such as an empty list or all-zero weights,
            // because no roll can fall below a running total of 0.
            return 0;
        }

        /// <summary>
        /// GetTrophy runs first, so the trophy has already been added to the trophy service even
        /// when a later lookup fails and null is returned. Each link must resolve in turn: trophy
        /// id to trophy entry, its ResourceId to a model, and the model's ThumbnailId to a
        /// thumbnail.
        /// </summary>
        public GameAwardData GetAward(int gameId)
        {
            int trophyId = GetTrophy(gameId);
            if (_manifestService.Trophies == null)
            {
                return null;
            }

            var resultTrophy = _manifestService.Trophies.Find(x => x.TrophyId == trophyId);
            if (resultTrophy == null)
            {
                return null;
            }
            var resultModel = _manifestService.ModelManifest.Find(x => x.Id == resultTrophy.ResourceId);
            if (resultModel == null)
            {
                return null;
            }
            var resultThumbnail = _manifestService.ThumbnailManifest.Find(x => x.Id == resultModel.ThumbnailId);
            if (resultThumbnail == null)
            {
                return null;
            }

            _gameAwardData.ThumbnailPath = string.Format("{0}/projects/project_{1}/thumbnail/{2}",
                                                    Application.persistentDataPath,
                                                    _manifestService.ProjectId,
                                                    resultThumbnail.FileName);
            _gameAwardData.AwardName = resultTrophy.TrophyName;
            return _gameAwardData;
        }
    }
}
