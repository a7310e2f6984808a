/*
 * Popup that writes a number into its label and then opens; dismissing it logs a message before
 * the base dismissal.
 */
using UnityEngine;
using UnityEngine.UI;
using Blaze;

public class MyCustomPopup2 : PopupBase
{
	public Text NumberLabel;
	
	public MyCustomPopup2() : base(PopupPriority.Generic) { }

	public void Show(int number)
	{
		NumberLabel.text = number.ToString();

		Show();
	}
	
	public override void Dismiss()
	{
		Debug.Log("MyCustomPopup2 was dismissed");
		
		// Call the base method.
		base.Dismiss();
	}
}
