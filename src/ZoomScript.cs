/*
 * Scales GOToZoom relative to the scale captured in Start. StartTransitionIn eases from
 * StartZoomValue to MidZoomValue over DurationIn, and StartTransitionOut eases from MidZoomValue
 * to EndZoomValue over DurationOut, both using GameWorldScript.Interpolation. Starting either
 * transition cancels the other, since they share StartTime.
 */
using UnityEngine;

public class ZoomScript : MonoBehaviour {
    public GameObject GOToZoom;
    public float StartZoomValue;


    public float DurationIn;
    public TranslationType ZoomInType;
    public float MidZoomValue;
    public float DurationOut;
    public TranslationType ZoomOutType;
    public float EndZoomValue;

	private bool InEnable;
	private bool OutEnable;
	private float StartTime;
	/// <summary>
	/// If a transition starts before Start has run, this is still the zero vector, so the scale
	/// becomes zero.
	/// </summary>
	private Vector3 InitZoomValue;

	GameObject GameWorld;
	GameWorldScript sGameWorld;

	void Start () {
		GameWorld = GameObject.FindGameObjectWithTag("GameWorld");
		sGameWorld = GameWorld.GetComponent<GameWorldScript>();
		InitZoomValue = new Vector3(GOToZoom.transform.localScale.x, GOToZoom.transform.localScale.y, GOToZoom.transform.localScale.z);
	}


	public void StartTransitionIn()
	{
		InEnable = true;
		OutEnable = false;
		StartTime = Time.time;
		GOToZoom.transform.localScale = InitZoomValue*StartZoomValue;
	}
	public void StartTransitionOut()
	{
		OutEnable = true;
		InEnable = false;
		StartTime = Time.time;
		GOToZoom.transform.localScale = InitZoomValue*MidZoomValue;
	}
	
	
void Update () {
		// Both curves are evaluated every frame, even when no transition is running.
		float InterpolationIn = sGameWorld.Interpolation(ZoomInType, Time.time-StartTime, 0, 1, DurationIn);
		float InterpolationOut = sGameWorld.Interpolation(ZoomOutType, Time.time-StartTime, 0, 1, DurationOut);

		
		
		if (InEnable)
		{

			if (Time.time<StartTime+DurationIn)
			{
				// Linear blend weighted by the eased value: with Start 0.5, Mid 1 and an
				// interpolation of 0.4, the multiplier is 0.5 × 0.6 + 1 × 0.4 = 0.7.
				GOToZoom.transform.localScale = InitZoomValue*(StartZoomValue*(1-InterpolationIn) + MidZoomValue*(InterpolationIn));
			}
			else
			{
				// Once the time is up, the scale snaps exactly to the target and the transition
				// stops.
				GOToZoom.transform.localScale = InitZoomValue*MidZoomValue;
				InEnable = false;
			}
		}
		if (OutEnable)
		{
			if (Time.time<StartTime+DurationOut)
			{
				GOToZoom.transform.localScale = InitZoomValue*(MidZoomValue*(1-InterpolationOut) + EndZoomValue*(InterpolationOut));
			}
			else
			{
				GOToZoom.transform.localScale = InitZoomValue*EndZoomValue;
				OutEnable = false;
			}
		}
		
}

}
