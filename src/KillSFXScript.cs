/*
 * Destroys its object DestroyDelay seconds after Start; disableToo hides it at once while the
 * timed destroy still happens.
 */
using UnityEngine;

public class KillSFXScript : MonoBehaviour {

	private float InstanciatedTime;
	public float DestroyDelay;
	public bool disableToo;
	
	// Use this for initialization
	void Start ()
	{
		Destroy(gameObject, DestroyDelay);
		if (disableToo)
		{
			gameObject.SetActive(false);
		}
	}

}
