/*
 * Draws a camera-style frustum gizmo in the object's local space, either always or only while the
 * object is selected.
 */
using UnityEngine;

[System.Serializable]
public class AspectRatio{
	public float horizontal;
	public float vertical;

	/// <summary>
	/// Width over height: 16 and 9 give about 1.78; a vertical of 0 gives infinity or NaN.
	/// </summary>
	public float ratio{
		get{
			return horizontal / vertical;
		}
	}
}

public class DrawGizmoFrustum : MonoBehaviour {

	public float fov;
	public float nearClippingPlane;
	public float farClippingPlane;
	public AspectRatio aspectRatio;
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
		// The matrix makes the frustum follow the object's position, rotation and scale.
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.DrawFrustum (Vector3.zero, fov, farClippingPlane, nearClippingPlane, aspectRatio.ratio);
	}
}
