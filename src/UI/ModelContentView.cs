/*
 * A content panel that hides itself during injection and closes when its back button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using RENNOTIA.Town.Services;
namespace RENNOTIA.Town.UI
{
	public class ModelContentView : MonoBehaviour
	{
		[SerializeField]
		Button _backButton;

		[Inject]
		void Construct ()
		{
			// Closing here means the view starts hidden after injection; listening to the back
			// button only needs Close.
			Close ();
			_backButton.onClick.AddListener (Close);
		}

		public void Open ()
		{
			gameObject.SetActive (true);
		}

		public void Close ()
		{
			gameObject.SetActive (false);
		}
	}
}
