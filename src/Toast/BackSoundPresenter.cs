/*
 * Switches among three background audio sources: each method stops the other two and plays its
 * own, so after a call only the chosen one of the three plays.
 */
using UnityEngine;

namespace RENNOTIA.Town.Toast
{
    public class BackSoundPresenter : MonoBehaviour
    {
        [SerializeField] private AudioSource _backSound0;
        [SerializeField] private AudioSource _backSound1;
        [SerializeField] private AudioSource _backSound2;

        public void PlayBackSound0()
        {
            _backSound1.Stop();
            _backSound2.Stop();
            // Calling Play on a source that is already playing restarts it from the beginning.
            _backSound0.Play();
        }

        public void PlayBackSound1()
        {
            _backSound0.Stop();
            _backSound2.Stop();
            _backSound1.Play();
        }

        public void PlayBackSound2()
        {
            _backSound0.Stop();
            _backSound1.Stop();
            _backSound2.Play();
        }
    }
}
