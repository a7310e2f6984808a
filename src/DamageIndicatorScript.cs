/*
 * Shows a short-lived damage number. Start splits DamageLevel into four decimal digits and gives
 * each child RawImage a texture from ND. It then hides leading zeros and places the object on the
 * health bar slot for the unit's play position. It also starts the TranslateScript and
 * TransparencyScript transitions and applies a tint and scale from DamageQualifier and
 * DamageColor. Update starts the fade-out after 0.7 seconds and destroys the object after 1.2
 * seconds. Objects tagged "GameWorld", "MainCamera" and "UIRoot" must exist when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageIndicatorScript : MonoBehaviour {

	public Texture2D[] ND = new Texture2D[14];
	private GameObject intCamera;
	private Camera intCameraComponent;
	
	public float DamageLevel;
	public int DamageQualifier;
	public ElementalState DamageColor;
	public int UnitIndex;
	private float AnimationStartTime;
	private GameObject GameWorld;
	private GameWorldScript sGameWorld;

	private GameObject[] Indicator;
	private GameObject UI_Root;
	private GameObject[] UI_HealthBarBG;
	private Vector3 UI_HB_Vect;
	private bool TOutHasStarted;

	// Use this for initialization
	void Start () {

		TOutHasStarted = false;
		UI_HB_Vect = new Vector3 ();

		GameWorld = GameObject.FindGameObjectWithTag ("GameWorld");
		sGameWorld = GameWorld.GetComponent<GameWorldScript> ();
		intCamera = GameObject.FindGameObjectWithTag ("MainCamera");
		intCameraComponent = intCamera.GetComponent<Camera> ();
		UI_Root = GameObject.FindGameObjectWithTag ("UIRoot");
		UI_HealthBarBG = new GameObject[6];
		// These six slots are indexed by sGameWorld.ReturnPlayPosition, so that call must return 0
		// to 5.
		UI_HealthBarBG [0] = UI_Root.transform.FindChild ("HB0Holder/HealthBarBG0").gameObject;
		UI_HealthBarBG [1] = UI_Root.transform.FindChild ("HB1Holder/HealthBarBG1").gameObject;
		UI_HealthBarBG [2] = UI_Root.transform.FindChild ("HB2Holder/HealthBarBG2").gameObject;
		UI_HealthBarBG [3] = UI_Root.transform.FindChild ("HB3Holder/HealthBarBG3").gameObject;
		UI_HealthBarBG [4] = UI_Root.transform.FindChild ("HB4Holder/HealthBarBG4").gameObject;
		UI_HealthBarBG [5] = UI_Root.transform.FindChild ("HB5Holder/HealthBarBG5").gameObject;


		Indicator = new GameObject[5];
		// Char1 to Char4 hold the thousands to units digits. Char5 holds an extra glyph that stays
		// visible only when DamageQualifier is 1.
		Indicator[0] = transform.FindChild("Char1").gameObject;
		Indicator[1] = transform.FindChild("Char2").gameObject;
		Indicator[2] = transform.FindChild("Char3").gameObject;
		Indicator[3] = transform.FindChild("Char4").gameObject;
		Indicator[4] = transform.FindChild("Char5").gameObject;

		AnimationStartTime = Time.time;
	

		// The int casts drop any fraction. For example, 2345.7 gives 2 thousands, remainder 345,
		// then 3 hundreds, remainder 45, then 4 tens and 5 units.
		int DamageThousands = (int)(DamageLevel / 1000);
		int ReadRemainder = (int)(DamageLevel) - (1000 * DamageThousands);
		int DamageHundreds = ReadRemainder / 100;
		ReadRemainder = ReadRemainder - (100 * DamageHundreds);
		int DamageTens = ReadRemainder / 10;
		ReadRemainder = ReadRemainder - (10 * DamageTens);
		int DamageRest = ReadRemainder;

		SelectTexture (DamageThousands, 0);
		SelectTexture (DamageHundreds, 1);
		SelectTexture (DamageTens, 2);
		SelectTexture (DamageRest, 3);
		// Ten is not a digit, so SelectTexture's default branch puts ND[10] on Char5.
		SelectTexture (10, 4);

		// A digit is hidden only while every higher digit is also zero, and the units digit always
		// stays. So 45 hides Char1 and Char2, 0 shows just one digit, and 1005 hides nothing.
		if (DamageThousands == 0)
		{
			Indicator[0].SetActive (false);
			if(DamageHundreds == 0)
			{
				Indicator[1].SetActive (false);
				if(DamageTens == 0)
				{
					Indicator[2].SetActive (false);
				}
			}
		}

		if(DamageQualifier != 1)
		{
			Indicator[4].SetActive (false);
		}

		Vector3 WS2SSvect = new Vector3 (); // Will be: Camera....Mesh Pos
		WS2SSvect = Camera.main.WorldToScreenPoint(transform.position); 

		Vector3[] TranslationVectors = new Vector3[4];
		TranslationVectors[0] = WS2SSvect;
		
		if(WS2SSvect.x > intCameraComponent.pixelRect.width * 0.5f  )
		{
			TranslationVectors[1] = WS2SSvect + new Vector3(-50, 50, 0);
			TranslationVectors[2] = WS2SSvect + new Vector3(-100, 0, 0);
		}
		else
		{
			TranslationVectors[1] = WS2SSvect + new Vector3(50, 50, 0);
			TranslationVectors[2] = WS2SSvect + new Vector3(100, 0, 0);
		}

		// The object jumps straight to the health bar's RectTransform position before the
		// transitions start.
		TranslationVectors[3] = UI_HealthBarBG[sGameWorld.ReturnPlayPosition(UnitIndex)].GetComponent<RectTransform>().position; 
		UI_HB_Vect = TranslationVectors[3];
		transform.position = UI_HB_Vect;
		transform.GetComponent<TranslateScript>().StartTransitionIn (false);
		transform.GetComponent<TransparencyScript>().StartTransitionIn ();

		// This must run after Indicator is filled, because it tints all five children.
		ApplyModifier ();
	}

	private void ApplyModifier()
	{
		// A qualifier of -1 overrides the element colour with grey and shrinks the object to 0.8.
		// Every branch sets alpha to 0.2.
		if (DamageQualifier == -1) 
		{
			transform.localScale = transform.localScale * 0.8f;

			for(int i = 0; i < 5; i++)
			{
				Indicator[i].GetComponent<RawImage>().color = new Color(0.25f, 0.25f, 0.25f, 0.2f);
			}
		}
		else 
		{
			if (DamageColor == ElementalState.FireNormal) {
					for (int i = 0; i < 5; i++) {
							Indicator [i].GetComponent<RawImage> ().color = new Color (0.95686275f, 0.003921569f, 0f, 0.2f);
					}
			} else if (DamageColor == ElementalState.EarthNormal) {
					for (int i = 0; i < 5; i++) {
							Indicator [i].GetComponent<RawImage> ().color = new Color (0.39215687f, 0.5882353f, 0f, 0.2f);
					}
			} else if (DamageColor == ElementalState.WaterNormal) {
					for (int i = 0; i < 5; i++) {
							Indicator [i].GetComponent<RawImage> ().color = new Color (0, 0.78431374f, 1f, 0.2f);
					}
			} else {
					for (int i = 0; i < 5; i++) {
							Indicator [i].GetComponent<RawImage> ().color = new Color (0.25f, 0.25f, 0.25f, 0.2f);
					}
			}

			// Any qualifier other than -1 and 0, such as 1 or 2, enlarges the object by 1.25.
			if(DamageQualifier == 0)
			{
				transform.localScale = transform.localScale * 1f;
			}
			else
			{
				transform.localScale = transform.localScale * 1.25f;
			}
		}
	}

	/// <summary>
	/// An index outside 0 to 4 falls back to Char5. Numbers 0 to 9 use ND at the same index, and
	/// anything else, such as a thousands digit of 12 from 12000 or a negative value, gets ND[10].
	/// This code never uses ND[11] to ND[13].
	/// </summary>
	private void SelectTexture(int number, int index)
	{
		GameObject Changable;

		switch(index)
		{
		case 0:Changable = Indicator[0];
			break;
		case 1:Changable = Indicator[1];
			break;
		case 2:Changable = Indicator[2];
			break;
		case 3:Changable = Indicator[3];
			break;
		case 4:Changable = Indicator[4];
			break;
		default:Changable = Indicator[4];
			break;
		}

		switch(number)
		{
		case 0:Changable.GetComponent<RawImage>().texture = ND[0];
			break;
		case 1:Changable.GetComponent<RawImage>().texture = ND[1];
			break;
		case 2:Changable.GetComponent<RawImage>().texture = ND[2];
			break;
		case 3:Changable.GetComponent<RawImage>().texture = ND[3];
			break;
		case 4:Changable.GetComponent<RawImage>().texture = ND[4];
			break;
		case 5:Changable.GetComponent<RawImage>().texture = ND[5];
			break;
		case 6:Changable.GetComponent<RawImage>().texture = ND[6];
			break;
		case 7:Changable.GetComponent<RawImage>().texture = ND[7];
			break;
		case 8:Changable.GetComponent<RawImage>().texture = ND[8];
			break;
		case 9:Changable.GetComponent<RawImage>().texture = ND[9];
			break;
		default:Changable.GetComponent<RawImage>().texture = ND[10];
			break;
		}
	}

	// Update is called once per frame
	void Update () {

		// The flag keeps StartTransitionOut to a single call. Both times count from
		// AnimationStartTime, so the fade has 0.5 seconds before Destroy.
		if(!TOutHasStarted && Time.time  > AnimationStartTime + 0.7f)
		{
			transform.GetComponent<TransparencyScript>().StartTransitionOut();
			TOutHasStarted = true;
		}

		if(Time.time  > AnimationStartTime + 1.2f)
		{
			Destroy(this.gameObject);
		}
	}
}
