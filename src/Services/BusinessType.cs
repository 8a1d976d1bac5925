/*
 * Business categories; None is value 0, the default for an unset field.
 */
namespace RENNOTIA.Town.Services
{
    /// <summary>
    /// 业务类型
    /// </summary>
    public enum BusinessType
    {
        None,

        Hotel,

        Restaurant,

        Bar,

        Shop
    }
}
