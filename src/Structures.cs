/*
 * Plain data holders for a grid. Each GridNode stores one square's flags, position, height offset
 * and a list of Shapes, which starts empty rather than null. AttackOption links a source and a
 * target grid ID. Shape holds type, persistence, intensity, impact and direction values plus a
 * GameObject.
 */
using UnityEngine;
using System.Collections.Generic;


public class GridNode
{
	public int GridID;
	public bool UnitOnSquare;
	public int UnitIndexOnSquare;
	public bool WallOnSquare;
	public bool HoleOnSquare;
	public bool DamageOnSquare;
	public List<Shape> ShapeOnSquare;
	public bool ValidGrid;	//Tout ça pourrait logiquement être rangé dans un tableau multi dimmension.
	public Vector3 GridPosition;
	public float HeightOffset;
	public ElementalState ES;

	public GridNode()
	{
        ShapeOnSquare = new List<Shape>();
		GridPosition = new Vector3 ();
	}


}


public class AttackOption
{
	public bool Available;
	public int FromGridID;
	public int TargetGridID;
	public float[]  ImpactOnUnit;
	public int distance;
	public int[] DistanceOnUnit;
	public int OverTimeDivider;

	public AttackOption()
	{
		// Both per-unit arrays start with six zeroed entries.
		ImpactOnUnit = new float[6];
		DistanceOnUnit = new int[6];
	}

}

public class Shape
{
	public int type;
	public int persistencetype;
	public int persistenceduration;
    public int cur_persistenceduration;
	public float intensity;
	public int impact;
	public int direction;
	//internal varaibles.
	public GameObject visual;
};
