/// <summary>
/// Moves GOToTranslate in a straight line between the world positions of two marker objects, over a
/// set duration and easing curve. A StartTransition method snapshots both marker positions, their
/// offset and the start time, and places the object at its first position. Update then shifts it
/// each frame by the offset scaled with GameWorldScript.Interpolation, snapping to the final
/// position once the duration has passed. Starting one direction turns the other off, and both
/// share StartTime.
/// </summary>
public class TranslateScript : UnityEngine.MonoBehaviour {

	public UnityEngine.GameObject GOToTranslate;
	public UnityEngine.GameObject StartPositionGO;
	public UnityEngine.GameObject EndPositionGO;

	public float DurationIn;
	public TranslationType TranslationInType;
	
	public float DurationOut;
	public TranslationType TranslationOutType;

	private bool InEnable;
	private bool OutEnable;
	private UnityEngine.Vector3 StartPosition;
	private UnityEngine.Vector3 EndPosition;
	private UnityEngine.Vector3 Delta;
	private float StartTime;

	private UnityEngine.GameObject GameWorld;
	private GameWorldScript sGameWorld;
	

	/// <summary>
	/// Caches the GameWorldScript on the object tagged GameWorld; Update calls it every frame, so
	/// that object and component must exist before the first frame.
	/// </summary>
	void Start () 
	{
		GameWorld = UnityEngine.GameObject.FindGameObjectWithTag("GameWorld");
		sGameWorld = GameWorld.GetComponent<GameWorldScript>();
	}

	public void StartTransitionIn()
	{
		InEnable = true;
		OutEnable = false;

		StartTime = UnityEngine.Time.time;

		// Marker positions are read only here, so moving the markers mid-transition does not
		// change the path.
		if (StartPositionGO.GetComponent<UnityEngine.RectTransform>() != null){
			StartPosition = StartPositionGO.GetComponent<UnityEngine.RectTransform>().position;
			EndPosition = EndPositionGO.GetComponent<UnityEngine.RectTransform>().position;	
		}
		else
		{
			StartPosition = StartPositionGO.transform.position;
			EndPosition = EndPositionGO.transform.position;	
		}

		Delta = new UnityEngine.Vector3();
		Delta = EndPosition-StartPosition;
		GOToTranslate.transform.position = StartPosition;
	}

	/// <summary>
	/// With inv set, the offset is reversed and the object moves away from EndPosition: start
	/// (0,0,0) and end (2,0,0) give offset (-2,0,0) and a final position of (-2,0,0).
	/// </summary>
	public void StartTransitionIn(bool inv)
	{
		InEnable = true;
		OutEnable = false;

		StartTime = UnityEngine.Time.time;

		if (StartPositionGO.GetComponent<UnityEngine.RectTransform>() != null){
			StartPosition = StartPositionGO.GetComponent<UnityEngine.RectTransform>().position;
			EndPosition = EndPositionGO.GetComponent<UnityEngine.RectTransform>().position;	
		}
		else
		{
			StartPosition = StartPositionGO.transform.position;
			EndPosition = EndPositionGO.transform.position;	
		}

		Delta = new UnityEngine.Vector3();
		if(!inv)
		{
			Delta = EndPosition-StartPosition;
		}
		else
		{
			Delta = StartPosition-EndPosition;
		}
		GOToTranslate.transform.position = StartPosition;
	}

	public void StartTransitionOut()
	{
		OutEnable= true;
		InEnable = false;
		
		StartTime = UnityEngine.Time.time;
		
		if (StartPositionGO.GetComponent<UnityEngine.RectTransform>() != null){
			StartPosition = StartPositionGO.GetComponent<UnityEngine.RectTransform>().position;
			EndPosition = EndPositionGO.GetComponent<UnityEngine.RectTransform>().position;	
		}
		else
		{
			StartPosition = StartPositionGO.transform.position;
			EndPosition = EndPositionGO.transform.position;	
		}
		
		Delta = new UnityEngine.Vector3();
		Delta = EndPosition-StartPosition;
		// The outward move begins at EndPosition and subtracts the scaled offset, finishing at
		// StartPosition.
		GOToTranslate.transform.position = EndPosition;
	}

	
	void Update () 
	{
		// Both curve values are computed every frame whatever the flags, from time since the last
		// StartTransition call.
		float in_value = sGameWorld.Interpolation(TranslationInType, UnityEngine.Time.time - StartTime,0.0f,1.0f,DurationIn);
		float out_value = sGameWorld.Interpolation(TranslationOutType, UnityEngine.Time.time - StartTime,0.0f,1.0f,DurationOut);
		if(InEnable)
		{
			if(UnityEngine.Time.time < StartTime + DurationIn)
			{
				GOToTranslate.transform.position = StartPosition + in_value * Delta;
			}
			else
			{
				// After the duration, the position snaps to exactly StartPosition plus the offset
				// and the flag clears; a zero DurationIn snaps on the first frame.
				GOToTranslate.transform.position = StartPosition + Delta;
				InEnable = false;
			}
		}

		if(OutEnable)
		{
			if(UnityEngine.Time.time < StartTime + DurationOut)
			{
				GOToTranslate.transform.position = EndPosition - out_value * Delta;
			}
			else
			{
				GOToTranslate.transform.position = EndPosition - Delta;

				OutEnable = false;
			}
		}
	}
}
