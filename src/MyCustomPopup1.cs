/*
 * A generic-priority popup whose Show(Color) tints ColorImage, then calls the base Show.
 */
using UnityEngine;
using UnityEngine.UI;
using Blaze;

public class MyCustomPopup1 : PopupBase
{
	public Image ColorImage;
	
	public MyCustomPopup1() : base(PopupPriority.Generic) { }

	public void Show(Color color)
	{
		ColorImage.color = color;

		Show();
	}
}
