using UnityEngine;
using UnityEngine.UI;
using Blaze;
using DG.Tweening;
using VolumetricFogAndMist;

public class GridDisplayScript : MonoBehaviour 
{
	public int GridID;
}
