/*
 * Payload handed to every listener of a VoidAREventDispatcher: the event name (one of the shared
 * constants or any other string), the dispatching object and optional data.
 */
namespace RENNOTIA.Town.VoidAR
{
    /// <summary>
    /// 所有的VoidAREvent事件的数据模板
    /// </summary>
    public class VoidAREventData
    {
        public static readonly string CompleteEvent = "CompleteEvent";
        public static readonly string EndEvent = "EndEvent";
        public static readonly string ErrorEvent = "ErrorEvent";
        public static readonly string FindEvent = "FindEvent";
        public static readonly string LostEvent = "LostEvent";
        public static readonly string ProgressEvent = "ProgressEvent";
        public static readonly string ReadyEvent = "ReadyEvent";
        public static readonly string StartEvent = "StartEvent";
        /// <summary>
        /// VoidARImageTarget sends its marker key here with FindEvent and LostEvent; DispatchEvent
        /// called without data leaves it null.
        /// </summary>
        public object Data;
        public string Name;
        public VoidAREventDispatcher Target;

        public VoidAREventData(string name, VoidAREventDispatcher target, object data)
        {
            Name = name;
            Target = target;
            Data = data;
        }
    }
}
