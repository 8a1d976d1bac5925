// Issues: Dance Beat, Black Tiger Bridge, and the gyro/GPS games (Creation Legend, Quaveza on Fire, DrawLine), loaded from their bundles.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using RENNOTIA.Town.CreationLegend;
using RENNOTIA.Town.DanceBeat;
using RENNOTIA.Town.GameBlackTigerBridge;
using RENNOTIA.Town.QuavezaOnFire;
using SWS;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Town.Tests
{
    /// <summary>
    /// Each test loads one game's prefab into a World with Load and reaches private fields by
    /// reflection to stand in for asset data. It then drives the game with taps, touches, messages
    /// and simulated time, and most tests end by asserting that no fault was recorded.
    /// </summary>
    public class DanceTigerGpsTests
    {
        // Prefab structure the code finds by path or as a first child: the AR camera's background, cameras, animators, effects, marks.
        private static readonly string[] ArCamera = { "_voidArCamera=UnityEngine.Camera", "_voidArCamera/Background=UnityEngine.MeshFilter,UnityEngine.MeshRenderer" };
        /// <summary>
        /// Dance Beat parts: the score view, with its flyer template under the hearts UI, and the
        /// heart manager's templates for the heart, the bonus heart and the two explosion effects.
        /// Each part is given the component the tests read from it.
        /// </summary>
        private static readonly string[] Dance = { "_heartUiPresenter/_scoreView=RENNOTIA.Town.DanceBeat.ScoreView",
            "_heartUiPresenter/_scoreView/_scorePool/_scoreFlyerPrefab=RENNOTIA.Town.DanceBeat.ScoreFlyer",
            "HeartManager/HeartPrefab=UnityEngine.BoxCollider", "HeartManager/HeartBonusExploder=UnityEngine.BoxCollider",
            "HeartManager/ExplodeEffectPrefab=RENNOTIA.Town.DanceBeat.EffectFX", "HeartManager/FailedExplodeEffectPrefab=RENNOTIA.Town.DanceBeat.EffectFX" };
        /// <summary>
        /// Tiger Bridge adds three parts to the AR camera: a second gyro camera, the camera that
        /// RotationTips measures from (its _mainCameraTsfm), and the tiger's animator, nested under
        /// the state and model controllers.
        /// </summary>
        private static readonly string[] Tiger = ArCamera.Concat(new[] { "_gyroCamera2=UnityEngine.Camera", "_rotationTips/_mainCameraTsfm=UnityEngine.Camera",
            "_tigerGameStateController/_tigerModelController/_tigerAnimator=UnityEngine.Animator" }).ToArray();
        /// <summary>
        /// The three Mark children under the logo outline are the marks that the DrawLine test
        /// tags, places and traces, indices 0 to 2.
        /// </summary>
        private static readonly string[] QuavezaGps = { "_quavezaModel=UnityEngine.Animator", "_drawLine/_logo=UnityEngine.SpriteRenderer",
            "_drawLine/_linePrefab=UnityEngine.LineRenderer", "_drawLine/_logoOutline/Mark0=UnityEngine.Collider2D",
            "_drawLine/_logoOutline/Mark1=UnityEngine.Collider2D", "_drawLine/_logoOutline/Mark2=UnityEngine.Collider2D" };
        /// <summary>
        /// The entry with an empty path is the game controller itself, with its four voiceover
        /// clips given as JSON. The five-tap test expects the clip named voice2 to be playing once
        /// the chaos lights.
        /// </summary>
        private static readonly string[] Legend = ArCamera.Concat(new[] { "=RENNOTIA.Town.CreationLegend.GreationLegendGameController {\"_voiceoverClips\":[\"voice0\",\"voice1\",\"voice2\",\"voice3\"]}" }).ToArray();

        /// <summary>
        /// Writes the device location first and applies any extra configs before Start, so their
        /// files and configs are in place when the game loads. A test that needs another location
        /// passes a config that writes location.json again, as the DrawLine test does.
        /// </summary>
        private static World Load(Type root, string[] lines, Func<World, World> configs = null)
        {
            var w = new World().Game(root.FullName, lines).File("location.json", "{\"Latitude\":31.2304,\"Longitude\":121.4737}");
            return (configs == null ? w : configs(w)).Start().LoadGame().Input("wait 1");
        }

        /// <summary>
        /// Most tests call this last, so a fault recorded at any point of the run fails them.
        /// </summary>
        private static void NoErrors(World w) { Assert.Empty(w.Faults); }
        /// <summary>
        /// A game counts as ended once a shell call starting with RaiseUserEvent(4, has been
        /// recorded. Assert.Single on the same prefix checks that this happened exactly once.
        /// </summary>
        private static bool Ended(World w) { return w.ShellCalls.Any(c => c.StartsWith("RaiseUserEvent(4, ")); }
        /// <summary>
        /// Finds the child by path and takes its component. A wrong path makes transform.Find
        /// return null, and the call then throws NullReferenceException, which fails the test at
        /// once.
        /// </summary>
        private static T Part<T>(Component owner, string path) where T : Component { return owner.transform.Find(path).GetComponent<T>(); }
        /// <summary>
        /// With NonPublic, GetField finds private fields declared on the object's runtime type, but
        /// not private fields of its base classes, so each name used here must be declared on the
        /// concrete class. A missing name gives null, and Field or Set then throw.
        /// </summary>
        private static FieldInfo Info(object o, string name) { return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic); }
        private static T Field<T>(object o, string name) { return (T)Info(o, name).GetValue(o); }
        private static void Set(object o, string name, object value) { Info(o, name).SetValue(o, value); }
        /// <summary>
        /// Raises EasyTouch's simple tap with only pickedObject set, as if that object had been
        /// tapped; the Gesture's other values stay at their defaults.
        /// </summary>
        private static void Tap(GameObject picked) { EasyTouch.Raise(EasyTouch.EvtType.On_SimpleTap, new Gesture { pickedObject = picked }); }
        /// <summary>
        /// Invokes the onTouch event of the QuickTouch on the heart's named child directly, with an
        /// empty Gesture, in place of a real touch start or end.
        /// </summary>
        private static void Touch(Component heart, string quickTouch) { Part<QuickTouch>(heart, quickTouch).onTouch.Invoke(new Gesture()); }
        /// <summary>
        /// One mono channel at 44100 samples per second, so the clip lasts the given time: 2.5 s
        /// gives 110250 samples.
        /// </summary>
        private static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }

        /// <summary>
        /// Rows for the load theory: the root type, its prefab lines, and a check on the loaded
        /// root that the test takes as proof that the game started.
        /// </summary>
        public static IEnumerable<object[]> Games()
        {
            // Compares the _hitText label under the game's object with the hint the game shows
            // once it runs.
            Func<string, Func<GameObject, bool>> hint = text => g => Part<Text>(g.transform, "_hitText").text == text;
            // For Dance Beat, the controller's RootGameObject must be the object it sits on. For
            // Tiger Bridge, the start controller's OnStartFinished must have a handler attached.
            yield return new object[] { typeof(DanceBeatController), Dance, (Func<GameObject, bool>)(g => g.GetComponent<DanceBeatController>().RootGameObject == g) };
            yield return new object[] { typeof(BlackTigerBridgeGameController), Tiger,
                (Func<GameObject, bool>)(g => Part<TigerStartController>(g.transform, "_tigerStartController").OnStartFinished != null) };
            yield return new object[] { typeof(GreationLegendGameController), Legend, hint("请点击屏幕！") };
            yield return new object[] { typeof(GreationLegendGameController_gps), ArCamera, hint("请点击屏幕！") };
            yield return new object[] { typeof(QuavezaOnFireGameController), ArCamera, hint("请点击火柴！") };
            yield return new object[] { typeof(QuavezaOnFireGameController_gps), QuavezaGps, hint("请点击火盆！") };
        }

        [Theory]
        [MemberData(nameof(Games))]
        public void LoadGameCreatesInjectsAndStartsTheGame(Type root, string[] lines, Func<GameObject, bool> started)
        {
            using (var w = Load(root, lines))
            {
                // FindObjectOfType returns the first loaded object of the root type; its
                // GameObject is what each row's check inspects.
                Assert.True(started(((Component)Object.FindObjectOfType(root)).gameObject));
                NoErrors(w);
            }
        }

        // ----- Dance Beat: its FSM graph is an asset, so the tests call the phase methods the graph's states call. -----

        private static DanceBeatController DanceGame()
        {
            var game = Object.FindObjectOfType<DanceBeatController>();
            // In the prefab the heart manager scores through the game's hearts UI, and the heart prefabs are assets, not live hearts.
            Set(game.HeartManager, "_heartUiPresenter", Field<HeartUIPresenter>(game, "_heartUiPresenter"));
            foreach (var prefab in new Component[] { game.HeartManager.HeartPrefab, game.HeartManager.HeartBonusExploder })
            {
                // DOKill stops any tween already running on the template's transform before the
                // template is switched off, so no tween keeps moving an inactive asset during the
                // test.
                prefab.transform.DOKill();
                prefab.gameObject.SetActive(false);
            }
            return game;
        }

        [Fact]
        public void NormalHeartsScoreByTheHoldFillTheMeterOnceAndAreCleanedUp()
        {
            using (var w = Load(typeof(DanceBeatController), Dance))
            {
                var game = DanceGame();
                var ui = Field<HeartUIPresenter>(game, "_heartUiPresenter");
                // Runs the normal phase as the FSM graph's state would. After one Tick, the test
                // expects a heart at child 0 of _heartParent.
                game.StartNormal();
                Engine.Tick();
                // The meter starts just short of full, so the one scoring hold below is enough to
                // fill it and ask for the bonus phase.
                Part<Slider>(ui, "_slider").value = 0.99f;
                var heart = game.HeartManager.transform.Find("_heartParent").GetChild(0).GetComponent<HeartExploder>();
                Touch(heart, "_touchStart");
                // The heart is held for 1 s between touch start and touch up. The test expects 40
                // to 60 points for this hold, shown both in the score view and on the flyer label.
                Engine.Run(1f);
                Touch(heart, "_touchUp");
                var flyer = game.HeartManager.GetHeartData(heart).HeartFlyer;
                // The showing label is a clone of the score flyer template, named with the
                // _scoreFlyerPrefab_ prefix. Single fails if none or several are active.
                var label = Object.FindObjectsOfType<ScoreFlyer>().Single(f => f.gameObject.activeInHierarchy && f.name.StartsWith("_scoreFlyerPrefab_"));
                Assert.InRange(ui.GetPoints(), 40, 60);
                Assert.Equal(ui.GetPoints().ToString(), Part<Text>(ui, "_scoreView/_scoreNumber").text);
                Assert.Equal(ui.GetPoints().ToString(), Part<Text>(label, "_socre").text);
                // After 1.1 s more, BonusEvent has been asked for once, and the heart, its flyer
                // and its label are gone: == null is true for destroyed Unity objects.
                Engine.Run(1.1f);
                Assert.Equal(new[] { "BonusEvent" }, game.FSMController.ReceivedEvents);
                Assert.True(heart == null && flyer == null && label == null);

                // A short hold scores but the full meter asks for no second bonus; a hold past the 1.5 s countdown gives nothing.
                game.StopNormal();
                // Points are noted here, so the gain of the next two holds can be measured on its
                // own.
                var points = ui.GetPoints();
                var quick = game.HeartManager.CreateHeartData(Vector3.zero).HeartExplode;
                var late = game.HeartManager.CreateHeartData(Vector3.zero).HeartExplode;
                Engine.Tick();
                Touch(quick, "_touchStart");
                Touch(late, "_touchStart");
                // late is released 0.3 + 2 = 2.3 s after its touch start, so the whole gain of 10
                // to 25 points is put down to quick's 0.3 s hold.
                Engine.Run(0.3f);
                Touch(quick, "_touchUp");
                Engine.Run(2f);
                Touch(late, "_touchUp");
                Assert.InRange(ui.GetPoints() - points, 10, 25);
                Engine.Run(1.1f);
                Assert.True(quick == null && late == null);
                // ReceivedEvents accumulates over the whole test, so this single entry means no
                // event was added after the first bonus.
                Assert.Equal(new[] { "BonusEvent" }, game.FSMController.ReceivedEvents);
                NoErrors(w);
            }
        }

        [Fact]
        public void TheBonusPhasePaysTappedHeartsForTenSecondsThenAsksForTheNormalPhase()
        {
            using (var w = Load(typeof(DanceBeatController), Dance))
            {
                var game = DanceGame();
                var ui = Field<HeartUIPresenter>(game, "_heartUiPresenter");
                // Starting the bonus phase sets the dancer animator's Special flag. After 1 s, a
                // heart exists under _heartParent to touch.
                game.StartBonus();
                Assert.True(Part<Animator>(Field<DancerPresenter>(game, "_dancerPresenter"), "_dancerAnimator").GetBool("Special"));
                Engine.Run(1f);
                Touch(game.HeartManager.transform.Find("_heartParent").GetChild(0), "_touchStart");
                // A touched heart in the bonus phase is expected to pay 75 points here, and the
                // meter stays at 0.
                Assert.Equal(75, ui.GetPoints());
                Assert.Equal(0f, Part<Slider>(ui, "_slider").value);
                // Ten seconds into the bonus phase, the one event asked for is NormalEvent.
                Engine.Run(10f);
                Assert.Equal(new[] { "NormalEvent" }, game.FSMController.ReceivedEvents);

                // Stopping the bonus and restarting resets the score to 0, and after a Tick, no
                // child is left under _heartParent.
                game.StopBonus();
                game.RestartGame();
                Engine.Tick();
                Assert.Equal(0, ui.GetPoints());
                Assert.Equal(0, game.HeartManager.transform.Find("_heartParent").childCount);
                NoErrors(w);
            }
        }

        [Fact]
        public void TheSongCountsDownThenTheFinishShowsTheAwardAndStoresTheTrophy()
        {
            // The configs chain to a single award. Interactive 12 lists trophy 6, with weight 1,
            // as its only choice. Trophy 6 is Bow, with model 20; model 20 has thumbnail 21; and
            // thumbnail 21 is bow.png under project_7, which the File call provides.
            using (var w = Load(typeof(DanceBeatController), Dance, c => c
                .Config("Interactive", "[{\"Id\":12,\"ResourceId\":3,\"Trophies\":[{\"TrophyId\":6,\"Weight\":1}]}]")
                .Config("Trophy", "[{\"TrophyId\":6,\"TrophyName\":\"Bow\",\"ResourceId\":20}]").Config("Model", "[{\"Id\":20,\"ThumbnailId\":21}]")
                .Config("Thumbnail", "[{\"Id\":21,\"FileName\":\"bow.png\"}]").File("persistent/projects/project_7/thumbnail/bow.png", "png")))
            {
                var game = DanceGame();
                var dancer = Part<Animator>(Field<DancerPresenter>(game, "_dancerPresenter"), "_dancerAnimator");
                var time = Part<Text>(game, "_timeView/_timeNumberText");
                // A 2.5 s song. The countdown is expected to read 2 right after StartHeartBeat and
                // 0 after 3.1 s, by which time GameEndEvent has been asked for.
                Field<AudioSource>(game, "_backAudioSource").clip = Clip("song", 2.5f);
                game.StartHeartBeat();
                Assert.True(dancer.GetCurrentAnimatorStateInfo(0).IsName("Dance") && time.text == "2");
                Engine.Run(3.1f);
                Assert.Equal("0", time.text);
                Assert.Equal(new[] { "GameEndEvent" }, game.FSMController.ReceivedEvents);

                // No heart was scored, so the award shows a score of 0. The award name Bow comes
                // from the config chain above, and trophy id 6 is stored as [6] in the persistent
                // file Trophy-test-7.
                game.FinishDance();
                var reward = Field<RewardPresenter>(game, "_rewardPresenter");
                var end = Field<GameObject>(reward, "_endPanel");
                Assert.True(dancer.GetBool("Finish") && Ended(w) && end.activeSelf);
                Assert.Equal("Bow", Part<Text>(reward, "_awardNameText").text);
                Assert.Equal("0", Part<Text>(reward, "_scoreText").text);
                Assert.Equal("[6]", System.IO.File.ReadAllText(w.Persistent("Trophy-test-7")));

                // By the restart click, the events asked for are GameEndEvent, FinishEvent and
                // RestartEvent, in that order. The test calls OpenFinish itself, in place of the
                // graph's finish state.
                w.Input("click _cancelButton");
                game.OpenFinish();
                var finish = Field<GameObject>(Field<FinishPresenter>(game, "_finishPresenter"), "_finishPanel");
                Assert.True(finish.activeSelf && !end.activeSelf);
                w.Input("click _restartButton");
                Assert.Equal(new[] { "GameEndEvent", "FinishEvent", "RestartEvent" }, game.FSMController.ReceivedEvents);
                game.RestartGame();
                Assert.False(finish.activeSelf);
                NoErrors(w);
            }
        }

        [Fact]
        public void AScorePoolReusesAFreeLabelGrowsWhenNoneIsFreeAndShrinksBackToItsSize()
        {
            using (var w = Load(typeof(DanceBeatController), Dance))
            {
                var pool = Object.FindObjectOfType<ScorePool>();
                // _maxCount 1 makes the second spawn grow the pool past its size, because a is
                // still out. After three despawns (b, a, and a copy of a that the pool never
                // spawned) and a Tick, only a is kept, inactive, and the next spawn reuses it.
                Set(pool, "_maxCount", 1);
                var a = pool.SpawnEntity(Vector3.zero);
                var b = pool.SpawnEntity(new Vector3(5, 6, 0));
                // The label's anchored position takes the x and y of the spawn point; z is
                // dropped.
                Assert.Equal(new Vector2(5, 6), b.GetComponent<RectTransform>().anchoredPosition);
                pool.DespawnEntity(b);
                pool.DespawnEntity(a);
                pool.DespawnEntity(Object.Instantiate(a));
                Engine.Tick();
                Assert.True(b == null && a != null && !a.gameObject.activeSelf);
                Assert.Same(a, pool.SpawnEntity(Vector3.zero));
            }
        }

        // ----- Black Tiger Bridge: the animator's clip events and the gate trigger are raised by the test. -----

        private static void Way(Component model, string path, params Vector3[] points)
        {
            // Gives the named PathManager new Waypoint children at the given local positions and
            // makes them its waypoints, in the given order.
            var manager = Field<PathManager>(model, path);
            manager.waypoints = points.Select(p => { var t = new GameObject("Waypoint").transform; t.SetParent(manager.transform, false); t.localPosition = p; return t; }).ToArray();
        }

        [Fact]
        public void TheTigerShowMovesThroughItsStatesAlongItsPathsToTheEarth()
        {
            using (var w = Load(typeof(BlackTigerBridgeGameController), Tiger))
            {
                var game = Object.FindObjectOfType<BlackTigerBridgeGameController>();
                var state = Field<TigerGameStateController>(game, "_tigerGameStateController");
                var model = Field<TigerModelController>(state, "_tigerModelController");
                // In the prefab the tiger carries its spline mover; the clips and the paths' waypoints are asset data.
                var tiger = Field<splineMove>(model, "_splineMove").transform;
                Set(model, "_tigerTransform", tiger);
                var sound = Field<TigerSoundController>(state, "_tigerSoundController");
                Field<AudioSource>(sound, "_tigerStart").clip = Field<AudioSource>(sound, "_tigerEnd").clip = Clip("roar", 1f);
                // The walk path goes 2 units back along z, the round path ends at (2,0,2) from its
                // start, and the run path goes 4 units along x. The round path's end is checked
                // below.
                Way(model, "_walkPath", Vector3.zero, new Vector3(0, 0, -2));
                Way(model, "_roundPath", Vector3.zero, new Vector3(2, 0, 0), new Vector3(2, 0, 2));
                Way(model, "_runPath", Vector3.zero, new Vector3(4, 0, 0));
                var clips = Field<TigerAnimator>(model, "_tigerAnimator");
                var ended = false;

                // Calling the start controller's handler directly begins the show, which starts in
                // ScaleGate and reaches ShowTiger within 2.1 s.
                Field<TigerStartController>(game, "_tigerStartController").OnStartFinished(null, EventArgs.Empty);
                Assert.Equal(TigerGameState.ScaleGate, state.CurrentState);
                Engine.Run(2.1f);
                Assert.Equal(TigerGameState.ShowTiger, state.CurrentState);
                // A collider named CheckPointGate entering the tiger's trigger, followed by the
                // start and end of the JumpUp clip, stand in for the jump through the gate.
                Field<TigerColliderController>(model, "_tigerColliderController").SendMessage("OnTriggerEnter", new GameObject("CheckPointGate").AddComponent<BoxCollider>());
                clips.SendMessage("OnAnimationStart", "JumpUp");
                Engine.Run(1.1f);
                clips.SendMessage("OnAnimationEnd", "JumpUp");
                // Two Yell ends leave the state at ShowTiger, and only the third moves it to
                // TigerRound. The landing position is therefore read just before that third end.
                clips.SendMessage("OnAnimationEnd", "Yell");
                clips.SendMessage("OnAnimationEnd", "Yell");
                Assert.Equal(TigerGameState.ShowTiger, state.CurrentState);
                var landing = tiger.position;
                clips.SendMessage("OnAnimationEnd", "Yell");
                Assert.Equal(TigerGameState.TigerRound, state.CurrentState);

                Engine.Run(3.6f);
                Assert.Equal(TigerGameState.TigerRun, state.CurrentState);
                // After 3.6 s along the round path, the tiger is within 0.01 of its landing point
                // plus (2,0,2), the round path's last waypoint.
                Assert.True((tiger.position - (landing + new Vector3(2, 0, 2))).magnitude < 0.01f);
                // Run is started twice, and 1.2 s later the state is TigerDisappear.
                clips.SendMessage("OnAnimationStart", "Run");
                clips.SendMessage("OnAnimationStart", "Run");
                Engine.Run(1.2f);
                Assert.Equal(TigerGameState.TigerDisappear, state.CurrentState);
                clips.SendMessage("OnAnimationEnd", "Yell");
                clips.SendMessage("OnAnimationEnd", "JumpUp");
                // The end handler is attached before the last runs, so ended records the show's
                // end. 7.2 s later the tiger is hidden and the earth shows, and 3.1 s after that
                // the end has been raised.
                state.OnTigerGameEnd = (sender, args) => ended = true;
                Engine.Run(7.2f);
                Assert.False(tiger.gameObject.activeSelf);
                Assert.Equal(TigerGameState.EarthShow, state.CurrentState);
                Engine.Run(3.1f);
                Assert.True(ended);
                NoErrors(w);
            }
        }

        [Fact]
        public void TheEarthShownAfterTheShowsResetPlaysThePlanetPathsAgain()
        {
            // The extra Moon entry gives the planet a DOTweenPath with one local waypoint at x =
            // 1, lasting 2 s. autoKill false keeps the tween after it completes, so it can be
            // played again.
            using (var w = Load(typeof(BlackTigerBridgeGameController), Tiger.Concat(new[] { "_tigerGameStateController/_planetModelController/Moon=DG.Tweening.DOTweenPath " +
                "{\"wps\":[{\"x\":1,\"y\":0,\"z\":0}],\"isLocal\":true,\"duration\":2,\"autoKill\":false}" }).ToArray()))
            {
                var game = Object.FindObjectOfType<BlackTigerBridgeGameController>();
                var state = Field<TigerGameStateController>(game, "_tigerGameStateController");
                var planet = Field<PlanetModelController>(state, "_planetModelController");
                var moon = planet.transform.Find("Moon");
                Field<AudioSource>(Field<TigerSoundController>(state, "_tigerSoundController"), "_tigerStart").clip = Clip("roar", 1f);
                // The show starts with a reset of the planet, whose paths are then at their end.
                Field<TigerStartController>(game, "_tigerStartController").OnStartFinished(null, EventArgs.Empty);
                Assert.Equal(1f, moon.localPosition.x, 3);
                // The tiger's disappearance shows the earth, which moves home in 5 s and starts the paths.
                planet.ShowEarth(Vector3.zero);
                // 5.5 s is the 5 s move home plus 0.5 s, a quarter of the 2 s path, so the moon is
                // expected partway along, between 0.1 and 0.9.
                Engine.Run(5.5f);
                Assert.InRange(moon.localPosition.x, 0.1f, 0.9f);
            }
        }

        [Fact]
        public void RotationTipsHidesTheArrowForAVisibleTargetElsePutsItWhereTheWayToTheTargetCrossesTheBorder()
        {
            using (var w = Load(typeof(BlackTigerBridgeGameController), Tiger))
            {
                var tips = Object.FindObjectOfType<RotationTips>();
                var camera = tips._mainCameraTsfm.GetComponent<Camera>();
                // right and top are the world x of the view's right edge and the world y of its
                // top edge, at depth 27, the depth where the arrow is expected.
                var right = camera.ViewportToWorldPoint(new Vector3(1, 0.5f, 27)).x;
                var top = camera.ViewportToWorldPoint(new Vector3(0.5f, 1, 27)).y;
                tips._targetPoint = new GameObject("Target").transform;
                // Moves the target, lets one frame run, and returns where RotationTips put the
                // arrow.
                Func<Vector3, Vector3> arrow = target => { tips._targetPoint.position = target; Engine.Tick(); return tips._arrowTsfm.position; };

                // (0,0,30) is straight ahead, inside the view, so the arrow is expected to be
                // hidden.
                arrow(new Vector3(0, 0, 30));
                Assert.False(tips._arrowModel.activeSelf);
                // For a target at (100,20), y/x = 0.2, so the way to it leaves the view through
                // the right edge at (right, 0.2 × right). For (-5,-100), x/y = 0.05, so it leaves
                // through the bottom edge at (-0.05 × top, -top).
                Assert.True((arrow(new Vector3(100, 20, 30)) - new Vector3(right, right * 0.2f, 27)).magnitude < 0.01f);
                Assert.True(tips._arrowModel.activeSelf);
                Assert.True((arrow(new Vector3(-5, -100, 30)) - new Vector3(-top * 0.05f, -top, 27)).magnitude < 0.01f);
            }
        }

        // ----- The gyro/GPS games -----

        [Theory]
        [InlineData(typeof(GreationLegendGameController_gps), "请开始游戏!")]
        [InlineData(typeof(QuavezaOnFireGameController_gps), "请开启游戏!")]
        public void AGpsGameShowsItsSceneOnlyWithinTenMetresOfItsTarget(Type root, string readyText)
        {
            using (var w = Load(root, root == typeof(QuavezaOnFireGameController_gps) ? QuavezaGps : ArCamera))
            {
                var game = (Component)Object.FindObjectOfType(root);
                var scene = Field<GameObject>(game, "_sceneRoot");
                // The target is 0.0002 degrees of latitude north of the 31.2304 written by Load.
                // At about 111 km per degree, that is about 22 m, so the scene is expected near z
                // = 22 (21.5 to 23), at x = 0 because the longitudes match, and hidden because it
                // lies beyond ten metres.
                Set(game, "_latitude", 31.2306);
                Set(game, "_longitude", 121.4737);
                game.SendMessage("PrepareGame");
                w.Input("wait 1");
                Assert.False(scene.activeSelf);
                Assert.InRange(scene.transform.localPosition.z, 21.5f, 23f);
                Assert.InRange(scene.transform.localPosition.x, -0.01f, 0.01f);

                // The device moves to 0.00005 degrees short of the target, about 5.6 m, which is
                // inside ten metres, so the scene shows and the ready text appears.
                w.File("location.json", "{\"Latitude\":31.23055,\"Longitude\":121.4737}").Input("wait 1");
                Assert.True(scene.activeSelf);
                Assert.Equal(readyText, Part<Text>(game, "_hitText").text);
                NoErrors(w);
            }
        }

        [Fact]
        public void CreationLegendLightsTheChaosOnTheFifthTapAndEndsAfterTheCameraSweep()
        {
            using (var w = Load(typeof(GreationLegendGameController), Legend))
            {
                var game = Object.FindObjectOfType<GreationLegendGameController>();
                // Only taps on the object tagged chaos are expected to count; the Stone tap below
                // changes nothing the test checks.
                var chaos = new GameObject("Chaos") { tag = "chaos" };
                var animator = Field<Animator>(game, "_chaosAnimator");
                Tap(new GameObject("Stone"));
                for (int i = 0; i < 4; i++) Tap(chaos);
                // After four chaos taps, the hint reads as below and the chaos is not yet broken.
                // The fifth tap breaks it, and the sixth adds nothing the test checks.
                Assert.Equal("请点击5次", Part<Text>(game, "_hitText").text);
                Assert.False(animator.GetBool("isBroken"));
                Tap(chaos);
                Tap(chaos);
                Assert.True(animator.GetBool("isBroken"));
                Assert.Equal("voice2", Field<AudioSource>(game, "_voiceoverAudioSource").clip.name);
                // The end is raised between 6.5 and 7.5 s after the lighting tap, and it turns off
                // the touch collider.
                w.Input("wait 6.5");
                Assert.False(Ended(w));
                w.Input("wait 1");
                Assert.True(Ended(w) && !Field<GameObject>(game, "_touchCollider").activeSelf);
                NoErrors(w);
            }
        }

        [Theory]
        [InlineData(typeof(GreationLegendGameController))]
        [InlineData(typeof(GreationLegendGameController_gps))]
        public void CreationLegendLightsByItselfTenSecondsIntoAnUntappedGameAndEndsOnce(Type root)
        {
            using (var w = Load(root, root == typeof(GreationLegendGameController) ? Legend : ArCamera))
            {
                var game = (Component)Object.FindObjectOfType(root);
                // The GPS variant gets the same coordinates that Load wrote to location.json, so
                // its target is where the device is.
                if (root == typeof(GreationLegendGameController_gps)) { Set(game, "_latitude", 31.2304); Set(game, "_longitude", 121.4737); }
                var animator = Field<Animator>(game, "_chaosAnimator");
                // Load has already waited 1 s, so the chaos is still unlit at about 9 s and lit by
                // about 12 s, which brackets the ten seconds. The five taps after lighting must
                // not raise a second end.
                w.Input("wait 8");
                Assert.False(animator.GetBool("isBroken"));
                w.Input("wait 3");
                Assert.True(animator.GetBool("isBroken"));
                var chaos = new GameObject("Chaos") { tag = "chaos" };
                for (int i = 0; i < 5; i++) Tap(chaos);
                w.Input("wait 8");
                Assert.Single(w.ShellCalls, c => c.StartsWith("RaiseUserEvent(4, "));
                NoErrors(w);
            }
        }

        [Fact]
        public void CreationLegendCountsNoTapBeforeItsGameRuns()
        {
            using (var w = Load(typeof(GreationLegendGameController), Legend))
            {
                var game = Object.FindObjectOfType<GreationLegendGameController>();
                var chaos = new GameObject("Chaos") { tag = "chaos" };
                // After PrepareGame and one Tick, the game has not yet started its run, and five
                // chaos taps must not light the chaos.
                game.PrepareGame();
                Engine.Tick();
                for (int i = 0; i < 5; i++) Tap(chaos);
                Assert.False(Field<Animator>(game, "_chaosAnimator").GetBool("isBroken"));
                NoErrors(w);
            }
        }

        [Fact]
        public void CreationLegendGpsEndsOnceHoweverOftenTappedAndShowsItsViewAgainOnRestart()
        {
            using (var w = Load(typeof(GreationLegendGameController_gps), ArCamera))
            {
                var game = Object.FindObjectOfType<GreationLegendGameController_gps>();
                var chaos = new GameObject("Chaos") { tag = "chaos" };
                // Seven taps, two more than the five needed to light the chaos, still give one end
                // call. RestartGame then shows the game view again, which the end had hidden.
                for (int i = 0; i < 7; i++) Tap(chaos);
                w.Input("wait 8");
                Assert.Single(w.ShellCalls, c => c.StartsWith("RaiseUserEvent(4, "));
                Assert.False(Field<GameObject>(game, "_gameViewUI").activeSelf);
                game.RestartGame();
                Assert.True(Field<GameObject>(game, "_gameViewUI").activeSelf);
                NoErrors(w);
            }
        }

        [Fact]
        public void QuavezaOnFireFeedsEachTappedMatchToTheFireAndEndsAfterTheThird()
        {
            using (var w = Load(typeof(QuavezaOnFireGameController), ArCamera))
            {
                var game = Object.FindObjectOfType<QuavezaOnFireGameController>();
                var voice = Field<AudioSource>(game, "_voiceoverAudioSource");
                var quaveza = Field<GameObject>(game, "_quavezaModel");
                // Three untagged objects named Match; the Stick tap before them is expected to
                // count for nothing.
                var matches = Enumerable.Range(0, 3).Select(i => new GameObject("Match")).ToList();
                Tap(new GameObject("Stick"));
                Tap(matches[0]);
                Tap(matches[1]);
                w.Input("wait 1");
                // Two matches give a voice volume of 0.6 and a fire scale of 0.6. With the next
                // test's 0.4 after one match, the fire grows by 0.2 per match across these counts.
                // The third match raises the volume to 1.
                Assert.Equal(0.6f, voice.volume);
                Assert.True((Field<GameObject>(game, "_fire").transform.localScale - new Vector3(0.6f, 0.6f, 0.6f)).magnitude < 1e-4f);
                Assert.False(matches[0].activeSelf || quaveza.activeSelf);
                Tap(matches[2]);
                Assert.Equal(1f, voice.volume);
                w.Input("wait 1.2");
                // The quaveza model shows within 1.2 s of the third match, and the end follows
                // within 2 s more.
                Assert.True(quaveza.activeSelf && !Ended(w));
                w.Input("wait 2");
                Assert.True(Ended(w));
                NoErrors(w);
            }
        }

        [Fact]
        public void QuavezaOnFireCountsAMatchTappedAgainInFlightOnce()
        {
            using (var w = Load(typeof(QuavezaOnFireGameController), ArCamera))
            {
                var game = Object.FindObjectOfType<QuavezaOnFireGameController>();
                var match = new GameObject("Match");
                // The same Match tapped three times counts once: the fire stays at the one-match
                // scale of 0.4, and neither the quaveza model nor the end follows.
                for (int i = 0; i < 3; i++) Tap(match);
                w.Input("wait 4");
                Assert.True((Field<GameObject>(game, "_fire").transform.localScale - new Vector3(0.4f, 0.4f, 0.4f)).magnitude < 1e-4f);
                Assert.False(Ended(w) || Field<GameObject>(game, "_quavezaModel").activeSelf);
                NoErrors(w);
            }
        }

        [Fact]
        public void DrawLineTracesTheMarksInTurnFromAnyStartAndLightsTheFireWhenTheLoopIsClosed()
        {
            // This test writes location.json at 0, 0 before Start, in place of Load's default
            // location.
            using (var w = Load(typeof(QuavezaOnFireGameController_gps), QuavezaGps, c => c.File("location.json", "{\"Latitude\":0,\"Longitude\":0}")))
            {
                var game = Object.FindObjectOfType<QuavezaOnFireGameController_gps>();
                var draw = Field<DrawLine>(game, "_drawLine");
                var marks = Field<GameObject>(draw, "_logoOutline").GetComponentsInChildren<Collider2D>();
                // Each mark gets the mark tag and sits at (i, 2i, 0) with a collider offset of
                // (0.5, 0), so a traced point is expected at that mark's TransformPoint of (0.5,
                // 0, 0).
                for (int i = 0; i < marks.Length; i++) { marks[i].tag = "mark"; marks[i].transform.localPosition = new Vector3(i, 2 * i, 0); marks[i].offset = new Vector2(0.5f, 0); }
                // Tapping the object tagged FireBasket leads to the drawing; 3.5 s later, the logo
                // outline and its camera are shown.
                Tap(new GameObject("Basket") { tag = "FireBasket" });
                w.Input("wait 3.5");
                Assert.True(Field<GameObject>(game, "_logoOutlineRoot").activeSelf && Field<Camera>(game, "_logoCamera").gameObject.activeSelf);

                EasyTouch.Raise(EasyTouch.EvtType.On_SwipeStart, new Gesture());
                var line = Field<GameObject>(draw, "_line").GetComponent<LineRenderer>();
                // Starting from mark 1, mark 0 is out of turn while mark 2 is next. The swipe
                // therefore ends with a two-point line, mark 0 still enabled, and the loop not
                // closed.
                foreach (var i in new[] { 1, 0, 2 }) draw.SendMessage("OnTriggerEnter2D", marks[i]);
                EasyTouch.Raise(EasyTouch.EvtType.On_SwipeEnd, new Gesture());
                Assert.False(draw.IsFinished);
                Assert.True(line.positionCount == 2 && marks[0].enabled);
                // Entering mark 0 after the swipe end still continues the trace. The line becomes
                // 1, 2, 0 and then 1 again, closing the loop at its starting mark.
                draw.SendMessage("OnTriggerEnter2D", marks[0]);
                Assert.Equal(new[] { 1, 2, 0, 1 }.Select(i => marks[i].transform.TransformPoint(new Vector3(0.5f, 0, 0))), Enumerable.Range(0, 4).Select(line.GetPosition));

                // The next swipe end finishes the drawing and shows the fire; 3.5 s later, the end
                // is raised and the outline is hidden.
                EasyTouch.Raise(EasyTouch.EvtType.On_SwipeEnd, new Gesture());
                Assert.True(draw.IsFinished && Field<GameObject>(draw, "_fire").activeSelf);
                w.Input("wait 3.5");
                Assert.True(Ended(w) && !Field<GameObject>(game, "_logoOutlineRoot").activeSelf);
                NoErrors(w);
            }
        }
    }
}
