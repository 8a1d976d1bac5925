// Issues 14 and 18: the host's input lines (tap, swipe, pinch, key, tilt) through the code that listens for them, a
// prefab's data in its bundle file, and an exception in a handler logged while the next line still runs.
using System.Linq;
using RENNOTIA.Town.GameBlackTigerBridge;
using RENNOTIA.Town.Presenters;
using RENNOTIA.Town.RhythmGirl;
using RENNOTIA.Town.WaterSquare;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;

namespace Town.Tests
{
    /// <summary>
    /// Each test builds a World, drives it with text input lines and then checks the shell calls,
    /// logs, faults or scene state it recorded; the using block disposes the world at the end.
    /// </summary>
    public class InputTests
    {
        /// <summary>
        /// Namespace prefix joined to the Rhythm Girl type names below, so every part string
        /// carries a full type name.
        /// </summary>
        private const string RhythmGirl = "RENNOTIA.Town.RhythmGirl.";

        [Fact]
        public void FiveTapsOnChaosLightCreationLegendAndItsEndReachesTheShell()
        {
            // The first string names the game's controller type with JSON field values; each later
            // part gives a path under it and, after '=', its component types, optionally with
            // JSON.
            using (var w = new World().Game("RENNOTIA.Town.CreationLegend.GreationLegendGameController {\"_voiceoverClips\":[\"a\",\"b\",\"c\",\"d\"]}",
                "_voidArCamera=UnityEngine.Camera", "_voidArCamera/Background=UnityEngine.MeshRenderer", "Chaos=UnityEngine.BoxCollider {\"tag\":\"chaos\"}").Start().LoadGame())
            {
                // Four taps are one short: the legend must not log "Finish!" until the fifth.
                w.Input("tap Chaos", "tap Chaos", "tap Chaos", "tap Chaos");
                Assert.DoesNotContain(w.Logs, l => l.Contains("Finish!"));
                // The fifth tap, then 7.5 seconds for the ending to play out, brings the end event
                // to the shell.
                w.Input("tap Chaos", "wait 7.5");
                // Shell calls are recorded as text, so the prefix matches event 4 whatever its
                // other arguments are.
                Assert.Contains(w.ShellCalls, c => c.StartsWith("RaiseUserEvent(4,"));
                Assert.Empty(w.Faults);
            }
        }

        [Fact]
        public void ATapHoldsTheMouseOnTheObjectThatTheRaycastHits()
        {
            using (var w = new World().Game("RENNOTIA.Town.GameBlackTigerBridge.BlackTigerBridgeGameController", "_voidArCamera=UnityEngine.Camera",
                "_voidArCamera/Background=UnityEngine.MeshRenderer", "Heihuqiao_Start=UnityEngine.BoxCollider").Start().LoadGame())
            {
                var start = Object.FindObjectOfType<TigerStartController>();
                w.Input("tap Heihuqiao_Start 0.5");
                // The yell only plays if the tap reached TigerStartController through the object
                // it hit.
                Assert.True(start.transform.Find("_tigerYell").GetComponent<AudioSource>().isPlaying);
                // A raycast of the test's own afterwards, from the origin along +z, still finds
                // nothing to hit.
                Assert.False(Physics.Raycast(new Ray(Vector3.zero, Vector3.forward), out var hit));
            }
        }

        [Fact]
        public void SwipeAndPinchOutTurnAndGrowThePlacedModelAndTiltTurnsTheLookCamera()
        {
            // SelectButton 2 is the picker's second item, trophy 4, whose model is the one bundle
            // on disk, so a clone exists to swipe and pinch.
            using (var w = PhotoTests.Photo().Input("click SelectButton 2", "swipe MeshRenderer(Clone) 40 0", "pinch out MeshRenderer(Clone)"))
            {
                // The 40-pixel swipe right turns the model by -40 degrees: 360 - 40 = 320.
                Assert.Equal(320f, PhotoTests.ModelView.ModelParent.eulerAngles.y, 3);
                Assert.Equal(1.1f, PhotoTests.ModelView.ModelParent.localScale.x, 3);
            }
            using (var w = LookTests.Data().Start("Look"))
            {
                var camera = Object.FindObjectOfType<GyroCameraPresenter>().GyroCamera2.transform;
                var before = camera.rotation;
                // The tilt is the attitude (0, 0.7071068, 0, 0.7071068), a 90-degree turn about y;
                // the check asks only for more than half of it after one second.
                w.Input("tilt 0 0.7071068 0 0.7071068", "wait 1");
                Assert.True(Quaternion.Angle(before, camera.rotation) > 45f);
            }
        }

