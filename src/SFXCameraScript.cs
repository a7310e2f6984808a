/*
 * Runs a timed camera punch-in for an ability: Execute turns the cast and target screen positions
 * into a zoom amount and pan direction, and Update eases the rig toward them over the forward time
 * and back over the backward time. All three child cameras share the same orthographic size, so
 * they stay in step. The timings come from the ability manager's entry for the ability index. When
 * no effect is running, Update puts the rig back at its start position and size every frame.
 */
using UnityEngine;

public class SFXCameraScript : MonoBehaviour {

	private GameObject Camera1;
	private Camera sCamera1;
	private GameObject Camera2;
	private Camera sCamera2;
	private GameObject Camera3;
	private Camera sCamera3;
	private Vector3 CameraRoot;
	private float initCameraSize;
	/// <summary>
	/// Compared against the camera's pixel width and height, so these are screen pixel coordinates.
	/// </summary>
	public Vector3 Coord2DCast;
	public Vector3 Coord2DTarget;
	private bool BackTimeEnable;
	private float BackTime;
	private bool ForwardTimeEnable;
	private float ForwardTime;
	private float absXratio;
	private float absYratio;
	/// <summary>
	/// After Execute, the fraction the orthographic size shrinks by at the peak.
	/// </summary>
	private float Iratio;
	private GameObject GameWorld;
	private GameWorldScript sGameWorld;
	private GameObject AbilityManager;
	private AbilityScript sAbilityManager;
	private int currentability;

	// Use this for initialization
	void Start ()
	{
		Camera1 = transform.FindChild("Main Camera").gameObject;
		sCamera1 = Camera1.GetComponent<Camera>();
		Camera2 = transform.FindChild("NoShadowCamera").gameObject;
		sCamera2 = Camera2.GetComponent<Camera>();
		Camera3 = transform.FindChild("UICamera").gameObject;
		sCamera3 = Camera3.GetComponent<Camera>();
		// The size every effect starts from and returns to.
		initCameraSize = sCamera1.orthographicSize;

		CameraRoot = new Vector3();
		// Captured once, so the rig is always reset to its position at Start.
		CameraRoot = gameObject.transform.position;

		GameWorld = GameObject.FindGameObjectWithTag("GameWorld");
		sGameWorld = GameWorld.GetComponent<GameWorldScript>();
		AbilityManager = GameObject.FindGameObjectWithTag("AbilityManager");
		sAbilityManager= AbilityManager.GetComponent<AbilityScript>();
	}

	public void Execute(int ability)
	{
		currentability = ability;
		float Xratio, Yratio;
		// Distance between the two points as a share of screen size: cast (100,100) and target
		// (900,500) on a 1000 by 600 screen give 0.8 and about 0.67.
		Xratio = Mathf.Abs(Coord2DTarget.x-Coord2DCast.x)*1.0f / sCamera1.pixelRect.width;
		Yratio = Mathf.Abs(Coord2DTarget.y-Coord2DCast.y)*1.0f / sCamera1.pixelRect.height;
		if (Xratio > Yratio) {Iratio = Xratio;}
		else {Iratio = Yratio;}
		// The larger share is clamped to 0.9..1, so 0.8 becomes 0.9.
		if (Iratio > 1.0f) {Iratio = 1.0f;}
		if (Iratio < 0.9f) {Iratio = 0.9f;}
		// The ability can force its own value instead of the computed one.
		if (sAbilityManager.AbilityList[currentability].AssetsAndTimings.ForceCameraZoomSFX_Iratio == true){Iratio = sAbilityManager.AbilityList[currentability].AssetsAndTimings.CameraZoomSFX_Iratio;}
		// In that example this gives (900 + 100 - 500) / 1000 = 0.5, and for y (500 + 100 - 300) /
		// 600 = 0.5.
		absXratio = (Coord2DTarget.x+Coord2DCast.x-0.5f*sCamera1.pixelRect.width)/sCamera1.pixelRect.width;
		absYratio = (Coord2DTarget.y+Coord2DCast.y-0.5f*sCamera1.pixelRect.height)/sCamera1.pixelRect.height;
		// The 0.9 from the example becomes 0.1, so at the peak the size shrinks by 10% and the rig
		// pans 0.5 * 2 * 0.1 = 0.1 units along right and along up.
		Iratio = 1.0f-Iratio;
		ForwardTime = Time.time;
		ForwardTimeEnable = true;
	}

	// Update is called once per frame
	void Update ()
	{
		// The timings are read every frame, even before Execute, when the index is still 0.
		float FWtime = sAbilityManager.AbilityList[currentability].AssetsAndTimings.CameraZoomSFX_ForwardTime;
		float BKtime = sAbilityManager.AbilityList[currentability].AssetsAndTimings.CameraZoomSFX_BackwardTime;
		// Forward phase: the ease takes the elapsed time from 0 to 1 over FWtime.
		if (Time.time < ForwardTime+ FWtime && ForwardTimeEnable == true) 
		{
			float ratio = Time.time - ForwardTime;
			ratio = sGameWorld.EaseInOutQuad(ratio,0.0f,1.0f,FWtime);
			gameObject.transform.position = CameraRoot + gameObject.transform.right * ratio * absXratio * 2.0f * Iratio + gameObject.transform.up * ratio * absYratio * 2.0f * Iratio;
			sCamera1.orthographicSize = initCameraSize - initCameraSize * (Iratio * ratio);
			sCamera2.orthographicSize = initCameraSize - initCameraSize * (Iratio * ratio);
			sCamera3.orthographicSize = initCameraSize - initCameraSize * (Iratio * ratio);
		}
		else
		{
			if (Time.time < ForwardTime + FWtime + BKtime  && ForwardTimeEnable == true)
			{
				// Return phase: the eased value is inverted so it runs from 1 back to 0 over
				// BKtime.
				float ratio = Time.time - ForwardTime - FWtime;
				ratio = sGameWorld.EaseOutQuad(ratio,0.0f,1.0f,BKtime);
				ratio=1.0f-ratio;
				gameObject.transform.position = CameraRoot +gameObject.transform.right*ratio*absXratio*2.0f*Iratio+gameObject.transform.up*ratio*absYratio*2.0f*Iratio;
				sCamera1.orthographicSize = initCameraSize - initCameraSize*(Iratio*ratio);
				sCamera2.orthographicSize = initCameraSize - initCameraSize*(Iratio*ratio);
				sCamera3.orthographicSize = initCameraSize - initCameraSize*(Iratio*ratio);
			}
			else
			{
				// Runs each frame while idle, which pins the rig to CameraRoot and the initial
				// size.
				ForwardTimeEnable = false;
				sCamera1.orthographicSize = initCameraSize;
				sCamera2.orthographicSize = initCameraSize;
				sCamera3.orthographicSize = initCameraSize;
				gameObject.transform.position = CameraRoot;
			}
		}
	}
}
