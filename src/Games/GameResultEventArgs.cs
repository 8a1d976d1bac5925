using System;

namespace RENNOTIA.Town.Games
{
    /// <summary>
    /// 游戏得分结果事件参数
    /// </summary>
    public class GameResultEventArgs : EventArgs
    {
        /// <summary>
        /// 得分
        /// </summary>
        public int Score;
        /// <summary>
        /// 时间
        /// </summary>
        public float Time;
    }
}
