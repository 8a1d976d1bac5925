/*
 * Declares Zenject signals for models: an update carrying two strings, a show carrying one string,
 * and a parameterless locate signal.
 */
using UnityEngine;
using Zenject;
namespace RENNOTIA.Town.Signals
{
	public static class ModelSignals
	{
		public class UpdateModelList : Signal<ModelSignals.UpdateModelList, string, string>
		{

		}
		public class ShowModel : Signal<ModelSignals.ShowModel, string>
		{

		}
        public class ModelLocate : Signal<ModelSignals.ModelLocate>
        {

        }

	}
}
