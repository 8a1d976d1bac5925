/*
 * Declares parameterless Zenject signals for scanning: tracker start and stop, exit, and light
 * toggle.
 */
using UnityEngine;
using Zenject;

namespace RENNOTIA.Town.Signals
{
	public static class ScanSignals
	{
		public class StartTracker : Signal<StartTracker>
		{

		}
        public class StopTracker : Signal<StopTracker>
        {

        }
        public class Exit : Signal<Exit>
        {

        }
        public class ToggleLight : Signal<ToggleLight>
        {

        }
	}
}
