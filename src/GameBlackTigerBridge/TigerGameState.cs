namespace RENNOTIA.Town.GameBlackTigerBridge
{
    /// <summary>
    /// 老虎游戏的状态
    /// </summary>
    public enum TigerGameState
    {
        /// <summary>
        /// None is the default value, before the game starts.
        /// </summary>
        None,
        GameStart,//预热阶段
        ScaleGate,//倒数阶段
        ShowTiger,//老虎出现
        TigerRound,//老虎逛一圈
        TigerRun, //老虎追逐
        TigerDisappear,//老虎镜头消失，地图显示
        EarthShow,//地图走到家的脚下
    }
}
