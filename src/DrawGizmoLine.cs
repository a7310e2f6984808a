/*
 * Draws a gizmo line between two points in the object's local space, either always or only when
 * selected.
 */
using UnityEngine;

public class DrawGizmoLine : MonoBehaviour {

	public Vector3 position;
	public Vector3 line;
	public Color color = Color.white;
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
		Gizmos.color = color;
		Gizmos.matrix = transform.localToWorldMatrix;
		// Both values are points, so line is an end point, not a direction.
		Gizmos.DrawLine (position, line);
	}
}
