// Issue: the Look scene, the shops, comments, photos and models around the device placed by its location, through the
// installers as the program joins them.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RENNOTIA.Town.Presenters;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Town.Tests
{
    /// <summary>
    /// Each test starts the Look scene on Data, then reads the views the scene placed or resolves
    /// ILookService from the scene's container.
    /// </summary>
    public class LookTests
    {
        // Coordinates exact in float (the service works in floats). From the device, 1/1024 degree is 108.589 m north and
        // 98.365 m east (great-circle); the area checked is longitude [101, 102) and latitude [25, 26).
        private const string Device = "{\"Longitude\":101.5,\"Latitude\":25.0625}";
        /// <summary>
        /// North and East each add 1/1024 = 0.0009765625 degrees to the device's latitude or
        /// longitude: 25.0625 + 0.0009765625 = 25.0634765625.
        /// </summary>
        private const string North = "\"Longitude\":101.5,\"Latitude\":25.0634765625";
        private const string East = "\"Longitude\":101.5009765625,\"Latitude\":25.0625";

        /// <summary>In the area: one shop (21) east, a comment north and a photo (a local file) east.</summary>
        internal static World Data(string location = Device)
        {
            var w = new World().File("location.json", location).File("StreamingAssets/Look/photo.jpg", "jpg")
                .Config("Shop", "[{\"id\":21,\"name\":\"Tea\",\"type\":\"2\",\"longitude\":101.5009765625,\"latitude\":25.0625,\"height\":3,\"rate\":4}]")
                .File("StreamingAssets/Look/Configs/Comments.json", "[{\"PointId\":31,\"Name\":\"Ann\",\"CommentDetail\":\"Lovely\",\"Altitude\":2," + North + "}]");
            // The photo entry needs a file URI to the jpg written above, built from the world's
            // directory.
            var photo = new System.Uri(System.IO.Path.Combine(w.Dir, "StreamingAssets/Look/photo.jpg")).AbsoluteUri;
            return w.File("StreamingAssets/Look/Configs/Photos.json", "[{\"PointId\":41,\"Name\":\"Gate\",\"PhotoPath\":\"" + photo + "\"," + East + "}]");
        }

        /// <summary>
        /// The container of the running scene, from which tests resolve the service its installers
        /// bound.
        /// </summary>
        private static DiContainer Container { get { return Object.FindObjectOfType<SceneContext>().Container; } }

        private static string Shown(Component view, string part) { return view.transform.Find(part).GetComponent<Text>().text; }

        /// <summary>
        /// Vectors count as equal within 0.01 in length; the failure message shows both.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual); }

        [Fact]
        public void EveryPointGetsAViewOrModelPlacedByItsDirectionDistanceAndAltitude()
        {
            using (var w = Data().Start("Look"))
            {
                Assert.True(Input.gyro.enabled && Input.compass.enabled);
                var shop = Object.FindObjectsOfType<TargetBusinessUIView>().Single();
                // East 98.365 m from the device and raised by the shop's height 3; 98.365 shows as
                // 98m, and rate 4 as four stars.
                Near(new Vector3(98.365f, 3, 0), shop.transform.position);
                Assert.Equal("98m", Shown(shop, "_distanceText"));
                Assert.Equal("★★★★", Shown(shop, "_starText"));
                // The comment is 108.589 m north, raised by its Altitude 2; the photo has no
                // altitude, so it sits at height 0.
                Near(new Vector3(0, 2, 108.589f), Object.FindObjectsOfType<TargetCommentUIView>().Single().transform.position);
                Near(new Vector3(98.365f, 0, 0), Object.FindObjectsOfType<TargetPhotoUIView>().Single().transform.position);
                // The five models of the area's built-in list, each at its point raised by its altitude.
                var service = Container.Resolve<ILookService>();
                // Models are the presenter's clones that carry no TargetUIView, which leaves the
                // point views out.
                var models = Object.FindObjectOfType<TargetPresenter>().transform.Cast<Transform>()
                    .Where(t => t.name.EndsWith("(Clone)") && t.GetComponent<TargetUIView>() == null).ToList();
                Assert.Equal(new[] { "SolarSystem", "Calabash", "Dragon", "Quaveza", "Galaxy" }, models.Select(m => m.name.Replace("(Clone)", "")));
                float distance;
                // The first model's expected place comes from the service itself plus 10 up, so
                // this checks placement, not the projection.
                Near(service.GetUnityPoint(101.5233841f, 25.0635688f, out distance) + Vector3.up * 10, models[0].position);
                Assert.Empty(w.Errors);
            }
        }

        [Fact]
        public void FacingNorthTheSecondOpenTurnsTheCameraByTheHeadingAcrossZero()
        {
            using (var w = Data().Start("Look"))
            {
                // Back, one second for the Entry scene, then command 2 opens Look a second time.
                w.Input("click _backButton", "wait 1", World.Command(2, ""));
                var camera = Object.FindObjectOfType<GyroCameraPresenter>().GyroCamera2;
                // Headings alternate between 358 and 2 for twelve frames; a plain average of the
                // numbers would be 180, whereas across north it is 0.
                for (int i = 0; i < 12; i++)
                {
                    Input.compass.magneticHeading = i % 2 == 0 ? 358f : 2f;
                    Engine.Tick();
                }
                Input.compass.magneticHeading = 0f;
                // fixedQuaternion is private, so it is read by reflection; within 1 degree of
                // identity means the heading came out near north.
                var heading = (Quaternion)camera.GetType().GetField("fixedQuaternion", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(camera);
                Assert.True(Quaternion.Angle(Quaternion.identity, heading) < 1f, heading.eulerAngles.ToString());
            }
        }

        [Fact]
        public void TappingAShopOpensItsDetail()
        {
            using (var w = Data().Start("Look"))
            {
                w.Input("click _detailButton");
                // The one shop's detail button logs its id, 21.
                Assert.True(w.Logged("ShopId:21"));
            }
        }

        [Fact]
        public void CommentsAndPhotosComeFromTheFilesInTheAreaAndFromTheBuiltInListsOutside()
        {
            using (var w = Data().Start("Look"))
            {
                Assert.Equal("Lovely", Shown(Object.FindObjectsOfType<TargetCommentUIView>().Single(), "_commentText"));
                Assert.Equal("Gate", Shown(Object.FindObjectsOfType<TargetPhotoUIView>().Single(), "_nameText"));
            }
            // A location outside the area falls back to the built-in lists: two comments, three
            // photos and four shops.
            using (var w = Data("{\"Longitude\":116.3357,\"Latitude\":40.0575}").Start("Look"))
            {
                Assert.Equal(new[] { "这里真是太好玩了!!!", "我的天堂耶一耶!!!" },
                    Object.FindObjectsOfType<TargetCommentUIView>().Select(v => Shown(v, "_commentText")));
                Assert.Equal(3, Object.FindObjectsOfType<TargetPhotoUIView>().Length);
                Assert.Equal(4, Object.FindObjectsOfType<TargetBusinessUIView>().Length);
            }
        }

        [Fact]
        public void BackLoadsTheEntryScene()
        {
            using (var w = Data().Start("Look"))
            {
                w.Input("click _backButton", "wait 1");
                Assert.Equal("Entry", w.ActiveScene);
                // The shell call text is matched whole, including the empty second argument.
                Assert.Contains("ShowNativeView(0, )", w.ShellCalls);
            }
        }

        [Fact]
        public void GetUnityPointPointsByTheRawDegreeDifferenceForTheShellsDistance()
        {
            using (var w = Data().Start("Look"))
            {
                var service = Container.Resolve<ILookService>();
                float distance;
                // Directly north, the point lies on +z and the distance is the same 108.589 m.
                Near(new Vector3(0, 0, 108.589f), service.GetUnityPoint(101.5, 25.0634765625, out distance));
                Assert.Equal(108.589f, distance, 2);
                // North-east by degrees, though a degree east is shorter here than a degree north.
                var point = service.GetUnityPoint(101.5, 25.0625, 101.5009765625, 25.0634765625, out distance);
                // 146.516 is sqrt(108.589² + 98.365²), the distance in metres, while the direction
                // takes equal degree steps and so comes out at 45 degrees.
                Assert.Equal(146.516f, distance, 2);
                Near(new Vector3(1, 0, 1).normalized * distance, point);
                // The device's own location gives the zero vector and zero distance.
                Assert.Equal(Vector3.zero, service.GetUnityPoint(101.5, 25.0625, out distance));
                Assert.Equal(0f, distance);
            }
        }

        [Fact]
        public void OnlyLocationsFlooredTo101And25AreInTheArea()
        {
            using (var w = Data().Start("Look"))
            {
                var service = Container.Resolve<ILookService>();
                // The lower corner 101,25 counts as inside, and 101.99,25.99 floors to the same.
                foreach (var inside in new[] { "101,25", "101.99,25.99" })
                {
                    // Each rewrite of location.json takes effect on the next call, without
                    // restarting the scene.
                    w.File("location.json", "{\"Longitude\":" + inside.Split(',')[0] + ",\"Latitude\":" + inside.Split(',')[1] + "}");
                    Assert.Equal(21, service.GetBusinessDatas().Single().PointId);
                }
                // Each of these floors one coordinate away from 101 or 25: 100.99 to 100, 102 to
                // 102, 24.99 to 24, 26 to 26.
                foreach (var outside in new[] { "100.99,25.5", "102,25.5", "101.5,24.99", "101.5,26" })
                {
                    w.File("location.json", "{\"Longitude\":" + outside.Split(',')[0] + ",\"Latitude\":" + outside.Split(',')[1] + "}");
                    // Outside the area the built-in list comes back, with point ids 0 to 3.
                    Assert.Equal(new[] { 0, 1, 2, 3 }, service.GetBusinessDatas().Select(p => p.PointId));
                }
            }
        }
    }
}
