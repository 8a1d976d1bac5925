/*
 * Holds, as constants, the fixed Chinese lines shown when the game starts and when it ends.
 */
namespace RENNOTIA.Town.GameSixAncestors
{
    public class SixGodText
    {
        /// <summary>
        /// 游戏开始要说的话
        /// </summary>
        public const string GameStart = "来！请帮助六祖们拿回属于自己的武器吧！扫描六祖们的人脸后即 可得到他们的武器。可扫描的人脸可在\"帮助?\"中查看。";
        /// <summary>
        /// 游戏结束要说的话
        /// </summary>
        public const string GameEnd = "感谢你正义的人，你搞定了一切";
    }
}
