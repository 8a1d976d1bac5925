/*
 * Declares Zenject signals for photos: a screenshot carrying a Texture2D, a social share carrying
 * two strings, and a parameterless exit.
 */
using UnityEngine;
using Zenject;

namespace RENNOTIA.Town.Signals
{
	public static class PhotoSignals
	{
		public class ScreenShot : Signal<PhotoSignals.ScreenShot,Texture2D>
		{

		}
		public class ShareSociality: Signal<PhotoSignals.ShareSociality,string,string>
		{

		}
        public class Exit : Signal<Exit>
        {

        }
	}
}
