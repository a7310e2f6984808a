/*
 * Draws a unit's health bar, its turn-order dial, a boost bar and blinking preview overlays as
 * separately instantiated objects placed relative to this object's position. Init must run first:
 * it loads the prefabs from Resources, spawns the dial, background and health bar, scales them by
 * width and height (rotating 90 degrees when vertical), and records the bar's full length. Execute
 * is then called repeatedly, using Time.deltaTime to ease the displayed health toward the target.
 * On each call it also repositions the pieces and creates or destroys preview objects according to
 * the anticipated fields set elsewhere. DestroyAll removes every spawned object and this
 * component.
 */
using System.Xml.Serialization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HealthBarScript : MonoBehaviour 
{
	
	/// <summary>
	/// The displayed health: Init sets it to maxhealthvalue, and Execute moves it toward
	/// targethealthvalue rather than jumping there.
	/// </summary>
	private float currenthealthvalue;
	public float targethealthvalue;
	public float healthvalueconvergencespeed;
	public float currentboostvalue;
	public float targetboostvalue;
	public float boostvalueconvergencespeed;
	
	public float maxhealthvalue;
	public float maxboostvalue;
	
	public float anticipatedhealthimpact; //negative is damage, positive is regen
	public float anticipatedhealthimpactonboost; 
	public float anticipatedboost; //negative is damage, positive is boost done
	
	/// <summary>
	/// Passed each Init and Execute to the dial material's "_status" float.
	/// </summary>
	public float turnorder;
	public bool direction; //false for vertical, true for horizontal
	public bool isEnemy;
	
	public float widthoffsetfromcenter; 
	public float heightoffsetfromcenter; 
	
	/// <summary>
	/// Multiplies the prefab scale in Init; when vertical, x takes height and y takes width before
	/// the 90-degree rotation, so the bar's long axis still uses x scale.
	/// </summary>
	public float height; //all height values are fraction of hexagonsize
	public float width;
	
	/// <summary>
	/// The health bar's x scale at full health after Init scaling; every bar and preview length is
	/// this times a value divided by maxhealthvalue.
	/// </summary>
	private float startwidthheight;
	private float healthdelta;
	/// <summary>
	/// Latches healthdelta once per change so the easing step stays the same size until the value
	/// snaps to target, which clears this flag.
	/// </summary>
	private bool healthdeltastart;
	private Vector3 startposition;
	private Vector3 startboostposition;
	private GameObject HealthBarPrefab;
	private GameObject EHealthBarPrefab;
	private GameObject HealthBarBGPrefab;
	private GameObject BoostBarPrefab;
	private GameObject PreviewDamagePrefab;
	private GameObject PreviewBoostPrefab;
	private GameObject iHealthBar;
	private GameObject iHealthBarBG;
	private GameObject iPreviewDamage;
	private GameObject iBoostBar;
	private GameObject iBoostPreviewDamage;
	private GameObject iBoostPreview;
	
	private float PreviewDamageTimer;
	/// <summary>
	/// Shared by the boost damage preview and the boost preview, so both restart the same blink
	/// cycle.
	/// </summary>
	private float PreviewDamageTimerBoost;
	
	private GameObject NextDialPrefab;
	private GameObject iNextDial;
	



	// Use this for initialization
	public void Init () 
	{
		PreviewDamageTimer = 0;
		PreviewDamageTimerBoost = 0;
		healthdeltastart = false;
		HealthBarBGPrefab = Resources.Load("GUI/HealthBarBGPrefab") as GameObject;
		HealthBarPrefab = Resources.Load ("GUI/HealthBarPrefab") as GameObject;
		EHealthBarPrefab = Resources.Load ("GUI/EHealthBarPrefab") as GameObject;
		PreviewDamagePrefab = Resources.Load ("GUI/PreviewDamagePrefab") as GameObject;
		BoostBarPrefab = Resources.Load ("GUI/BoostBarPrefab") as GameObject;
		NextDialPrefab = Resources.Load ("GUI/NextDialPrefab") as GameObject;
		PreviewBoostPrefab = Resources.Load ("GUI/PreviewBoostPrefab") as GameObject;
		
		iNextDial = Instantiate(NextDialPrefab);
		iNextDial.transform.position = transform.position + new Vector3(widthoffsetfromcenter, heightoffsetfromcenter + (height*0.35f), 0.0f);
		iNextDial.GetComponent<Renderer>().material.SetFloat("_status", turnorder);
		
		iHealthBarBG = Instantiate(HealthBarBGPrefab);
		iHealthBarBG.transform.position = transform.position + new Vector3(widthoffsetfromcenter, heightoffsetfromcenter, 0.0f);
		if (!direction)
		{
			iHealthBarBG.transform.localScale = new Vector3(iHealthBarBG.transform.localScale.x * height, iHealthBarBG.transform.localScale.y * width, iHealthBarBG.transform.localScale.z);
			iHealthBarBG.transform.Rotate(0.0f, 0.0f, 90.0f);
		}
		else
		{
			iHealthBarBG.transform.localScale = new Vector3(iHealthBarBG.transform.localScale.x * width, iHealthBarBG.transform.localScale.y * height, iHealthBarBG.transform.localScale.z);
		}
		
		if (!isEnemy)
		{
			iHealthBar = Instantiate(HealthBarPrefab);
		}
		else
		{
			iHealthBar = Instantiate(EHealthBarPrefab);
		}
			
		// Pushed slightly forward in z from the background; previews use -0.002 to sit in front of
		// both.
		iHealthBar.transform.position = transform.position + new Vector3(widthoffsetfromcenter, heightoffsetfromcenter, -0.001f);
		if (!direction)
		{
			iHealthBar.transform.localScale = new Vector3(iHealthBar.transform.localScale.x * height, iHealthBar.transform.localScale.y * width, iHealthBar.transform.localScale.z);
			iHealthBar.transform.Rotate(0.0f, 0.0f, 90.0f);
			startwidthheight = iHealthBar.transform.localScale.x;
		}
		else
		{
			iHealthBar.transform.localScale = new Vector3(iHealthBar.transform.localScale.x * width, iHealthBar.transform.localScale.y * height, iHealthBar.transform.localScale.z);
			startwidthheight = iHealthBar.transform.localScale.x;
		}
		
		currenthealthvalue = maxhealthvalue;
		
		startposition = new Vector3();
		startposition = iHealthBar.transform.position;
		
		startboostposition = new Vector3();
	}
	
	public void Execute () 
	{
		iNextDial.transform.position = transform.position + new Vector3(widthoffsetfromcenter, heightoffsetfromcenter + (height*0.35f), 0.0f);
		iNextDial.GetComponent<Renderer>().material.SetFloat("_status", turnorder);
		iHealthBarBG.transform.position = transform.position + new Vector3(widthoffsetfromcenter, heightoffsetfromcenter, 0.0f);
		iHealthBar.transform.position = transform.position + new Vector3(widthoffsetfromcenter, heightoffsetfromcenter, -0.001f);
		// Refreshed every call so the bar and its previews follow this object when it moves.
		startposition = iHealthBar.transform.position;
		
		
		if (targethealthvalue != currenthealthvalue)
		{
			anticipatedhealthimpact = 0;
			
			//get delta first
			if (!healthdeltastart)
			{
				// Example: current 100, target 60 gives delta -40; with speed 2 and deltaTime 0.02
				// each call subtracts 1.6, so with speed 1 a change takes about one second.
				healthdelta = targethealthvalue - currenthealthvalue;
				healthdeltastart = true;
			}
			
			currenthealthvalue += healthdelta * Time.deltaTime * healthvalueconvergencespeed;
			
			float dhv;
			
			// dhv flips the sign so the test below measures remaining distance in the direction of
			// travel: decreasing toward 60, current 64 gives 4 and snaps; overshooting to 58 gives
			// -2 and also snaps.
			if (healthdelta < 0.0f)
			{
				dhv = 1;
			}
			else
			{
				dhv = -1;
			}
			
			if ((currenthealthvalue - targethealthvalue) * dhv < 5)
			{
				currenthealthvalue = targethealthvalue;
				healthdeltastart = false;
			}
		}
		
		float xlength;
		
		if (!direction)
		{
			// Shifts the centre so one end of the bar stays fixed as it shrinks. Example:
			// startwidthheight 2, health 50 of 100 gives xlength -0.5 and scale 1, spanning -1 to
			// 0 around startposition, while the full bar spans -1 to 1.
			xlength = startwidthheight * 0.5f * (-1 + (currenthealthvalue/maxhealthvalue)) ;
			iHealthBar.transform.position = startposition + new Vector3(0.0f,xlength,0.0f);
			
			iHealthBar.transform.localScale = new Vector3(startwidthheight * (currenthealthvalue/maxhealthvalue), iHealthBar.transform.localScale.y, iHealthBar.transform.localScale.z);
		}
		else
		{
			xlength = startwidthheight * 0.5f * (-1 + (currenthealthvalue/maxhealthvalue)) ;
			iHealthBar.transform.position = startposition + new Vector3(xlength,0.0f,0.0f);
			
			iHealthBar.transform.localScale = new Vector3(startwidthheight * (currenthealthvalue/maxhealthvalue), iHealthBar.transform.localScale.y, iHealthBar.transform.localScale.z);
		}
		
		// Preview length is proportional to anticipatedhealthimpact over maxhealthvalue; a
		// negative impact yields a negative scale.
		if (anticipatedhealthimpact != 0)
		{
			if(iPreviewDamage == null)
			{
				iPreviewDamage = Instantiate(PreviewDamagePrefab);
			
				if (!direction)
				{
					iPreviewDamage.transform.Rotate(0.0f, 0.0f, 90.0f);
					iPreviewDamage.GetComponent<Renderer>().material.SetFloat("_Transparency", 0);
					PreviewDamageTimer = Time.time;
				}
			}
			
			iPreviewDamage.transform.localScale = new Vector3(startwidthheight * (anticipatedhealthimpact/maxhealthvalue), iPreviewDamage.transform.localScale.y, iPreviewDamage.transform.localScale.z);
			
			if (!direction)
			{	
				iPreviewDamage.transform.position = startposition + new Vector3(0.0f,0.5f * startwidthheight * (1 - (anticipatedhealthimpact/maxhealthvalue) + (8 * xlength)),-0.002f);
			}
			else
			{
				iPreviewDamage.transform.position = startposition + new Vector3(0.5f * startwidthheight * (1 - (anticipatedhealthimpact/maxhealthvalue) + (8 * xlength)),0.0f,-0.002f);
			}
			
			// Blink cycle: transparency rises from 0 to 0.5 over the first half second, falls back
			// to 0 by one second, then the timer restarts. Example: 0.75 s gives 0.5 - 0.25 =
			// 0.25.
			float newTime = Time.time - PreviewDamageTimer;
			
			float newTransparency = 0.0f;
			
			if (newTime < 0.5f)
			{
				newTransparency = newTime;
			}
			else if (newTime < 1.0f)
			{
				newTransparency = 0.5f - (newTime - 0.5f);
			}
			else
			{
				newTransparency = 0.0f;
				PreviewDamageTimer = Time.time;
			}
			
			iPreviewDamage.GetComponent<Renderer>().material.SetFloat("_Transparency", newTransparency);
		}
		else
		{
			// Removed whenever there is no anticipated impact; the next nonzero impact
			// instantiates a fresh one and its blink timer.
			Destroy(iPreviewDamage);
		}
		
		//BOOSTS
		
		float xboostlength = 0;
			
		// The boost is shown only for a positive target and is copied straight across without
		// easing; its length is measured against maxhealthvalue, not maxboostvalue.
		if (targetboostvalue > 0)
		{
			currentboostvalue = targetboostvalue;
			
			//Create it if not created
			if(iBoostBar == null)
			{
				iBoostBar = Instantiate(BoostBarPrefab);
			
				if (!direction)
				{
					iBoostBar.transform.Rotate(0.0f, 0.0f, 90.0f);
				}
			}
			
			iBoostBar.transform.localScale = new Vector3(startwidthheight * (currentboostvalue/maxhealthvalue), iBoostBar.transform.localScale.y, iBoostBar.transform.localScale.z);
			
			// Captured before the bar is moved below, so it holds the bar's position from the
			// previous call (or its spawn position on the first call); the boost damage preview is
			// placed there.
			startboostposition = iBoostBar.transform.position;
			
			if (!direction)
			{
				xboostlength = startwidthheight * 0.5f * (-1 + (currentboostvalue/maxhealthvalue)) ;	
				// Same fixed-end centring as the health bar, plus a 0.1 offset across the bar's
				// axis so the boost sits beside it.
				iBoostBar.transform.position = startposition + new Vector3(0.100f,xboostlength,0.0f);
			}
			else
			{
				xboostlength = startwidthheight * 0.5f * (-1 + (currentboostvalue/maxhealthvalue)) ;
				iBoostBar.transform.position = startposition + new Vector3(xboostlength,0.100f,0.0f);
			}
			
		}
		else
		{
			Destroy(iBoostBar);
		}
		
		// Reuses the damage preview prefab but has its own instance and blink timer field.
		if (anticipatedhealthimpactonboost != 0)
		{
			if(iBoostPreviewDamage == null)
			{
				iBoostPreviewDamage = Instantiate(PreviewDamagePrefab);
			
				if (!direction)
				{
					iBoostPreviewDamage.transform.Rotate(0.0f, 0.0f, 90.0f);
					iBoostPreviewDamage.GetComponent<Renderer>().material.SetFloat("_Transparency", 0);
					PreviewDamageTimerBoost = Time.time;
				}
			}
			
			iBoostPreviewDamage.transform.localScale = new Vector3(startwidthheight * (anticipatedhealthimpactonboost/maxhealthvalue), iBoostPreviewDamage.transform.localScale.y, iBoostPreviewDamage.transform.localScale.z);
			
			if (!direction)
			{	
				iBoostPreviewDamage.transform.position = startboostposition + new Vector3(0.0f,0.0f,-0.002f);
			}
			else
			{
				iBoostPreviewDamage.transform.position = startboostposition;
			}
			
			float newTime = Time.time - PreviewDamageTimerBoost;
			
			float newTransparency = 0.0f;
			
			if (newTime < 0.5f)
			{
				newTransparency = newTime;
			}
			else if (newTime < 1.0f)
			{
				newTransparency = 0.5f - (newTime - 0.5f);
			}
			else
			{
				newTransparency = 0.0f;
				PreviewDamageTimerBoost = Time.time;
			}
			
			iBoostPreviewDamage.GetComponent<Renderer>().material.SetFloat("_Transparency", newTransparency);
		}
		else
		{
			Destroy(iBoostPreviewDamage);
		}
		
		// Computed from anticipatedboost with the same fixed-end formula; only the vertical layout
		// uses it.
		xboostlength = startwidthheight * 0.5f * (-1 + (anticipatedboost/maxhealthvalue)) ;
		
		if (anticipatedboost > 0)
		{	
			if(iBoostPreview == null)
			{
				iBoostPreview = Instantiate(PreviewBoostPrefab);
			
				if (!direction)
				{
					iBoostPreview.transform.Rotate(0.0f, 0.0f, 90.0f);
					iBoostPreview.GetComponent<Renderer>().material.SetFloat("_Transparency", 0);
					PreviewDamageTimerBoost = Time.time;
				}
			}
			
			iBoostPreview.transform.localScale = new Vector3(startwidthheight * (anticipatedboost/maxhealthvalue), iBoostPreview.transform.localScale.y, iBoostPreview.transform.localScale.z);
			
			if (!direction)
			{	
				iBoostPreview.transform.position = startposition + new Vector3(0.100f,xboostlength,-0.002f);
			}
			else
			{
				iBoostPreview.transform.position = startposition;
			}
			
			float newTime = Time.time - PreviewDamageTimerBoost;
			
			float newTransparency = 0.0f;
			
			if (newTime < 0.5f)
			{
				newTransparency = newTime;
			}
			else if (newTime < 1.0f)
			{
				newTransparency = 0.5f - (newTime - 0.5f);
			}
			else
			{
				newTransparency = 0.0f;
				PreviewDamageTimerBoost = Time.time;
			}
			
			iBoostPreview.GetComponent<Renderer>().material.SetFloat("_Transparency", newTransparency);
		}
		else
		{
			Destroy(iBoostPreview);
		}
	}
	
	/// <summary>
	/// Destroy(this) removes only this component; the GameObject it is attached to is left in
	/// place.
	/// </summary>
	public void DestroyAll()
	{
		Destroy(iHealthBar);
		Destroy(iHealthBarBG);
		Destroy(iPreviewDamage);
		Destroy(iBoostBar);
		Destroy(iBoostPreviewDamage);
		Destroy(iBoostPreview);
		Destroy(iNextDial);
		Destroy(this);
	}
}
