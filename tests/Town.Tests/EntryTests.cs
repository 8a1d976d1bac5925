// Issue: the Entry scene and the phone shell's commands, through the installers as the program joins them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RENNOTIA.Town.Signals;
using UnityEngine;
using Xunit;
using Zenject;

namespace Town.Tests
{
    /// <summary>
    /// Each test builds a World, adds its files and config, starts it, feeds it shell commands
    /// through Input and checks what it leaves behind: the recorded shell calls, the log, the
    /// persistent files and the active scene. The using block disposes the world at the end of each
    /// test.
    /// </summary>
    public class EntryTests
    {
        [Fact]
        public void StartUpShowsTheHomeView()
        {
            // With no files or config, start-up alone asks the shell for native view 0 and turns
            // on sensor compensation.
            using (var w = new World().Start())
            {
                // Shell calls are recorded as text of the form name(args), so an empty second
                // argument leaves nothing after the comma.
                Assert.Contains("ShowNativeView(0, )", w.ShellCalls);
                Assert.True(Input.compensateSensors);
            }
        }

        [Fact]
        public void MalformedOrUnknownCommandsAreLoggedAndTheAppGoesOn()
        {
            // The project id read from the "project-id" file, 3 here, ends the name of the
            // persistent trophy file.
            using (var w = new World().File("project-id", "3").Start())
            {
                // The inputs run in order: a truncated JSON text, an unknown code 9 and a valid
                // AddTrophy (code 4). The first two are only logged, and the third still stores
                // trophy 2, so the file holds [2].
                w.Input("{\"Code\":", World.Command(9, ""), World.Command(4, "{\"TrophyId\":2}"));
                Assert.True(w.Logged("Native Command Parse Error"));
                Assert.True(w.Logged("missing commnad been invoked with code:9"));
                Assert.Equal("[2]", File.ReadAllText(w.Persistent("Trophy-test-3")));
            }
        }

        [Fact]
        public void AddTrophyKeepsTheTrophiesStoredBefore()
        {
            using (var w = new World().File("project-id", "7").File("persistent/Trophy-test-7", "[1,2]").Start())
            {
                // Trophy 5 is appended, trophy 2 is already stored and is not added twice, and
                // data that is not JSON is logged and adds nothing. [1,2] therefore becomes
                // [1,2,5] with the stored order kept.
                w.Input(World.Command(4, "{\"TrophyId\":5}"), World.Command(4, "{\"TrophyId\":2}"), World.Command(4, "no json"));
                Assert.Equal("[1,2,5]", File.ReadAllText(w.Persistent("Trophy-test-7")));
                Assert.True(w.Logged("AddTrophy parameter error!"));
            }
        }

        [Fact]
        public void LoadGameRaisesEnterGameAndStartsTheGameScene()
        {
            // The Interactive config maps id 12 to the name Toast, which the enter-game event
            // reports as its target.
            using (var w = new World().Config("Interactive", "[{\"Id\":12,\"Name\":\"Toast\"}]").Start())
            {
                var data = "{\"InteractiveId\":12,\"Source\":1}";
                w.Input(World.Command(3, data));
                var enter = w.ShellCalls.Single(c => c.StartsWith("RaiseUserEvent(1,"));
                Assert.Contains("\"dataTargetName\":\"Toast\"", enter);
                Assert.Contains("\"dataTargetId\":12", enter);
                // The raw command data is kept unchanged as the source data for the scene that is
                // loaded.
                Assert.Equal(data, w.SourceData);
                Assert.False(w.ActiveScene == "Entry");
            }
        }

        [Theory]
        [InlineData(0, "Scan", "scan-data")]
        [InlineData(1, "Photo", "photo-data")]
        [InlineData(2, "Look", "")]
        public void LoadSceneCommandsGoThroughTheSceneService(int code, string scene, string data)
        {
            // Codes 0 to 2 each load the named scene. Code 2 passes empty data, and that empty
            // data is still stored as the source.
            using (var w = new World().File("location.json", "{\"Latitude\":25.0636,\"Longitude\":101.5235}").Start())
            {
                // The signals come from the scene context's container and are subscribed to before
                // the command is sent, so every firing is caught.
                var container = Object.FindObjectOfType<SceneContext>().Container;
                var fired = new List<string>();
                container.Resolve<SceneSignals.LoadStarted>().Listen(() => fired.Add("started"));
                container.Resolve<SceneSignals.LoadProgressed>().Listen(p => fired.Add("progressed"));
                container.Resolve<SceneSignals.LoadFinished>().Listen(() => fired.Add("finished"));
                w.Input(World.Command(code, data));
                // Progress may fire more than once. Distinct keeps each name at its first place,
                // so the check is on the order of first firings, and Last shows that nothing fires
                // after finished.
                Assert.Equal(new[] { "started", "progressed", "finished" }, fired.Distinct());
                Assert.Equal("finished", fired.Last());
                Assert.Equal(data, w.SourceData);
                Assert.Equal(scene, w.ActiveScene);
            }
        }
    }
}
