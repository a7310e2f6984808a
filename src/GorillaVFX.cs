/*
 * Each frame in play mode, or in edit mode when debugInEditMode is set, writes
 * currentGorillaAlphaValue into the shared material's _RimIntensity. Because the material is
 * shared, every renderer using it changes too. The two public methods fire the Stomp animator
 * trigger and activate the listed effect objects.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GorillaVFX : MonoBehaviour {

	public bool debugInEditMode = false;
	public Renderer gorillaRenderer;
	public Animator gorillaStompAnimator;
	public float currentGorillaAlphaValue = 0.0f;
	private Material gorillaSharedMaterial;
	public List<GameObject> onTriggerStompEffectObjectsToEnable;

	// Use this for initialization
	void Start () {
		gorillaSharedMaterial = gorillaRenderer.sharedMaterial;
	}

	public void TriggerStompAnimation(){
		gorillaStompAnimator.SetTrigger("Stomp");
	}

	public void TriggerStompEffects(){
		foreach(GameObject gameObject in onTriggerStompEffectObjectsToEnable){
			gameObject.SetActive(true);
		}
	}

	// Update is called once per frame
	void Update () {
		if(!Application.isPlaying && !debugInEditMode) return;
		// Fetches the material again if it was missing at Start.
		if(gorillaSharedMaterial == null){
			gorillaSharedMaterial = gorillaRenderer.sharedMaterial;
		}
		if(gorillaSharedMaterial != null) {
			gorillaSharedMaterial.SetFloat ("_RimIntensity", currentGorillaAlphaValue);
		}
	}
}
