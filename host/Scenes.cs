// The host's scene table: for each scene in the build, its installers and the components of its scene objects.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using RENNOTIA.Town.Controllers;
using RENNOTIA.Town.Installers;
using RENNOTIA.Town.Presenters;
using RENNOTIA.Town.VoidAR;

namespace Town.Host
{
    /// <summary>
    /// Player calls Register before SceneManager.LoadScene, so the start scene's entry is already
    /// in the table when it loads.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            // Each scene's first object is its SceneContext, which carries that scene's installer.
            SceneManager.Register("Entry", new SceneObject("SceneContext", typeof(SceneContext), typeof(EntryInstaller)));
            SceneManager.Register("Load", new SceneObject("SceneContext", typeof(SceneContext), typeof(LoadInstaller)));
            // When Game's AR camera object is set up, AddBackground gives it the background quad
            // as its first child.
            SceneManager.Register("Game",
                new SceneObject("SceneContext", typeof(SceneContext), typeof(GameInstaller)),
                new SceneObject("ARCamera", typeof(Camera), typeof(VoidARCamera)) { Setup = AddBackground },
                new SceneObject("Canvas", typeof(Canvas)));
            // Scan's AR camera is the Vuforia behaviour alone, with no Camera component and no
            // background quad.
            SceneManager.Register("Scan",
                new SceneObject("SceneContext", typeof(SceneContext), typeof(ScanInstaller)),
                new SceneObject("ARCamera", typeof(Vuforia.VuforiaBehaviour)),
                new SceneObject("ScanPresenter", typeof(ScanPresenter)));
            SceneManager.Register("Photo",
                new SceneObject("SceneContext", typeof(SceneContext), typeof(PhotoInstaller)),
                new SceneObject("PhotoPresenter", typeof(PhotoPresenter)),
                // PhotoPresenter places models on the markerless tracker.
                new SceneObject("ARCamera", typeof(Camera), typeof(VoidARCamera))
                {
                    Setup = go => { AddBackground(go); go.GetComponent<VoidARCamera>().Marker = VoidARCamera.MarkerType.Markerless; }
                },
                new SceneObject("Canvas", typeof(Canvas)));
            // The gyro camera under GyroCameraPresenter's object is also the AR camera.
            SceneManager.Register("Look",
                new SceneObject("SceneContext", typeof(SceneContext), typeof(LookInstaller)),
                new SceneObject("Camera", typeof(GyroCameraPresenter))
                {
                    Setup = go => go.GetComponent<GyroCameraPresenter>().GyroCamera2.gameObject.AddComponent<Vuforia.VuforiaBehaviour>()
                });
            // The Main object's Setup sets this, and TestController's Setup reads it, so Main has
            // to stay listed before TestController; otherwise AddGameButtons gets a null canvas.
            GameObject main = null;
            SceneManager.Register("Test",
                new SceneObject("SceneContext", typeof(SceneContext), typeof(TestInstaller)),
                new SceneObject("ARCamera", typeof(Camera), typeof(VoidARCamera)) { Setup = AddBackground },
                new SceneObject("Main", typeof(Canvas)) { Setup = go => main = go },
                new SceneObject("GameCanvas"),
                new SceneObject("TestController", typeof(TestController)) { Setup = go => AddGameButtons(go, main) });
        }

        /// <summary>The AR camera's first child: the quad its video background is drawn on.</summary>
        private static void AddBackground(GameObject camera)
        {
            // The quad gets a MeshFilter and a MeshRenderer, but no mesh or material is set here.
            var background = new GameObject("Background", typeof(MeshFilter), typeof(MeshRenderer)).transform;
            // False keeps the quad's local transform, so it sits at the camera's origin instead of
            // keeping a world position.
            background.SetParent(camera.transform, false);
            background.SetAsFirstSibling();
        }

        /// <summary>The Test scene's inspector data: one game button a bundle in StreamingAssets/Assetbundle/Android, on the
        /// "Main" canvas (hidden while a game runs).</summary>
        private static void AddGameButtons(GameObject go, GameObject canvas)
        {
            var controller = go.GetComponent<TestController>();
            var folder = Path.Combine(Application.streamingAssetsPath, "Assetbundle", "Android");
            // Without the folder, the controller's lists stay empty and the Test scene gets no
            // game buttons.
            if (!Directory.Exists(folder)) return;
            // Sorting the paths keeps the button order independent of the order in which the file
            // system lists the files.
            foreach (var file in Directory.GetFiles(folder, "*.assetbundle").OrderBy(f => f))
            {
                // For example, .../Android/farm.assetbundle gives farm, which names both the
                // button and the bundle path, so the input line "click farm" presses it.
                var name = Path.GetFileNameWithoutExtension(file);
                var button = new GameObject(name, typeof(Button));
                button.transform.SetParent(canvas.transform, false);
                // The two lists are filled in step, so button i goes with bundle name i.
                controller.GameButtons.Add(button.GetComponent<Button>());
                controller.GameBundlePaths.Add(name);
            }
        }
    }
}
