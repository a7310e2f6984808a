using UnityEngine;

public class ActivateComponents : MonoBehaviour {

	public Behaviour[] components;

	// Re-enables each component so that its OnEnable animation plays again
	public void ForceEnable() {
		foreach (Behaviour component in components) {
			component.enabled = false;
			component.enabled = true;
		}
	}
}
