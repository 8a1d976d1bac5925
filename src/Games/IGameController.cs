namespace RENNOTIA.Town.Games
{
    using System;
    using UnityEngine;

    /// <summary>
    /// 游戏控制器
    /// </summary>
    public interface IGameController
    {
        /// <summary>
        /// 开始游戏
        /// </summary>
        void StartGame();

        /// <summary>
        /// 游戏根节点
        /// </summary>
        GameObject RootGameObject { get; }

        /// <summary>
        /// 游戏开始
        /// </summary>
        event EventHandler GameStarted;

        /// <summary>
        /// 游戏结束
        /// </summary>
        event EventHandler<GameResultEventArgs> GameEnded;

        /// <summary>
        /// 游戏退出
        /// </summary>
        event EventHandler GameExited;
    }
}
