/*
 * iOS implementation of the native service, calling C functions that are linked into the app
 * binary through DllImport("__Internal"). Each public method passes its arguments straight
 * through, turning enums into ints, and returns what the native side returns. There is no
 * availability check here, unlike the Android version.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace RENNOTIA.Town.Services
{
    public class NativeServiceIOS : INativeService
    {
        /// <summary>
        /// "__Internal" tells Unity to resolve these functions from the app's own statically linked
        /// code instead of a separate library.
        /// </summary>
        [DllImport("__Internal")]
        private static extern void _savePhoto(string path);

        [DllImport("__Internal")]
        private static extern string _getWorkingActivate();


        [DllImport("__Internal")]
        private static extern int _getProjectId();


        [DllImport("__Internal")]
        private static extern void _showNativeView(int nativeViewType, string data);


        /// <summary>
        /// Returns the config JSON for the given type number; the managed side hands it to Json.NET
        /// as is.
        /// </summary>
        [DllImport("__Internal")]
        private static extern string _getConfig(int configType);


        [DllImport("__Internal")]
        private static extern string _getCurrentLocation();

        [DllImport("__Internal")]
        private static extern double _getDistanceBetweenTwoPoint(double point1Lat, double point1Lng, double point2Lat, double point2Lng);


        [DllImport("__Internal")]
        private static extern void _shareImage(string platform, string path, string title, string text);


        [DllImport("__Internal")]
        private static extern void _raiseUserEvent(int eventType, string eventData);


        [DllImport("__Internal")]
        private static extern string _getTestTrophy();




        public string GetWorkingActivate()
        {
            Debug.Log("NativeMethod_iOS:GetWorkingActivate");
            return _getWorkingActivate();
        }

        /// <summary>
        /// The native save returns nothing, so this always reports true whatever the native side
        /// did.
        /// </summary>
        public bool SavePhotoToAlbum(string path)
        {
            Debug.Log("NativeMethod_iOS:SavePhotoToAlbum");
            _savePhoto(path);
            return true;
        }

        public double GetDistanceBetweenTwoPoint(double point1Lat, double point1Lng, double point2Lat, double point2Lng)
        {
            // Arguments go to the native side in the same latitude, longitude, latitude, longitude
            // order as the interface.
            return _getDistanceBetweenTwoPoint(point1Lat, point1Lng, point2Lat, point2Lng);
        }

        public void ShareImage(string platform, string path, string title, string text)
        {

            Debug.Log("NativeMethod_iOS:ShareImage");
            _shareImage(platform, path, title, text);

        }

        public string GetConfig(ConfigType configType)
        {
            // The enum is sent as its int value, so the native code must use the same numbering as
            // ConfigType.
            return _getConfig((int)configType);

        }

        public string GetCurrentLocation()
        {

            return _getCurrentLocation();
        }

        public void ShowNativeView(NativeViewType nativeViewType, string data)
        {
            // View type is sent as an int together with the raw data string.
            _showNativeView((int)nativeViewType, data);
        }

        public int GetProjectId()
        {
            return _getProjectId();

        }

        public void RaiseUserEvent(UserEventType eventType,string eventData)
        {
            Debug.Log("NativeMethod_iOS:RaiseUserEvent");

            // Event type is sent as an int together with the raw event data string.
            _raiseUserEvent((int)eventType, eventData);

        }

        public string GetTestTrophy()
        {
            // Unlike the Android fallback, no default is supplied here; whatever string the native
            // side returns is passed on.
            return _getTestTrophy();

        }
    }
}
