namespace RENNOTIA.Town.Services
{
    /// <summary>
    /// Service for managing games.
    /// 游戏服务
    /// </summary>
    public interface IGameService
    {
        /// <summary>
        /// Gets the current game identifier.
        /// </summary>
        int CurrentGameId { get; }

        /// <summary>
        /// Enters the game.
        /// </summary>
        /// <param name="interactiveId">游戏Id</param>
        void EnterGame(int interactiveId);

        /// <summary>
        /// Exits the game.
        /// </summary>
        void ExitGame();

        /// <summary>
        /// Finishes the game.
        /// </summary>
        void FinishGame();

        /// <summary>
        /// Gets the game image path.
        /// </summary>
        /// <returns>The game image path.</returns>
        /// <param name="gameId">Game identifier.</param>
        string GetGameImagePath(int gameId);

        /// <summary>
        /// Gets the game bundle path.
        /// </summary>
        /// <returns>The game bundle path.</returns>
        /// <param name="gameId">Game identifier.</param>
        string GetGameBundlePath(int gameId);

        /// <summary>
        /// Gets the trophy.
        /// </summary>
        /// <returns>The trophy.</returns>
        /// <param name="gameId">Game identifier.</param>
        int GetTrophy(int gameId);

        /// <summary>
        /// Gets the award.
        /// </summary>
        /// <returns>The award.</returns>
        /// <param name="gameId">Game identifier.</param>
        GameAwardData GetAward(int gameId);
    }
}
