// Issue: the Game scene hosting a mini-game from its bundle, the Test scene, and GameService's rules.
using System.IO;
using System.Linq;
using NodeCanvas.StateMachines;
using RENNOTIA.Town.Games;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.UI;
using RENNOTIA.Town.Utils;
using RENNOTIA.Town.ZhuluoBridge;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Town.Tests
{
    /// <summary>
    /// Tests for the Game scene, the Test scene and GameService, each built on a World that is
    /// disposed at the end of the test.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Full type name of the bundled game controller, given to World as the script that the
        /// game bundle or a streamed asset bundle instantiates.
        /// </summary>
        private const string Zhuluo = "RENNOTIA.Town.ZhuluoBridge.ZhuluoBridgeFSMController";

        [Fact]
        public void LoadGameRunsTheBundledGameUntilItEndsAndExits()
        {
            // The game path is set up with the Zhuluo controller and the app is started in its
            // default scene; the test then drives it with LoadGame and scripted input.
            using (var w = new World().Game(Zhuluo).Start())
            {
                w.LoadGame().Input("wait 1");
                Assert.Equal("Game", w.ActiveScene);
                var game = Object.FindObjectOfType<ZhuluoBridgeFSMController>();
                Assert.NotNull(game);
                Assert.Empty(w.Faults);
                // The slider under GamePresenter is searched with includeInactive set to true so
                // that it is found while hidden, and the test expects it inactive once the game
                // has loaded.
                Assert.False(Object.FindObjectOfType<GamePresenter>().GetComponentInChildren<UnityEngine.UI.Slider>(true).gameObject.activeSelf);

                // Finishing the game should raise user event 4 on the shell, and the exit button
                // should then raise user event 2 and return to the Entry scene.
                game.RaiseFinishedEvent();
                Assert.Contains(w.ShellCalls, c => c.StartsWith("RaiseUserEvent(4, "));
                w.Input("click _exitButton");
                Assert.Contains(w.ShellCalls, c => c.StartsWith("RaiseUserEvent(2, "));
                Assert.Equal("Entry", w.ActiveScene);
            }
        }

        [Fact]
        public void AMissingBundleIsLoggedAndTheAppGoesOn()
        {
            using (var w = new World().Game(Zhuluo).Start())
            {
                // The bundle is deleted after Start but before LoadGame, so the load itself fails
                // rather than setup.
                File.Delete(w.Persistent("projects/project_7/game/game.bundle"));
                w.LoadGame().Input("wait 1");
                // The expected text matches the log message exactly as the code writes it.
                Assert.True(w.Logged("Failed to load AssetBunlde"));
                Assert.Null(Object.FindObjectOfType<ZhuluoBridgeFSMController>());
                // With no game loaded nothing raises Exit, so the test fires the Exit signal from
                // the scene container to check that the app can still return to Entry.
                Object.FindObjectOfType<SceneContext>().Container.Resolve<RENNOTIA.Town.Signals.GameSignals.Exit>().Fire();
                w.Input("wait 1");
                Assert.Equal("Entry", w.ActiveScene);
            }
        }

        [Fact]
        public void TheTestSceneLoadsTheTappedGameFromStreamingAssets()
        {
            // The bundle is placed under StreamingAssets for Android, and the app starts directly
            // in the Test scene instead of the default scene.
            using (var w = new World().File("StreamingAssets/Assetbundle/Android/zhuluo.assetbundle", Zhuluo).Start("Test"))
            {
                Assert.Null(Object.FindObjectOfType<ZhuluoBridgeFSMController>());
                w.Input("click zhuluo", "wait 1");
                Assert.NotNull(Object.FindObjectOfType<ZhuluoBridgeFSMController>());
                // After the tap the button named zhuluo is expected to be gone from the scene.
                Assert.Null(GameObject.Find("zhuluo"));
                Assert.Empty(w.Faults);
            }
        }

        [Fact]
        public void AnEpisodeShownAgainSendsItsFinishOncePerTap()
        {
            // Episode points its FSMController at the Fsm object and has two dialogue entries; the
            // game is already loaded when the body runs.
            using (var w = new World().Game(Zhuluo, "Episode=RENNOTIA.Town.Games.EpisodeController {\"FSMController\":\"Fsm\",\"DialogueList\":[\"a\",\"b\"]}",
                "Fsm=NodeCanvas.StateMachines.FSMOwner").Start().LoadGame().Input("wait 1"))
            {
                var episode = Object.FindObjectOfType<EpisodeController>();
                episode.ShowEpisode();
                w.Input("click _passButton");
                episode.ShowEpisode();
                // A background tap between the two pass taps must neither hide the episode nor
                // send a finish event.
                w.Input("click _bgButton");
                Assert.True(episode.gameObject.activeSelf);
                w.Input("click _passButton");
                // Two ShowEpisode calls with one pass tap each must give exactly two
                // FinishEpisodeEvent messages, not one and not three.
                Assert.Equal(2, Object.FindObjectOfType<FSMOwner>().ReceivedEvents.Count(e => e == "FinishEpisodeEvent"));
            }
        }

        [Fact]
        public void LocatingPutsTheTrackerPointOnThePlaneUnderAMovedParent()
        {
            using (var w = new World().Game("RENNOTIA.Town.QuavezaOnFire.QuavezaOnFireGameController", "_voidArCamera=UnityEngine.Camera",
                "_voidArCamera/Background=UnityEngine.MeshRenderer", "Tracker=RENNOTIA.Town.Games.TrackerManager {\"ARCamera\":\"_voidArCamera\"," +
                "\"TrackerPoint\":\"Moved/Point\",\"TrackerPlaneCollider\":\"Plane\"}", "Moved/Point", "Plane=UnityEngine.BoxCollider").Start().LoadGame())
            {
                // Moving the parent to z=5 means the point's local and world positions differ, so
                // placing it at the plane's world point (2,0,5) shows whether the parent offset is
                // taken into account.
                GameObject.Find("Moved").transform.position = new Vector3(0, 0, 5);
                GameObject.Find("Plane").transform.position = new Vector3(2, 0, 5);
                Object.FindObjectOfType<TrackerManager>().IsLocatingStart = true;
                w.Input("tap Plane 5");
                Assert.True((GameObject.Find("Point").transform.position - new Vector3(2, 0, 5)).magnitude < 0.01f);
            }
        }

        [Fact]
        public void AnImageLoadCutOffWithItsOwnerLeavesLaterLoadsWorking()
        {
            using (var w = new World().File("a.png", "").Start())
            {
                var url = SGUtils.GetFileURL(Path.Combine(w.Dir, "a.png"));
                var first = new GameObject("First").AddComponent<Image>();
                var second = new GameObject("Second").AddComponent<Image>();
                SGUtils.SetImage(first, first, url);
                // The first image's owner is deactivated while its load may still be pending, and
                // the second load of the same URL must still set a sprite within 0.1 seconds.
                first.gameObject.SetActive(false);
                SGUtils.SetImage(second, second, url);
                w.Input("wait 0.1");
                Assert.NotNull(second.sprite);
            }
        }

        /// <summary>
        /// The project id is 7. Interactive 12 maps through ResourceId 3 to zhuluo.bundle and
        /// through LoadImageId 8 to load.png. Its trophies weigh 0 and 3, so every draw gives 6.
        /// Interactive 13 has no trophies, and trophy 9 for interactive 14 has ResourceId 99, which
        /// matches no Model.
        /// </summary>
        private static World Manifest()
        {
            return new World().File("project-id", "7")
                .Config("Interactive", "[{\"Id\":12,\"ResourceId\":3,\"LoadImageId\":8,\"Trophies\":[{\"TrophyId\":5,\"Weight\":0},{\"TrophyId\":6,\"Weight\":3}]}," +
                                       "{\"Id\":13,\"Trophies\":[]},{\"Id\":14,\"Trophies\":[{\"TrophyId\":9,\"Weight\":1}]}]")
                .Config("Game", "[{\"Id\":3,\"FileName\":\"zhuluo.bundle\"}]")
                .Config("Thumbnail", "[{\"Id\":8,\"FileName\":\"load.png\"},{\"Id\":21,\"FileName\":\"bow.png\"}]")
                .Config("Trophy", "[{\"TrophyId\":6,\"TrophyName\":\"Bow\",\"ResourceId\":20},{\"TrophyId\":9,\"TrophyName\":\"Lost\",\"ResourceId\":99}]")
                .Config("Model", "[{\"Id\":20,\"ThumbnailId\":21}]")
                .Start();
        }

        [Fact]
        public void GameServiceFindsTheBundleAndLoadImageOfAGame()
        {
            using (var w = Manifest())
            {
                var games = ProjectContext.Instance.Container.Resolve<IGameService>();
                Assert.Equal(w.Persistent("projects/project_7/game/zhuluo.bundle"), games.GetGameBundlePath(12));
                Assert.Equal(w.Persistent("projects/project_7/thumbnail/load.png"), games.GetGameImagePath(12));
                // An unknown interactive id and an interactive without ResourceId or LoadImageId
                // both give an empty path rather than throwing.
                Assert.Equal("", games.GetGameBundlePath(99));
                Assert.Equal("", games.GetGameImagePath(13));
            }
        }

        [Fact]
        public void TheWeightedDrawStoresTheAwardedTrophy()
        {
            using (var w = Manifest())
            {
                var games = ProjectContext.Instance.Container.Resolve<IGameService>();
                for (int i = 0; i < 20; i++) Assert.Equal(6, games.GetTrophy(12));
                Assert.Equal(0, games.GetTrophy(13));
                var award = games.GetAward(12);
                Assert.Equal("Bow", award.AwardName);
                Assert.Equal(w.Persistent("projects/project_7/thumbnail/bow.png"), award.ThumbnailPath);
                // Trophy 9 is drawn, but with no Model for ResourceId 99 there is no thumbnail, so
                // no award is returned.
                Assert.Null(games.GetAward(14));
                // After twenty draws of 6, one draw for 13 and the two awards, the saved list
                // holds 6 once and 9 once, and nothing is saved for interactive 13.
                Assert.Equal("[6,9]", File.ReadAllText(w.Persistent("Trophy-test-7")));
            }
        }
    }
}
