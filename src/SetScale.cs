/*
 * Each frame in play mode, and in the editor when debugInEditor is set, overwrites the local scale
 * with either the vector or a uniform factor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetScale : MonoBehaviour {

	public bool debugInEditor = true;
	public bool changeScaleUsingVector;
	public Vector3 objectScaleVector;
	public float objectUniformScale;
	
	// Update is called once per frame
	void Update () {
		if(Application.isPlaying || (!Application.isPlaying && debugInEditor)){
			Vector3 objectScale = Vector3.zero;
			if(changeScaleUsingVector) {
				objectScale = objectScaleVector;
			} else {
				// A factor of 2 gives (2,2,2), and the default of 0 makes the scale zero.
				objectScale = Vector3.one * objectUniformScale;
			}
			transform.localScale = objectScale;
		}
	}
}
