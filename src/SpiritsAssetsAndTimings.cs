/*
 * Groups serializable inspector fields: two materials, area-of-effect preview settings, and camera
 * zoom timings and ratio; it has no behavior.
 */
using System;
using UnityEngine;

[Serializable]
public class SpiritsAssetsAndTimings
{
	public Material InGameSpiritCard;
	public Material StarMaterial;

	public bool AOEEnable;
	public bool NewAOETrigger;
	public GameObject AOEPreview;
	public bool AOEPreviewRotationEnable;
	public Vector3 AOELocalScale;

	public float CameraZoomSFX_ForwardTime;
	public float CameraZoomSFX_BackwardTime;
	public bool ForceCameraZoomSFX_Iratio;
	public float CameraZoomSFX_Iratio;
}
