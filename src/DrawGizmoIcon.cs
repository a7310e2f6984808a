/*
 * Draws the texture's named icon at the object's world position plus an unrotated offset, either
 * always or only when selected.
 */
using UnityEngine;

public class DrawGizmoIcon : MonoBehaviour {

	public Vector3 position;
	public Texture2D icon;
	public bool allowScaling;
	public bool alwaysDraw = true;

	void OnDrawGizmos() {
		if (!alwaysDraw) return;
		DrawGizmos ();
	}

	void OnDrawGizmosSelected(){
		if (alwaysDraw) return;
		DrawGizmos ();
	}

	void DrawGizmos(){
		if (icon == null) return;
		Gizmos.DrawIcon (transform.position + position, icon.name, allowScaling);
	}
}
