using Zenject;
using UnityEngine;
using UnityEngine.UI;
namespace RENNOTIA.Town.UI
{
	/// <summary>
	/// A message panel: ShowMessage sets the text and logs it, and Open and Close toggle the
	/// panel's GameObject.
	/// </summary>
	public class MessagePresenter : MonoBehaviour, IMessagePresenter
	{
		[SerializeField]
		Text _messageText;

		public void Close ()
		{
			gameObject.SetActive (false);
		}

		public void Open ()
		{
			gameObject.SetActive (true);
		}

		/// <summary>
		/// Does not activate the panel, so call Open for the message to be visible.
		/// </summary>
		public void ShowMessage (string content)
		{
			_messageText.text = content;
			Debug.Log ("ShowMessage:" + content);
		}

		[Inject]
		void Construct ()
		{

		}
	}
}
