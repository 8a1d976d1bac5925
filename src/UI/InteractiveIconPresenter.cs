/*
 * Holds four inspector textures for interaction types; GetBackTexture returns the picture texture
 * whatever type it is given.
 */
using UnityEngine;
using RENNOTIA.Town.Services;

namespace RENNOTIA.Town.UI
{
	public class InteractiveIconPresenter : MonoBehaviour
	{
		[SerializeField]
		Texture _pictureTexture;
		[SerializeField]
		Texture _videoTexture;
		[SerializeField]
		Texture _couponTexture;
		[SerializeField]
		Texture _debrisTexture;

		public Texture GetBackTexture (InteractiveType interactiveType)
		{
			return _pictureTexture;
		}
	}
}
