/*
 * Holds the three DOTweenPath references for walk, round and run.
 */
using DG.Tweening;
using UnityEngine;

namespace RENNOTIA.Town.GameBlackTigerBridge
{
    public class TigerPathController : MonoBehaviour
    {
        public DOTweenPath WalkPath;
        public DOTweenPath RoundPath;
        public DOTweenPath RunPath;
    }
}
