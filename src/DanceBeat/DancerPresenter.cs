using UnityEngine;

namespace RENNOTIA.Town.DanceBeat
{
    /// <summary>
    /// Drives the dancer's Animator: the dance from the start of the song, the special move when the
    /// heart meter fills, and the finish pose when the song ends.
    /// </summary>
    public class DancerPresenter : MonoBehaviour
    {
        [SerializeField] private Animator _dancerAnimator;

        /// <summary>
        /// These names must match the states and triggers of the dancer's Animator controller.
        /// </summary>
        public const string State_Dance = "Dance";
        public const string Trigger_Special = "Special";
        public const string Trigger_Finish = "Finish";

        /// <summary>
        /// Play jumps straight to the dance, so a restart leaves the finish pose at once.
        /// </summary>
        public void InitDancer()
        {
            _dancerAnimator.Play(State_Dance);
        }

        /// <summary>
        /// A one-shot move for the bonus phase; the Animator goes back to the dance by itself.
        /// </summary>
        public void OnHeartFull()
        {
            _dancerAnimator.SetTrigger(Trigger_Special);
        }

        public void FinishDance()
        {
            _dancerAnimator.SetTrigger(Trigger_Finish);
        }
    }
}
