/*
 * An empty MonoBehaviour whose Zenject injection method does nothing. It holds no state and has no
 * behavior of its own.
 */
using RENNOTIA.Town.Games;
using UnityEngine;
using Zenject;

namespace RENNOTIA.Town.LizhiBridge
{
    public class LizhiGameAgent : MonoBehaviour
    {
        [Inject]
        private void Construct()
        {
        }
    }
}
