// Issue: the Scan scene, an image target recognised by the AR camera and its interactive items, through the installers
// as the program joins them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.Views;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Vuforia;
using Xunit;
using Zenject;

namespace Town.Tests
{
    /// <summary>
    /// Drives the Scan scene through the World harness: each test builds project data, starts the
    /// program, enters the scene, then feeds scripted input (see, lose, click, wait) and checks
    /// views, persistent files and shell calls.
    /// </summary>
    public class ScanTests
    {
        /// <summary>Project 7: a game (12), a video (20 on target "tower"), two debris of trophy 5 (30 on "bell", 31 on
        /// "drum"), an image text (40 on "gate"); all working, with 99 that no config knows; target "unknown" has no config.</summary>
        private static World Data(string activations = "[{\"InteractiveId\":12},{\"InteractiveId\":20},{\"InteractiveId\":30},{\"InteractiveId\":31},{\"InteractiveId\":40},{\"InteractiveId\":99}]")
        {
            // Interactive 40's Name holds a title and a brief split by a bar. Trophy 5's thumbnail
            // is reached through Trophy 5 to Model 8 to Thumbnail 9 to belltower.png, a file also
            // written under the project's persistent folder. Debris 43 belongs to trophy 6, which
            // no Trophy row names. The trackable.xml lists the five targets the tests can report
            // as seen.
            return new World().File("project-id", "7").File("activations.json", activations)
                .Config("Interactive", "[{\"Id\":12,\"Name\":\"Fire\",\"InteractiveType\":1,\"ResourceId\":3},{\"Id\":20,\"Name\":\"Film\",\"InteractiveType\":2,\"ResourceId\":4},"
                    + "{\"Id\":30,\"Name\":\"Bell\",\"InteractiveType\":6,\"ResourceId\":41},{\"Id\":31,\"Name\":\"Drum\",\"InteractiveType\":6,\"ResourceId\":42},"
                    + "{\"Id\":40,\"Name\":\"Old gate|Built in 1620.\",\"InteractiveType\":7}]")
                .Config("InteractiveImage", "[{\"ImageId\":\"tower\",\"InteractiveId\":20},{\"ImageId\":\"bell\",\"InteractiveId\":30},"
                    + "{\"ImageId\":\"drum\",\"InteractiveId\":31},{\"ImageId\":\"gate\",\"InteractiveId\":40}]")
                .Config("Game", "[{\"Id\":3,\"FileName\":\"fire.bundle\"}]")
                .Config("Video", "[{\"Id\":4,\"FileName\":\"tower.mp4\"}]")
                .Config("Debris", "[{\"Id\":41,\"TrophyId\":5},{\"Id\":42,\"TrophyId\":5},{\"Id\":43,\"TrophyId\":6}]")
                .Config("Trophy", "[{\"TrophyId\":5,\"TrophyName\":\"Bell tower\",\"ResourceId\":8}]")
                .Config("Model", "[{\"Id\":8,\"ThumbnailId\":9}]")
                .Config("Thumbnail", "[{\"Id\":9,\"FileName\":\"belltower.png\"}]")
                .File("persistent/projects/project_7/thumbnail/belltower.png", "png")
                .File("persistent/projects/project_7/video/tower.mp4", "mp4")
                .File("persistent/projects/project_7/vuforia/trackable.xml", "<QCARConfig><Tracking><ImageTarget name=\"tower\"/><ImageTarget name=\"bell\"/>"
                    + "<ImageTarget name=\"drum\"/><ImageTarget name=\"gate\"/><ImageTarget name=\"unknown\"/></Tracking></QCARConfig>");
        }

        /// <summary>
        /// Starting alone does not open the scene; command 0 with from-home is the input that
        /// enters Scan, so every scene test goes through here.
        /// </summary>
        private static World Scan(World w) { return w.Start().Input(World.Command(0, "from-home")); }

        /// <summary>
        /// Transform.Find returns null for a missing path, so callers that dereference the result
        /// fail at once if the part is absent.
        /// </summary>
        private static Transform Part(string path) { return GameObject.Find("ScanPresenter").transform.Find(path); }

