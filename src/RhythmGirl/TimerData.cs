namespace RENNOTIA.Town.RhythmGirl
{
    /// <summary>
    /// 计时器数据
    /// </summary>
    public struct TimerData
    {
        /// <summary>
        /// 时间节点
        /// </summary>
        public float Time;

        /// <summary>
        /// 动物名字
        /// </summary>
        public string Name;
    }
}
