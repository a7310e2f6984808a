using UnityEngine;

public class BGScript : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
		this.transform.GetComponent<Renderer>().material.renderQueue = 0;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
