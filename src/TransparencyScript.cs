/*
 * Fades the alpha of GOToPop and its direct children from a start value to a middle value on the
 * way in, and from the middle to an end value on the way out. Each StartTransition method records
 * the start time and sets every affected RawImage or Renderer material to its phase's first alpha.
 * Update then blends alpha each frame through GameWorldScript.Interpolation until that phase's
 * duration ends. Colour channels other than alpha are kept, and starting one phase stops the
 * other.
 */
using UnityEngine.UI;
using UnityEngine;

public class TransparencyScript : UnityEngine.MonoBehaviour {

	public UnityEngine.GameObject GOToPop;
	public float StartTransparencyValue;
	public float DurationIn;
	public TranslationType PopInType;

	public float MidTransparencyValue;
	public float DurationOut;
	public TranslationType PopOutType;

	public float EndTransparencyValue;

	private bool InEnable;
	private bool OutEnable;
	
	private float DeltaIn;
	private float DeltaOut;
	

	private float StartTime;

	private UnityEngine.GameObject GameWorld;
	private GameWorldScript sGameWorld;
	


	/// <summary>
	/// Caches GameWorldScript from the object tagged GameWorld; Update calls it every frame, so
	/// that object must exist before the first frame.
	/// </summary>
	void Start () 
	{
		GameWorld = UnityEngine.GameObject.FindGameObjectWithTag("GameWorld");
		sGameWorld = GameWorld.GetComponent<GameWorldScript>();

		// The alpha ranges are fixed here, so changes to the three alpha values after Start are
		// not seen by Update; start 0, middle 1 and end 0 give DeltaIn 1 and DeltaOut -1.
		DeltaIn = MidTransparencyValue-StartTransparencyValue;
		DeltaOut = EndTransparencyValue-MidTransparencyValue;
	}

	public void StartTransitionIn()
	{
		InEnable = true;
		OutEnable = false;

		StartTime = UnityEngine.Time.time;

		// A RawImage takes priority; the Renderer branch is used only when there is no RawImage,
		// and an object with neither keeps its alpha.
		if(GOToPop.transform.GetComponent<RawImage>() != null){
			GOToPop.transform.GetComponent<RawImage>().color = 
				new Color(GOToPop.transform.GetComponent<RawImage>().color.r, 
				          GOToPop.transform.GetComponent<RawImage>().color.g, 
				          GOToPop.transform.GetComponent<RawImage>().color.b, StartTransparencyValue);	
		}
		else if (GOToPop.GetComponent<UnityEngine.Renderer>() != null){
			// This writes to sharedMaterial, so every renderer using the same material asset shows
			// the new alpha, not just this object.
			GOToPop.GetComponent<UnityEngine.Renderer>().sharedMaterial.SetColor("_Color",
				new Color(GOToPop.GetComponent<UnityEngine.Renderer>().sharedMaterial.color.r, 
				          GOToPop.GetComponent<UnityEngine.Renderer>().sharedMaterial.color.g, 
				          GOToPop.GetComponent<UnityEngine.Renderer>().sharedMaterial.color.b, StartTransparencyValue));
		}
		// Only direct children are visited; grandchildren keep their alpha, and each child uses
		// the same RawImage-then-Renderer choice as the parent.
		for(int i = 0; i < GOToPop.transform.childCount; i++)
		{
			if(GOToPop.transform.GetChild(i).transform.GetComponent<RawImage>() != null)
			{
				RawImage image = GOToPop.transform.GetChild(i).transform.GetComponent<RawImage>();
				image.color = new Color(image.color.r,image.color.g,image.color.b,StartTransparencyValue);
			}
			else if(GOToPop.transform.GetChild(i).GetComponent<UnityEngine.Renderer>() != null)
			{
				UnityEngine.Material material = GOToPop.transform.GetChild(i).GetComponent<UnityEngine.Renderer>().sharedMaterial;
				material.SetColor("_Color",
				                         new Color(material.color.r,
				        		 material.color.g,
				        		 material.color.b,
				        		 StartTransparencyValue));
				
			}
		}
	}

	/// <summary>
	/// The outward phase starts from MidTransparencyValue, the value the inward phase aims at, not
	/// from the object's current alpha.
	/// </summary>
	public void StartTransitionOut()
	{
		OutEnable= true;
		InEnable = false;
		
		StartTime = UnityEngine.Time.time;
		
		if(GOToPop.transform.GetComponent<RawImage>() != null){
			GOToPop.transform.GetComponent<RawImage>().color = 
				new Color(GOToPop.transform.GetComponent<RawImage>().color.r, 
				          GOToPop.transform.GetComponent<RawImage>().color.g, 
				          GOToPop.transform.GetComponent<RawImage>().color.b, MidTransparencyValue);	
		}
		else if (GOToPop.GetComponent<UnityEngine.Renderer>() != null){
			GOToPop.GetComponent<UnityEngine.Renderer>().sharedMaterial.SetColor("_Color",
				new Color(GOToPop.GetComponent<UnityEngine.Renderer>().sharedMaterial.color.r, 
				          GOToPop.GetComponent<UnityEngine.Renderer>().sharedMaterial.color.g, 
				          GOToPop.GetComponent<UnityEngine.Renderer>().sharedMaterial.color.b, MidTransparencyValue));
		}
		for(int i = 0; i < GOToPop.transform.childCount; i++)
		{
			if(GOToPop.transform.GetChild(i).transform.GetComponent<RawImage>() != null)
			{
				RawImage image = GOToPop.transform.GetChild(i).transform.GetComponent<RawImage>();
				image.color = new Color(image.color.r,image.color.g,image.color.b,MidTransparencyValue);
			}
			else if(GOToPop.transform.GetChild(i).GetComponent<UnityEngine.Renderer>() != null)
			{
				UnityEngine.Material material = GOToPop.transform.GetChild(i).GetComponent<UnityEngine.Renderer>().sharedMaterial;
				material.SetColor("_Color",
				                  new Color(material.color.r,
				          material.color.g,
				          material.color.b,
				          MidTransparencyValue));
			}
		}
	}
	
