using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace RENNOTIA.Town.Services
{
    /// <summary>
    /// INativeService 测试实现，用于描述接口的具体工作
    /// </summary>
    public class NativeServiceSubstitute : INativeService
    {
        /// <summary>
        /// Nothing to set up, because no method keeps any state.
        /// </summary>
        public NativeServiceSubstitute()
        {
        }

        /// <summary>
        /// Fixed JSON array of activation entries, each with Id, Name, InteractiveId, LocationId,
        /// Radius and empty beacon fields. InteractiveId runs in order from 10000 to 10042, and
        /// several entries share each LocationId, so code that groups by location sees more than
        /// one item per place.
        /// </summary>
        public string GetWorkingActivate()
        {
            return "[{\"Id\":114,\"Name\":\"开天辟地\",\"InteractiveId\":10000,\"LocationId\":26,\"Radius\":20,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":109,\"Name\":\"示例景区介绍视频\",\"InteractiveId\":10001,\"LocationId\":26,\"Radius\":10000,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":145,\"Name\":\"示例公司介绍视频3\",\"InteractiveId\":10002,\"LocationId\":26,\"Radius\":10000,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":129,\"Name\":\"\",\"InteractiveId\":10003,\"LocationId\":26,\"Radius\":10,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":115,\"Name\":\"彝族刺绣\",\"InteractiveId\":10004,\"LocationId\":27,\"Radius\":50,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":98,\"Name\":\"\",\"InteractiveId\":10005,\"LocationId\":27,\"Radius\":30,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":116,\"Name\":\"彝族历法\",\"InteractiveId\":10006,\"LocationId\":28,\"Radius\":50,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":138,\"Name\":\"碎片1\",\"InteractiveId\":10007,\"LocationId\":28,\"Radius\":50,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":139,\"Name\":\"碎片2\",\"InteractiveId\":10008,\"LocationId\":28,\"Radius\":50,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":140,\"Name\":\"碎片3\",\"InteractiveId\":10009,\"LocationId\":28,\"Radius\":50,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":141,\"Name\":\"碎片4\",\"InteractiveId\":10010,\"LocationId\":28,\"Radius\":50,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":142,\"Name\":\"碎片5\",\"InteractiveId\":10011,\"LocationId\":28,\"Radius\":50,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":143,\"Name\":\"碎片6\",\"InteractiveId\":10012,\"LocationId\":28,\"Radius\":50,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":144,\"Name\":\"碎片7\",\"InteractiveId\":10013,\"LocationId\":28,\"Radius\":50,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":100,\"Name\":\"\",\"InteractiveId\":10014,\"LocationId\":28,\"Radius\":30,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":177,\"Name\":\"跳舞姑娘\",\"InteractiveId\":10015,\"LocationId\":29,\"Radius\":200,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":166,\"Name\":\"示例公司宣传视频\",\"InteractiveId\":10016,\"LocationId\":29,\"Radius\":50,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":176,\"Name\":\"未命名增强\",\"InteractiveId\":10017,\"LocationId\":29,\"Radius\":10000,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":132,\"Name\":\"增强1\",\"InteractiveId\":10018,\"LocationId\":30,\"Radius\":100,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":133,\"Name\":\"增强2\",\"InteractiveId\":10019,\"LocationId\":30,\"Radius\":100,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":134,\"Name\":\"增强3\",\"InteractiveId\":10020,\"LocationId\":30,\"Radius\":100,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":135,\"Name\":\"增强4\",\"InteractiveId\":10021,\"LocationId\":30,\"Radius\":100,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":136,\"Name\":\"增强5\",\"InteractiveId\":10022,\"LocationId\":30,\"Radius\":100,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":137,\"Name\":\"增强6\",\"InteractiveId\":10023,\"LocationId\":\r\n30,\"Radius\":100,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":170,\"Name\":\"示例景区介绍视频\",\"InteractiveId\":10024,\"LocationId\":30,\"Radius\":50,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":171,\"Name\":\"彝族庙会表演视频\",\"InteractiveId\":10025,\"LocationId\":30,\"Radius\":50,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":172,\"Name\":\"示例景区介绍视频2\",\"InteractiveId\":10026,\"LocationId\":30,\"Radius\":50,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":175,\"Name\":\"示例景区介绍视频3\",\"InteractiveId\":10027,\"LocationId\":30,\"Radius\":50,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":102,\"Name\":\"\",\"InteractiveId\":10028,\"LocationId\":30,\"Radius\":30,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":118,\"Name\":\"六祖传说\",\"InteractiveId\":10029,\"LocationId\":31,\"Radius\":20,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":173,\"Name\":\"射日\",\"InteractiveId\":10030,\"LocationId\":31,\"Radius\":50,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":178,\"Name\":\"跳舞姑娘\",\"InteractiveId\":10031,\"LocationId\":31,\"Radius\":200,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":162,\"Name\":\"六祖碎片1\",\"InteractiveId\":10032,\"LocationId\":31,\"Radius\":50,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":163,\"Name\":\"六祖碎片2\",\"InteractiveId\":10033,\"LocationId\":31,\"Radius\":50,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":164,\"Name\":\"六祖碎片3\",\"InteractiveId\":10034,\"LocationId\":31,\"Radius\":50,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":165,\"Name\":\"六祖碎片4\",\"InteractiveId\":10035,\"LocationId\":31,\"Radius\":50,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":169,\"Name\":\"彝人部落表演\",\"InteractiveId\":10036,\"LocationId\":31,\"Radius\":50,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":130,\"Name\":\"\",\"InteractiveId\":10037,\"LocationId\":31,\"Radius\":10,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":120,\"Name\":\"葫芦传说\",\"InteractiveId\":10038,\"LocationId\":32,\"Radius\":50,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":105,\"Name\":\"\",\"InteractiveId\":10039,\"LocationId\":32,\"Radius\":30,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":121,\"Name\":\"神圣之火\",\"InteractiveId\":10040,\"LocationId\":33,\"Radius\":20,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":124,\"Name\":\"\",\"InteractiveId\":10041,\"LocationId\":33,\"Radius\":10,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"},{\"Id\":168,\"Name\":\"酒吧夜间弹唱表演\",\"InteractiveId\":10042,\"LocationId\":34,\"Radius\":50,\"BeaconLocalName\":\"\",\"BeaconUUID\":\"\",\"BeaconMajor\":\"\",\"BeaconMinor\":\"\"}]";
        }

        public bool SavePhotoToAlbum(string path)
        {
            Debug.Log("NativeMethod_Substitute:SavePhotoToAlbum");

            // Always false, so callers take their failure path for saving a photo.
            return false;
        }

        public string GetCurrentLocation()
        {
            // Fixed position JSON with latitude, longitude and altitude keys, so
            // location-dependent code sees the same coordinates on every call.
            string locationstr = "{\"latitude\":25.063703,\"longitude\":101.523207,\"altitude\":4.9E-324}";
            return locationstr;

        }

        /// <summary>
        /// Great-circle distance in metres by the haversine formula, taking inputs in degrees.
        /// </summary>
        public double GetDistanceBetweenTwoPoint(double point1Lat, double point1Lng, double point2Lat, double point2Lng)
        {
            double a, b, r;
            // Earth radius in metres (the WGS84 equatorial radius), so the result is in metres.
            r = 6378137;
            // Both latitudes are turned into radians because the cosines below need radians.
            point1Lat = point1Lat * System.Math.PI / 180.0;
            point2Lat = point2Lat * System.Math.PI / 180.0;
            a = point1Lat - point2Lat;
            // The longitude difference is taken in degrees first and then turned into radians.
            b = (point1Lng - point2Lng) * System.Math.PI / 180.0;

            double d;
            double sa2, sb2;
            sa2 = System.Math.Sin(a / 2.0);
            sb2 = System.Math.Sin(b / 2.0);
            // Example: (0, 0) to (1, 0) gives a = 0.017453 and b = 0, so sa2 = 0.0087265 and d = 2
            // × 6378137 × asin(0.0087265) ≈ 111,319 m; identical points give 0.
            d = 2 * r * System.Math.Asin(System.Math.Sqrt(sa2 * sa2 + System.Math.Cos(point1Lat) * System.Math.Cos(point2Lat) * sb2 * sb2));
            return d;
        }

        public void ShareImage(string platform, string path, string title, string text)
        {
            // Only logs; no image is shared.
            Debug.Log("NativeMethod_Substitute:ShareImage");

        }

        public string GetConfig(ConfigType configType)
        {

            // Every config type not handled below returns this empty string.
            string json = string.Empty;

            switch (configType)
            {
                // Interactive images get the empty string, the same as the default case.
                case ConfigType.InteractiveImage:
                    break;
                case ConfigType.Interactive:
                    {
                        List<InteractiveItem> items = new List<InteractiveItem>();
                        // Serializing an empty list gives "[]", so the interactive items list
                        // loads as an empty list rather than null.
                        json = JsonConvert.SerializeObject(items);


                    }
                    break;
                default:
                    break;
            }

            // The caller receives either "[]" or an empty string, never real config data.
            return json;


        }

        public void ShowNativeView(NativeViewType nativeViewType, string data)
        {
            // Only logs; no view is shown and the data argument is ignored.
            Debug.Log("NativeMethod_Substitute:ShowNativeView");

        }

        public int GetProjectId()
        {
            // Fixed project id 0, the same value the Android version returns when its plugin is
            // missing.
            return 0;
        }

        /// <summary>
        /// Does nothing; user events are dropped.
        /// </summary>
        public void RaiseUserEvent(UserEventType eventType, string eventData)
        {

        }

        public string GetTestTrophy()
        {
            // Returns "1", while the Android fallback returns "0", so trophy test behaviour
            // differs between the two.
            return "1";
        }
    }
}
