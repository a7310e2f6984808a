using UnityEngine;

public class PiranhasDelayScript : MonoBehaviour {

	private float starttime;
	public float delayBeforeStartAnim;
	private bool started;

	// Use this for initialization
	void Start ()
	{
		starttime = Time.time;
		started = false;
	}	
	
	// Update is called once per frame
	void Update ()
	{
		if (started == false && Time.time > (starttime+delayBeforeStartAnim))
		{
			started = true;
			GetComponent<Animator>().enabled = true;
		}
	}
}
