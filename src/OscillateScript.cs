/*
 * Moves a target object between the positions of two marker RectTransforms in a repeating
 * out-and-back cycle, eased through the game world's Interpolation. Start caches the endpoints and
 * parks the target at the start. StartOscillate begins the timing, and Update then moves the
 * target each frame.
 */
using UnityEngine;

public class OscillateScript : MonoBehaviour {

	public GameObject GOToTranslate;
	public GameObject StartPositionGO;
	public GameObject EndPositionGO;

	public float DurationIn;
	public TranslationType TranslationInType;

	public float DurationOut;
	public TranslationType TranslationOutType;

	bool InEnable;
	Vector3 StartPosition;
	Vector3 EndPosition;
	Vector3 Delta;
	float StartTime;

	// Gameworld
	GameObject GameWorld;

	//Gameworld Script
	GameWorldScript sGameWorld;

	// Use this for initialization
	void Start () {

		GameWorld = GameObject.FindGameObjectWithTag("GameWorld");
		sGameWorld = GameWorld.GetComponent<GameWorldScript>();
		

		StartPosition = StartPositionGO.GetComponent<RectTransform>().position;
		EndPosition = EndPositionGO.GetComponent<RectTransform>().position;

		Delta = new Vector3();
		Delta = EndPosition - StartPosition;

		GOToTranslate.transform.position = StartPosition;
	}

	public void StartOscillate()
	{
		InEnable = true;
		StartTime = Time.time;
	}

	public void StopOscillate()
	{
		InEnable = false;
	}

	// Update is called once per frame
	void Update () {

		float in_value = sGameWorld.Interpolation ( TranslationInType, Time.time - StartTime, 0f, 1f, DurationIn);
		// The out curve is timed from the end of the in leg. With DurationIn 1 and StartTime 10,
		// at t=12 it sees 1 second.
		float out_value = sGameWorld.Interpolation ( TranslationOutType, Time.time - StartTime - DurationIn, 0f, 1f, DurationOut);


		if (InEnable)
		{
		
			// In state
			if ( Time.time < StartTime + DurationIn )
			{
				GOToTranslate.transform.position = StartPosition + in_value * Delta;
			}
			else if ( Time.time < StartTime + DurationIn + DurationOut)
			{
				GOToTranslate.transform.position = EndPosition - out_value * Delta;
			}
			else
			{
				// Restarting the clock repeats the cycle, but on this frame the target stays where
				// the out leg stopped.
				StartTime = Time.time;
			}
		}
	}
}
