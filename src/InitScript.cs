/*
 * Plays a scripted three-skill demo as a click-driven state machine. Each left click advances FSM
 * and stamps currenttime, and Update then plays that state's sequence every frame. Each skill
 * moves a unit along marker positions by time-based linear blending and spawns a casting effect
 * and impact shapes. It then turns, slides and turns back the affected units, with the seq_out
 * flags, iteration and the animtime stamps marking the current phase. The turn banner text and
 * colour change with the state, and states above 3 match no case.
 */
using UnityEngine;
using UnityEngine.UI;

public class InitScript : MonoBehaviour {
	public int GridX;
	public int GridY;
	public GameObject CastingPrefab;
	GameObject InstantiatedCasting;
	public GameObject UnitSquarePrefab;
	public GameObject[] InstantiatedUnitSquare;
	public GameObject ShapeImpactPrefab;
	public GameObject ShapeImpact2Prefab;
	public GameObject ShapeImpact3Prefab;

	// SKILL 1

	int FSM;
	public GameObject Step1_UnitToMove;
	public GameObject Step1_StartMove;
	public GameObject Step1_EndMove;
	public GameObject Step1_Shape1;
	public GameObject Step1_Shape2;
	public GameObject Step1_Shape3;
	public GameObject Step1_Shape4;
	public GameObject Step1_KickBackUnit1;
	public GameObject Step1_KickBackUnit2;
	public GameObject Step1_KickBack1Start;
	public GameObject Step1_KickBack1End;
	public GameObject Step1_KickBack2Start;
	public GameObject Step1_KickBack2End;

	// SKILL 2

	public GameObject Step2_UnitToMove;
	public GameObject Step2_StartMove;
	public GameObject Step2_IntMove;
	public GameObject Step2_EndMove;
	public GameObject Step2_Shape1;
	public GameObject Step2_Shape2;
	public GameObject Step2_Shape3;
	public GameObject Step2_Shape4;
	public GameObject Step2_PulledUnit;
	public GameObject Step2_PullBegin;
	public GameObject Step2_PullEnd;

	// SKILL 3

	public GameObject Step3_UnitToMove;
	public GameObject Step3_StartMove;
	public GameObject Step3_IntMove;
	public GameObject Step3_EndMove;
	public GameObject Step3_Shape1;
	public GameObject Step3_Shape2;
	public GameObject Step3_Shape3;
	public GameObject Step3_WallKickUnit;
	public GameObject Step3_WallKickStart;
	public GameObject Step3_WallKickEnd;
	public GameObject Step3_ReboundStart;
	public GameObject Step3_ReboundEnd;

	/// <summary>
	/// Shape1 to Shape4 are set by state 1, Shape6 to Shape8 by state 2 and Shape9 to Shape11 by
	/// state 3.
	/// </summary>
	GameObject Shape1;
	GameObject Shape2;
	GameObject Shape3;
	GameObject Shape4;
	GameObject Shape5;
	GameObject Shape6;
	GameObject Shape7;
	GameObject Shape8;
	GameObject Shape9;
	GameObject Shape10;
	GameObject Shape11;

	float currenttime;
	float animtime;
	float animtime2;
	/// <summary>
	/// Phase flags shared by the skills; states 2 and 3 clear seq_out and seq_out2 during their
	/// opening movement, while seq_out3 is used only by state 3.
	/// </summary>
	bool seq_out;
	bool seq_out2;
	bool seq_out3;
	/// <summary>
	/// Counts Update calls during the turning phases, so each turn lasts 15 frames and its speed
	/// follows the frame rate.
	/// </summary>
	float iteration;

	GameObject PlayerTurnTextPointer;
	Text PlayerTurnText;

