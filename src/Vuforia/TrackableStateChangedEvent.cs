using Vuforia;

namespace RENNOTIA.Town.Vuforia
{
    /// <summary>
    /// 追踪状态改变回调
    /// </summary>
    /// <param name="target"></param>
    public delegate void TrackableStateChangedEvent(TrackableBehaviour target);
}
