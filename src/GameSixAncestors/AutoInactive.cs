/*
 * Hides its GameObject two seconds after each activation; every enable schedules a fresh Invoke.
 */
using UnityEngine;

namespace RENNOTIA.Town.GameSixAncestors
{
    public class AutoInactive : MonoBehaviour
    {
        void OnEnable()
        {
            Invoke("CloseSelf", 2f);
        }

        void CloseSelf()
        {
            this.gameObject.SetActive(false);
        }
    }
}
