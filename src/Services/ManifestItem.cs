/*
 * Shapes of the project manifest entries: resources, interactive items, activation triggers,
 * locations, trophies, trophy weights and debris. Entries refer to each other by integer ids, such
 * as an item's ResourceId and LoadImageId or a trophy's ResourceId. Services resolve these ids
 * with Find over the manifest lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Town.Services
{
    public class ResourceItem
    {
        public int Id;
        public string Name;
        public string Description;
        public string MD5;
        /// <summary>
        /// GameService appends this to persistentDataPath/projects/project_{ProjectId}/ plus
        /// thumbnail/ or game/ to form a local file path.
        /// </summary>
        public string FileName;

        /// <summary>
        /// 存储方式：
        /// 1: AB包
        /// 2: JSON
        /// </summary>
        public int StorageType;

        public long FileSize;

        /// <summary>
        /// 资源格式类型：
        /// 1: Image
        /// 2: Prefab
        /// 3: AudioClip
        /// 4: String
        /// 5: ManifestFileInfo
        /// 6: Video
        /// </summary>
        public int ResourceType;

        /// <summary>
        /// GetAward matches a model's ThumbnailId against the thumbnail entries to find the award
        /// image.
        /// </summary>
        public int ThumbnailId;
    }

    public class InteractiveItem
    {
        public int Id;

        public string Name;

        public InteractiveDescription Description;
        /// <summary>
        /// 资源格式类型：
        /// 1: Image
        /// 2: Prefab
        /// 3: AudioClip
        /// 4: String
        /// 5: ManifestFileInfo
        /// 6: Video
        /// </summary>
        public int ResourceType;

        /// <summary>
        /// Resolved against the game list to find the bundle file in GetGameBundlePath.
        /// </summary>
        public int ResourceId;

        /// <summary>
        /// Resolved against the thumbnail list to find the loading image.
        /// </summary>
        public int LoadImageId;

        /// <summary>
        /// 1 游戏互动 2 拍摄任务
        /// </summary>
        public int InteractiveType;

        /// <summary>
        /// 1 摄像头陀螺仪互动模式 2 全景2.0模式
        /// </summary>
        public int InteractiveMode;

        public int SoundId;

        public int ThumbnailId;

        /// <summary>
        /// Candidate trophies for a won game, drawn in proportion to their Weight.
        /// </summary>
        public List<TrophyWeight> Trophies;
    }

    public class InteractiveDescription
    {
        public string Description;

        public string Help;

        public string AwardDescription;
    }

    public class InteractiveImage
    {
        public string ImageId;

        public int InteractiveId;
    }

    public class ActivateItem
    {
        public int Id;

        public string Name;

        public int InteractiveId;

        public int LocationId;

        public double Radius;

        /// <summary>
        /// Beacon设备的名称
        /// </summary>
        public string BeaconLocalName;

        /// <summary>
        /// Beacon设备的UUID, 但与后面的MAC地址和16进制数作用不一样
        /// 16进制数作用有长度限制
        /// </summary>
        public string BeaconUUID;

        /// <summary>
        /// 16进制数，有长度限制
        /// </summary>
        public string BeaconMajor;

        /// <summary>
        /// 16进制数，有长度限制
        /// </summary>
        public string BeaconMinor;
    }

    public class Coordinate
    {
        public double Latitude;

        public double Longitude;

        public double Altitude;
    }

    public class LocationItem
    {
        public int LocationId;

        public int ProjectId;

        public string Name;

        public string Description;

        public int IconId;

        public Coordinate BaiduCoordinate;

        /// <summary>
        /// 级别：
        /// 1: 光追模式，在对应的坐标上呈现特效或者3D模型
        /// 3: 普通定位点
        /// </summary>
        public int Usage;

        public int Visible;
    }

    public class TrophyItem
    {
        public int TrophyId;

        /// <summary>
        /// 1 小游戏奖励
        /// 2 扫描奖励
        /// 3 碎片奖励
        /// </summary>
        public int TrophyType;

        public string TrophyName;

        /// <summary>
        /// 资源格式类型：
        /// 1: Image
        /// 2: Prefab
        /// 3: AudioClip
        /// 4: String
        /// 5: ManifestFileInfo
        /// 6: Video
        /// 7: Model
        /// </summary>
        public int ResourceType;

        /// <summary>
        /// For awards, GetAward looks this up in the model list.
        /// </summary>
        public int ResourceId;
    }

    public class TrophyWeight
    {
        public int TrophyId;

        /// <summary>
        /// Relative, not a percentage: the chance is Weight divided by the sum of all weights in
        /// the list, and an entry with weight 0 never wins.
        /// </summary>
        public int Weight;
    }

    public class DebrisItem
    {
        public int Id;

        public string Name;

        public string Description;

        /// <summary>
        /// Groups debris under a trophy. DiscoverService treats the trophy as complete once every
        /// debris carrying this id is collected.
        /// </summary>
        public int TrophyId;

        public int ThumbnailId;
    }
}
