// Issue 15: parts that nothing started: game preparation from the app's one StartGame, the exit buttons, Rhythm Girl's
// finish panel, and the Scan tracker after a guide item's Play.
using System;
using System.Linq;
using System.Reflection;
using RENNOTIA.Town.CreationLegend;
using RENNOTIA.Town.GameBlackTigerBridge;
using RENNOTIA.Town.QuavezaOnFire;
using RENNOTIA.Town.RhythmGirl;
using RENNOTIA.Town.WaterSquare;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Town.Tests
{
    /// <summary>
    /// Integration tests that build one game bundle or guide config with World, start the app and
    /// drive it by shell commands, clicks and waits. Each then asserts on what the running scene
    /// shows: private fields read by reflection, the gyro flag, the shell calls the plugin
    /// recorded, and the active scene. Every test also ends with no logged faults. Load, Field and
    /// State are the shared helpers, and Field and State expect their field to be declared on the
    /// object's own runtime type.
    /// </summary>
    public class StartedPartsTests
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
        /// <summary>
        /// Prefab lines in the "Child/Path=Type" form that World.Game takes: an AR camera child and
        /// its Background renderer, appended to the games that need the AR view.
        /// </summary>
        private const string ArCamera = "_voidArCamera=UnityEngine.Camera", Background = "_voidArCamera/Background=UnityEngine.MeshRenderer";
        private static object Field(object o, string name) { return o.GetType().GetField(name, Private).GetValue(o); }
        /// <summary>
        /// Single throws unless exactly one private field has a type named GameState, and ToString
        /// gives the enum name, such as "Gaming" or "Locating".
        /// </summary>
        private static string State(object game) { return game.GetType().GetFields(Private).Single(f => f.FieldType.Name == "GameState").GetValue(game).ToString(); }

        /// <summary>The game loaded by the shell's command, the player about 110 m from the games' point (0, 0), the gyro off.</summary>
        private static World Load(Type root, params string[] lines)
        {
            // Switched off first, so a later check that the gyro is on proves the game itself
            // turned it on.
            Input.gyro.enabled = false;
            // The order matters: Game writes the configs and bundle, File writes the position,
            // Start creates the Player on that folder, LoadGame sends command 3 for interactive
            // 12, and one second of frames lets the game start.
            return new World().Game(root.FullName, lines).File("location.json", "{\"Latitude\":0.001,\"Longitude\":0}").Start().LoadGame().Input("wait 1");
        }

        [Fact]
        public void BlackTigerStartsItsIntroAndGyroAndItsEndReachesTheShell()
        {
            using (var w = Load(typeof(BlackTigerBridgeGameController), ArCamera, Background, "_gyroCamera2=UnityEngine.Camera",
                "_rotationTips/_mainCameraTsfm=UnityEngine.Camera"))
            {
                var game = Object.FindObjectOfType<BlackTigerBridgeGameController>();
                var state = (TigerGameStateController)Field(game, "_tigerGameStateController");
                Assert.True(Input.gyro.enabled && game.RootGameObject == game.gameObject && !state.gameObject.activeSelf);
                // The rotation tips must aim at the same transform as the start controller's
                // model.
                Assert.Same(((TigerStartController)Field(game, "_tigerStartController")).ModelTransform, ((RotationTips)Field(game, "_rotationTips"))._targetPoint);
                // The end of the tiger show (a landmark tap and the animator's clip events away), raised by hand.
                state.OnTigerGameEnd(state.transform, EventArgs.Empty);
                // The shell receives user event code 4 when the show ends.
                Assert.Contains(w.ShellCalls, c => c.StartsWith("RaiseUserEvent(4,"));
                Assert.Empty(w.Faults);
            }
        }

        /// <summary>
        /// The CreationLegend row gives its root component four voiceover clips as JSON after the
        /// type name, and WaterSquare gets a _girlRoot/Girl child.
        /// </summary>
        [Theory]
        [InlineData(typeof(GreationLegendGameController), "=RENNOTIA.Town.CreationLegend.GreationLegendGameController {\"_voiceoverClips\":[\"a\",\"b\",\"c\",\"d\"]}")]
        [InlineData(typeof(QuavezaOnFireGameController))]
        [InlineData(typeof(WaterSquareGameController), "_girlRoot/Girl")]
        public void AGyroGameTurnsTheGyroOnShowsItsSceneWithItsMusicAndPlays(Type root, params string[] lines)
        {
            using (var w = Load(root, lines.Concat(new[] { ArCamera, Background }).ToArray()))
            {
                var game = Object.FindObjectOfType(root);
                // The null-conditional lets games with no _sceneRoot field pass the scene check.
                var scene = game.GetType().GetField("_sceneRoot", Private)?.GetValue(game) as GameObject;
                Assert.True(Input.gyro.enabled && ((AudioSource)Field(game, "_bgmAudioSource")).isPlaying && (scene == null || scene.activeSelf));
                Assert.Equal("Gaming", State(game));
                Assert.Empty(w.Faults);
            }
        }

        [Fact]
        public void AGyroGamesSceneLocatorEasesItsRootToTheScenesPoint()
        {
            // A Locator child carries both components, with JSON pointing _updateRoot at the
            // sibling "Root".
            using (var w = Load(typeof(QuavezaOnFireGameController), ArCamera, Background,
                "Locator=RENNOTIA.Town.Common.SceneLocator,RENNOTIA.Town.Common.MoveGently {\"_updateRoot\":\"Root\"}", "Root"))
            {
                // Started by hand, then two seconds of frames give the easing time to converge.
                Object.FindObjectOfType<RENNOTIA.Town.Common.SceneLocator>().StartUpdateRoot();
                w.Input("wait 2");
                float distance;
                // The expected point comes from the game's own gyro tag service for the same fixed
                // coordinates, and the returned distance is not checked.
                var point = Object.FindObjectOfType<Zenject.SceneContext>().Container.Resolve<RENNOTIA.Town.Services.IGyroTagService>()
                    .GetUnityPoint(116.33592, 40.057116, out distance);
                Assert.True((GameObject.Find("Root").transform.localPosition - point).magnitude < 0.01f);
                // Only the root moves; the locator itself stays at the origin.
                Assert.Equal(Vector3.zero, GameObject.Find("Locator").transform.localPosition);
            }
        }

        [Theory]
        [InlineData(typeof(GreationLegendGameController_gps))]
        [InlineData(typeof(QuavezaOnFireGameController_gps), "_drawLine/_logo=UnityEngine.SpriteRenderer")]
        public void AGpsGameLocatesUntilWithinTenOfItsPointThenShowsItsSceneAndPlays(Type root, params string[] lines)
        {
            using (var w = Load(root, lines.Concat(new[] { ArCamera, Background }).ToArray()))
            {
                var game = Object.FindObjectOfType(root);
                var scene = (GameObject)Field(game, "_sceneRoot");
                // At 0.001 degrees of latitude, about 111 m, the game is too far away, so it keeps
                // locating with its scene hidden.
                Assert.True(Input.gyro.enabled && !scene.activeSelf && State(game) == "Locating");
                // 0.00005 degrees is about 5.6 m, inside the ten-metre range, and one more second
                // lets the game read the new position.
                w.File("location.json", "{\"Latitude\":0.00005,\"Longitude\":0}").Input("wait 1");
                Assert.True(scene.activeSelf && State(game) == "Gaming");
                Assert.Empty(w.Faults);
            }
        }

        [Theory]
        [InlineData("QuavezaHouse.QuavezaHouseFSMController")]
        [InlineData("Wangjianglou.WangjianglouFSMController")]
        [InlineData("QuavezaOnFire.QuavezaOnFireGameController", ArCamera, Background)]
        public void TheExitButtonTellsTheShellAndGoesBack(string root, params string[] lines)
        {
            // Game prefixes "RENNOTIA.Town." to each row's root; the two FSM controllers need no
            // prefab lines.
            using (var w = new World().Game("RENNOTIA.Town." + root, lines).Start().LoadGame().Input("click _exitButton"))
            {
                // The exit sends user event code 2 and returns to the Entry scene.
                Assert.Contains(w.ShellCalls, c => c.StartsWith("RaiseUserEvent(2,"));
                Assert.Equal("Entry", w.ActiveScene);
                Assert.Empty(w.Faults);
            }
        }

        [Fact]
        public void RhythmGirlsSongEndOpensTheFinishPanelWhoseBackButtonShowsTheSongMenu()
        {
            using (var w = new World().Game(InputTests.RhythmGirlRoot, InputTests.RhythmGirlParts).Start().LoadGame())
            {
                // Start a song, then wait 3.5 s. The panel is still closed here but open one
                // second later, so the song ends in between.
                w.Input("click Start", "click SongButton(Clone)", "wait 3.5");
                var ui = Object.FindObjectOfType<GameUIPresenter>();
                Assert.False(ui.FinishUiPresenter.gameObject.activeSelf);
                w.Input("wait 1");
                Assert.True(ui.FinishUiPresenter.gameObject.activeSelf && !ui.InGameUiPresenter.gameObject.activeSelf);
                w.Input("click _backButton");
                Assert.True(ui.StartUiPresenter.gameObject.activeSelf && !ui.FinishUiPresenter.gameObject.activeSelf);
                Assert.Empty(w.Faults);
            }
        }

        [Fact]
        public void AfterADebrisItemsPlayButtonTheScanRecognisesItsTarget()
        {
            // The configs chain: activation 30 → interactive 30 (type 6, resource 41) → debris 41
            // → trophy 5 → model 8 → thumbnail 9, whose file exists. Image "bell" maps to 30 and
            // is declared in trackable.xml.
            using (var w = new World().File("project-id", "7").File("activations.json", "[{\"InteractiveId\":30}]")
                .Config("Interactive", "[{\"Id\":30,\"Name\":\"Bell\",\"InteractiveType\":6,\"ResourceId\":41}]")
                .Config("InteractiveImage", "[{\"ImageId\":\"bell\",\"InteractiveId\":30}]").Config("Debris", "[{\"Id\":41,\"TrophyId\":5}]")
                .Config("Trophy", "[{\"TrophyId\":5,\"TrophyName\":\"Bell tower\",\"ResourceId\":8}]").Config("Model", "[{\"Id\":8,\"ThumbnailId\":9}]")
                .Config("Thumbnail", "[{\"Id\":9,\"FileName\":\"belltower.png\"}]").File("persistent/projects/project_7/thumbnail/belltower.png", "png")
                .File("persistent/projects/project_7/vuforia/trackable.xml", "<QCARConfig><Tracking><ImageTarget name=\"bell\"/></Tracking></QCARConfig>"))
            {
                // Command 0 opens from home, the clicks go through the guide item to Play, and
                // "see bell" names the image target.
                w.Start().Input(World.Command(0, "from-home"), "click _indicatorButton", "click ItemButton", "click PlayButton", "see bell");
                Assert.True(GameObject.Find("ScanPresenter").transform.Find("_discoveredView").gameObject.activeSelf);
                Assert.Empty(w.Faults);
            }
        }
    }
}
