using System.Xml.Serialization;
using UnityEngine;


public class EffectOverTime 
{
	public int type; //effect is damage, boost, etc
	public ElementalState element; //only if type is damaging
	public float impactOverTime; //only if type is a boost
	public int numberOfTurns;
}