        /// <summary>
        /// Index 0 is the controller, its three prop fields pointing at the part paths below; the
        /// rest are the parts, split off with Skip(1).
        /// </summary>
        private static readonly string[] WaterSquare = { "RENNOTIA.Town.WaterSquare.WaterSquareGameController {\"_waterBailer\":\"_propLayer/WaterBailer\"," +
                "\"_basket\":\"_propLayer/Basket\",\"_washboard\":\"_propLayer/Washboard\"}", "_propLayer/WaterBailer=UnityEngine.BoxCollider",
                "_propLayer/Basket=UnityEngine.BoxCollider", "_propLayer/Washboard=UnityEngine.BoxCollider", "_girlRoot/Girl",
                "_voidArCamera=UnityEngine.Camera", "_voidArCamera/Background=UnityEngine.MeshRenderer" };

        [Fact]
        public void TappingWaterSquaresPropsWalksTheGirlToEachWellAndTheLastEndsTheGame()
        {
            using (var w = new World().Game(WaterSquare[0], WaterSquare.Skip(1).ToArray()).Start().LoadGame())
            {
                // Two seconds pass before the first tap, and five seconds between taps give each
                // walk to a well time to end.
                w.Input("wait 2", "tap WaterBailer", "wait 5", "tap Basket", "wait 5", "tap Washboard");
                // Right after the third tap the game has not ended; only the five seconds that
                // follow bring event 4.
                Assert.DoesNotContain(w.ShellCalls, c => c.StartsWith("RaiseUserEvent(4,"));
                w.Input("wait 5");
                Assert.Contains(w.ShellCalls, c => c.StartsWith("RaiseUserEvent(4,"));
                Assert.Empty(w.Faults);
            }
        }

        [Fact]
        public void RestartingWaterSquareDuringAWalkLeavesTheNewGameAtItsStart()
        {
            using (var w = new World().Game(WaterSquare[0], WaterSquare.Skip(1).ToArray()).Start().LoadGame())
            {
                var game = Object.FindObjectOfType<WaterSquareGameController>();
                // Moving the first well 5 units away keeps the walk going when the restart comes
                // one second into it.
                game.transform.Find("_firstWellTransform").position = new Vector3(0, 0, 5);
                w.Input("wait 2", "tap WaterBailer", "wait 1");
                game.RestartGame();
                w.Input("wait 4");
                // Four seconds after the restart the girl must still be at the start rather than
                // finishing the old walk, and the director must be back on the start timeline.
                Assert.Equal(Vector3.zero, game.transform.Find("_girlRoot").localPosition);
                Assert.Equal("_startTimeline", game.transform.Find("_playableDirector").GetComponent<PlayableDirector>().playableAsset.name);
                Assert.Empty(w.Faults);
            }
        }

