// Issue 10: Rhythm Girl loaded by the Game scene, and its song menu, judging, HUD, pause and song end through the real classes.
using System.Linq;
using System.Reflection;
using RENNOTIA.Town.RhythmGirl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Town.Tests
{
    /// <summary>
    /// Some tests load the game through World; others build the prefab's objects in Game and drive
    /// the engine clock and keys directly.
    /// </summary>
    public class RhythmGirlTests
    {
        [Fact]
        public void LoadGameStartsRhythmGirlAndStopGameEndsIt()
        {
            using (var w = new World().Game("RENNOTIA.Town.RhythmGirl.RhythmGirlController").Start().LoadGame())
            {
                var game = Object.FindObjectOfType<RhythmGirlController>();
                // Right after loading, the stage is still hidden.
                Assert.False(game.GetComponentInChildren<StartMarkerless>().Stage.activeSelf);
                game.StopGame();
                // StopGame reports end event 4 to the shell.
                Assert.Contains(w.ShellCalls, c => c.StartsWith("RaiseUserEvent(4,"));
                Assert.Equal(new[] { "Error: Void AR App Key Error!" }, w.Errors);
            }
        }

        [Fact]
        public void TheSongMenuListsThePlaylistAndPressesAreJudgedByTheirTiming()
        {
            // Intro has no notes and lasts 1 second; Chart lasts 7 seconds, so its last note at 5
            // lies inside the song.
            var ui = Game(Song("Intro", 1), Song("Chart", 7, new[] { 1f, 2f, 3f, 4f, 5f }));
            var buttons = ui.StartUiPresenter.GetComponentsInChildren<Button>();
            // Each playlist song gets a button labelled band, dash, name, in playlist order.
            Assert.Equal(new[] { "Band - Intro", "Band - Chart" }, buttons.Select(b => b.GetComponentInChildren<Text>().text));
            buttons[1].onClick.Invoke();
            Assert.Equal("Chart", Gameplay.GetComponent<SongPlayer>().Song.Name);
            Assert.True(ui.InGameUiPresenter.gameObject.activeSelf && !ui.StartUiPresenter.gameObject.activeSelf);

            // Notes at beats 1 to 5 (a second each) on strings A S D F A: on time, 2 frames late, 4 frames early
            // (after a press too early to count), too late, and never pressed.
            Press(KeyCode.A, 1f);
            // 2.067 is 0.067 s after beat 2; 2.5 and 2.867 come 0.5 and 0.133 s before beat 3; 4.3
            // is 0.3 s after beat 4.
            Press(KeyCode.S, 2.067f);
            Press(KeyCode.D, 2.5f);
            Press(KeyCode.D, 2.867f);
            Press(KeyCode.F, 4.3f);
            // 1.5 more seconds carry the song past beat 5, so the unpressed note is counted as
            // missed.
            Engine.Run(1.5f);
            var hud = ui.InGameUiPresenter.GetComponentsInChildren<Text>().Select(t => t.text);
            Assert.Equal(new[] { "1", "1", "1", "2", "6" }, hud);
            // Three hits at beats 1, 2 and 3 and two misses at 4 and 5; the early press at 2.5
            // counts as neither.
            Assert.Equal(new[] { 3f, 2f }, new[] { Gameplay.GetNumNotesHit(), Gameplay.GetNumNotesMissed() });
            Assert.InRange(ui.InGameUiPresenter.GetComponentInChildren<Slider>().value, 0.2f, 0.21f);
        }

        [Fact]
        public void PauseHoldsTheSongUntilResumeAndItsEndRaisesOnSongFinish()
        {
            // One note on A at 2 seconds in a 3-second song.
            var ui = Game(Song("Short", 3, new[] { 2f }));
            int finished = 0;
            Gameplay.OnSongFinish += (s, e) => finished++;
            ui.StartUiPresenter.GetComponentInChildren<Button>().onClick.Invoke();
            // Escape at 1 second pauses; the 5 seconds that follow would outlast the song if it
            // kept playing.
            Press(KeyCode.Escape, 1f);
            Engine.Run(5f);
            Assert.True(ui.PauseUiPresenter.gameObject.activeSelf && !ui.InGameUiPresenter.gameObject.activeSelf);
            // While paused, the note at 2 seconds is neither hit nor missed.
            Assert.Equal(new[] { 0f, 0f }, new[] { Gameplay.GetNumNotesHit(), Gameplay.GetNumNotesMissed() });

            ui.PauseUiPresenter.GetComponentsInChildren<Button>()[0].onClick.Invoke();
            Assert.True(ui.InGameUiPresenter.gameObject.activeSelf);
            Press(KeyCode.A, 2f);
            Assert.Equal("1", ui.InGameUiPresenter.GetComponentInChildren<Text>().text);
            // 1.2 seconds on from 2 passes the 3-second end, raising OnSongFinish once and
            // stopping the player.
            Engine.Run(1.2f);
            Assert.Equal(1, finished);
            Assert.False(Gameplay.GetComponent<SongPlayer>().IsPlaying());
        }

        [Fact]
        public void TheStagePreviewAppearsTwoSecondsAfterAStartAndAgainAfterARestart()
        {
            using (var w = new World().Game(InputTests.RhythmGirlRoot, InputTests.RhythmGirlParts).Start().LoadGame())
            {
                var slam = Object.FindObjectOfType<StartMarkerless>();
                // 2.5 seconds is past the 2-second delay before the preview appears.
                w.Input("wait 2.5");
                Assert.True(slam.VisualStage.activeSelf);
                w.Input("click Start");
                // Start shows the real stage and hides the start object.
                Assert.True(slam.Stage.activeSelf && !slam.gameObject.activeSelf);
                Object.FindObjectOfType<RhythmGirlController>().RestartGame();
                w.Input("wait 2.5");
                // After the restart the preview returns and the stage is hidden again.
                Assert.True(slam.VisualStage.activeSelf && !slam.Stage.activeSelf);
                Assert.Empty(w.Faults);
            }
        }

        [Fact]
        public void AHeldKeyKeepsItsStringPressedAndIsJustPressedInItsFirstFrameOnly()
        {
            Game(Song("Intro", 1));
            var keys = Gameplay.GetComponent<KeyboardControl>();
            Input.SetKey(KeyCode.A, true);
            // Three frames with A held: just-pressed is true in the first frame only, pressed in
            // all three.
            var frames = Enumerable.Range(0, 3).Select(_ => { Engine.Tick(); return keys.WasButtonJustPressed(0) + "/" + keys.IsButtonPressed(0); }).ToList();
            Input.SetKey(KeyCode.A, false);
            // After release, one frame clears the pressed state.
            Engine.Tick();
            Assert.Equal(new[] { "True/True", "False/True", "False/True" }, frames);
            Assert.False(keys.IsButtonPressed(0));
        }

        [Fact]
        public void ATimerStartedAfterAStopKeepsTheStoppedInterval()
        {
            Engine.Reset();
            // Timer a runs for 1 s, the clock runs 2 s while it is stopped, then b runs for 0.5 s.
            var timer = new RENNOTIA.Town.RhythmGirl.Timer();
            timer.StartTimer("a");
            Engine.Run(1f);
            timer.StopTimer();
            Engine.Run(2f);
            timer.StartTimer("b");
            Engine.Run(0.5f);
            timer.StopTimer();
            Assert.Equal(1f, timer.GetTime("a"), 1);
            // The total is 1 + 0.5 = 1.5, leaving out the 2 stopped seconds.
            Assert.Equal(1.5f, timer.GetTotalTime(), 1);
        }

        private static GuitarGameplay Gameplay { get { return Object.FindObjectOfType<GuitarGameplay>(); } }

        private static SongData Song(string name, int seconds, params float[] beats)
        {
            // seconds * 100 samples at 100 Hz make a clip exactly that many seconds long.
            var song = new SongData { Name = name, Band = "Band", Bpm = 60, BackgroundSong = AudioClip.Create(name, seconds * 100, 1, 100, false) };
            // String indices cycle from 0 to 3 in note order.
            song.Notes.AddRange(beats.Select((b, i) => new Note { Time = b, StringIndex = i % 4 }));
            return song;
        }

        /// <summary>Presses the key for the one frame in which the song reaches the given second.</summary>
        private static void Press(KeyCode key, float second)
        {
            var audio = Gameplay.GetComponent<AudioSource>();
            // Ticks until the next frame would bring the audio time within 0.01 s of the target,
            // stopping early if the audio stops, as under a pause, or after 1000 frames.
            for (int frame = 0; frame < 1000 && audio.isPlaying && audio.time + Engine.FrameTime < second - 0.01f; frame++) Engine.Tick();
            // The key is down for one tick and up on the next, so the press lands in the target
            // frame only.
            Input.SetKey(key, true);
            Engine.Tick();
            Input.SetKey(key, false);
            Engine.Tick();
        }

        /// <summary>The game's UI and gameplay as its prefab joins them (prefabs are not written): one object with the
        /// GuitarGameplay, its SongPlayer and a KeyboardControl over four strings keyed A S D F, shared by the presenters.</summary>
        private static GameUIPresenter Game(params SongData[] playlist)
        {
            Engine.Reset();
            var root = new GameObject("RhythmGirl");
            // The root stays inactive while it is built, so no component's Awake or OnEnable runs
            // before its fields are set; SetActive(true) below starts them all together.
            root.SetActive(false);
            var gameplay = Add(root, "Gameplay", typeof(AudioSource), typeof(SongPlayer), typeof(KeyboardControl), typeof(GuitarGameplay));
            gameplay.GetComponent<GuitarGameplay>().Playlist = playlist;
            Add(gameplay, "NotePrefab", typeof(MeshRenderer));
            for (int i = 0; i < 4; i++)
            {
                // The four StringButtons share one _stringButtonParent, since Add reuses path
                // parts that already exist.
                var stringButton = Add(gameplay, "_stringButtonParent/StringButton" + (i + 1), typeof(StringButton));
                stringButton.GetComponent<StringButton>().Key = Strings[i];
                Add(stringButton, "Light");
                Add(root, "Touch/StringButton_" + (i + 1), typeof(Button));
            }
            root.transform.Find("Touch").gameObject.AddComponent<TouchButton>();
            var ui = Add(root, "UI", typeof(GameUIPresenter)).GetComponent<GameUIPresenter>();
            Add(Add(ui.gameObject, "SongButton", typeof(Button)), "Label", typeof(Text));
            // The four presenter fields are private; each gets a child named after the field,
            // holding a component of the field's type.
            foreach (var f in new[] { "_startUiPresenter", "_inGameUiPresenter", "_finishUiPresenter", "_pauseUiPresenter" }.Select(n => typeof(GameUIPresenter).GetField(n, Private)))
                f.SetValue(ui, Add(ui.gameObject, f.Name, f.FieldType).GetComponent(f.FieldType));
            // The true argument includes inactive objects; the whole tree is inactive here, so
            // without it nothing would be found.
            foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                // Set skips components that lack the field, so every field name can be tried on
                // every component.
                Set(c, "_guitarGameplay", gameplay.GetComponent<GuitarGameplay>());
                Set(c, "_gameUiPresenter", ui);
                Set(c, "_songPlayer", gameplay.GetComponent<SongPlayer>());
                Set(c, "_stringButtonParent", gameplay.transform.Find("_stringButtonParent"));
                Set(c, "_songSelectButton", ui.transform.Find("SongButton").gameObject);
                Placeholder.Fill(c, 1);
            }
            root.SetActive(true);
            // One tick lets the newly active components run their first frame.
            Engine.Tick();
            return ui;
        }

        private static readonly KeyCode[] Strings = { KeyCode.A, KeyCode.S, KeyCode.D, KeyCode.F };
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        private static GameObject Add(GameObject parent, string path, params System.Type[] components)
        {
            var t = parent.transform;
            foreach (var name in path.Split('/'))
            {
                var next = t.Find(name);
                // Missing path parts are created; SetParent with false keeps the new child's local
                // transform as it is.
                if (next == null) { next = new GameObject(name).transform; next.SetParent(t, false); }
                t = next;
            }
            foreach (var c in components) t.gameObject.AddComponent(c);
            return t.gameObject;
        }

        private static void Set(object target, string field, object value)
        {
            var f = target.GetType().GetField(field, Private);
            // A missing field is skipped silently.
            if (f != null) f.SetValue(target, value);
        }
    }
}
