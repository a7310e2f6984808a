using UnityEngine;
using UnityEngine.UI;

namespace UI.Sources
{
	// A Text that leaves room for icons: Placeholder marks where an icon sits in the text
	public class TextWithIcon : MonoBehaviour
	{
		public static string Placeholder = "    ";

		public string text
		{
			get { return GetComponent<Text>().text; }
			set { GetComponent<Text>().text = value; }
		}
	}
}
