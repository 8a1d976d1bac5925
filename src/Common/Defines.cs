/*
 * Holds the app's shared string constants in nested static classes grouped by use: game and
 * interaction names, resource file names and path format strings, storage keys, scene names, share
 * targets, a tag name, web API endpoint names and web parameter keys. Every member is const, so
 * its value is copied into each caller at compile time, and a changed value only reaches callers
 * that are rebuilt. Nothing here holds state or runs code.
 */
namespace RENNOTIA.Town.Common
{
    /// <summary>
    /// Defines.
    /// </summary>
    public static class Defines
    {
        /// <summary>
        /// Game identifiers; each value is spelled the same as its field name.
        /// </summary>
        public static class GameName
        {
            public const string DancingGirl = "DancingGirl";
            public const string ShootSun = "ShootSun";
        }

        /// <summary>
        /// Names for interaction kinds, matching the InteractiveType members by field name except
        /// None and ImageText, which have no entry here.
        /// </summary>
        public static class InteractiveTypeName
        {
            public const string Game = "游戏";
            public const string Model = "模型";
            public const string Video = "视频";
            public const string Audio = "音频";
            public const string Sign = "签到";
            public const string Discover = "探索";
        }

        /// <summary>
        /// JSON manifest file names, composite format strings for resource paths, a checksum suffix
        /// and a URL scheme prefix.
        /// </summary>
        public static class PathFormatter
        {
            // file name
            public const string FileAudio = "audio.json";
            public const string FileSound = "sound.json";
            public const string FileGame = "game.json";
            public const string FileMap = "map.json";
            public const string FileModelIOS = "model_ios.json";
            /// <summary>
            /// Models and games have separate iOS and Android manifests, as do FileGameIOS and
            /// FileGameAndroid, while FileGame has no platform suffix.
            /// </summary>
            public const string FileModelAndroid = "model_android.json";
            public const string FileVideo = "video.json";
            public const string FileIcon = "icon.json";
            public const string FilePhoto = "photo.json";
            public const string FileThumbnail = "thumbnail.json";
            public const string FileIntroduce = "introduce.json";
            public const string FileLocation = "location.json";
            public const string FileInteractive = "interactive.json";
            public const string FileActivate = "activate.json";
            public const string FileInteractiveImage = "interactive_image.json";
            public const string FileInteractiveModel = "interactive_model.json";
            public const string FileInteractiveFace = "interactive_face.json";
            public const string FileRecognizeImage = "recognize_image.json";
            public const string FileGameIOS = "game_ios.json";
            public const string FileGameAndroid = "game_android.json";
            public const string FileRecognizeFace = "recognize_face.json";
            public const string FileWay = "way.json";
            public const string FileTrophy = "trophy.json";
            public const string FileMedal = "medal.json";
            public const string FileDebris = "debris.json";

            // resource path
            public const string PosterResourcePath = "{0}/projects/poster_{1}.png";
            /// <summary>
            /// Use with string.Format: {0} is the leading directory, {1} the project identifier and
            /// {2} the file name; for example "root", 7 and "a.mp3" give
            /// "root/projects/project_7/audio/a.mp3". The other per-project paths below use the
            /// same three-argument layout.
            /// </summary>
            public const string AudioResourcePath = "{0}/projects/project_{1}/audio/{2}";
            public const string SoundResourcePath = "{0}/projects/project_{1}/sound/{2}";
            public const string MapResourcePath = "{0}/projects/project_{1}/map/{2}";
            public const string ModelResourcePath = "{0}/projects/project_{1}/model/{2}";
            public const string VideoResourcePath = "{0}/projects/project_{1}/video/{2}";
            public const string IconResourcePath = "{0}/projects/project_{1}/icon/{2}";
            public const string PhotoResourcePath = "{0}/projects/project_{1}/photo/{2}";
            public const string ThumbnailResourcePath = "{0}/projects/project_{1}/thumbnail/{2}";
            /// <summary>
            /// Takes only two arguments, and {1} goes into the zip file name rather than a project
            /// folder: "r" and 7 give "r/projects/manifest_7.zip".
            /// </summary>
            public const string ManifestResourcePath = "{0}/projects/manifest_{1}.zip";
            public const string RecognizeImageResourcePath = "{0}/projects/project_{1}/recognize_image/{2}";
            public const string GameResourcePath = "{0}/projects/project_{1}/game/{2}";
            public const string RecognizeFaceResourcePath = "{0}/projects/project_{1}/recognize_face/{2}";
            /// <summary>
            /// {1} appears twice, so one argument fills both the folder and the file name: "r" and
            /// 7 give "r/projects/project_7/map/map_7.json". ThumbnailResourceJsonPath works the
            /// same way but sits directly in the project folder.
            /// </summary>
            public const string MapResourceJsonPath = "{0}/projects/project_{1}/map/map_{1}.json";
            public const string ThumbnailResourceJsonPath = "{0}/projects/project_{1}/map_thumbnail_{1}.json";
            public const string VuforiaTrackableDatasetPath = "{0}/projects/project_{1}/vuforia/trackable.xml";
            public const string VuforiaCouponDatasetPath = "Vuforia/YiTownCoupon.xml";
            /// <summary>
            /// GlobalResourcePath puts {1} directly under projects, while ProjectResourcePath puts
            /// {2} under a folder named from {1}.
            /// </summary>
            public const string GlobalResourcePath = "{0}/projects/{1}";
            public const string ProjectResourcePath = "{0}/projects/project_{1}/{2}";

