/*
 * Exposes a GyroCamera2 and a call that sets a Y rotation angle.
 */
using RENNOTIA.Town.Common;

namespace RENNOTIA.Town.Presenters
{
    /// <summary>
    /// IGyroCameraPresenter.
    /// </summary>
    public interface IGyroCameraPresenter
    {
        GyroCamera2 GyroCamera2 { get; }
        void SetRotationY(float yAngle);
    }
}
