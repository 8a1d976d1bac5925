namespace RENNOTIA.Town.VoidAR
{
    /// <summary>
    /// 录像保存位置; the services take it as an argument and choose the directory themselves.
    /// </summary>
    public enum MediaPath
    {
    }
}
