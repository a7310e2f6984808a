/*
 * Finds the material to animate on enable and passes it to the virtual TweenProperty, which
 * derived classes override to do the animation. InitMaterials first resolves the target: a
 * particle system's renderer, this object's renderer, or a Projector. Unless sharedMaterials is
 * set, it swaps in per-renderer instances, and it can replace them with fresh copies. OnEnable
 * then takes the material at matIndex, checks for propertyName, enables keywordToEnable, and
 * starts the tween with a callback that disables this component, so the next enable replays it.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class OnEnableAnimateProperty : MonoBehaviour {
	public Ease ease = Ease.OutSine;
	public Material[] overridenMaterials;
	public string propertyName;
	public string keywordToEnable = string.Empty;

	public int matIndex = 0;

	public float duration;
	public bool isDurationRandom = false;
	public Vector2 randomDuration;

	public bool sharedMaterials = false; // Use shared materials or not.
	public bool createCopyOfMaterialsAndUseIt = false; // If use shared material, create a copy of it and use that shared material for animation.

	public bool useAnimationCurve = false;
	public AnimationCurve animationCurve;

	public float delay = 0f;
	public bool isDelayRandom = false;
	public Vector2 randomDelay;

	public bool useProjector = false;
	public bool useParticlesSystem = false;

	Material[] materials;

	Renderer cachedRenderer;

	/// <summary>
	/// With isDurationRandom set, each call draws a new value, so a randomDuration of (0.5, 1.5)
	/// gives anything from 0.5 to 1.5 seconds.
	/// </summary>
	protected float GetDuration() {
		return isDurationRandom ? Random.Range(randomDuration.x, randomDuration.y) : duration;
	}

	public float Delay {
		get { return isDelayRandom ? Random.Range(randomDelay.x, randomDelay.y) : delay; }
	}

	Material[] GetSharedMaterials(bool shared) {
		// A non-empty overridenMaterials array takes priority over any renderer or projector
		// material.
		if (overridenMaterials.Length > 0) {
			return overridenMaterials;
		}
		else if(useParticlesSystem) {
			return GetComponent<ParticleSystem>().GetComponent<Renderer>().sharedMaterials;
		} else if (!useProjector) {
			return cachedRenderer.sharedMaterials;
		} else {
			// A Projector holds one material, so it is wrapped in a one-element array, and
			// SetMaterials writes back only element 0.
			return new Material[] { GetComponent<Projector>().material };
		}
	}

	void SetMaterials(Material[] mats, bool shared) {
		if(useParticlesSystem) {
			GetComponent<ParticleSystem>().GetComponent<Renderer>().sharedMaterials = mats;
		}
		else if (!useProjector) {
			cachedRenderer.sharedMaterials = mats;
		} else {
			GetComponent<Projector>().material = mats[0];
		}
	}

	void InitMaterials() {

		if(useParticlesSystem) {
			cachedRenderer = GetComponent<ParticleSystem>().GetComponent<Renderer>();
			// Reading Renderer.materials creates per-renderer instances whose names contain
			// "(Instance)", so the name check avoids making a new set on every enable once
			// instances exist.
			if (cachedRenderer != null && !cachedRenderer.sharedMaterial.name.Contains("(Instance)") && !sharedMaterials) {
				cachedRenderer.sharedMaterials = cachedRenderer.materials;
			}
		}
		else if (!useProjector) {
			cachedRenderer = GetComponent<Renderer>();
			if (cachedRenderer != null && !cachedRenderer.sharedMaterial.name.Contains("(Instance)") && !sharedMaterials) {
				cachedRenderer.sharedMaterials = cachedRenderer.materials;
			}
		}

		if (createCopyOfMaterialsAndUseIt) {
			List<Material> copies = new List<Material>();
			foreach (Material mat in GetSharedMaterials(true)) {
				Material copy = new Material(mat);
				copy.name += "(Copy)";
				copies.Add(copy);
			}

			// Copies from an earlier enable are destroyed before being replaced, so repeated
			// enables do not leave unused materials behind.
			if (materials != null) {
				foreach (Material old in materials) {
					Destroy(old);
				}
			}
			materials = copies.ToArray();
			SetMaterials(materials, true);
		}

	}

	void OnEnable() {
		InitMaterials();

		Material mat = null;

		if (sharedMaterials) {
			// An out-of-range matIndex, e.g. 2 on a renderer with two materials, returns here
			// without tweening.
			if(GetSharedMaterials(true).Length <= matIndex || matIndex < 0) { return; }
			mat = GetSharedMaterials(true)[matIndex];
		} else {
			if (GetSharedMaterials(false).Length <= matIndex || matIndex < 0) { return; }
			mat = GetSharedMaterials(false)[matIndex];
		}


		if (!mat.HasProperty(propertyName)) {
			return;
		}

		if (!string.IsNullOrEmpty(keywordToEnable)) {
			mat.EnableKeyword(keywordToEnable);
		}

		TweenProperty(mat, () => { enabled = false; });
	}

	/// <summary>
	/// The base hook does nothing; overrides receive the chosen material and the callback that
	/// disables this component.
	/// </summary>
	protected virtual void TweenProperty(Material mat, System.Action onComplete = null) { }

	protected virtual void OnDisable() {
		StopAllCoroutines();
	}
}
