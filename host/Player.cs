// The host's player: sets the platform and paths, installs ProjectInstaller, loads a scene from the scene table,
// and turns input lines into what the shell, the user (taps, swipes, pinches, keys, tilt) or the AR camera would do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using HedgehogTeam.EasyTouch;
using Zenject;
using RENNOTIA.Town.Installers;

namespace Town.Host
{
    public class Player
    {
        public const int FramesPerLine = 5;

        public Player(string dataDir, string scene = "Entry")
        {
            dataDir = Path.GetFullPath(dataDir);
            ProjectContext.Reset();
            Engine.Reset();
            Application.platform = RuntimePlatform.Android;
            Application.persistentDataPath = Path.Combine(dataDir, "persistent");
            Application.streamingAssetsPath = Path.Combine(dataDir, "StreamingAssets");
            Directory.CreateDirectory(Application.persistentDataPath);
            NativeShell.AndroidPlugin.Install(dataDir);
            cn.voidar.engine.VoidARStandIn.Install();
            Scenes.Register();
            ProjectContext.Install(typeof(ProjectInstaller));
            SceneManager.LoadScene(scene);
            Frames(FramesPerLine);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++) Engine.Tick();
        }

        /// <summary>One input line (README.md): a shell command (JSON), click, tap, swipe, pinch, key, tilt, see, lose or wait.
        /// An exception thrown by what the line runs is logged, as Unity does, and the next line goes on.</summary>
        public void Input(string line)
        {
            var words = line.Split(new[] { ' ' }, 2);
            var rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            List<float> numbers;
            try
            {
                switch (line.StartsWith("{") ? "{" : words[0])
                {
                    case "{":
                        var receiver = GameObject.Find("NativeCommandReceiver");
                        if (receiver == null) Debug.LogError("No NativeCommandReceiver");
                        else receiver.SendMessage("DispatchCommand", line);
                        break;
                    case "click": Click(rest); break;
                    case "tap":
                        var tapped = Target(rest, 2, out numbers);
                        if (tapped != null) Tap(tapped, numbers.Count > 0 ? numbers[0] : 0f);
                        break;
                    case "swipe":
                        var swiped = Target(rest, 3, out numbers);
                        if (swiped != null && numbers.Count == 2) Swipe(swiped, new Vector2(numbers[0], numbers[1]));
                        break;
                    case "pinch":
                        var direction = rest.Split(new[] { ' ' }, 2);
                        var pinched = Target(direction.Length > 1 ? direction[1] : string.Empty, 1, out numbers);
                        if (pinched != null) Pinch(pinched, direction[0] == "in");
                        break;
                    case "key":
                        KeyCode key;
                        var keyWords = rest.Split(' ');
                        if (!Enum.TryParse(keyWords[0], true, out key)) Console.WriteLine("unknown key " + keyWords[0]);
                        else Key(key, keyWords.Length > 1 ? float.Parse(keyWords[1], CultureInfo.InvariantCulture) : 0f);
                        break;
                    case "tilt":
                        var q = rest.Split(' ').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
                        UnityEngine.Input.gyro.attitude = new Quaternion(q[0], q[1], q[2], q[3]);
                        break;
                    case "see": if (!Vuforia.VuforiaStandIn.See(rest)) Console.WriteLine("no target named " + rest + " in view"); break;
                    case "lose": if (!Vuforia.VuforiaStandIn.Lose(rest)) Console.WriteLine("no target named " + rest); break;
                    case "wait": Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                    default: Console.WriteLine("unknown input: " + line); break;
                }
            }
            catch (Exception e) { Debug.LogException(e); }
            Frames(FramesPerLine);
        }