            // file extension
            public const string Md5Suffix = ".md5";

            // url protocol
            public const string ProtocolFilePrefix = "file://";
        }

        /// <summary>
        /// Storage key names, each equal to its field name; PersistKey.AppToken is "AppToken" while
        /// WebKey.AppToken is "appToken", so the two are not interchangeable.
        /// </summary>
        public static class PersistKey
        {
            public const string AppToken = "AppToken";
            public const string Sid = "Sid";
            public const string Token = "Token";
            public const string ProjectId = "ProjectId";
        }

        public static class SceneName
        {
            public const string Entry = "Entry";
            public const string Look = "Look";
            public const string Load = "Load";
            public const string Photo = "Photo";
            public const string Game = "Game";
            public const string Scan = "Scan";
        }

        /// <summary>
        /// Share target keys; Weibo and Moment hold values that differ from their field names, so
        /// pass the constant, not the field name as text.
        /// </summary>
        public static class ShareKey
        {
            public const string Wechat = "Wechat";
            public const string Weibo = "SinaWeibo";
            public const string Moment = "WechatMoments";
        }

        public static class TagName
        {
            public const string MainCanvas = "MainCanvas";
        }

        /// <summary>
        /// Endpoint names: five carry a "sgAppTown1/" prefix and five do not, and none is a full
        /// address.
        /// </summary>
        public static class WebAPI
        {
            public const string AuthenticateClient = "authenticateClient";
            public const string ApplyPoster = "applyPoster";
            public const string ApplyProjects = "sgAppTown1/applyProjects";
            public const string ApplyCurrent = "sgAppTown1/applyCurrentProject";
            public const string ApplyResourceUrl = "sgAppTown1/applyResourceUrl";
            public const string ApplyStorage = "applyStorage";
            public const string SubmitStorage = "submitStorage";
            public const string ApplyManifest = "sgAppTown1/applyManifest";
            public const string ApplyVersion = "applyVersion";
            public const string ApplyTimestamp = "sgAppTown1/applyTimestamp";
        }

        /// <summary>
        /// Parameter names for web requests and responses, all in lower camel case, unlike the
        /// PersistKey values.
        /// </summary>
        public static class WebKey
        {
            // Authenticate input params
            public const string AppKey = "appKey";
            public const string AppSecret = "appSecret";

            // Authenticate output params
            public const string AppToken = "appToken";
            public const string BundleId = "bundleId";
            public const string Code = "code";
            public const string Status = "status";
            public const string MD5 = "md5";
            public const string Url = "url";

            public const string Latitude = "latitude";
            public const string Longitude = "longitude";
            public const string ProjectId = "projectId";

            // Apply resource input params
            public const string ResourceType = "resourceType";
            public const string ResourceId = "resourceId";

            // Apply manifest params
            public const string Platform = "platform";

            // Get Storage input params
            public const string Sid = "sid";
            public const string Token = "token";

            // Submit storage input params
            public const string Units = "units";

            // Submit trophy input params
            public const string Ids = "ids";

            // analytics reporting input params
            public const string DataType = "dataType";
        }
    }
}
