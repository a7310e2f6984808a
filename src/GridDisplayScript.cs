/*
 * Unity component that tags a scene object with an integer grid ID.
 */
using UnityEngine;
using UnityEngine.UI;
using Blaze;
using DG.Tweening;

public class GridDisplayScript : MonoBehaviour 
{
	public int GridID;
}