        private void Click(string rest)
        {
            List<float> n;
            var name = Name(rest, 1, out n);
            var index = n.Count > 0 ? (int)n[0] : 1;
            var buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.name == name && b.IsInteractable()).ToList();
            if (buttons.Count < index) { Console.WriteLine("no active button named " + name); return; }
            buttons[index - 1].OnPointerClick(new PointerEventData(EventSystem.current));
        }

        /// <summary>"NAME [N] NUMBERS": the N-th active object named NAME (from 1), and the trailing numbers after N.</summary>
        private static GameObject Target(string rest, int most, out List<float> numbers)
        {
            var name = Name(rest, most, out numbers);
            var index = 1;
            if (numbers.Count == most) { index = (int)numbers[0]; numbers.RemoveAt(0); }
            var found = Engine.LiveObjects().Where(g => g.activeInHierarchy && g.name == name).ToList();
            if (found.Count >= index) return found[index - 1];
            Console.WriteLine("no active object named " + name);
            return null;
        }

        /// <summary>The words before up to `most` trailing numbers, and those numbers.</summary>
        private static string Name(string rest, int most, out List<float> numbers)
        {
            var words = rest.Split(' ').ToList();
            numbers = new List<float>();
            float n;
            while (numbers.Count < most && words.Count > 1 && float.TryParse(words[words.Count - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out n))
            {
                numbers.Insert(0, n);
                words.RemoveAt(words.Count - 1);
            }
            return string.Join(" ", words);
        }

        /// <summary>A finger on the object, held that long: touch start, down each frame, up and simple tap; the mouse button
        /// at its screen point; raycasts hit its collider meanwhile; on a UI element, its pointer down, up and click.</summary>
        private static void Tap(GameObject go, float seconds)
        {
            var gesture = Touch(go, Vector2.zero, 1);
            var pointer = new PointerEventData(EventSystem.current) { position = gesture.position };
            Physics.Picked = go.GetComponent<Collider>();
            UnityEngine.Input.mousePosition = gesture.position;
            try
            {
                UnityEngine.Input.SetMouseButton(0, true);
                EasyTouch.Raise(EasyTouch.EvtType.On_TouchStart, gesture);
                foreach (var handler in go.GetComponents<IPointerDownHandler>()) handler.OnPointerDown(pointer);
                var end = Time.time + seconds;
                do { EasyTouch.Raise(EasyTouch.EvtType.On_TouchDown, gesture); Engine.Tick(); } while (Time.time < end);
                UnityEngine.Input.SetMouseButton(0, false);
                EasyTouch.Raise(EasyTouch.EvtType.On_TouchUp, gesture);
                EasyTouch.Raise(EasyTouch.EvtType.On_SimpleTap, gesture);
                foreach (var handler in go.GetComponents<IPointerUpHandler>()) handler.OnPointerUp(pointer);
                foreach (var handler in go.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(pointer);
                Engine.Tick();
            }
            finally
            {
                UnityEngine.Input.SetMouseButton(0, false);
                Physics.Picked = null;
            }
        }

        /// <summary>One finger from the object, moved by delta screen pixels: swipe and drag start, move and end.</summary>
        private static void Swipe(GameObject go, Vector2 delta)
        {
            EasyTouch.Raise(EasyTouch.EvtType.On_SwipeStart, Touch(go, Vector2.zero, 1));
            EasyTouch.Raise(EasyTouch.EvtType.On_DragStart, Touch(go, Vector2.zero, 1));
            Engine.Tick();
            EasyTouch.Raise(EasyTouch.EvtType.On_Swipe, Touch(go, delta, 1));
            EasyTouch.Raise(EasyTouch.EvtType.On_Drag, Touch(go, delta, 1));
            Engine.Tick();
            var end = Touch(go, Vector2.zero, 1);
            end.position += delta;
            EasyTouch.Raise(EasyTouch.EvtType.On_SwipeEnd, end);
            EasyTouch.Raise(EasyTouch.EvtType.On_DragEnd, end);
        }

        /// <summary>Two fingers on the object, closing (in) or opening (out) by PinchPixels, then lifted.</summary>
        private static void Pinch(GameObject go, bool closing)
        {
            EasyTouch.Raise(EasyTouch.EvtType.On_TouchStart2Fingers, Touch(go, Vector2.zero, 2));
            Engine.Tick();
            var pinch = Touch(go, Vector2.zero, 2);
            pinch.deltaPinch = PinchPixels;
            EasyTouch.Raise(closing ? EasyTouch.EvtType.On_PinchIn : EasyTouch.EvtType.On_PinchOut, pinch);
            Engine.Tick();
            EasyTouch.Raise(EasyTouch.EvtType.On_PinchEnd, Touch(go, Vector2.zero, 2));
        }

        public const float PinchPixels = 30f;

        /// <summary>A gesture on the object at its screen point (through the main camera), moved by delta.</summary>
        private static Gesture Touch(GameObject go, Vector2 delta, int fingers)
        {
            var camera = Camera.main;
            Vector2 point = camera != null ? camera.WorldToScreenPoint(go.transform.position) : go.transform.position;
            return new Gesture { position = point + delta, deltaPosition = delta, touchCount = fingers, pickedObject = go, pickedCamera = camera };
        }

        /// <summary>A keyboard key pressed, held that long (at least a frame), then released.</summary>
        private static void Key(KeyCode key, float seconds)
        {
            UnityEngine.Input.SetKey(key, true);
            try { Engine.Run(seconds); }
            finally { UnityEngine.Input.SetKey(key, false); }
        }

        /// <summary>Leaves the scene, as the app does when it is closed.</summary>
        public void Quit()
        {
            Engine.Reset();
            ProjectContext.Reset();
        }
    }
}
