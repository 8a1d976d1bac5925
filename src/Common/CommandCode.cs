namespace RENNOTIA.Town.Common
{
    /// <summary>
    /// 原生命令码, the int `Code` of a native command; the numbering must stay in step with the
    /// native side.
    /// </summary>
    public enum CommandCode
    {
        LoadScan, // 加载识别场景

        LoadPhoto, // 加载拍照场景

        LoadLook, // 加载看场景

        LoadGame, // 加载游戏

        AddTrophy // 添加奖杯
    }
}
