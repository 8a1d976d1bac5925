// Issue: the Photo scene (pick an owned trophy's model, place it in AR, take a photo, share it), through the installers as the program joins them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HedgehogTeam.EasyTouch;
using RENNOTIA.Town.Presenters;
using RENNOTIA.Town.UI;
using RENNOTIA.Town.Views;
using RENNOTIA.Town.VoidAR;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Town.Tests
{
    /// <summary>
    /// Each test opens the Photo screen through Photo and finds its parts by name among
    /// PhotoPresenter's children.
    /// </summary>
    public class PhotoTests
    {
        /// <summary>Project 7: trophies 1..4 (models 11..14), 3 and 4 owned, 2 collectable from three debris of which two
        /// are collected, 1 with a thumbnail, only 4's model bundle on disk; started on Entry and sent LoadPhoto.</summary>
        internal static World Photo(string testTrophy = "0")
        {
            // The owned list is written as [4,3], out of id order, which the picker's order check
            // depends on.
            var w = new World().File("project-id", "7").File("test-trophy", testTrophy)
                .Config("Trophy", "[{\"TrophyId\":1,\"ResourceId\":11},{\"TrophyId\":2,\"ResourceId\":12},{\"TrophyId\":3,\"ResourceId\":13},{\"TrophyId\":4,\"ResourceId\":14}]")
                .Config("Model", "[{\"Id\":11,\"FileName\":\"bell\",\"ThumbnailId\":21},{\"Id\":12,\"FileName\":\"lamp\"},{\"Id\":13,\"FileName\":\"boat\"},{\"Id\":14,\"FileName\":\"kite\"}]")
                .Config("Thumbnail", "[{\"Id\":21,\"FileName\":\"bell.png\"}]")
                .Config("Debris", "[{\"Id\":31,\"TrophyId\":2},{\"Id\":32,\"TrophyId\":2},{\"Id\":33,\"TrophyId\":2}]")
                .File("persistent/Trophy-test-7", "[4,3]").File("persistent/Discover-test-7", "[31,32]")
                .File("persistent/projects/project_7/model/kite", "UnityEngine.MeshRenderer")
                .File("persistent/projects/project_7/thumbnail/bell.png", "");
            // The empty thumbnail written above is replaced with a real 4 x 3 PNG, whose width the
            // picker test reads back.
            File.WriteAllBytes(w.Persistent("projects/project_7/thumbnail/bell.png"), new Texture2D(4, 3).EncodeToPNG());
            // Command 1 sends LoadPhoto from Entry, and the one-second wait lets the screen open.
            return w.Start().Input(World.Command(1, ""), "wait 1");
        }

        private static Transform Part(string name) { return Object.FindObjectOfType<PhotoPresenter>().transform.Find(name); }
        internal static TrophyModelView ModelView { get { return Part("_trophyModelView").GetComponent<TrophyModelView>(); } }

        [Fact]
        public void ThePickerListsOwnedTrophiesFirstWithProgressForTheOthers()
        {
            using (var w = Photo())
            {
                var items = Part("_selectorItemRoot").Cast<Transform>().Select(t => t.GetComponent<ModelSelectorItemView>()).ToList();
                // Owned trophies come first in id order, 3 then 4, though the file lists 4 first;
                // trophies 1 and 2 follow.
                Assert.Equal(new[] { 3, 4, 1, 2 }, items.Select(i => i.TrophyId));
                // Owned items show no progress; trophy 2 shows 2 of its 3 debris, and trophy 1,
                // with no debris, shows 0/1.
                Assert.Equal(new[] { "", "", "0/1", "2/3" }, items.Select(i => i.transform.Find("_progressText").GetComponent<Text>().text));
                Assert.Equal(new[] { true, true, false, false }, items.Select(i => i.SelectButton.interactable));
                // Item 2 is trophy 1, the only model with a thumbnail, so its sprite is the
                // 4-pixel-wide PNG.
                Assert.Equal(4, items[2].SelectButton.image.overrideSprite.texture.width);
                // The AR key error is the only error logged.
                Assert.Equal(new[] { "Error: Void AR App Key Error!" }, w.Errors);
            }
        }

        [Fact]
        public void OpeningThePhotoScreenAgainKeepsOneItemPerTrophy()
        {
            using (var w = Photo())
            {
                // Opening the screen again must not add items beside the four already listed.
                Object.FindObjectOfType<PhotoPresenter>().Open();
                w.Input("wait 1");
                Assert.Equal(new[] { 3, 4, 1, 2 }, Part("_selectorItemRoot").GetComponentsInChildren<ModelSelectorItemView>().Select(i => i.TrophyId));
            }
        }

        [Fact]
        public void TheShellsTestFlagOwnsEveryTrophy()
        {
            // With the test flag every trophy is owned, so all four appear in id order and can be
            // selected.
            using (var w = Photo("1"))
            {
                var items = Part("_selectorItemRoot").GetComponentsInChildren<ModelSelectorItemView>();
                Assert.Equal(new[] { 1, 2, 3, 4 }, items.Select(i => i.TrophyId));
                Assert.All(items, i => Assert.True(i.SelectButton.interactable));
            }
        }

        [Fact]
        public void SelectingAnOwnedTrophyPlacesItsModelAndAMissingModelOnlyLogs()
        {
            using (var w = Photo())
            {
                // SelectButton 1 is trophy 3, whose bundle is missing: there is only a log line,
                // no model, and the locate panel stays open.
                w.Input("click SelectButton 1", "wait 0.5");
                Assert.True(w.Logged("Failed to load AssetBunlde"));
                Assert.Equal(0, ModelView.ModelParent.childCount);
                Assert.True(Part("_LocatePanel").gameObject.activeSelf);

                // SelectButton 2 is trophy 4; its bundle yields a MeshRenderer clone under
                // ModelParent, and the AR camera then tracks the model view's markerless tracker.
                w.Input("click SelectButton 2", "wait 0.5");
                Assert.NotNull(ModelView.ModelParent.GetChild(0).GetComponent<MeshRenderer>());
                Assert.Same(ModelView.MarkerlessTracker, Object.FindObjectOfType<VoidARCamera>().GetCurrentMarkerlessParent());
                Assert.DoesNotContain(w.Logs, l => l.StartsWith("Exception"));
            }
        }

        [Fact]
        public void ThePhotoButtonOpensTheSharePanelAndAShareSendsThePng()
        {
            using (var w = Photo())
            {
                // Before a photo is taken, the share button sends nothing.
                w.Input("click _wechatButton");
                Assert.DoesNotContain(w.ShellCalls, c => c.StartsWith("ShareImage"));

                w.Input("click _photoButton", "click _momentButton");
                var share = w.ShellCalls.Single(c => c.StartsWith("ShareImage("));
                // The file path is the second comma-separated argument of the recorded call.
                var path = share.Split(new[] { ", " }, System.StringSplitOptions.None)[1];
                Assert.Equal("ShareImage(WechatMoments, " + path + ", title, content)", share);
                // 0x89 is the first byte of the PNG signature.
                Assert.Equal(0x89, File.ReadAllBytes(path)[0]);
                Assert.True(GameObject.Find("Canvas").GetComponent<Canvas>().enabled);
            }
        }

        [Fact]
        public void LocateAdjustsResetLocatesAgainAndHomeGoesBack()
        {
            using (var w = Photo())
            {
                // Locating opens the adjust panel and tracker plane and closes the locate panel;
                // reset reverses this.
                w.Input("click SelectButton 2", "click _locateButton");
                Assert.True(Part("_AdjustPanel").gameObject.activeSelf);
                Assert.True(ModelView.TrackerPlane.activeSelf);
                Assert.False(Part("_LocatePanel").gameObject.activeSelf);

                w.Input("click _resetButton");
                Assert.False(Part("_AdjustPanel").gameObject.activeSelf);
                Assert.True(Part("_LocatePanel").gameObject.activeSelf);

                // Home returns to Entry after a second.
                w.Input("click _homeButton", "wait 1");
                Assert.Equal("Entry", w.ActiveScene);
            }
        }

        [Fact]
        public void AdjustingPutsTheModelOnThePlaneWhereTheTrackingMovedIt()
        {
            using (var w = Photo())
            {
                w.Input("click SelectButton 2", "click _locateButton");
                // The model view is moved 5 units along z, as tracking would move it, before the
                // plane is tapped.
                ModelView.transform.position = new Vector3(0, 0, 5);
                w.Input("tap TrackerPlaneCollider 5");
                Assert.True((ModelView.TrackerPoint.transform.position - ModelView.TrackerPlaneCollider.transform.position).magnitude < 0.01f);
            }
        }

        [Fact]
        public void TheLookAtMatrixTakesTheTargetOntoItsForwardAxis()
        {
            // From (1, 2, 3) to (4, 6, 3) is (3, 4, 0), length 5, so the target maps to 5 along
            // forward: (0, 0, 5).
            var m = VoidARUtility.GetLookAtMatrix(new Vector3(1, 2, 3), new Vector3(4, 6, 3), Vector3.up);
            Assert.True((m.MultiplyPoint3x4(new Vector3(4, 6, 3)) - new Vector3(0, 0, 5)).magnitude < 0.001f);
        }

        [Fact]
        public void PinchScalesTheModelWithinItsLimitsAndOneFingerSwipesTurnIt()
        {
            using (var w = Photo())
            {
                // An enormous pinch stops at the scale limit of 10.
                EasyTouch.Raise(EasyTouch.EvtType.On_PinchOut, new Gesture { deltaPinch = 1e6f });
                Assert.Equal(10f, ModelView.ModelParent.localScale.x);
                // The two-finger swipe of 30 must not turn the model; the one-finger swipe of 90
                // turns it by -90, to 270 and not 240.
                EasyTouch.Raise(EasyTouch.EvtType.On_Swipe, new Gesture { touchCount = 2, deltaPosition = new Vector2(30f, 0f) });
                EasyTouch.Raise(EasyTouch.EvtType.On_Swipe, new Gesture { deltaPosition = new Vector2(90f, 0f) });
                Assert.Equal(270f, ModelView.ModelParent.eulerAngles.y, 3);
            }
        }
    }
}
