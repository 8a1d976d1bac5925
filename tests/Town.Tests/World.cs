// Test helper: a data folder for the shell stand-in, the program started on it by the host's Player, and what it logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using RENNOTIA.Town.Services;
using Town.Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Town.Tests
{
    public sealed class World : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "town-test-" + Guid.NewGuid().ToString("N"));
        public readonly List<string> Logs = new List<string>();
        public Player Player;

        public World()
        {
            Directory.CreateDirectory(Dir);
            Application.logMessageReceived += OnLog;
        }

        private void OnLog(string condition, string stackTrace, LogType type) { Logs.Add(type + ": " + condition); }

        public World Config(string name, string json) { return File("config/" + name + ".json", json); }

        public World File(string relativePath, string content)
        {
            var path = Path.Combine(Dir, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            System.IO.File.WriteAllText(path, content);
            return this;
        }

        public string Persistent(string relativePath) { return Path.Combine(Dir, "persistent", relativePath); }

        public World Start(string scene = "Entry")
        {
            // The scene back stack and source data are static in SceneService: each test starts from a fresh app.
            var type = typeof(SceneService);
            ((Stack<string>)type.GetField("_sceneStack", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            type.GetField("_currentScene", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "Entry");
            type.GetField("_sourceData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, string.Empty);
            Player = new Player(Dir, scene);
            return this;
        }

        public World Input(params string[] lines)
        {
            foreach (var line in lines) Player.Input(line);
            return this;
        }

        /// <summary>Configs and a placeholder bundle for one game (interactive 12, project 7) whose root component is the given type;
        /// further lines name children of the prefab with their components ("Child/Path=Full.Type.Name").</summary>
        public World Game(string rootType, params string[] prefabLines)
        {
            File("project-id", "7");
            Config("Interactive", "[{\"Id\":12,\"Name\":\"Game\",\"ResourceId\":3,\"Trophies\":[]}]");
            Config("Game", "[{\"Id\":3,\"FileName\":\"game.bundle\"}]");
            return File("persistent/projects/project_7/game/game.bundle", rootType + "\n" + string.Join("\n", prefabLines));
        }

        /// <summary>The shell's LoadGame command for the game set up by Game(...).</summary>
        public World LoadGame() { return Input(Command(3, "{\"InteractiveId\":12}")); }

        /// <summary>Errors and exceptions logged so far.</summary>
        public List<string> Errors { get { return Logs.Where(l => l.StartsWith("Error") || l.StartsWith("Exception")).ToList(); } }

        /// <summary>Errors beside the AR SDK's refused app key (its licence check, refused on purpose).</summary>
        public List<string> Faults { get { return Errors.Where(e => e != "Error: Void AR App Key Error!").ToList(); } }

        public static string Command(int code, string data) { return Newtonsoft.Json.JsonConvert.SerializeObject(new { Code = code, Data = data }); }

        public List<string> ShellCalls { get { return NativeShell.AndroidPlugin.Calls; } }
        public bool Logged(string fragment) { return Logs.Any(l => l.Contains(fragment)); }
        public string ActiveScene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }
        public string SourceData { get { return new SceneService(null, null, null, null, null).SourceData; } }

        public void Dispose()
        {
            Player?.Quit();
            Application.logMessageReceived -= OnLog;
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