	void Update () 
	{
		// Elapsed time is capped at each duration, so the curve is never sampled past its end,
		// even on the extra frame that Update allows below.
		float in_value = sGameWorld.Interpolation(PopInType, UnityEngine.Mathf.Min(UnityEngine.Time.time - StartTime, DurationIn),0.0f,1.0f,DurationIn);
		float out_value = sGameWorld.Interpolation(PopOutType, UnityEngine.Mathf.Min(UnityEngine.Time.time - StartTime, DurationOut),0.0f,1.0f,DurationOut);
		float temp_value;
		if(InEnable)
		{
			// The alpha written is StartTransparencyValue plus DeltaIn scaled by the curve value,
			// so a curve value of 1 gives exactly MidTransparencyValue.
			temp_value = DeltaIn*in_value;
			// Comparing the previous frame's time lets one more frame run after the duration ends,
			// so the capped final value is applied before the flag clears: with StartTime 10,
			// DurationIn 1 and frames at 10.9 and 11.05, the 11.05 frame still writes the final
			// alpha and the frame after it stops.
			if(UnityEngine.Time.time - UnityEngine.Time.deltaTime < StartTime + DurationIn)
			{
				if(GOToPop.transform.GetComponent<RawImage>() != null)
				{
					GOToPop.transform.GetComponent<RawImage>().color = 
						new Color(GOToPop.transform.GetComponent<RawImage>().color.r, 
						          GOToPop.transform.GetComponent<RawImage>().color.g, 
						          GOToPop.transform.GetComponent<RawImage>().color.b, StartTransparencyValue+temp_value);
				}
				else if (GOToPop.GetComponent<UnityEngine.Renderer>() != null){
					GOToPop.GetComponent<UnityEngine.Renderer>().sharedMaterial.SetColor("_Color",
							new Color(GOToPop.GetComponent<UnityEngine.Renderer>().sharedMaterial.color.r, 
					          		 GOToPop.GetComponent<UnityEngine.Renderer>().sharedMaterial.color.g, 
					          		 GOToPop.GetComponent<UnityEngine.Renderer>().sharedMaterial.color.b, StartTransparencyValue+temp_value));
				}

				for(int i = 0; i < GOToPop.transform.childCount; i++)
				{
					if(GOToPop.transform.GetChild(i).transform.GetComponent<RawImage>() != null)
					{
						RawImage image = GOToPop.transform.GetChild(i).transform.GetComponent<RawImage>();
						image.color = new Color(image.color.r,image.color.g,image.color.b,StartTransparencyValue+temp_value);
					}
					else if(GOToPop.transform.GetChild(i).GetComponent<UnityEngine.Renderer>() != null)
					{
						UnityEngine.Material material = GOToPop.transform.GetChild(i).GetComponent<UnityEngine.Renderer>().sharedMaterial;
						material.SetColor("_Color",
						             new Color(material.color.r,
						          material.color.g,
						          material.color.b,
						          StartTransparencyValue+temp_value));
					}
				}
			}
			else
			{
				// No alpha is written on the stopping frame; the value from the previous frame
				// stays.
				InEnable = false;
			}
		}

		if(OutEnable)
		{
			// The outward phase moves from MidTransparencyValue by DeltaOut, so a curve value of 1
			// gives EndTransparencyValue.
			temp_value = DeltaOut*out_value;
			// Same one-extra-frame rule as the inward phase, using DurationOut.
			if(UnityEngine.Time.time - UnityEngine.Time.deltaTime < StartTime + DurationOut)
			{
				if(GOToPop.transform.GetComponent<RawImage>() != null)
				{
					GOToPop.transform.GetComponent<RawImage>().color = 
						new Color(GOToPop.transform.GetComponent<RawImage>().color.r, 
						          GOToPop.transform.GetComponent<RawImage>().color.g, 
						          GOToPop.transform.GetComponent<RawImage>().color.b, MidTransparencyValue+temp_value);	
				}
				else if (GOToPop.GetComponent<UnityEngine.Renderer>() != null){
					GOToPop.GetComponent<UnityEngine.Renderer>().sharedMaterial.SetColor("_Color",
							new Color(GOToPop.GetComponent<UnityEngine.Renderer>().sharedMaterial.color.r, 
					          GOToPop.GetComponent<UnityEngine.Renderer>().sharedMaterial.color.g, 
					          GOToPop.GetComponent<UnityEngine.Renderer>().sharedMaterial.color.b, MidTransparencyValue+temp_value));
				}
				for(int i = 0; i < GOToPop.transform.childCount; i++)
				{
					if(GOToPop.transform.GetChild(i).transform.GetComponent<RawImage>() != null)
					{
						RawImage image = GOToPop.transform.GetChild(i).transform.GetComponent<RawImage>();
						image.color = new Color(image.color.r,image.color.g,image.color.b,MidTransparencyValue+temp_value);
					}
					else if(GOToPop.transform.GetChild(i).GetComponent<UnityEngine.Renderer>() != null)
					{
						UnityEngine.Material material = GOToPop.transform.GetChild(i).GetComponent<UnityEngine.Renderer>().sharedMaterial;
						material.SetColor("_Color",
						                  new Color(material.color.r,
						          material.color.g,
						          material.color.b,
						          MidTransparencyValue+temp_value));
					}
				}
			}
			else
			{
				OutEnable = false;
			}
		}
	}
}
