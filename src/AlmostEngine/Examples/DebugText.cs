using UnityEngine;
using UnityEngine.UI;

namespace AlmostEngine.Examples
{
	// Display header information in real time for debugging purpose
	public class DebugText : MonoBehaviour
	{
		Text m_Text;

		void Start()
		{
			m_Text = GetComponent<Text>();
		}

		void Update()
		{
			// Rebuilt every frame. Screen.dpi reads 0 when the platform cannot report it.
			string text = Screen.width + "x" + Screen.height + "  Screen.dpi: " + Screen.dpi;

			m_Text.text = text;
		}
	}
}