        /// <summary>
        /// Shared with RhythmGirlTests, which loads the same prefab.
        /// </summary>
        internal const string RhythmGirlRoot = RhythmGirl + "RhythmGirlController {\"_gameUiPresenter\":\"_guitarGameplay/_gameUiPresenter\"}";
        /// <summary>Rhythm Girl's prefab parts: its start button, a 4-second song with notes at its first and second seconds, and
        /// four strings keyed A, S, D and F.</summary>
        internal static readonly string[] RhythmGirlParts = new[] { "_startMarkerless=" + RhythmGirl + "StartMarkerless {\"GameUI\":\"_guitarGameplay/_gameUiPresenter\"}",
                "Start=UnityEngine.UI.Button {\"onClick\":[{\"target\":\"_startMarkerless\",\"method\":\"StartSLAM\"}]}",
                "_guitarGameplay=UnityEngine.AudioSource," + RhythmGirl + "SongPlayer," + RhythmGirl + "KeyboardControl",
                "_guitarGameplay=" + RhythmGirl + "GuitarGameplay {\"Playlist\":[{\"Name\":\"Song\",\"Band\":\"Band\",\"Bpm\":60," +
                    "\"BackgroundSong\":{\"name\":\"song\",\"length\":4},\"Notes\":[{\"Time\":1,\"StringIndex\":0},{\"Time\":2,\"StringIndex\":1}]}]}",
                "_guitarGameplay/NotePrefab=UnityEngine.MeshRenderer", "Touch=" + RhythmGirl + "TouchButton",
                "_guitarGameplay/_gameUiPresenter/SongButton=UnityEngine.UI.Button", "_guitarGameplay/_gameUiPresenter/SongButton/Label=UnityEngine.UI.Text",
                "_guitarGameplay/_gameUiPresenter/_startUiPresenter=" + RhythmGirl + "StartUIPresenter {\"_songSelectButton\":\"_guitarGameplay/_gameUiPresenter/SongButton\"}" }
            .Concat(Enumerable.Range(1, 4).SelectMany(i => new[] { "Touch/StringButton_" + i + "=UnityEngine.UI.Button",
                "_guitarGameplay/_stringButtonParent/StringButton" + i + "/Light",
                "_guitarGameplay/_stringButtonParent/StringButton" + i + "=" + RhythmGirl + "StringButton {\"Key\":\"" + "ASDF"[i - 1] + "\"}" })).ToArray();

        [Fact]
        public void ASongGivenInTheBundleStartsFromItsButtonAndKeyPressesOnItsStringsScore()
        {
            using (var w = new World().Game(RhythmGirlRoot, RhythmGirlParts).Start().LoadGame())
            {
                // Start calls StartSLAM through its onClick; SongButton(Clone) is the menu's copy
                // of the song button for the one song; keys A and S belong to strings 0 and 1, the
                // strings of the notes at seconds 1 and 2.
                w.Input("click Start", "click SongButton(Clone)", "wait 0.6", "key A", "wait 0.6", "key S");
                var hud = Object.FindObjectOfType<InGameUIPresenter>().GetComponentsInChildren<Text>().Select(t => t.text);
                Assert.Equal(new[] { "2", "0", "0", "0", "6" }, hud);
                Assert.Empty(w.Faults);
            }
        }

        [Fact]
        public void AnExceptionInAClickHandlerIsLoggedAndTheNextLineRuns()
        {
            // StopPlaying on this bare gameplay throws a NullReferenceException on each click.
            using (var w = new World().Game(RhythmGirl + "RhythmGirlController", "_guitarGameplay=" + RhythmGirl + "GuitarGameplay",
                "Stop=UnityEngine.UI.Button {\"onClick\":[{\"target\":\"_guitarGameplay\",\"method\":\"StopPlaying\"}]}").Start().LoadGame())
            {
                w.Input("click Stop", "click Stop");
                // Two logged exceptions prove the second click still ran after the first one
                // threw.
                Assert.Equal(2, w.Logs.Count(l => l.StartsWith("Exception: System.NullReferenceException")));
            }
        }

        [Fact]
        public void APrefabThatTheCodeInstantiatesIsAnAssetOutsideTheScene()
        {
            // The controller has no parts and runs for 20 seconds, so whatever it instantiates
            // must come from its bundle and not from the scene.
            using (var w = new World().Game("RENNOTIA.Town.DanceBeat.DanceBeatController").Start().LoadGame().Input("wait 20"))
            {
                Assert.Empty(w.Faults);
            }
        }
    }
}
