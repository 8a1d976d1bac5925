namespace RENNOTIA.Town.Services
{
    /// <summary>
    /// 资源类型
    /// </summary>
    public enum ResourceType
    {
        /// <summary>
        /// Values are implicit from 0, so reordering changes any stored or transmitted number; add
        /// new members at the end.
        /// </summary>
        None,

        Icon, // 图标

        Audio, // 音频

        Sound, // 音效

        Video, // 视频

        RecognitionImage, // 图片识别

        Thumbnail, // 视频缩略图

        Photo, // 照片墙

        Model,//模型

        SourceImage, // 原图

        Game, //游戏图

        Map, //地图

        ResourceList, //资源列表

        RecognitionFace,//人脸识别

        Debris//碎片
    }
}
