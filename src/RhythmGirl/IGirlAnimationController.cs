namespace RENNOTIA.Town.RhythmGirl
{
    /// <summary>
    /// 小女孩的动画类
    /// </summary>
    public interface IGirlAnimationController
    {
        /// <summary>
        /// 切换为普通动画状态
        /// </summary>
        void SetNormalAni();

        /// <summary>
        /// 切换为特殊状态
        /// </summary>
        void SetSpecialAni();

        /// <summary>
        /// 切换为miss状态
        /// </summary>
        void SetMissAni();

        /// <summary>
        /// 切换为完成状态
        /// </summary>
        void SetFinishAni();

        /// <summary>
        /// 重置
        /// </summary>
        void ResetAni();
    }
}
