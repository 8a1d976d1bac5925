/*
 * Turns every stage effect object on in OnHeartFull and off again in BackToNormal; both just loop
 * the serialized array and keep no state of their own.
 */
using UnityEngine;

namespace RENNOTIA.Town.DanceBeat
{
    public class StageFXController : MonoBehaviour
    {
        [SerializeField] private HeartUIPresenter _heartUiPresenter;
        [SerializeField] private GameObject[] _stageFXs;

        public void OnHeartFull()
        {
            for (int i = 0; i < _stageFXs.Length; i++)
            {
                _stageFXs[i].SetActive(true);
            }
        }

        public void BackToNormal()
        {
            for (int i = 0; i < _stageFXs.Length; i++)
            {
                _stageFXs[i].SetActive(false);
            }
        }
    }
}
