using RENNOTIA.Town.Common;

namespace RENNOTIA.Town.Services
{
    /// <summary>
    /// 事件服务
    /// </summary>
    public interface ICommandService
    {
        /// <summary>
        /// 注册事件
        /// </summary>
        /// <param name="code">事件码</param>
        /// <param name="handler">行为</param>
        void Register(CommandCode code, ICommandHandler handler);

        /// <summary>
        /// 事件处理
        /// </summary>
        /// <param name="code">事件码</param>
        /// <param name="data">数据</param>
        void Handle(CommandCode code, string data);

        /// <summary>
        /// 反注册
        /// </summary>
        /// <param name="code">事件码</param>
        void Unregister(CommandCode code);
    }
}
