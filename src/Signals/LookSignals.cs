/*
 * Declares Zenject signals for a look view: one carrying a string to open a target's detail, and a
 * parameterless exit.
 */
using System;
using Zenject;
namespace RENNOTIA.Town.Signals
{
    public class LookSignals
    {
        public LookSignals()
        {
        }

        public class OpenTargetDetail : Signal<LookSignals.OpenTargetDetail, String> { }
        public class Exit : Signal<Exit>
        {

        }
    }
}
