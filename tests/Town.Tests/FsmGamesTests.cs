// Issue: the mini-games run by state machines and timelines (Toast, Embroidery, Animals, Zhuluo Bridge, Lizhi Bridge,
// Quaveza House, Wangjianglou, Water Square), loaded by the Game scene from placeholder bundles; the graphs' and
// timelines' calls are made here through the real actions, controllers and clips.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using HedgehogTeam.EasyTouch;
using RENNOTIA.Town.Animals;
using RENNOTIA.Town.Embroidery;
using RENNOTIA.Town.Games;
using RENNOTIA.Town.LizhiBridge;
using RENNOTIA.Town.QuavezaHouse;
using RENNOTIA.Town.Toast;
using RENNOTIA.Town.Wangjianglou;
using RENNOTIA.Town.WaterSquare;
using RENNOTIA.Town.ZhuluoBridge;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Town.Tests
{
    /// <summary>
    /// Each test loads a game prefab described to World.Game as paths with optional "=Type,Type"
    /// components. It drives the game with "wait s" and "click name" inputs, EasyTouch events and
    /// direct calls, and ends by checking that w.Faults is empty.
    /// </summary>
    public class FsmGamesTests
    {
        [Theory]
        [InlineData("Toast.ToastController", false, "VoidARCamera=UnityEngine.Camera")]
        [InlineData("Embroidery.EmbroideryGameController", true)]
        [InlineData("Animals.AnimalsGameFSMController", true)]
        [InlineData("ZhuluoBridge.ZhuluoBridgeFSMController", true)]
        [InlineData("LizhiBridge.LizhiBridgeFSMController", false)]
        [InlineData("QuavezaHouse.QuavezaHouseFSMController", false)]
        [InlineData("Wangjianglou.WangjianglouFSMController", false)]
        [InlineData("WaterSquare.WaterSquareGameControllerSlam", false)]
        [InlineData("WaterSquare.WaterSquareGameController", false, "_voidArCamera=UnityEngine.Camera",
            "_voidArCamera/Background=UnityEngine.MeshRenderer", "_girlRoot/Girl")]
        public void LoadGameStartsTheGameAndItsExitButtonGoesBack(string root, bool exits, params string[] prefab)
        {
            // The extra prefab entries are the children that the game's start reaches for. For
            // example, the Toast and WaterSquare rows add a camera under the name the controller
            // looks up.
            using (var w = new World().Game("RENNOTIA.Town." + root, prefab).Start())
            {
                // The one-second wait lets the loaded game run its start before the controller is
                // looked for.
                w.LoadGame().Input("wait 1");
                // Single fails if there is no game controller or more than one, so each row proves
                // that exactly its own game came up.
                var game = Object.FindObjectsOfType<MonoBehaviour>().OfType<IGameController>().Single();
                Assert.Equal("RENNOTIA.Town." + root, game.GetType().FullName);
                Assert.Empty(w.Faults);
                // Rows marked false stop after the start check. Only the rows marked true click
                // the exit button.
                if (!exits) return;
                w.Input("click _exitButton");
                // The exit raises user event 2 and returns to the Entry scene.
                Assert.Contains(w.ShellCalls, c => c.StartsWith("RaiseUserEvent(2,"));
                Assert.Equal("Entry", w.ActiveScene);
            }
        }

        /// <summary>The bridge game loaded and its graph built (locate, hatch, then touch, charge, jump and judge, a box at a time), played to its start.</summary>
        private static ZhuluoBridgeFSMController PlayZhuluo(World w)
        {
            // LoadGame brings up the Game scene first, so the controller can be found before its
            // graph is built.
            w.LoadGame();
            var game = Object.FindObjectOfType<ZhuluoBridgeFSMController>();
            // The box prefab's inspector data: its tag and its edge marker half a box from the centre.
            var box = Child(game, "_boxPrefab");
            box.tag = "box";
            box.transform.Find("Edge").localPosition = new Vector3(0.5f, 0, 0);
            // The graph is built by hand here, and the state names are the ones the actions raise
            // and the tests read back. Fail has no transition out, and FixDir leads back to
            // TouchStart, so each landing either ends the run or starts the next jump.
            var fsm = game.FSMController;
            fsm.AddState("Init", new ZhuluoBridgeInitAction());
            fsm.AddState("Locate", new ZhuluoBridgeLocateAction());
            fsm.AddState("Start", new ZhuluoBridgeStartAction());
            fsm.AddState("TouchStart", new ZhuluoBridgeTouchStartAction());
            fsm.AddState("TouchDown", new ZhuluoBridgeTouchDownAction());
            fsm.AddState("TouchUp", new ZhuluoBridgeTouchUpAction());
            fsm.AddState("Succeed", new ZhuluoBridgeSucceedAction());
            fsm.AddState("FixDir", new ZhuluoBridgeFixDirAction());
            fsm.AddState("Fail", new ZhuluoBridgeFailAction());
            fsm.AddTransition("Init", "LocatedEvent", "Locate");
            fsm.AddTransition("Locate", "StartEvent", "Start");
            fsm.AddTransition("Start", "TouchStartEvent", "TouchStart");
            // TouchStart is joined to TouchDown by a transition with no event name.
            fsm.AddTransition("TouchStart", null, "TouchDown");
            fsm.AddTransition("TouchDown", "TouchUpEvent", "TouchUp");
            fsm.AddTransition("TouchUp", "SucceedEvent", "Succeed");
            fsm.AddTransition("TouchUp", "FailEvent", "Fail");
            fsm.AddTransition("Succeed", "NextEvent", "FixDir");
            fsm.AddTransition("FixDir", "TouchStartEvent", "TouchStart");
            // The short wait lets Init run before LocatedEvent is sent.
            w.Input("wait 0.1");
            fsm.SendEvent("LocatedEvent");
            // Within the three seconds the graph reaches Start, which the callers check before
            // they touch the game.
            w.Input("wait 3");
            return game;
        }

        private static World Zhuluo()
        {
            // The box prefab has a collider, an animator and the Centre, Edge and Flower children.
            // The dinosaur's body has the animator the jump plays on.
            return new World().Game("RENNOTIA.Town.ZhuluoBridge.ZhuluoBridgeFSMController", "_boxPrefab=UnityEngine.BoxCollider,UnityEngine.Animator",
                "_boxPrefab/Centre", "_boxPrefab/Edge", "_boxPrefab/Flower", "_dinosaur/Body=UnityEngine.Animator").Start();
        }

        [Fact]
        public void ZhuluoChargesTheJumpJudgesTheLandingScoresAndPlacesTheNextBox()
        {
            using (var w = Zhuluo())
            {
                var game = PlayZhuluo(w);
                var fsm = game.FSMController;
                Assert.Equal("Start", fsm.currentStateName);
                // The score label starts at 0.
                Assert.Equal("当前得分：0", Child(game, "_scoreText").GetComponent<Text>().text);

                var item = Child(game, "_dinosaurItem").GetComponent<DinosaurItem>();
                var body = Child(game, "_rigidbody").GetComponent<Rigidbody>();
                // Every touch picks the touch collider, which is the object the game listens on.
                var touch = new Gesture { pickedObject = Child(game, "_touchCollider") };
                var boxes = Child(game, "_boxRoot").transform;
                // The dinosaur lands on the first box as the round starts: that contact neither scores nor fails.
                item.SendMessage("OnCollisionEnter", new Collision(boxes.GetChild(0).GetComponent<BoxCollider>()));
                var scores = new List<string>();
                var velocities = new List<Vector3>();
                // There are three centre landings, then one 0.3 off and one 0.7 off. With the edge
                // marker at 0.5, the 0.3 landing is inside the box and the 0.7 landing is past it.
                foreach (var miss in new[] { 0f, 0f, 0f, 0.3f, 0.7f })
                {
                    // The target is read before the jump because a landing moves NextBox on.
                    var target = item.NextBox;
                    EasyTouch.Raise(EasyTouch.EvtType.On_TouchStart, touch);
                    // The two-second hold charges the jump, and the charge stops at its limit of
                    // 5.
                    w.Input("wait 2");
                    EasyTouch.Raise(EasyTouch.EvtType.On_TouchUp, touch);
                    // The velocity is read right after release, before physics pulls it down.
                    velocities.Add(body.velocity);
                    // Child 0 of the box is Centre, the first child in the prefab description. The
                    // dinosaur is put there plus the miss along x, and then the collision is sent
                    // by hand.
                    item.transform.position = target.transform.GetChild(0).position + new Vector3(miss, 0, 0);
                    item.SendMessage("OnCollisionEnter", new Collision(target.GetComponent<BoxCollider>()));
                    w.Input("wait 1");
                    // The add-score label is read after each landing. The failed fifth landing
                    // leaves the previous "+1" showing.
                    scores.Add(Child(game, "_addScoreText").GetComponent<Text>().text);
                    // After the failing landing there is no next box to measure, so the loop ends.
                    if (miss > 0.6f) break;
                    // The next box is one step of 1.25 to 2 along one axis from the box landed on.
                    var step = item.NextBox.transform.localPosition - target.transform.localPosition;
                    // The step is 1.25 to 2 along one axis, so |x| + |z| equals that length.
                    Assert.InRange(Mathf.Abs(step.x) + Mathf.Abs(step.z), 1.25f, 2f);
                    Assert.True(step.x == 0 || step.z == 0);
                }
                // A held touch charges up to the limit of 5: a push of 100 a unit of charge up, half of it forward.
                Assert.Equal(new Vector3(0, 500, 250) * Time.fixedDeltaTime, velocities[0]);
                // Only the size is compared, to 3 decimals, so a launch may point along either
                // axis and still match.
                Assert.All(velocities, v => Assert.Equal(velocities[0].magnitude, v.magnitude, 3));
                // Centre landings score 10, every third in a row 30; an off-centre one 1 and breaks the row; too far off fails.
                Assert.Equal(new[] { "+10", "+10", "+30", "+1", "+1" }, scores);
                Assert.Equal("当前得分：51", Child(game, "_scoreText").GetComponent<Text>().text);
                Assert.Equal("Fail", fsm.currentStateName);
                // Two boxes are made; the one left behind is moved on as the next.
                Assert.Equal(2, boxes.childCount);
                // After Fail the touch collider is turned off, so no further jump can start.
                Assert.False(touch.pickedObject.GetComponent<Collider>().enabled);
                Assert.Empty(w.Faults);
            }
        }

        [Fact]
        public void ZhuluoPullsTheAirborneDinosaurDownAtTheSameRateWhateverTheFrameRate()
        {
            using (var w = Zhuluo())
            {
                var game = PlayZhuluo(w);
                var touch = new Gesture { pickedObject = Child(game, "_touchCollider") };
                var body = Child(game, "_rigidbody").GetComponent<Rigidbody>();
                EasyTouch.Raise(EasyTouch.EvtType.On_TouchStart, touch);
                // A one-second hold is enough for a launch with some upward speed.
                w.Input("wait 1");
                EasyTouch.Raise(EasyTouch.EvtType.On_TouchUp, touch);
                var launch = body.velocity;
                // The elapsed time is taken from Time.time, so the check does not depend on how
                // many frames ran.
                var time = Time.time;
                // Frames of 1/30 s, physics steps of 1/50 s: each second in the air takes 9.8 off the up speed.
                w.Input("wait 1");
                // The upward speed drops by 9.8 times the game time elapsed, to 2 decimals. After
                // exactly 1 s, a launch of 10 would be 0.2.
                Assert.Equal(launch.y - 9.8f * (Time.time - time), body.velocity.y, 2);
            }
        }

        [Fact]
        public void AnimalsDealsDistinctAnimalsJudgesEachDropAndAwardsATrophyForAFullSet()
        {
            // B0 and B1 share this component list: a button, its image and its own graph
            // controller.
            var button = "=UnityEngine.UI.Button,UnityEngine.UI.Image,RENNOTIA.Town.Animals.AnimalsButtonFSMController";
            // Award adds trophy 5 as the game's only prize.
            using (var w = Award(new World().Game("RENNOTIA.Town.Animals.AnimalsGameFSMController", "B0" + button, "B1" + button,
                "_animalRoot/Cat", "_animalRoot/Dog", "Cat=UnityEngine.BoxCollider", "Dog=UnityEngine.BoxCollider")).Start())
            {
                w.LoadGame();
                var game = Object.FindObjectOfType<AnimalsGameFSMController>();
                // Inspector data: the lists, the animals' tag, their spots apart and the AR camera ten units back.
                var buttons = new[] { "B0", "B1" }.Select(n => Child(game, n).GetComponent<Button>()).ToList();
                var animals = new[] { "Cat", "Dog" }.Select(n => Child(game, n)).ToList();
                var sprites = animals.Select(a => Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero)).ToList();
                Set(game, "_modelButtons", buttons);
                Set(game, "_animalsPrefabList", animals);
                Set(game, "_thumbnailList", sprites);
                animals.ForEach(a => a.tag = "Animal");
                var spots = Child(game, "_animalRoot").transform;
                // The spots lie 4 units apart on x, so a drop on one spot is not taken as a drop
                // on the other.
                spots.GetChild(0).localPosition = new Vector3(-2, 0, 0);
                spots.GetChild(1).localPosition = new Vector3(2, 0, 0);
                var camera = Child(game, "_arCamera").GetComponent<Camera>();
                // With the camera ten units back, both spots project to distinct screen points for
                // Drag.
                camera.transform.position = new Vector3(0, 0, -10);
                // Each button's graph: its picture, its model shown, or empty once matched; no model is dealt yet.
                foreach (var b in buttons)
                {
                    // Clearing Model means no model is on a button before dealing.
                    b.GetComponent<AnimalsButtonFSMController>().Model = null;
                    var fsm = b.GetComponent<AnimalsButtonFSMController>().FSMController;
                    fsm.AddState("Image", new AnimalsButtonUnselectAction());
                    fsm.AddState("Model", new AnimalsButtonSelectedAction());
                    fsm.AddState("Empty", new AnimalsButtonEmptyAction());
                    fsm.AddTransition("Image", "SelectedEvent", "Model");
                    // Event names are matched as written, so "UnselectEnent" must stay as the
                    // graph sends it.
                    fsm.AddTransition("Model", "UnselectEnent", "Image");
                    fsm.AddTransition("Model", "EmptyEvent", "Empty");
                }

                // Execute is called straight with no graph, as the game's start state would run
                // it, and it deals a picture to each button.
                new AnimalsStartAction().Execute(game, null);
                var dealt = buttons.Select(b => b.GetComponent<Image>().sprite).ToList();
                // With two buttons and two sprites, the distinct dealt sprites must equal the full
                // list, so no picture is dealt twice.
                Assert.Equal(sprites.OrderBy(sprites.IndexOf), dealt.Distinct().OrderBy(sprites.IndexOf));
                // All drop spots are hidden until a match shows them.
                Assert.All(spots.Cast<Transform>(), spot => Assert.False(spot.gameObject.activeSelf));
                foreach (var b in buttons)
                {
                    w.Input("click " + b.name);
                    var model = b.GetComponent<AnimalsButtonFSMController>().Model;
                    Assert.True(model.activeSelf);
                    var start = model.transform.localPosition;
                    // The model is a clone, so "(Clone)" is stripped to find the spot with the
                    // animal's name.
                    var spot = spots.Find(model.name.Replace("(Clone)", string.Empty));
                    // With two spots, 1 minus the index picks the other one.
                    var other = spots.GetChild(1 - spot.GetSiblingIndex());
                    Drag(model, camera, other.position);
                    w.Input("wait 1");
                    // A drop on the wrong spot sends the model back to where it started and leaves
                    // that spot hidden.
                    Assert.Equal(start, model.transform.localPosition);
                    Assert.False(spot.gameObject.activeSelf);
                    Drag(model, camera, spot.position);
                    w.Input("wait 1");
                    Assert.True(spot.gameObject.activeSelf);
                    // On a right drop the model is destroyed, and Unity's overloaded == reports a
                    // destroyed object as null.
                    Assert.True(model == null);
                }
                // Once both animals are matched, _lifashu is shown.
                Assert.True(Child(game, "_lifashu").activeSelf);
                // The finish comes after the six-second wait. It raises FinishEvent, opens the
                // reward page named Lion and stores trophy 5.
                w.Input("wait 6");
                Assert.Equal("FinishEvent", game.FSMController.LastEvent);
                Assert.True(Child(game, "_rewardPage").activeSelf);
                Assert.Equal("Lion", Child(game, "_suipianText").GetComponent<Text>().text);
                Assert.Equal("[5]", File.ReadAllText(w.Persistent("Trophy-test-7")));
                Assert.Empty(w.Faults);
            }
        }

        [Fact]
        public void AnimalsDealtAgainOnARestartShowOnlyTheNewModelOnAClick()
        {
            // Text after the root type gives field values as JSON. Here one button, one animal
            // prefab and one thumbnail are named by their children.
            using (var w = new World().Game("RENNOTIA.Town.Animals.AnimalsGameFSMController {\"_modelButtons\":[\"B0\"],\"_animalsPrefabList\":[\"Cat\"],\"_thumbnailList\":[\"cat\"]}",
                "B0=UnityEngine.UI.Button,UnityEngine.UI.Image,RENNOTIA.Town.Animals.AnimalsButtonFSMController", "_animalRoot/Cat", "Cat=UnityEngine.BoxCollider").Start())
            {
                w.LoadGame();
                var game = Object.FindObjectOfType<AnimalsGameFSMController>();
                var button = Child(game, "B0").GetComponent<AnimalsButtonFSMController>();
                button.Model = null;
                button.FSMController.AddState("Image", new AnimalsButtonUnselectAction());
                button.FSMController.AddState("Model", new AnimalsButtonSelectedAction());
                button.FSMController.AddTransition("Image", "SelectedEvent", "Model");
                // The first round deals, then the restart deals again before any click.
                new AnimalsStartAction().Execute(game, null);
                // The second deal runs before any click, as a restart would.
                new AnimalsStartAction().Execute(game, null);
                w.Input("click B0");
                Assert.True(button.Model.activeSelf);
                // Only one model under _UIModelRoot is active, so the model from the first deal is
                // not left showing beside the new one.
                Assert.Single(Child(game, "_UIModelRoot").transform.Cast<Transform>(), m => m.gameObject.activeSelf);
                Assert.Empty(w.Faults);
            }
        }

        [Fact]
        public void ToastOffersEachFigureOnceThenTheDanceAndRewardsTheCeremony()
        {
            // Figure entries add a lead with LeadView, then a man and a woman with ModelView.
            using (var w = Award(new World().Game("RENNOTIA.Town.Toast.ToastController", new[] { "VoidARCamera=UnityEngine.Camera" }
                .Concat(Figure("Lead", "LeadView")).Concat(Figure("Man", "ModelView")).Concat(Figure("Woman", "ModelView")).ToArray())).Start())
            {
                w.LoadGame();
                var game = Object.FindObjectOfType<ToastController>();
                // Passing true includes inactive objects. The names set here stand in for the
                // inspector's names.
                var figures = game.GetComponentsInChildren<ModelView>(true);
                figures[0].ModelName = "Man";
                figures[1].ModelName = "Woman";
                var name = Child(game, "_modelPresenter/_nameText").GetComponent<Text>();
                // ReceivedEvents is read live, so each later check sees the events sent since.
                var events = game.FSMController.ReceivedEvents;
                // The exit button stays hidden until the ceremony ends.
                Assert.False(Child(game, "_exitButton").activeSelf);

                // The graph's calls: people, then tip, walk and count a figure at a time.
                game.ShowPeople();
                var offered = new List<string>();
                // There is one pass per figure. ShowTip names the figure, the walk ends in
                // TalkEvent after 2 s, and CheckCount asks for the next tip or, after the last
                // figure, the dance.
                for (int i = 0; i < 2; i++)
                {
                    Assert.Equal("ShowTipEvent", events.Last());
                    game.ShowTip();
                    offered.Add(name.text);
                    game.WalkTowards();
                    w.Input("wait 2");
                    Assert.Equal("TalkEvent", events.Last());
                    game.CheckCount();
                }
                // Each figure is offered once, in order: Man then Woman.
                Assert.Equal(new[] { "Man", "Woman" }, offered);
                Assert.Equal("MassesDanceEvent", events.Last());

                // The trophy file and user event 4 are only written once EndGame runs.
                game.EndGame();
                Assert.True(Child(game, "_rewardPresenter/_endPanel").activeSelf);
                Assert.Equal("Lion", Child(game, "_rewardPresenter/_awardNameText").GetComponent<Text>().text);
                Assert.Equal("[5]", File.ReadAllText(w.Persistent("Trophy-test-7")));
                Assert.Contains(w.ShellCalls, c => c.StartsWith("RaiseUserEvent(4,"));
                w.Input("click _cancelButton");
                // Cancel on the reward panel sends RestartEvent instead of leaving the game.
                Assert.Equal("RestartEvent", events.Last());
                // Exit returns to the Entry scene.
                w.Input("click _exitButton");
                Assert.Equal("Entry", w.ActiveScene);
                Assert.Empty(w.Faults);
            }
        }

        [Fact]
        public void ToastsTalkButtonSendsOneEventAClickWhenTheCeremonyIsShownAgain()
        {
            using (var w = new World().Game("RENNOTIA.Town.Toast.ToastController", new[] { "VoidARCamera=UnityEngine.Camera" }
                .Concat(Figure("Lead", "LeadView")).Concat(Figure("Man", "ModelView")).ToArray()).Start().LoadGame())
            {
                var game = Object.FindObjectOfType<ToastController>();
                game.ShowPeople();
                // Showing the people again after a reset must not leave the talk button with two
                // handlers.
                game.ResetGame();
                game.ShowPeople();
                game.ShowTip();
                // The talk button is turned on directly so it can be clicked.
                Child(game, "_modelPresenter/_talkButton").SetActive(true);
                var sent = game.FSMController.ReceivedEvents.Count;
                w.Input("click _talkButton");
                // Only the events after the count are compared, so exactly one TalkEvent per click
                // passes.
                Assert.Equal(new[] { "TalkEvent" }, game.FSMController.ReceivedEvents.Skip(sent));
                Assert.Empty(w.Faults);
            }
        }

        [Fact]
        public void ToastsBowlRisesHalfAUnitFromWhereItStandsUnderARaisedParent()
        {
            using (var w = new World().Game("RENNOTIA.Town.Toast.ToastController", "VoidARCamera=UnityEngine.Camera").Start().LoadGame())
            {
                var table = new GameObject("Table").transform;
                // The table is raised 2 units, so a world-space rise would show up as a local y
                // other than 0.5.
                table.position = new Vector3(0, 2, 0);
                // Instantiate with a parent and no world-space flag keeps the original's local
                // position, so the copy stands at the same local spot under the table.
                var bowl = Object.Instantiate(Child(Object.FindObjectOfType<ToastController>(), "_modelPresenter/_bowlPointerPresenter"), table);
                bowl.GetComponent<BowlPointerPresenter>().MoveUp();
                w.Input("wait 2.5");
                // After 2.5 s the bowl stands 0.5 above its start in local terms, whatever height
                // its parent is at.
                Assert.Equal(0.5f, bowl.transform.localPosition.y, 3);
                bowl.GetComponent<BowlPointerPresenter>().ResetBowl();
                // ResetBowl puts it back to local 0.
                Assert.Equal(0f, bowl.transform.localPosition.y, 3);
                Assert.Empty(w.Faults);
            }
        }

        [Fact]
        public void EmbroideryCyclesColoursSavesAndSharesThePictureAndRewardsIt()
        {
            // The save view carries its own cloth, which the save copies the painted colour onto.
            // Save is the presenter that makes the album and share calls.
            using (var w = Award(new World().Game("RENNOTIA.Town.Embroidery.EmbroideryGameController",
                "SoundManager=RENNOTIA.Town.Embroidery.SoundManager", "Painting=RENNOTIA.Town.Embroidery.ColorPaintingManager",
                "Painting/_cloths/Cloth=UnityEngine.UI.Image",
                "Painting/_pickers/Picker=RENNOTIA.Town.Embroidery.PickerPresenter",
                "Painting/_pickers/Picker/Scroll=Picker.PickerScrollRect",
                "Painting/_pickers/Picker/Scroll/Content/Pattern=RENNOTIA.Town.Embroidery.PickerItemView",
                "Painting/_pickers/Picker/Scroll/Content/Pattern/_button=UnityEngine.UI.Button,UnityEngine.UI.Image",
                "Painting/_colorButtons/Colour=RENNOTIA.Town.Embroidery.ColorButtonView",
                "Painting/_colorButtons/Colour/button=UnityEngine.UI.Button,UnityEngine.UI.Image",
                "_saveView=RENNOTIA.Town.Embroidery.SaveView,UnityEngine.Canvas", "_saveView/_cloths/Cloth=UnityEngine.UI.Image",
                "Save=RENNOTIA.Town.Embroidery.SavePresenter")).Start())
            {
                w.LoadGame();
                var game = Object.FindObjectOfType<EmbroideryGameController>();
                // Inspector data: the colours, and the save presenter's links to the save view and the painting.
                var colours = new List<Color> { Color.red, Color.green, Color.blue };
                game.GetComponentInChildren<ColorButtonView>().Colors = colours;
                var pattern = game.GetComponentInChildren<PickerItemView>();
                Set(pattern, "_colors", colours);
                var save = game.GetComponentInChildren<SavePresenter>();
                Set(save, "_saveView", game.GetComponentInChildren<SaveView>());
                Set(save, "_colorPaintingManager", game.GetComponentInChildren<ColorPaintingManager>());

                // A swipe of the picker: the pattern under its centre is chosen when the content stops.
                game.GetComponentInChildren<Picker.PickerScrollRect>().content.position += new Vector3(5, 0, 0);
                // Half a second lets the content come to rest, and at that point the pattern under
                // the centre is chosen.
                w.Input("wait 0.5");
                var cloth = Child(game, "Painting/_cloths/Cloth").GetComponent<Image>();
                var shown = new List<Color>();
                for (int i = 0; i < 4; i++)
                {
                    // "button" is the colour button. Each click, followed by a wait of over a
                    // second, leaves the next colour on the cloth.
                    w.Input("click button", "wait 1.1");
                    shown.Add(cloth.color);
                }
                // Starting from red, the clicks show green, blue, red, then green again, wrapping
                // after three.
                Assert.Equal(new[] { Color.green, Color.blue, Color.red, Color.green }, shown);
                // The chosen pattern keeps the index of its current colour, which is 1 for green
                // in the list.
                Assert.Equal(1, pattern.ColorSelectionInt);

                w.Input("click _saveButton", "wait 1");
                Assert.Equal(Color.green, Child(game, "_saveView/_cloths/Cloth").GetComponent<Image>().color);
                // "SavePhotoToAlbum(" is 17 characters long, so cutting it and the closing bracket
                // leaves the saved file path.
                var saved = w.ShellCalls.Single(c => c.StartsWith("SavePhotoToAlbum(")).Substring(17).TrimEnd(')');
                Assert.True(File.Exists(saved));
                w.Input("click _wechatButton");
                // The share uses the same path the album save wrote.
                Assert.Equal("ShareImage(Wechat, " + saved + ", title, content)", w.ShellCalls.Last());
                // A cancelled save view opens again for the next save; a click on the chosen pattern gives it its next colour.
                w.Input("click _cancelButton", "click _button", "click _saveButton", "wait 1");
                // The second save after the cancel proves the save view opened again.
                Assert.Equal(2, w.ShellCalls.Count(c => c.StartsWith("SavePhotoToAlbum(")));
                // Clicking the pattern moved it from green to blue, and the new save copies blue.
                Assert.Equal(Color.blue, Child(game, "_saveView/_cloths/Cloth").GetComponent<Image>().color);

                w.Input("click _rewardButton");
                Assert.True(Child(game, "_rewardPresenter/_endPanel").activeSelf);
                // The reward button alone stores trophy 5.
                Assert.Equal("[5]", File.ReadAllText(w.Persistent("Trophy-test-7")));
                Assert.Empty(w.Faults);
            }
        }

        [Fact]
        public void QuavezaRingsTheBellUntilTheViewerReachesTheSpotThenTellsTheBookAndFinishes()
        {
            using (var w = new World().Game("RENNOTIA.Town.QuavezaHouse.QuavezaHouseFSMController", "MoveTarget=UnityEngine.BoxCollider").Start())
            {
                w.LoadGame();
                var game = Object.FindObjectOfType<QuavezaHouseFSMController>();
                // Inspector data: the timelines' lengths, the viewer's camera away from the spot.
                game.StartTimeline.fixedDuration = 1;
                game.YaolingTimeline.fixedDuration = 1;
                game.BookTimeline.fixedDuration = 2;
                // The camera starts 5 units from the spot, so the bell keeps ringing.
                game.Camera.position = new Vector3(0, 0, 5);
                game.FSMController.AddState("Start", new QuavezaHouseStartAction());
                game.FSMController.AddState("Finish", new QuavezaHouseFinishAction());
                // Start passes to Finish without an event name.
                game.FSMController.AddTransition("Start", null, "Finish");
                w.Input("wait 0.5");
                Assert.Equal(game.StartTimeline, game.PlayableDirector.playableAsset);
                // Three seconds on, the 1-second bell timeline still plays because the viewer has
                // not reached the spot.
                w.Input("wait 3");
                Assert.Equal(game.YaolingTimeline, game.PlayableDirector.playableAsset);
                Assert.Equal(PlayState.Playing, game.PlayableDirector.state);
                // Putting the camera on the move target counts as reaching the spot, and the book
                // timeline follows.
                game.Camera.position = game.MoveTarget.transform.position;
                w.Input("wait 1");
                Assert.Equal(game.BookTimeline, game.PlayableDirector.playableAsset);
                // User event 4 is not raised while the book still plays.
                Assert.DoesNotContain(w.ShellCalls, c => c.StartsWith("RaiseUserEvent(4,"));
                // Two seconds cover the book's length, and then the graph stands in Finish and
                // event 4 is raised.
                w.Input("wait 2");
                Assert.Equal("Finish", game.FSMController.currentStateName);
                Assert.Contains(w.ShellCalls, c => c.StartsWith("RaiseUserEvent(4,"));
                Assert.Empty(w.Faults);
            }
        }

        [Fact]
        public void LizhiCoupletWritesOneCharacterEveryFifthOfASecondFromAnEmptyText()
        {
            var text = new GameObject("Couplet", typeof(Text)).GetComponent<Text>();
            // The old text must be cleared when the clip starts, so that writing begins from
            // empty.
            text.text = "old";
            var clip = ScriptableObject.CreateInstance<LizhiCoupletPlayable>();
            // The exposed name ties the clip's reference to the text bound on the director under
            // the same name.
            clip.Couplet.exposedName = "couplet";
            clip.TextString = "荔枝桥";
            var playable = Clip(clip, "couplet", text);
            Assert.Equal(string.Empty, text.text);
            var seen = new List<string>();
            // Each frame adds 0.1 s, and a character appears each 0.2 s: none at 0.1 s, one at 0.2
            // s and 0.3 s, two at 0.4 s and 0.5 s, and all three from 0.6 s on.
            for (int i = 0; i < 8; i++)
            {
                clip.ProcessFrame(playable, new FrameData(0.1f), null);
                seen.Add(text.text);
            }
            Assert.Equal(new[] { "", "荔", "荔", "荔枝", "荔枝", "荔枝桥", "荔枝桥", "荔枝桥" }, seen);
        }

        [Theory]
        [InlineData(typeof(LizhiSubtitlePlayable), "Subtitle")]
        [InlineData(typeof(ZhuluoSubtitlePlayable), "Subtitle")]
        [InlineData(typeof(WangjianglouSubtitlePlayable), "Subtitle")]
        [InlineData(typeof(QuavezaCustomPlayable), "Text")]
        [InlineData(typeof(WaterSquarePlayable), "Text")]
        public void SubtitleClipsShowTheirLineWhilePlayingAndHideItOnPause(Type type, string reference)
        {
            var text = new GameObject("Subtitle", typeof(Text)).GetComponent<Text>();
            // The text starts hidden, so showing it has to come from the play call.
            text.gameObject.SetActive(false);
            var clip = (BasicPlayableBehaviour)ScriptableObject.CreateInstance(type);
            type.GetField(reference).SetValue(clip, new ExposedReference<Text> { exposedName = "line" });
            type.GetField("TextString").SetValue(clip, "望江楼上望江流");
            var playable = Clip(clip, "line", text);
            Assert.True(text.gameObject.activeSelf);
            Assert.Equal("望江楼上望江流", text.text);
            // Pause hides the line again, whatever text it holds.
            clip.OnBehaviourPause(playable, new FrameData(0));
            Assert.False(text.gameObject.activeSelf);
        }

        /// <summary>Starts the clip as its timeline would, on a director that binds the reference to the text.</summary>
        private static Playable Clip(BasicPlayableBehaviour clip, string reference, Text text)
        {
            // The director is the resolver that ExposedReference looks the name up in.
            var director = new GameObject("Director", typeof(PlayableDirector)).GetComponent<PlayableDirector>();
            director.SetReferenceValue(reference, text);
            var playable = clip.CreatePlayable(director.playableGraph, director.gameObject);
            // OnGraphStart runs before OnBehaviourPlay, in the same order as a timeline.
            clip.OnGraphStart(playable);
            clip.OnBehaviourPlay(playable, new FrameData(0));
            return playable;
        }

        /// <summary>A figure of the Toast stage: its view and animator, its pointer, touch area and talk canvas.</summary>
        private static string[] Figure(string name, string view)
        {
            // Each figure sits under _modelPresenter, where the Toast controller finds its
            // children.
            var path = "_modelPresenter/" + name;
            return new[] { path + "=RENNOTIA.Town.Toast." + view + ",UnityEngine.Animator", path + "/Point",
                path + "/Touch=RENNOTIA.Town.Toast.ModelTouchView", path + "/Talk=UnityEngine.Canvas" };
        }

        /// <summary>A drag of the model from where it is to the screen point of the given place.</summary>
        private static void Drag(GameObject model, Camera camera, Vector3 to)
        {
            // The start gesture is at the model's own screen point. The move and the end are at
            // the target's screen point, so the drop lands there.
            var from = new Gesture { pickedObject = model, position = camera.WorldToScreenPoint(model.transform.position) };
            var over = new Gesture { pickedObject = model, position = camera.WorldToScreenPoint(to) };
            EasyTouch.Raise(EasyTouch.EvtType.On_DragStart, from);
            EasyTouch.Raise(EasyTouch.EvtType.On_Drag, over);
            EasyTouch.Raise(EasyTouch.EvtType.On_DragEnd, over);
        }

        /// <summary>Trophy 5 ("Lion", with its thumbnail) as the only award of the game set up by World.Game.</summary>
        private static World Award(World w)
        {
            // The thumbnail is placed where the config chain leads: interactive 12 gives trophy 5,
            // which gives model 8, which gives thumbnail 9, which gives lion.png under project 7.
            // Weight 1 makes it the only pick.
            var thumbnail = w.Persistent("projects/project_7/thumbnail/lion.png");
            Directory.CreateDirectory(Path.GetDirectoryName(thumbnail));
            File.WriteAllBytes(thumbnail, new Texture2D(2, 2).EncodeToPNG());
            return w.Config("Interactive", "[{\"Id\":12,\"Name\":\"Game\",\"ResourceId\":3,\"Trophies\":[{\"TrophyId\":5,\"Weight\":1}]}]")
                .Config("Trophy", "[{\"TrophyId\":5,\"TrophyName\":\"Lion\",\"ResourceId\":8}]")
                .Config("Model", "[{\"Id\":8,\"ThumbnailId\":9}]")
                .Config("Thumbnail", "[{\"Id\":9,\"FileName\":\"lion.png\"}]");
        }

        /// <summary>Sets a serialized field that the prefab's inspector holds (lists, links between its objects).</summary>
        private static void Set(object target, string field, object value)
        {
            // Only instance fields that are non-public and declared on the target's own type are
            // found. For any other field GetField returns null and SetValue throws.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>
        /// Find takes a slash path below the game, and a missing child throws.
        /// </summary>
        private static GameObject Child(Component game, string name) { return game.transform.Find(name).gameObject; }

        /// <summary>Errors and exceptions, but for the VoidAR licence check that the stand-in always refuses.</summary>

    }
}
