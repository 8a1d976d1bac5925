/*
 * Maps a BusinessType to one of four textures assigned in the inspector.
 */
using UnityEngine;
using RENNOTIA.Town.Services;

namespace RENNOTIA.Town.UI
{
	public class BusinessIconPresenter : MonoBehaviour
	{
		[SerializeField]
		Texture _restaurantTexture;
		[SerializeField]
		Texture _hotelTexture;
		[SerializeField]
		Texture _shopTexture;
		[SerializeField]
		Texture _barTexture;

		public Texture GetIcon (BusinessType businessType)
		{
			switch (businessType) {
			case BusinessType.Restaurant:
				return _restaurantTexture;
			case BusinessType.Hotel:
				return _hotelTexture;
			case BusinessType.Shop:
				return _shopTexture;
			case BusinessType.Bar:
				return _barTexture;
			// Any value outside the four listed types falls back to the restaurant texture.
			default:
				return _restaurantTexture;
			}
		}
	}
}
