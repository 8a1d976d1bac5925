/*
 * Declares Zenject signals for trophies: parameterless switches to the map and to scanning, and a
 * screenshot carrying a Texture2D.
 */
using UnityEngine;
using Zenject;

namespace RENNOTIA.Town.Signals
{
    public static class TrophySignals
    {
        public class TrophyToMap : Signal<TrophyToMap>
        {
        }

        public class TrophyToScan : Signal<TrophyToScan>
        {
        }

        public class ScreenShot : Signal<ScreenShot, Texture2D>
        {

        }
    }
}
