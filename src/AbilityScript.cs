/*
 * Component exposing a serialized array of Ability definitions, editable per game object in Unity.
 */
using UnityEngine;

public class AbilityScript : MonoBehaviour {
	
	public Ability[] AbilityList;
}
