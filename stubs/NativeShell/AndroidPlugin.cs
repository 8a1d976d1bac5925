// Stand-in for the phone shell's Java plugin com.alvolio.XiyouAR.SelneTec.AndroidPlugin, answered from a data folder:
// config/<ConfigType name>.json, project-id, activations.json, location.json, test-trophy; the views, events and shares it
// is asked for are printed (and kept in Calls); SavePhotoToAlbum copies the photo into album/.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace NativeShell
{
    public class AndroidPlugin
    {
        public const string ClassName = "com.alvolio.XiyouAR.SelneTec.AndroidPlugin";
        // The shell's numbering of its configs (the app's ConfigType must stay in step with it).
        private static readonly string[] ConfigNames =
        {
            "Location", "Activate", "Interactive", "Debris", "Trophy", "ImageText", "Recognition",
            "Model", "Game", "Thumbnail", "Video", "Shop", "InteractiveImage"
        };

        private static AndroidPlugin _instance;
        private readonly string _dataDir;

        /// <summary>What the app asked the shell for, one line a call.</summary>
        public static readonly List<string> Calls = new List<string>();

        private AndroidPlugin(string dataDir) { _dataDir = dataDir; }

        /// <summary>Registers the plugin for AndroidJavaClass, answering from the given data folder.</summary>
        public static void Install(string dataDir)
        {
            _instance = new AndroidPlugin(dataDir);
            Calls.Clear();
            AndroidJavaObject.Register(ClassName, null, new Statics());
        }

        public class Statics
        {
            public AndroidPlugin getInstance() { return _instance; }
        }

        private string Read(string file, string fallback)
        {
            var path = Path.Combine(_dataDir, file);
            return File.Exists(path) ? File.ReadAllText(path).Trim() : fallback;
        }

        private void Record(string call)
        {
            Calls.Add(call);
            Console.WriteLine("[shell] " + call);
        }

        public string GetConfig(int configType)
        {
            var name = configType >= 0 && configType < ConfigNames.Length ? ConfigNames[configType] : configType.ToString();
            return Read(Path.Combine("config", name + ".json"), string.Empty);
        }

        public int GetProjectId() { return int.Parse(Read("project-id", "0")); }
        public string GetWorkingActivate() { return Read("activations.json", "[]"); }
        public string GetCurrentLocation() { return Read("location.json", string.Empty); }
        public string GetTestTrophy() { return Read("test-trophy", "0"); }

        /// <summary>Great-circle distance in metres.</summary>
        public double GetDistanceBetweenTwoPoint(double lat1, double lng1, double lat2, double lng2)
        {
            const double R = 6371000.0, rad = Math.PI / 180.0;
            double dLat = (lat2 - lat1) * rad, dLng = (lng2 - lng1) * rad;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1 * rad) * Math.Cos(lat2 * rad) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return 2 * R * Math.Asin(Math.Min(1.0, Math.Sqrt(a)));
        }

        public void ShowNativeView(int viewType, string data) { Record("ShowNativeView(" + viewType + ", " + data + ")"); }
        public void RaiseUserEvent(int eventType, string data) { Record("RaiseUserEvent(" + eventType + ", " + data + ")"); }
        public void ShareImage(string platform, string path, string title, string text)
        {
            Record("ShareImage(" + platform + ", " + path + ", " + title + ", " + text + ")");
        }
        public bool SavePhotoToAlbum(string path)
        {
            Record("SavePhotoToAlbum(" + path + ")");
            if (!File.Exists(path)) return false;
            var album = Path.Combine(_dataDir, "album");
            Directory.CreateDirectory(album);
            File.Copy(path, Path.Combine(album, Path.GetFileName(path)), true);
            return true;
        }
    }
}
