/*
 * Declares the parameterless Zenject signal fired when a game is exited.
 */
using UnityEngine;
using Zenject;
namespace RENNOTIA.Town.Signals
{
	public static class GameSignals
	{
		public class Exit : Signal<GameSignals.Exit>
		{

		}
	}
}
