namespace RENNOTIA.Town.Services
{
    /// <summary>
    /// 事件类型
    /// </summary>
    public enum UserEventType
    {
        /// <summary>
        /// Explicit values are sent with user events, so keep each number fixed even if members are
        /// renamed or reordered.
        /// </summary>
        EnterGame = 1, // 进入游戏

        ExitGame = 2, // 退出游戏

        ImageRecognition = 3, // 图片识别

        FinishGame = 4 // 完成通关
    }
}
