/*
 * On each enable, sets the local scale once and then disables itself until enabled again.
 */
using UnityEngine;

public class OnEnableSetScale : MonoBehaviour {

	public Vector3 scale;

	void OnEnable () {
		transform.localScale = scale;
		enabled = false;
	}

}
