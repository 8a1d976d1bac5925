/*
 * Android implementation of the native service, forwarding each call to a Java plugin singleton
 * through Unity's AndroidJavaObject interop. The constructor obtains the singleton once by calling
 * its static getInstance method, and every public method first checks that the instance is
 * non-null. When the plugin is missing, each method returns a fixed fallback instead of calling
 * it: an empty string for text results, false for saving a photo, -1 for distance, 0 for the
 * project id, "0" for the test trophy, and nothing at all for the void calls. Enum arguments are
 * passed to Java as their int values.
 */
using UnityEngine;
namespace RENNOTIA.Town.Services
{
    /// <summary>
    ///  NativeMethod接口具体实现 for Android
    /// </summary>
    public class NativeServiceAndroid : INativeService
    {
        /// <summary>
        /// Fully qualified Java class name; it must match the plugin's package and class exactly or
        /// the lookup fails.
        /// </summary>
        private const string AlvolioAndroidPluginClass = "com.alvolio.XiyouAR.SelneTec.AndroidPlugin";
        /// <summary>
        /// Java method names below are matched by string at run time, so a renamed Java method only
        /// fails when it is called.
        /// </summary>
        private const string GetInstanceMethod = "getInstance";
        private const string GetWorkingActivateMethod = "GetWorkingActivate";
        private const string SavePhotoMethod = "SavePhotoToAlbum";
        private const string GetCurrentLocationMethod = "GetCurrentLocation";
        private const string GetDistanceBetweenTwoPointMethod = "GetDistanceBetweenTwoPoint";
        private const string ShareImgMethod = "ShareImage";
        private const string ShowNativeViewMethod = "ShowNativeView";
        private const string GetConfigMethod = "GetConfig";
        private const string GetProjectIdMethod = "GetProjectId";
        private const string RaiseUserEventMethod = "RaiseUserEvent";
        private const string GetTestTrophyMethod = "GetTestTrophy";

        /// <summary>
        /// Stays null if getInstance returned null, which sends every method to its fallback path.
        /// </summary>
        private AndroidJavaObject _pluginInstance;

        /// <summary>
        /// The plugin instance is fetched once here and reused by every method; it is not fetched
        /// again later.
        /// </summary>
        public NativeServiceAndroid()
        {
            AndroidJavaClass androidPluginClass = new AndroidJavaClass(AlvolioAndroidPluginClass);
            _pluginInstance = androidPluginClass.CallStatic<AndroidJavaObject>(GetInstanceMethod);
        }
        public string GetWorkingActivate()
        {

            if (CheckPluginAvailable())
            {
                return _pluginInstance.Call<string>(GetWorkingActivateMethod);
            }


            // An empty string rather than null, so callers that parse the result see empty text.
            return string.Empty;
        }

        public bool SavePhotoToAlbum(string path)
        {
            if (CheckPluginAvailable())
            {
                Debug.Log("NativeMethod_Android:SavePhotoToAlbum");
                return _pluginInstance.Call<bool>(SavePhotoMethod, path);
            }

            return false;
        }

        public string GetCurrentLocation()
        {
            if (CheckPluginAvailable())
            {
                return _pluginInstance.Call<string>(GetCurrentLocationMethod);
            }

            return string.Empty;
        }

        public double GetDistanceBetweenTwoPoint(double point1Lat, double point1Lng, double point2Lat, double point2Lng)
        {
            if (CheckPluginAvailable())
            {
                // All four coordinates are passed as doubles in latitude, longitude, latitude,
                // longitude order.
                return _pluginInstance.Call<double>(GetDistanceBetweenTwoPointMethod, point1Lat, point1Lng, point2Lat, point2Lng);
            }

            // -1 marks "no plugin", since a real distance is never negative.
            return -1;
        }

        public void ShareImage(string platform, string path, string title, string text)
        {
            if (CheckPluginAvailable())
            {
                Debug.Log("NativeMethod_Android:ShareImage");
                _pluginInstance.Call(ShareImgMethod, platform, path, title, text);
            }
        }

        /// <summary>
        /// Logs and reports false when the plugin is missing; every public method calls this first.
        /// </summary>
        private bool CheckPluginAvailable()
        {
            if (_pluginInstance == null)
            {
                Debug.Log("Error! Plugin is Empty");
                return false;
            }
            return true;
        }

        public string GetConfig(ConfigType configType)
        {
            if (CheckPluginAvailable())
            {
                Debug.Log("NativeMethod_Android:GetConfig");
                // The enum is sent as its int value, so the numbering must agree with what the
                // Java side expects.
                return _pluginInstance.Call<string>(GetConfigMethod, (int)configType);

            }


            return string.Empty;

        }

        public void ShowNativeView(NativeViewType nativeViewType, string data)
        {
            if (CheckPluginAvailable())
            {
                Debug.Log("NativeMethod_Android:ShowNativeView" + data);
                _pluginInstance.Call(ShowNativeViewMethod, (int)nativeViewType, data);
            }
        }

        public int GetProjectId()
        {
            if (CheckPluginAvailable())
            {
                Debug.Log("NativeMethod_Android:GetProjectId");
                return _pluginInstance.Call<int>(GetProjectIdMethod);

            }

            // 0 is the fallback project id when there is no plugin.
            return 0;
        }

        public void RaiseUserEvent(UserEventType eventType, string eventData)
        {

            if (CheckPluginAvailable())
            {
                Debug.Log("NativeMethod_Android:RaiseUserEvent" + eventData);

                // Event type is sent as its int value together with the raw event data string.
                _pluginInstance.Call(RaiseUserEventMethod, (int)eventType, eventData);

            }

        }

        public string GetTestTrophy()
        {
            if (CheckPluginAvailable())
            {
                return _pluginInstance.Call<string>(GetTestTrophyMethod);
            }
            // Fallback is the string "0", unlike the empty string used by the other string
            // methods.
            return "0";
        }
    }
}