        private static List<string> Items(string root)
        {
            // The true flag searches under inactive parents too, but only items whose own object
            // is active are kept, so hidden items do not count.
            return Part("_guideListView/" + root).GetComponentsInChildren<InteractiveItemView>(true)
                .Where(v => v.gameObject.activeSelf).Select(v => v.NameText.text).ToList();
        }

        /// <summary>
        /// The scene stops this tracker while a panel such as the discovered view or the guide list
        /// is open, and runs it again on close.
        /// </summary>
        private static bool TrackerOn { get { return TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive; } }

        [Fact]
        public void TheGuideListShowsTheKnownWorkingActivationsAndRefreshes()
        {
            using (var w = Scan(Data()))
            {
                // Game 12 goes to the game list, video 20 to the video list, and debris 30 and 31
                // to the debris list in that order. 40 is an image text and 99 has no config, so
                // neither appears.
                Assert.Equal(new[] { "Fire" }, Items("GameListRoot"));
                Assert.Equal(new[] { "Film" }, Items("VideoListRoot"));
                Assert.Equal(new[] { "Bell", "Drum" }, Items("DebrisListRoot"));
                Assert.True(Part("_contentImage").gameObject.activeSelf);
                // Rewriting activations to only 20 and waiting 10 seconds lets the scene reload
                // them. The game list then has no items and its whole GameListView is hidden.
                w.File("activations.json", "[{\"InteractiveId\":20}]").Input("wait 10");
                Assert.Empty(Items("GameListRoot"));
                Assert.False(Part("_guideListView/GameListView").gameObject.activeSelf);
                Assert.Equal(new[] { "Film" }, Items("VideoListRoot"));
            }
        }

        [Fact]
        public void SeeingAVideoTargetPlaysItsVideoOnItAndLosingItStops()
        {
            using (var w = Scan(Data()))
            {
                // Seeing tower sends the shell event 3 carrying the target name, and starts a
                // video player.
                w.Input("see tower");
                Assert.Contains(w.ShellCalls, c => c.StartsWith("RaiseUserEvent(3,") && c.Contains("\"dataTargetName\":\"tower\""));
                // Single over playing players requires exactly one video to be running.
                var player = Object.FindObjectsOfType<VideoPlayer>().Single(p => p.isPlaying);
                // The url comes from Interactive 20, then Video 4, then tower.mp4 under the
                // project's persistent video folder.
                Assert.EndsWith("projects/project_7/video/tower.mp4", player.url);
                // The player sits under the tower trackable, so the video shows on the recognised
                // image.
                Assert.Equal("tower", player.GetComponentInParent<TrackableBehaviour>().TrackableName);
                // Losing the target both stops the player and deactivates its object.
                w.Input("lose tower");
                Assert.False(player.isPlaying);
                Assert.False(player.gameObject.activeInHierarchy);
            }
        }

        [Fact]
        public void SeeingADebrisTargetStoresThePieceOnceAndShowsItsProgress()
        {
            using (var w = Scan(Data()))
            {
                // Bell is Interactive 30, which is Debris 41 of trophy 5.
                w.Input("see bell");
                // The discovered piece ids are stored as a JSON list in the project's Discover
                // file.
                Assert.Equal("[41]", File.ReadAllText(w.Persistent("Discover-test-7")));
                Assert.True(Part("_discoveredView").gameObject.activeSelf);
                Assert.Equal("Bell tower", Part("_discoveredView/_debrisText").GetComponent<Text>().text);
                // The progress reads 1 of 2 because the Debris config gives trophy 5 the pieces 41
                // and 42; 43 belongs to trophy 6.
                Assert.Equal("进度 1/2", Part("_discoveredView/_progressText").GetComponent<Text>().text);
                Assert.False(TrackerOn);
                // Confirm closes the panel. Losing bell and seeing it again neither reopens the
                // panel nor appends 41 a second time.
                w.Input("click ConfirmButton", "lose bell", "see bell");
                Assert.False(Part("_discoveredView").gameObject.activeSelf);
                Assert.Equal("[41]", File.ReadAllText(w.Persistent("Discover-test-7")));
                // No Trophy file is written while only one of the two pieces is found.
                Assert.False(File.Exists(w.Persistent("Trophy-test-7")));
            }
        }

