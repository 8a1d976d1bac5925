/*
 * Reports whether the running Unity application has a Pro license.
 */
using UnityEngine;

namespace AlmostEngine
{
	public class UnityVersion
	{
		public static bool HasPro()
		{
			return Application.HasProLicense();
		}
	}
}
