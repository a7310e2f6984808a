/*
 * Pushes one value into the "_emissiveIntensity" property of the materials rendered by GOToPop and
 * its direct children, or by its whole hierarchy when FullHierarchy is set.
 */
using UnityEngine;

public class SetTransparencyScript : MonoBehaviour {

	public GameObject GOToPop;

	public bool FullHierarchy;

	// Use this for initialization
	void Start () {
	
	}

	public void SetTrans( float value ){
		
		if(GOToPop.GetComponent<Renderer>()!=null){
			// Editing sharedMaterial changes every object that shares that material.
			GOToPop.GetComponent<Renderer>().sharedMaterial.SetFloat("_emissiveIntensity", value);
		}
		
		for( int i = 0 ; i < GOToPop.transform.childCount ; i++ ){
			
			if(GOToPop.transform.GetChild(i).GetComponent<Renderer>()!=null){
				GOToPop.transform.GetChild(i).GetComponent<Renderer>().sharedMaterial.SetFloat("_emissiveIntensity", value);
			}
		}
		
		if(FullHierarchy){
			foreach( Renderer childRenderer in GOToPop.GetComponentsInChildren<Renderer>() ){
				childRenderer.sharedMaterial.SetFloat("_emissiveIntensity", value);
			}
		}
		
	}
	
}
