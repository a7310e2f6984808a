/*
 * Draws a solid gizmo sphere in the object's local space, either always or only when selected.
 */
using UnityEngine;

public class DrawGizmoSphere : MonoBehaviour {

	public Vector3 position;
	public float radius = 0.2f;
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
		// With this matrix the radius is scaled by the object's scale.
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.DrawSphere(position, radius);
	}
}
