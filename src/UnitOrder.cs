using System.Xml.Serialization;
using UnityEngine;


//Unit orders are finalized at each execute during the planning phase. Once the player declares movement, it executes all the orders of the units
public class UnitOrder 
{
	public int type; //1 for movement
	public int origin;
	public int destination;
	public bool isDone;

}
