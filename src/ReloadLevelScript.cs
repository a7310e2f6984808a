/*
 * Clicking this object's collider reloads the currently loaded scene from the start.
 */
using UnityEngine;

public class ReloadLevelScript : MonoBehaviour {
	void OnMouseDown(){
		Application.LoadLevel (Application.loadedLevel);
	}
}
