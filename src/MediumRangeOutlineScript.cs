using UnityEngine;

public class MediumRangeOutlineScript : MonoBehaviour {

	// Removes the outline pieces under this object
	public void KillOutline() {
		foreach (Transform child in transform) {
			Destroy(child.gameObject);
		}
	}
}
