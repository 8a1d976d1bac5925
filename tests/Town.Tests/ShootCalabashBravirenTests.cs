// Issue 8: the mini-games Shoot the Sun, Calabash boat and Braviren House in the Game scene, and the rules they rest on.
// Graph assets are not written: a test builds the states of the path it follows from the games' real actions.
using System.Collections.Generic;
using System.Linq;
using HedgehogTeam.EasyTouch;
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using RENNOTIA.Town.BravirenHouse;
using RENNOTIA.Town.GameCalabash;
using RENNOTIA.Town.GameShootSun;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Town.Tests
{
    /// <summary>
    /// Plays the Game scene's mini-games through the World harness. Each test loads a game root
    /// from prefab lines, wires the state machine for the path it follows, then drives touches,
    /// taps, triggers and time, and checks scores, views, shell events and scene changes.
    /// </summary>
    public class ShootCalabashBravirenTests
    {
        /// <summary>
        /// Each prefab line, as these calls use it, gives a child path, after = the components to
        /// add, and in braces field values; an empty path addresses the root. Interactive 12 with
        /// ResourceId 3 and no trophies is the game loaded, and the 0.1 second wait lets it start.
        /// </summary>
        private static World LoadGame(string rootType, params string[] prefabLines)
        {
            var w = new World().Game(rootType, prefabLines).Config("Interactive", "[{\"Id\":12,\"Name\":\"Game\",\"ResourceId\":3,\"Trophies\":[]}]");
            return w.Start().LoadGame().Input("wait 0.1");
        }

        // The graph asset's states along the path a test follows: one state an action, left on the event given for it.
        private static void Path(FSMOwner fsm, string[] events, params ActionTask[] actions)
        {
            // States are named by their index. Transition i goes from state i to state i+1 on
            // events[i], so there is one event fewer than actions. Example: events StartEvent and
            // FinishEvent with three actions give 0 to 1 on StartEvent and 1 to 2 on FinishEvent.
            for (int i = 0; i < actions.Length; i++) fsm.AddState(i.ToString(), actions[i]);
            for (int i = 0; i < events.Length; i++) fsm.AddTransition(i.ToString(), events[i], (i + 1).ToString());
        }

        /// <summary>
        /// The AR games each expect a camera under their own field name, spelled as each root
        /// declares it, with a Background renderer below it.
        /// </summary>
        private static string[] ArCamera(string field) { return new[] { field + "=UnityEngine.Camera", field + "/Background=UnityEngine.MeshRenderer" }; }

        [Theory]
        [InlineData("RENNOTIA.Town.GameShootSun.ShootSunFSMController", null)]
        [InlineData("RENNOTIA.Town.GameCalabash.CalabashFSMGameController", "VoidARCamera")]
        [InlineData("RENNOTIA.Town.BravirenHouse.BravirenHouseFSMController", "VoidArCamera")]
        [InlineData("RENNOTIA.Town.BravirenHouse.BravirenHouseFSMController_slam", "VoidARCamera")]
        public void LoadGameCreatesInjectsAndStartsTheGame(string rootType, string arCameraField)
        {
            // Shoot the Sun needs no AR camera; the others get one under the named field. Loading
            // must leave no faults.
            using (var w = LoadGame(rootType, arCameraField == null ? new string[0] : ArCamera(arCameraField)))
            {
                Assert.Equal("Game", w.ActiveScene);
                Assert.NotNull(Object.FindObjectOfType(Placeholder.FindType(rootType)));
                Assert.Empty(w.Faults);
            }
        }

        [Fact]
        public void ShootTheSunScoresEachSunHitFinishesAtCountThresholdAndExits()
        {
            using (var w = LoadGame("RENNOTIA.Town.GameShootSun.ShootSunFSMController",
                "_heroCamera=UnityEngine.Skybox,CameraRot", "_heroCamera/Bow", "_heroCamera/ShootPoint",
                "_arrowPrefab=RENNOTIA.Town.GameShootSun.ArrowHit", "_sunStone=RENNOTIA.Town.GameShootSun.SunStoneCtr",
                "_scoreText=UnityEngine.UI.Text", "addForce/_progressSlider/Fill=UnityEngine.UI.Image",
                "Suns/Sun1=RENNOTIA.Town.GameShootSun.SunView", "Suns/Sun1/Sun=UnityEngine.BoxCollider"))
            {
                var game = Object.FindObjectOfType<ShootSunFSMController>();
                // Init, then Start on StartEvent, then Finish on FinishEvent.
                Path(game.FSMController, new[] { "StartEvent", "FinishEvent" }, new ShootSunInitAction(), new ShootSunStartAction(), new ShootSunFinishAction());
                // After clicking _start, the 3 second wait lets the start finish before the first
                // shot.
                w.Input("wait 0.1", "click _start", "wait 3");
                var sun = Object.FindObjectOfType<SunView>().Sun;
                // The arrow counts a collider as a sun hit only with this tag.
                sun.tag = "Sun";
                for (int hit = 1; hit <= game.CountThreshold; hit++)
                {
                    Assert.DoesNotContain("FinishEvent", game.FSMController.ReceivedEvents);
                    // Holding the touch for a second charges the bow, and the release fires.
                    EasyTouch.Raise(EasyTouch.EvtType.On_TouchDown, new Gesture());
                    w.Input("wait 1");
                    EasyTouch.Raise(EasyTouch.EvtType.On_TouchUp, new Gesture());
                    // Exactly one arrow is active, and it is detached from the bow once fired.
                    var arrow = game.shootSunFactory.arrowHits.Single(a => a.gameObject.activeSelf);
                    Assert.Null(arrow.transform.parent);
                    int score = game.Score;
                    float time = game.gameTime;
                    arrow.SendMessage("OnTriggerEnter", sun.GetComponent<Collider>());
                    // Each hit adds 40 times (2 minus game time over 180), cut to an int. At time
                    // 0 that is 80; at 30 seconds, 40 times 1.833 gives 73; at 180 it is 40.
                    Assert.Equal(score + (int)(40 * (2 - time / 180)), game.Score);
                    // Until the last hit, a sun stone other than the template is spawned.
                    if (hit < game.CountThreshold) Assert.Contains(Object.FindObjectsOfType<SunStoneCtr>(), s => s.gameObject != game._sunStone);
                    // The pause lets the bow recover before the next shot.
                    w.Input("wait 0.6");
                }
                Assert.Contains("FinishEvent", game.FSMController.ReceivedEvents);
                // After the finishing hit, only the template sun stone is left.
                Assert.All(Object.FindObjectsOfType<SunStoneCtr>(), s => Assert.Same(game._sunStone, s.gameObject));
                w.Input("wait 4");
                // Four seconds after finishing, the shell gets event 4; the exit button then
                // returns to Entry.
                Assert.Contains(w.ShellCalls, c => c.StartsWith("RaiseUserEvent(4, "));
                w.Input("click _exitGame");
                Assert.Equal("Entry", w.ActiveScene);
            }
        }

        // Shoot the Sun played through its start: arrows of 10 a second at full charge, falling at 5 a second per second.
        private static World PlayShootSun(ActionTask last, string lastEvent)
        {
            // The root's own line sets its fields, with HP 100 so the game starts alive.
            var w = LoadGame("RENNOTIA.Town.GameShootSun.ShootSunFSMController", "=RENNOTIA.Town.GameShootSun.ShootSunFSMController {\"maxFlyDistance\":30,\"maxFlyTime\":3,\"gravity\":5,\"HP\":100}",
                "_heroCamera=UnityEngine.Skybox,CameraRot", "_heroCamera/Bow", "_heroCamera/ShootPoint", "_arrowPrefab=RENNOTIA.Town.GameShootSun.ArrowHit",
                "addForce/_progressSlider/Fill=UnityEngine.UI.Image");
            var game = Object.FindObjectOfType<ShootSunFSMController>();
            // The last action and its event vary, so the same play can end in finish or in defeat.
            Path(game.FSMController, new[] { "StartEvent", lastEvent }, new ShootSunInitAction(), new ShootSunStartAction(), last);
            return w.Input("wait 0.1", "click _start", "wait 3");
        }

        [Fact]
        public void AnArrowShotLevelNosesDownAsItFallsThroughItsLife()
        {
            using (var w = PlayShootSun(new ShootSunFinishAction(), "FinishEvent"))
            {
                var game = Object.FindObjectOfType<ShootSunFSMController>();
                EasyTouch.Raise(EasyTouch.EvtType.On_TouchDown, new Gesture());
                w.Input("wait 1");
                EasyTouch.Raise(EasyTouch.EvtType.On_TouchUp, new Gesture());
                // The shot was charged for a full second and fired level.
                var arrow = game.shootSunFactory.arrowHits.Single(a => a.gameObject.activeSelf).transform;
                w.Input("wait 3");
                // After three seconds of flight the rotation is still a number, and the arrow's x
                // angle is 90 to one decimal.
                Assert.False(float.IsNaN(arrow.rotation.w));
                Assert.Equal(90f, arrow.eulerAngles.x, 1);
            }
        }

        [Fact]
        public void ShootTheSunReportsADefeatOnce()
        {
            using (var w = PlayShootSun(new ShootSunDefeatAction(), "DefeatEvent"))
            {
                // Dropping HP to 0 leads to defeat; over the following 3 seconds only one event 4
                // may reach the shell.
                Object.FindObjectOfType<ShootSunFSMController>().CurrentHP = 0;
                w.Input("wait 3");
                Assert.Single(w.ShellCalls, c => c.StartsWith("RaiseUserEvent(4, "));
            }
        }

        [Fact]
        public void ShootTheSunWithTheCameraFlightCountsTheArrowsHitsAndTimesARestartedRoundFromTheRestart()
        {
            // This controller is set with five voiceover clips and a CountThreshold of 1, so one
            // hit ends a round. The sun collider gets its Sun tag through the field values.
            using (var w = LoadGame("RENNOTIA.Town.GameShootSun.ShootSunGameController", "=RENNOTIA.Town.GameShootSun.ShootSunGameController " +
                "{\"_voiceoverClips\":[\"locate\",\"press\",\"release\",\"hit\",\"finish\"],\"CountThreshold\":1,\"maxFlyDistance\":30,\"maxFlyTime\":3,\"gravity\":5}",
                "_heroCamera/Bow", "_heroCamera/ShootPoint", "_arrowPrefab=RENNOTIA.Town.GameShootSun.ArrowHit", "addForce/_progressSlider/Fill=UnityEngine.UI.Image",
                "Suns/Sun1=RENNOTIA.Town.GameShootSun.SunView", "Suns/Sun1/Sun=UnityEngine.BoxCollider {\"tag\":\"Sun\"}"))
            {
                var game = Object.FindObjectOfType<ShootSunGameController>();
                var sun = game.transform.Find("Suns/Sun1/Sun").GetComponent<Collider>();
                var times = new List<float>();
                // Records the game time each time a round ends.
                game.GameEnded += (sender, e) => times.Add(e.Time);
                System.Action shootTheSun = () =>
                {
                    EasyTouch.Raise(EasyTouch.EvtType.On_TouchDown, new Gesture());
                    w.Input("wait 1");
                    EasyTouch.Raise(EasyTouch.EvtType.On_TouchUp, new Gesture());
                    // The arrow without a parent is the one just fired; it is sent straight into
                    // the sun.
                    Object.FindObjectsOfType<ArrowHit>().Single(a => a.transform.parent == null).SendMessage("OnTriggerEnter", sun);
                    w.Input("wait 0.1");
                };
                w.Input("wait 3");
                shootTheSun();
                Assert.Single(times);
                // Ten seconds pass before the restart.
                w.Input("wait 10");
                game.RestartGame();
                shootTheSun();
                Assert.Equal(2, times.Count);
                // The second round ends after about the 1 second hold plus 0.1 second wait, so its
                // time starts at the restart and does not include the earlier 10 seconds or the
                // first round.
                Assert.InRange(times[1], 1f, 1.3f);
                Assert.Empty(w.Faults);
            }
        }

        [Fact]
        public void TheSunCameraOnAnIPhoneTurnsItsParentToTheFirstCompassReading()
        {
            using (var w = LoadGame("RENNOTIA.Town.GameShootSun.ShootSunGameController", "Sky/Camera=RENNOTIA.Town.GameShootSun.SunCamera"))
            {
                var camera = Object.FindObjectOfType<SunCamera>();
                // Platform and compass heading are shared state, so the finally block resets them
                // whatever the outcome.
                Application.platform = RuntimePlatform.IPhonePlayer;
                try
                {
                    camera.SetGyroEnable(true);
                    w.Input("wait 0.1");
                    // The heading is read only after the gyro has been enabled.
                    Input.compass.magneticHeading = 90;
                    w.Input("wait 0.1");
                    // The parent turns to the first heading read, 90 degrees about y.
                    Assert.Equal(90f, camera.transform.parent.localEulerAngles.y, 2);
                }
                finally { Application.platform = RuntimePlatform.Android; Input.compass.magneticHeading = 0; }
            }
        }

        [Fact]
        public void TheBowChargesWhileHeldAndAShortReleaseFiresTheDefaultShotAfterTheCooldown()
        {
            using (var w = new World().Start())
            {
                // The bow is built alone, outside any game, with its fill image placed under
                // _progressSlider.
                var bow = new GameObject("Bow").AddComponent<AddForce>();
                Placeholder.Fill(bow, 2);
                var fill = new GameObject("Fill", typeof(Image)).GetComponent<Image>();
                fill.transform.SetParent(bow.transform.Find("_progressSlider"), false);
                var sight = bow.transform.Find("_frontSightImage");
                int presses = 0;
                var shots = new List<int>();
                // Init takes a callback for each press and one that receives each shot's power.
                bow.Init(() => presses++, shots.Add);

                // Two seconds of holding charge the bow fully: fill 1 and the sight scaled to 0.4.
                EasyTouch.Raise(EasyTouch.EvtType.On_TouchDown, new Gesture());
                w.Input("wait 2");
                Assert.Equal(1f, fill.fillAmount);
                Assert.Equal(0.4f, sight.localScale.x, 3);
                // Releasing at full charge fires power 10 at once and empties the fill.
                EasyTouch.Raise(EasyTouch.EvtType.On_TouchUp, new Gesture());
                Assert.Equal(new[] { 10 }, shots);
                Assert.Equal(0f, fill.fillAmount);

                // A new press is reported through the press callback.
                EasyTouch.Raise(EasyTouch.EvtType.On_TouchDown, new Gesture());
                Assert.Equal(1, presses);
                w.Input("wait 0.6");
                // By 0.6 seconds later the sight is back to full scale.
                Assert.Equal(1f, sight.localScale.x);
                // A press and release with no charge does not fire at release; after the cooldown
                // the default power 4 follows.
                EasyTouch.Raise(EasyTouch.EvtType.On_TouchDown, new Gesture());
                EasyTouch.Raise(EasyTouch.EvtType.On_TouchUp, new Gesture());
                Assert.Equal(new[] { 10 }, shots);
                w.Input("wait 1");
                Assert.Equal(new[] { 10, 4 }, shots);
            }
        }

        private static World LoadCalabash()
        {
            // Builds Calabash with water, an obstacle prefab, the two score popups, the boat's
            // Invincible child, a countdown, and three animal grid slots.
            return LoadGame("RENNOTIA.Town.GameCalabash.CalabashFSMGameController", ArCamera("VoidARCamera").Concat(new[] {
                "_water=UnityEngine.BoxCollider", "_obstacleRootPrefab=RENNOTIA.Town.GameCalabash.ObstacleItem,UnityEngine.BoxCollider",
                "_addScorePrefab/Text=UnityEngine.UI.Text", "_boatAddScorePrefab/Text=UnityEngine.UI.Text", "_boat/Invincible",
                "_countDownObj/Text=UnityEngine.UI.Text", "calabashGridControl/Slot0=RENNOTIA.Town.GameCalabash.CalabashAnimalGrid",
                "calabashGridControl/Slot1=RENNOTIA.Town.GameCalabash.CalabashAnimalGrid",
                "calabashGridControl/Slot2=RENNOTIA.Town.GameCalabash.CalabashAnimalGrid" }).ToArray());
        }

        [Fact]
        public void CalabashObstacleHitsScoreFreezeOrShieldTheBoatTheBombGivesNothingAndExitGoesBack()
        {
            using (var w = LoadCalabash())
            {
                var game = Object.FindObjectOfType<CalabashFSMGameController>();
                // Init, then Locate and Prepare on StartEvent. Two state updates and three seconds
                // bring the game to where obstacle items exist under _obstacleLayer.
                game.Init();
                Path(game.FSMController, new[] { "StartEvent" }, new CalabashLocateAction(), new CalabashPrepareAction());
                w.Input("wait 5");
                game.UpdateGameState();
                game.UpdateGameState();
                w.Input("wait 3");
                var items = game.transform.Find("_obstacleLayer").GetComponentsInChildren<ObstacleItem>();
                var score = game.transform.Find("_scoreText").GetComponent<Text>();
                var joystick = Object.FindObjectOfType<ETCJoystick>();
                var boat = Object.FindObjectOfType<BoatControl>();
                // Sets an item's state, activates it and tags it Obstacle so the boat's trigger
                // accepts it. Each hit item must be deactivated after the state update.
                System.Action<ObstacleItem, ObstacleItem.State> hit = (item, state) =>
                {
                    item.CurrentState = state;
                    item.gameObject.SetActive(true);
                    item.tag = "Obstacle";
                    boat.SendMessage("OnTriggerEnter", item.GetComponent<Collider>());
                    game.UpdateGameState();
                    Assert.False(item.gameObject.activeSelf);
                };

                // A panther scores nothing and disables the joystick's x axis.
                hit(items[0], ObstacleItem.State.Panther);
                Assert.Equal("0分", score.text);
                Assert.False(joystick.axisX.enable);
                // A big reward gives 50 points, makes the boat invincible and gives one energy.
                hit(items[1], ObstacleItem.State.BigReward);
                Assert.Equal("50分", score.text);
                Assert.True(game.isInvincible);
                Assert.Equal(1, game.currentEnergy);
                // A bomb hit while invincible leaves score and energy as they are, though its
                // popup still shows its value.
                hit(items[2], ObstacleItem.State.Bomb);
                Assert.Equal("50分", score.text);
                Assert.Equal(1, game.currentEnergy);
                Assert.Equal("-20", items[2].AddScore.GetComponentInChildren<Text>().text);
                // A tiger gives 10 points, and energy 2 fills two thirds of the slider.
                hit(items[3], ObstacleItem.State.Tiger);
                Assert.Equal("60分", score.text);
                Assert.Equal(2 / 3f, game.energySlider.value, 3);

                w.Input("click _exitBtn");
                Assert.Equal("Entry", w.ActiveScene);
            }
        }

        [Fact]
        public void CalabashFullEnergyDrawsAnAnimalOrderThatPaysOnlyWhenCaughtInSequence()
        {
            using (var w = LoadCalabash())
            {
                var game = Object.FindObjectOfType<CalabashFSMGameController>();
                var grid = game.calabashGridControl;
                grid.grids = grid.GetComponentsInChildren<CalabashAnimalGrid>();
                // Seven sprites, indexed by the state's int value.
                grid.animalSprites = Enumerable.Range(0, 7).Select(i => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero)).ToArray();
                int endScore = -1;
                game.GameEnded += (sender, e) => endScore = e.Score;
                System.Func<int, Image> animal = i => grid.grids[i].transform.Find("animalImg").GetComponent<Image>();
                System.Func<int, Image> mark = i => grid.grids[i].transform.Find("stateImg").GetComponent<Image>();

                for (int round = 0; round < 2; round++)
                {
                    // Three catches fill energy, which opens the animal grid and resets energy to
                    // 0.
                    for (int i = 0; i < 3; i++) game.MatchAnimalGrid(ObstacleItem.State.Impala);
                    Assert.True(game.isAnimalGrid);
                    Assert.Equal(0, game.currentEnergy);
                    // The order is three distinct animal states from Tiger to Impala, and each
                    // slot shows the sprite at that state's index.
                    var order = grid.animalGrids.Select(s => (ObstacleItem.State)s).ToArray();
                    Assert.Equal(3, order.Distinct().Count());
                    Assert.All(order, s => Assert.InRange(s, ObstacleItem.State.Tiger, ObstacleItem.State.Impala));
                    Assert.Equal(Enumerable.Range(0, 3).Select(i => grid.animalSprites[(int)order[i]]), Enumerable.Range(0, 3).Select(i => animal(i).sprite));

                    // Picks from states 3 to 6 the first that is neither the first nor the second
                    // in the order. It is wrong at slot 0 and again at slot 1, though it may equal
                    // the third.
                    var wrong = Enumerable.Range(3, 4).Select(s => (ObstacleItem.State)s).First(s => s != order[0] && s != order[1]);
                    // A wrong catch at the start leaves the grid at slot 0 and marks nothing.
                    game.MatchAnimalGrid(wrong);
                    Assert.Equal(0, game.gridIndex);
                    game.MatchAnimalGrid(order[0]);
                    Assert.Same(grid.rightSprite, mark(0).sprite);
                    // Round 0 catches the whole order. Round 1 breaks it at slot 1, which gets the
                    // wrong mark.
                    game.MatchAnimalGrid(round == 0 ? order[1] : wrong);
                    if (round == 0) game.MatchAnimalGrid(order[2]);
                    else Assert.Same(grid.wrongSprite, mark(1).sprite);
                    // Either way the grid closes and its first slot's images are hidden.
                    Assert.False(game.isAnimalGrid);
                    Assert.False(animal(0).gameObject.activeSelf || mark(0).gameObject.activeSelf);
                }
                // Only the completed round paid, so the final score is 100.
                game.FinishGame();
                Assert.Equal(100, endScore);
            }
        }

        [Fact]
        public void CalabashPointerDownListenersGoOnTheObjectNamedAndTheCompassPanelStaysHidden()
        {
            using (var w = LoadGame("RENNOTIA.Town.GameCalabash.CalabashFSMGameController", ArCamera("VoidARCamera").Concat(new[] {
                "Ui=RENNOTIA.Town.GameCalabash.CalabashUIControll", "Ui/Go=UnityEngine.UI.Image", "Compass=RENNOTIA.Town.GameCalabash.CompassControl" }).ToArray()))
            {
                var ui = Object.FindObjectOfType<CalabashUIControll>();
                int presses = 0;
                // The listener is attached to the Go object itself, so a tap on Go counts once.
                ui.AddPointerDownListen(ui.transform.Find("Go").gameObject, data => presses++);
                w.Input("tap Go");
                Assert.Equal(1, presses);
                w.Input("wait 1");
                // After a second, the compass panel is still hidden.
                Assert.False(Object.FindObjectOfType<CompassControl>().transform.Find("_compass").gameObject.activeSelf);
            }
        }

        [Fact]
        public void BravirenFillsTheCollectionSlotsThenTheKeySlotAndTheKeyOpensTheBox()
        {
            using (var w = LoadGame("RENNOTIA.Town.BravirenHouse.BravirenHouseFSMController_slam", ArCamera("VoidARCamera").Concat(new[] {
                "xiangziObj=UnityEngine.Animator", "hintObj/Text=UnityEngine.UI.Text", "collectionUICtr=UnityEngine.UI.Image",
                "collectionUICtr/Slot0=UnityEngine.UI.Image", "collectionUICtr/Slot1=UnityEngine.UI.Image",
                "collectionUICtr/Slot2=UnityEngine.UI.Image" }).ToArray()))
            {
                var game = Object.FindObjectOfType<BravirenHouseFSMController_slam>();
                // GetComponentsInChildren also returns the root's own image, so only the images
                // named Slot are used.
                var slots = game.collectionUICtr.collections = game.collectionUICtr.GetComponentsInChildren<Image>().Where(i => i.name.StartsWith("Slot")).ToArray();
                // A 1 second start timeline lets the start finish within the 1.5 second wait.
                game.StartTimelineAsset.fixedDuration = 1;
                // Init, then Prepare on StartEvent, then Start on a null event.
                Path(game.FSMController, new[] { "StartEvent", null }, new BravirenHouseInitAction_slam(), new BravirenHousePrepareAction_slam(), new BravirenHouseStartAction_slam());
                w.Input("wait 0.1");
                game.StartBtnListen();
                w.Input("wait 1.5");
                var hint = game.hintObj.GetComponentInChildren<Text>();
                // The game reacts to the picked object's name, so a new object with that name
                // stands in for each tap.
                System.Action<string> tap = name => EasyTouch.Raise(EasyTouch.EvtType.On_SimpleTap, new Gesture { pickedObject = new GameObject(name) });

                // Tapping xiangzi shows both zhitiao and zidian.
                tap("xiangzi");
                Assert.True(game.zhitiaoObj.activeSelf && game.zidianObj.activeSelf);
                tap("zhitiao");
                // The zidian tap made while zhitiao is still being collected does not take it: it
                // stays active and must be tapped again.
                tap("zidian");
                Assert.True(game.zidianObj.activeSelf);
                w.Input("wait 4");
                Assert.Same(game.zhitiaoSprite, slots[0].sprite);
                tap("zidian");
                w.Input("wait 4");
                Assert.Same(game.zidianSprite, slots[1].sprite);
                // The hint changes once both are collected.
                Assert.Equal("纸上文字的意思是：钥匙在苏尼那里", hint.text);
                // Tapping bravirenRoot adds the key to the third slot and changes the hint again.
                tap("bravirenRoot");
                w.Input("wait 4");
                Assert.Same(game.keySprite, slots[2].sprite);
                Assert.Equal("可以去解锁木箱了", hint.text);
                // With the key, tapping xiangzi switches the director to the Cure timeline.
                tap("xiangzi");
                w.Input("wait 3");
                Assert.Same(game.CureTimelineAsset, game.PlayableDirector.playableAsset);

                w.Input("click exitBtn");
                Assert.Equal("Entry", w.ActiveScene);
            }
        }

        [Fact]
        public void BravirenGuideFingerStartsFromItsRestingPlaceUnderAMovedParent()
        {
            using (var w = LoadGame("RENNOTIA.Town.BravirenHouse.BravirenHouseFSMController_slam", ArCamera("VoidARCamera").Concat(new[] {
                "xiangziObj=UnityEngine.Animator", "collectionUICtr=UnityEngine.UI.Image" }).ToArray()))
            {
                var game = Object.FindObjectOfType<BravirenHouseFSMController_slam>();
                // The root is moved away from the origin to check the finger stays in its local
                // frame.
                game.transform.position = new Vector3(1, 2, 3);
                game.StartTimelineAsset.fixedDuration = 1;
                Path(game.FSMController, new[] { "StartEvent", null }, new BravirenHouseInitAction_slam(), new BravirenHousePrepareAction_slam(), new BravirenHouseStartAction_slam());
                w.Input("wait 0.1");
                game.StartBtnListen();
                w.Input("wait 1.5");
                Assert.True(game.guideFinger.activeSelf);
                // Its loop runs from where it rests to a tenth of a unit ahead.
                for (int i = 0; i < 30; i++, Engine.Tick()) Assert.InRange(game.guideFinger.transform.localPosition.magnitude, 0f, 0.101f);
            }
        }

        [Fact]
        public void AudioSourceManagerPoolsFreeSourcesBesideTheMusicAndStopsByClipName()
        {
            // The music source is kept apart from the pool of sound sources.
            var manager = new AudioSourceManager(new GameObject("Audio"));
            var music = manager.GetBgmAudiSource();
            music.clip = AudioClip.Create("bgm", 0, 1, 44100, false);
            music.Play();
            // A free source is never the music. While the first plays, the next free source is a
            // different one.
            var first = manager.GetFreeAudioSource();
            Assert.NotSame(music, first);
            first.clip = AudioClip.Create("hit", 0, 1, 44100, false);
            first.Play();
            // The sound volume applies to sources handed out afterwards, while the music stays at
            // 1.
            manager.AdjustSoundVolume(0.5f);
            var second = manager.GetFreeAudioSource();
            Assert.NotSame(first, second);
            Assert.Equal(0.5f, second.volume);
            Assert.Equal(1f, music.volume);

            Assert.True(manager.IsAuidoSourcesPlay("hit"));
            // Stopping by clip name stops only the hit, and the music keeps playing. The stopped
            // source is then free and handed out again.
            manager.StopPlayAudio("hit");
            Assert.False(manager.IsAuidoSourcesPlay("hit"));
            Assert.True(music.isPlaying);
            Assert.Same(first, manager.GetFreeAudioSource());
            // Stop also stops the music.
            manager.Stop();
            Assert.False(music.isPlaying);
        }
    }
}
