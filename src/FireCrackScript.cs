/*
 * Animates _crackSize and _lavaIntensity on this renderer's material: Appear ramps them up from
 * zero, Retract back down, each timed from startTime in Update and cancelling the other.
 */
using UnityEngine;

public class FireCrackScript : MonoBehaviour {

	private bool AppearEnable;
	private bool RetractEnable;
	private float startTime;

	void Awake ()
	{
		AppearEnable = false;
		RetractEnable = false;
	}

	// Use this for initialization
	void Start ()
	{
	}
		
	public void Appear()
	{
		startTime = Time.time;
		AppearEnable = true;
		RetractEnable = false;
		// Resets to zero so the ramp starts from nothing, even mid-retract.
		GetComponent<MeshRenderer>().material.SetFloat ("_crackSize", 0.0f);
		GetComponent<MeshRenderer>().material.SetFloat ("_lavaIntensity", 0.0f);
	}   

	public void Retract()
	{
		startTime = Time.time;
		AppearEnable = false;
		RetractEnable = true;
	}   

	// Update is called once per frame
	void Update ()
	{

		if (AppearEnable == true)
		{
			if (Time.time < (startTime+0.67f))  
			{
				float Iratio;
				// Rate 1.5 reaches about 1 at 0.67 s: at 0.4 s the ratio is 0.6, crack 1.5, lava
				// 0.9.
				Iratio = (Time.time - startTime)*1.5f;
				GetComponent<MeshRenderer>().material.SetFloat ("_crackSize", 2.5f * Iratio);
				GetComponent<MeshRenderer>().material.SetFloat ("_lavaIntensity", 1.5f * Iratio);
			}
			else
			{
				AppearEnable = false;
				GetComponent<MeshRenderer>().material.SetFloat ("_crackSize", 2.5f);
				GetComponent<MeshRenderer>().material.SetFloat ("_lavaIntensity", 1.5f);
			}
		}
		
		if (RetractEnable == true)
		{
			if (Time.time < (startTime+0.33f))  
			{
				float Iratio;
				// Rate 3 over 0.33 s: at 0.2 s the ratio is 0.6, leaving crack 1.0, lava 0.6.
				Iratio = (Time.time - startTime)*3;
				GetComponent<MeshRenderer>().material.SetFloat ("_crackSize", 2.5f-2.5f * Iratio);
				GetComponent<MeshRenderer>().material.SetFloat ("_lavaIntensity", 1.5f-1.5f * Iratio);
			}
			else
			{
				RetractEnable = false;
				GetComponent<MeshRenderer>().material.SetFloat ("_crackSize", 0.0f);
				GetComponent<MeshRenderer>().material.SetFloat ("_lavaIntensity", 0.0f);
			}
		}
	}

	void OnDestroy ()
	{
		// Reading .material made a per-object copy, which is not freed with the object.
		Destroy(GetComponent<MeshRenderer>().material);
	}
}