	// Use this for initialization
	void Start () {
		seq_out = false;
		seq_out2 = false;
		seq_out3 = false;
		FSM = 0;
		// A scene object tagged PlayerTurnText with a Text component must exist, or the next line
		// fails on a null reference.
		PlayerTurnTextPointer = GameObject.FindGameObjectWithTag ("PlayerTurnText");
		PlayerTurnText = PlayerTurnTextPointer.GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {

		if (Input.GetMouseButtonDown (0)) {
			// The click is handled before the switch, so the new state's first phase starts in the
			// same frame with zero elapsed time.
			FSM++;
			currenttime = Time.time;
			// Entering state 3 removes the four impact shapes of the first skill.
			if (FSM == 3) {
				Destroy(Shape1);
				Destroy(Shape2);
				Destroy(Shape3);
				Destroy(Shape4);

			}
		}
	
		// SKILL 1

		switch (FSM) {
		case 0: 
			PlayerTurnText.text = "RED PLAYER 1 TURN";
			PlayerTurnText.color = new Color(1.0f,0,0);
			break;
			
	case 1:
			// The blend weights (2 + currenttime - Time.time) / 2 and (Time.time - currenttime) /
			// 2 sum to one: 0.5 s after the click the unit is a quarter of the way from StartMove
			// to EndMove.
			if (Time.time < currenttime + 2.0f) {
				Step1_UnitToMove.transform.position = (2.0f+currenttime-Time.time)/2.0f * Step1_StartMove.transform.position
				+ (Time.time-currenttime)/2.0f * Step1_EndMove.transform.position;
			} else if (seq_out == false){
				InstantiatedCasting = Instantiate(CastingPrefab);
				InstantiatedCasting.transform.position = Step1_UnitToMove.transform.position;
				Shape1 = Instantiate(ShapeImpactPrefab);
				// Impact shapes take the marker's x and z but keep the height they got from the
				// prefab.
				Shape1.transform.position = new Vector3(Step1_Shape1.transform.position.x,Shape1.transform.position.y, Step1_Shape1.transform.position.z);
				Shape2 = Instantiate(ShapeImpactPrefab);
				Shape2.transform.position = new Vector3(Step1_Shape2.transform.position.x,Shape2.transform.position.y, Step1_Shape2.transform.position.z);
				Shape3 = Instantiate(ShapeImpactPrefab);
				Shape3.transform.position = new Vector3(Step1_Shape3.transform.position.x,Shape3.transform.position.y, Step1_Shape3.transform.position.z);
				Shape4 = Instantiate(ShapeImpactPrefab);
				Shape4.transform.position = new Vector3(Step1_Shape4.transform.position.x,Shape4.transform.position.y, Step1_Shape4.transform.position.z);
				seq_out = true;
			} else if (seq_out2 == false) {
				// iteration starts at its default of zero here; 15 frames at 2.5 degrees turn each
				// unit by 37.5 degrees.
				if (iteration < 15.0f) {
					Step1_KickBackUnit1.transform.Rotate(new Vector3(0,1,0),2.5f);
					Step1_KickBackUnit2.transform.Rotate(new Vector3(0,1,0),2.5f);
				} else {
					seq_out2 = true;
					animtime = Time.time;
					Destroy (InstantiatedCasting);
				}
				iteration++;
			} else if(Time.time < animtime + 1.0f) {
				// Resetting iteration on every frame of the slide lets the last phase count its 15
				// reverse turns from zero, undoing the earlier rotation.
				iteration = 0;
				Step1_KickBackUnit1.transform.position = (1.0f+animtime-Time.time)/1.0f * Step1_KickBack1Start.transform.position
				+ (Time.time-animtime)/1.0f * Step1_KickBack1End.transform.position;
				Step1_KickBackUnit2.transform.position = (1.0f+animtime-Time.time)/1.0f * Step1_KickBack2Start.transform.position
				+ (Time.time-animtime)/1.0f * Step1_KickBack2End.transform.position;
			} else {
				if (iteration < 15.0f) {
					Step1_KickBackUnit1.transform.Rotate(new Vector3(0,1,0),-2.5f);
					Step1_KickBackUnit2.transform.Rotate(new Vector3(0,1,0),-2.5f);
				} 
				iteration++;
			}
		break;

	// SKILL 2

		case 2:
			PlayerTurnText.text = "BLUE PLAYER 1 TURN";
			PlayerTurnText.color = new Color(0,0,1.0f);
			if (Time.time < currenttime + 1.0f) {
				// Clears the flags left set by state 1 so that this skill's later phases run.
				seq_out = false;
				seq_out2 = false;
				Step2_UnitToMove.transform.position = (1.0f+currenttime-Time.time)/1.0f * Step2_StartMove.transform.position
					+ (Time.time-currenttime)/1.0f * Step2_IntMove.transform.position;
			} else if (Time.time < currenttime + 2.5f) {
				// The second leg spans 1.5 s: 1.75 s after the click the weights are (2.5 - 1.75)
				// / 1.5 = 0.5 and (1.75 - 1.0) / 1.5 = 0.5, the midpoint of IntMove and EndMove.
				Step2_UnitToMove.transform.position = (2.5f+currenttime-Time.time)/1.5f * Step2_IntMove.transform.position
					+ (Time.time-currenttime-1.0f)/1.5f * Step2_EndMove.transform.position;
			} else if (seq_out == false){
				InstantiatedCasting = Instantiate(CastingPrefab);
				InstantiatedCasting.transform.position = Step2_UnitToMove.transform.position;
				Shape6 = Instantiate(ShapeImpact2Prefab);
				Shape6.transform.position = new Vector3(Step2_Shape2.transform.position.x,Shape6.transform.position.y, Step2_Shape2.transform.position.z);
				Shape7 = Instantiate(ShapeImpact2Prefab);
				Shape7.transform.position = new Vector3(Step2_Shape3.transform.position.x,Shape7.transform.position.y, Step2_Shape3.transform.position.z);
				Shape8 = Instantiate(ShapeImpact2Prefab);
				Shape8.transform.position = new Vector3(Step2_Shape4.transform.position.x,Shape8.transform.position.y, Step2_Shape4.transform.position.z);
				seq_out = true;
				animtime = Time.time;
				iteration = 0;
			} else if (seq_out2 == false) {
				if (iteration < 15.0f) {
					// 15 frames at 5 degrees turn the pulled unit by 75 degrees before it is
					// pulled.
					Step2_PulledUnit.transform.Rotate(new Vector3(0,1,0),5.0f);
				} else {
					seq_out2 = true;
					animtime = Time.time;
					Destroy(InstantiatedCasting);
				}
				iteration++;
			} else if(Time.time < animtime + 2.0f) {
				iteration = 0;
				Step2_PulledUnit.transform.position = (2.0f+animtime-Time.time)/2.0f * Step2_PullBegin.transform.position
					+ (Time.time-animtime)/2.0f * Step2_PullEnd.transform.position;
			} else {
				if (iteration < 15.0f) {
					Step2_PulledUnit.transform.Rotate(new Vector3(0,1,0),-5.0f);
				} 
				iteration++;
			}
		break;

	// SKILL 3

		case 3:
			PlayerTurnText.text = "RED PLAYER 2 TURN";
			PlayerTurnText.color = new Color(1.0f,0,0);
			if (Time.time < currenttime + 1.0f) {
				Step3_UnitToMove.transform.position = (1.0f+currenttime-Time.time)/1.0f * Step3_StartMove.transform.position
					+ (Time.time-currenttime)/1.0f * Step3_IntMove.transform.position;
				seq_out = false;
				seq_out2 = false;
			} else if (Time.time < currenttime + 2.5f) {
				Step3_UnitToMove.transform.position = (2.5f+currenttime-Time.time)/1.5f * Step3_IntMove.transform.position
					+ (Time.time-currenttime-1.0f)/1.5f * Step3_EndMove.transform.position;
			} else if (seq_out == false){
				InstantiatedCasting = Instantiate(CastingPrefab);
				InstantiatedCasting.transform.position = Step3_UnitToMove.transform.position;
				// A negative x scale mirrors the moving unit once it arrives.
				Step3_UnitToMove.transform.localScale = new Vector3(-1,1,1);
				Shape9 = Instantiate(ShapeImpact3Prefab);
				Shape9.transform.position = new Vector3(Step3_Shape1.transform.position.x,Shape9.transform.position.y, Step3_Shape1.transform.position.z);
				Shape10 = Instantiate(ShapeImpact3Prefab);
				Shape10.transform.position = new Vector3(Step3_Shape2.transform.position.x,Shape10.transform.position.y, Step3_Shape2.transform.position.z);
				Shape11 = Instantiate(ShapeImpact3Prefab);
				Shape11.transform.position = new Vector3(Step3_Shape3.transform.position.x,Shape11.transform.position.y, Step3_Shape3.transform.position.z);
				seq_out = true;
				animtime = Time.time;
				iteration = 0;
			} else if (seq_out2 == false) {
				if (iteration < 15.0f) {
					Step3_WallKickUnit.transform.Rotate(new Vector3(0,1,0),-2.5f);
				} else {
					seq_out2 = true;
					animtime = Time.time;
					Destroy(InstantiatedCasting);
				}
				iteration++;
			} else if(Time.time < animtime + 2.0f) {
				iteration = 0;
				Step3_WallKickUnit.transform.position = (2.0f+animtime-Time.time)/2.0f * Step3_WallKickStart.transform.position
					+ (Time.time-animtime)/2.0f * Step3_WallKickEnd.transform.position;
			} else if (seq_out3 == false) {
				if (iteration < 15.0f) {
					// After the earlier 15 turns at -2.5 degrees, 15 turns at +5 degrees leave the
					// unit at a net +37.5 degrees for the rebound.
					Step3_WallKickUnit.transform.Rotate(new Vector3(0,1,0),5.0f);
				} 
				else {
					seq_out3 = true;
					animtime2 = Time.time;
				}
				iteration++;
			} else if(Time.time < animtime2 + 1.0f) {
				iteration = 0;
				Step3_WallKickUnit.transform.position = (1.0f+animtime2-Time.time)/1.0f * Step3_ReboundStart.transform.position
					+ (Time.time-animtime2)/1.0f * Step3_ReboundEnd.transform.position;
			} else {
				if (iteration < 15.0f) {
					// 15 turns at -2.5 degrees bring this skill's net rotation back to zero.
					Step3_WallKickUnit.transform.Rotate(new Vector3(0,1,0),-2.5f);
				} 
				iteration++;
			}
			break;



		}
	}
}
