using UnityEngine;
using Blaze;


// Example of type-safe constants implemented in a simple struct
public struct Animals {
	public static readonly int? None = null;
	public static readonly int Beaver = 0;
	public static readonly int Bird   = 1;
	public static readonly int Cat    = 2;
	public static readonly int Goat   = 3;
	public static readonly int Rabbit = 4;
}

public class TestPopups : MonoBehaviour
{
	// Show the "Generic" popup. For a Generic popup you won't need to instantiate anything.
	public void OnGeneric()
	{
		PopupManager.Instance.ShowGeneric("Generic Popup",
		                                  "This is the generic popup.", "Do it!", OnGenericConfirm, "Don't do it!", OnGenericCancelled, Animals.Rabbit);
	}
	
	// Click function for the Confirm popup
	private void OnGenericConfirm()
	{
		Debug.Log("Generic Popup Confirmed");
	}
	
	// Click function for the Cancel popup
	private void OnGenericCancelled()
	{
		Debug.Log("Generic Popup Cancelled");
	}

	// Test Custom Popup 1
	public void OnCustom1()
	{
		PopupManager.Instance.GetPopup<MyCustomPopup1>().Show(Color.green);
	}
	
	// Test Custom Popup 2
	public void OnCustom2()
	{
		PopupManager.Instance.GetPopup<MyCustomPopup2>().Show(567);
	}
	
	// Test Error Popup simulator
	public void OnSimulateError()
	{
		// Show a popup of the Error type with a title, a body and a number avatar.
		PopupManager.Instance.ShowError(
			"MEGA ERREUR DE LA MORT",
			"Panic!",
			null,
			Animals.Goat);
	}
}