        [Fact]
        public void TheLastPieceOfATrophyAddsTheTrophy()
        {
            // Seeds the Discover file with piece 41 and the Trophy file with an earlier trophy 2.
            using (var w = Data().File("persistent/Discover-test-7", "[41]").File("persistent/Trophy-test-7", "[2]"))
            {
                // Drum is Debris 42, the last missing piece of trophy 5. It is appended to the
                // pieces, and 5 is appended after the existing 2 in the trophies.
                Scan(w).Input("see drum");
                Assert.Equal("[41,42]", File.ReadAllText(w.Persistent("Discover-test-7")));
                Assert.Equal("[2,5]", File.ReadAllText(w.Persistent("Trophy-test-7")));
                Assert.Equal("进度 2/2", Part("_discoveredView/_progressText").GetComponent<Text>().text);
            }
        }

        [Fact]
        public void SeeingAnImageTextTargetOpensItsPanelWhoseDetailAsksTheShell()
        {
            using (var w = Scan(Data()))
            {
                // The gate name is split at the bar: the part before it becomes the title, the
                // part after it the brief.
                w.Input("see gate");
                Assert.True(Part("_imageTextActiveView").gameObject.activeSelf);
                Assert.Equal("Old gate", Part("_imageTextActiveView/_titleText").GetComponent<Text>().text);
                Assert.Equal("Built in 1620.", Part("_imageTextActiveView/_briefText").GetComponent<Text>().text);
                w.Input("click _detailButton");
                // Asking for details goes to the shell as view 1, with the interactive id as
                // article id and its InteractiveType 7 as article type.
                Assert.Contains("ShowNativeView(1, {\"articleId\":40,\"articleType\":7})", w.ShellCalls);
                w.Input("click _closeButton");
                Assert.False(Part("_imageTextActiveView").gameObject.activeSelf);
                // Closing the panel runs the tracker again.
                Assert.True(TrackerOn);
            }
        }

        [Fact]
        public void AGameItemsPlayButtonEntersTheGame()
        {
            using (var w = Scan(Data()))
            {
                // The indicator opens the guide list. Fire is the only game item, so its
                // ItemButton and then PlayButton start it.
                w.Input("click _indicatorButton", "click ItemButton", "click PlayButton");
                // Entering the game raises event 1 carrying the interactive id 12, then loads the
                // Game scene.
                var enter = w.ShellCalls.Single(c => c.StartsWith("RaiseUserEvent(1,"));
                Assert.Contains("\"dataTargetId\":12", enter);
                Assert.Equal("Game", w.ActiveScene);
            }
        }

        [Fact]
        public void LightTrackerAndExitButtonsAndAnUnknownTargetOnlyLogs()
        {
            using (var w = Scan(Data()))
            {
                // Each click of the light button toggles the camera torch.
                w.Input("click _lightButton");
                Assert.True(CameraDevice.Instance.Torch);
                w.Input("click _lightButton");
                Assert.False(CameraDevice.Instance.Torch);
                // Opening the guide list stops tracking, and its CloseButton resumes it.
                w.Input("click _indicatorButton");
                Assert.False(TrackerOn);
                w.Input("click CloseButton");
                Assert.True(TrackerOn);
                // The unknown target has no InteractiveImage row. Seeing and losing it logs both,
                // and across the pair exactly one shell call is added, with no errors.
                var calls = w.ShellCalls.Count;
                w.Input("see unknown", "lose unknown");
                Assert.True(w.Logged("Image Find:unknown") && w.Logged("Image Lost:unknown"));
                Assert.Equal(calls + 1, w.ShellCalls.Count);
                Assert.Empty(w.Errors);
                // The exit button returns to the Entry scene.
                w.Input("click _exitButton");
                Assert.Equal("Entry", w.ActiveScene);
            }
        }

