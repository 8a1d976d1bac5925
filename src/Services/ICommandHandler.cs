namespace RENNOTIA.Town.Services
{
    /// <summary>
    /// 命令处理器
    /// </summary>
    public interface ICommandHandler
    {
        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="data">数据</param>
        void Execute(string data);
    }
}
