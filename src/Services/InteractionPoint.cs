/*
 * Declares a target point that has an interaction type, and a binding of point data to its view.
 */
namespace RENNOTIA.Town.Services
{
    public class InteractionPoint : TargetPoint
    {
        public InteractiveType InteractiveType;
    }

    /// <summary>
    /// Pairs one point's data with the UI view showing it, so either can be found from the other.
    /// </summary>
    public class TargetDataViewBinding
    {
        public TargetPoint PointData;

        public UI.TargetUIView PointView;

    }

}
