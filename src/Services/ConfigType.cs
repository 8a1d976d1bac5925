/*
 * Selects which configuration INativeService.GetConfig returns. There is no None member, so
 * default(ConfigType) is Location, value 0.
 */
namespace RENNOTIA.Town.Services
{
    /// <summary>
    /// 配置类型
    /// </summary>
    public enum ConfigType
    {
        Location,

        Activate,

        Interactive,

        Debris,

        Trophy,

        ImageText,

        Recognition,

        Model,

        Game,

        Thumbnail,

        Video,

        Shop,

        InteractiveImage,
    }
}
