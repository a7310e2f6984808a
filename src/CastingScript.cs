/*
 * Scales the child named "Visual" on x and z from StartSize to FinalSize times its original scale
 * over EffectDuration seconds, leaving y unchanged.
 */
using UnityEngine;

public class CastingScript : MonoBehaviour {

	public float EffectDuration;
	public float StartSize;
	public float FinalSize;
	
	private float currenttime;
	private GameObject Visual;
	private Vector3 StartlocalScale;

	// Use this for initialization
	void Start () {
		currenttime = Time.time;
		Visual = gameObject.transform.FindChild("Visual").gameObject;
		StartlocalScale = Visual.transform.localScale;

		float x = Visual.transform.localScale.x;
		float y = Visual.transform.localScale.y;
		float z = Visual.transform.localScale.z;
		
		Visual.transform.localScale = new Vector3(x * StartSize, y, z * StartSize);
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time - currenttime < EffectDuration)
		{
			// Linear blend by elapsed fraction: StartSize 1, FinalSize 3, EffectDuration 2, one
			// second in gives 1 + 2 × 0.5 = 2. An EffectDuration of zero or less skips straight to
			// the final size.
			float size = StartSize + ((FinalSize-StartSize) * ((Time.time - currenttime) / EffectDuration));
			Visual.transform.localScale = new Vector3(StartlocalScale.x * size, StartlocalScale.y, StartlocalScale.z * size);
		}
		else
		{
			Visual.transform.localScale = new Vector3(StartlocalScale.x * FinalSize, StartlocalScale.y, StartlocalScale.z * FinalSize);
		}
	}
}
