/*
 * A component holding only a public ShadowColor and no behaviour.
 */
using UnityEngine;

public class ShadowVolumeSource : MonoBehaviour {

	public Color ShadowColor;
}
