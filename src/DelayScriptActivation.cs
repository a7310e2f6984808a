/*
 * Each time the component is enabled it waits a fixed or random delay, then sets every listed
 * script's enabled flag to enableAfterDelay and turns itself off; disabling it first stops the
 * pending wait.
 */
using UnityEngine;
using System.Collections;

public class DelayScriptActivation : MonoBehaviour {

	public bool enableAfterDelay = true;
	public MonoBehaviour[] scripts;
	public float delay;
	public bool isDelayRandom;
	public Vector2 randomDelay;
	private Coroutine currentCoroutine;

	void OnEnable(){
		currentCoroutine = StartCoroutine(WaitForDelay());	
	}

	void OnDisable(){
		if(currentCoroutine != null) StopCoroutine(currentCoroutine);
	}

	public float Delay{
		get{
			// The random delay is drawn from x to y each time the property is read.
			return isDelayRandom ? Random.Range(randomDelay.x, randomDelay.y) : delay;
		}
	}

	IEnumerator WaitForDelay(){
		yield return new WaitForSeconds(Delay);
		foreach(MonoBehaviour m in scripts){
			if(m == null) continue;
			m.enabled = enableAfterDelay;
		}
		enabled = false;
	}

}
