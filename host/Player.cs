// The host's player: sets the platform and paths, installs ProjectInstaller, loads a scene from the scene table,
// and turns input lines into what the shell, the user or the AR camera would do.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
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

        /// <summary>One input line: a shell command (JSON), click NAME [N], see NAME, lose NAME or wait SECONDS.</summary>
        public void Input(string line)
        {
            var words = line.Split(new[] { ' ' }, 2);
            var rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (line.StartsWith("{") ? "{" : words[0])
            {
                case "{":
                    var receiver = GameObject.Find("NativeCommandReceiver");
                    if (receiver == null) Debug.LogError("No NativeCommandReceiver");
                    else receiver.SendMessage("DispatchCommand", line);
                    break;
                case "click": Click(rest); break;
                case "see": if (!Vuforia.VuforiaStandIn.See(rest)) Console.WriteLine("no target named " + rest + " in view"); break;
                case "lose": if (!Vuforia.VuforiaStandIn.Lose(rest)) Console.WriteLine("no target named " + rest); break;
                case "wait": Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                default: Console.WriteLine("unknown input: " + line); break;
            }
            Frames(FramesPerLine);
        }

        private void Click(string rest)
        {
            var last = rest.LastIndexOf(' ');
            int n;
            if (last < 0 || !int.TryParse(rest.Substring(last + 1), out n)) { n = 1; last = rest.Length; }
            var name = rest.Substring(0, last);
            var buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.name == name && b.IsInteractable()).ToList();
            if (buttons.Count < n) { Console.WriteLine("no active button named " + name); return; }
            buttons[n - 1].OnPointerClick(new PointerEventData(EventSystem.current));
        }

        /// <summary>Leaves the scene, as the app does when it is closed.</summary>
        public void Quit()
        {
            Engine.Reset();
            ProjectContext.Reset();
        }
    }
}