        [Fact]
        public void ATargetWhoseItemIsNotWorkingOnlyRaisesTheEvent()
        {
            // Only game 12 is working here.
            using (var w = Scan(Data("[{\"InteractiveId\":12}]")))
            {
                // Bell and gate still each raise event 3, but no piece is stored and no panel
                // opens for an item that is not working.
                w.Input("see bell", "see gate");
                Assert.Equal(2, w.ShellCalls.Count(c => c.StartsWith("RaiseUserEvent(3,")));
                Assert.False(File.Exists(w.Persistent("Discover-test-7")));
                Assert.False(Part("_imageTextActiveView").gameObject.activeSelf);
            }
        }

        [Fact]
        public void AListsDebrisItemGreysMissingPiecesAndItsGameAndVideoItemsKeepOnlyTheirOwnLatestThumbnail()
        {
            // The scene is not entered. Views are built from their prefabs through the project
            // container, so their injections are filled.
            using (var w = Data().Start())
            {
                var container = ProjectContext.Instance.Container;
                var debris = container.InstantiatePrefabForComponent<DebrisItemView>(Resources.Load<DebrisItemView>("Views/DebrisItemView"));
                // A collected piece shows without a material, and a missing one uses the view's
                // grey material.
                debris.SetCollected(true);
                Assert.Null(debris.ThumbnailButton.image.material);
                debris.SetCollected(false);
                Assert.Same(debris.GreyMaterial, debris.ThumbnailButton.image.material);

                var game = container.InstantiatePrefabForComponent<GameItemView>(Resources.Load<GameItemView>("Views/GameItemView"));
                // The id is changed from 12 to 20 before the load finishes, so the loaded image is
                // dropped rather than shown for the wrong item.
                game.InteractiveId = 12;
                game.LoadImage(new System.Uri(w.Persistent("projects/project_7/thumbnail/belltower.png")).AbsoluteUri);
                game.InteractiveId = 20;
                w.Input("wait 0.1");
                Assert.Null(game.ThumbnailButton.image.overrideSprite);

                var video = container.InstantiatePrefabForComponent<VideoItemView>(Resources.Load<VideoItemView>("Views/VideoItemView"));
                // Loading a second image into the same view replaces the first. The earlier sprite
                // and its texture then compare equal to null, the way released Unity objects do,
                // while a new sprite is shown.
                video.LoadImage(new System.Uri(w.Persistent("projects/project_7/thumbnail/belltower.png")).AbsoluteUri);
                w.Input("wait 0.1");
                var first = video.ThumbnailButton.image.overrideSprite;
                video.LoadImage(new System.Uri(w.Persistent("projects/project_7/thumbnail/belltower.png")).AbsoluteUri);
                w.Input("wait 0.1");
                Assert.True(first == null && first.texture == null && video.ThumbnailButton.image.overrideSprite != null);
            }
        }

        [Fact]
        public void DiscoverServiceCountsProgressAndCompletionByTheDebrisConfig()
        {
            // Piece 99 has no Debris row.
            using (var w = Data().File("persistent/Discover-test-7", "[41,99]").Start())
            {
                var discover = ProjectContext.Instance.Container.Resolve<IDiscoverService>();
                discover.Load();
                // Progress counts only found pieces that the config assigns to trophy 5, so 99 is
                // ignored: 1. The count of 2 comes from the config.
                Assert.Equal(1, discover.GetTrophyProgress(5));
                Assert.Equal(2, discover.GetTrophyDebrisCount(5));
                // IsCompleted takes a piece id and tells whether that piece's trophy has all its
                // pieces found. An unknown piece maps to trophy 0 and is never complete.
                Assert.False(discover.IsCompleted(41));
                Assert.False(discover.IsCompleted(99));
                Assert.Equal(0, discover.GetTargetTrophy(99));
                // Adding 42 twice appends it once. The stored order is kept and the unknown 99
                // stays.
                discover.AddDebris(42);
                discover.AddDebris(42);
                Assert.True(discover.IsCompleted(41));
                // Piece 43 belongs to trophy 6, none of whose pieces is found.
                Assert.False(discover.IsCompleted(43));
                Assert.Equal("[41,99,42]", File.ReadAllText(w.Persistent("Discover-test-7")));
                // Trophy 6 is named by debris 43 and so counts as collectable; no debris row names
                // 8.
                Assert.True(discover.IsTrophyCollectable(6));
                Assert.False(discover.IsTrophyCollectable(8));
            }
        }
    }
}
