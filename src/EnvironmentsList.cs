/*
 * Serializable bundle of four GameObject references that Unity can store inside another serialized
 * object.
 */
using UnityEngine;
using System;

[Serializable]
public class EnvironmentsList {
	
	public GameObject background;
	public GameObject background_sky;
	public GameObject static_env;
	public GameObject terrain;
}
