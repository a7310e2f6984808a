/*
 * Turns one ability use into grid cells. The constructor finds the grid and the ability manager by
 * tag. Execute reads ActiveAbility, Power, originindex and targetindex, so these must be set
 * before it is called. It combines the multipliers into one effect power and walks the ability's
 * pattern offsets around targetindex. Each offset that lands inside the grid on a valid cell goes
 * to GridScript.AddShape. Only the damage, defence boost and attack boost effect types add cells;
 * any other type adds nothing.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;


//Uses ActiveAbility and Active Unit to form an execution on that object
public class ShapeScript 
{
	
	//Deciding Values
	public int ActiveAbility; //active ability
	/// <summary>
	/// Used twice: folded into the scaled effect power, and also passed unscaled to AddShape.
	/// </summary>
	public float Power; //power of ability
	public int originindex;
	public int targetindex;
	
	private GameObject Grid;
	private GridScript sGrid;
	
	private GameObject AbilityManager;
	private AbilityScript sAbilityManager;
	
	/// <summary>
	/// Scene objects tagged "Grid" and "AbilityManager" must already exist, since
	/// FindGameObjectWithTag returns null when none is found and the GetComponent call would then
	/// throw.
	/// </summary>
	public ShapeScript()
	{
		//Init other game objects
		Grid = GameObject.FindGameObjectWithTag("Grid");
		sGrid = Grid.GetComponent<GridScript>();
		
		AbilityManager = GameObject.FindGameObjectWithTag("AbilityManager");
		sAbilityManager = AbilityManager.GetComponent<AbilityScript>();
	}
	
	public void Execute(float previousmultiplier,float ExtraAttack)
	{
		// Multiply first, then add, so ExtraAttack is never scaled: multiplier 1.5, Power 2 and
		// ExtraAttack 3 give 1.5*2+3 = 6.
		float effectpower = previousmultiplier;
		effectpower *= Power; //multiply base ability effect
		
		//Add on the extra attack
		effectpower += ExtraAttack;
		
		//for each object in pattern, call grid AddShape
		if (sAbilityManager.AbilityList[ActiveAbility].EffectType.Type == EffectList.DamageOnly)
		{
			// ShapeY is read with the same index, so it must be at least as long as ShapeX.
			for (int i = 0; i < sAbilityManager.AbilityList[ActiveAbility].Pattern.ShapeX.Length; i++)
			{
				bool core = false;
				
				int x = sAbilityManager.AbilityList[ActiveAbility].Pattern.ShapeX[i];
				int y = sAbilityManager.AbilityList[ActiveAbility].Pattern.ShapeY[i];
				
				// Only the (0,0) offset, the pattern's own centre, is marked as the core cell in
				// the damage branch.
				if (x == 0 && y == 0)
				{
					core = true;
				}
				
				
				// Each x step moves a whole row of GRID_WIDTH cells and each y step moves one
				// cell: with width 10, target 23 and offset (1,-1), the result is 23+10-1 = 32.
				int newtargetindex = targetindex + x*sGrid.GRID_WIDTH + y;
				
				// Keeps the GridData lookup in range, and cells off the grid are skipped without
				// error.
				if (newtargetindex >= 0 && newtargetindex < sGrid.GRID_WIDTH * sGrid.GRID_HEIGHT)
				{
					if (sGrid.GridData[newtargetindex].ValidGrid) //if a valid grid is within the limits of the boundary
					{
						sGrid.AddShape( GridState.Ability, newtargetindex,
						ActiveAbility, Power, sAbilityManager.AbilityList[ActiveAbility].EffectType.Impact, 
						sAbilityManager.AbilityList[ActiveAbility].EffectType.PersistenceType, 
						sAbilityManager.AbilityList[ActiveAbility].EffectType.PersistenceDuration, 
						sAbilityManager.AbilityList[ActiveAbility].EffectType.Type , 
						sAbilityManager.AbilityList[ActiveAbility].EffectType.ES,
						effectpower,
						originindex,core);
					}
				}	
			}
		}
		else if (sAbilityManager.AbilityList[ActiveAbility].EffectType.Type == EffectList.BoostDef)
		{
			// Same walk as the damage branch, but every cell is passed with core set to true.
			for (int i = 0; i < sAbilityManager.AbilityList[ActiveAbility].Pattern.ShapeX.Length; i++)
			{
				int x = sAbilityManager.AbilityList[ActiveAbility].Pattern.ShapeX[i];
				int y = sAbilityManager.AbilityList[ActiveAbility].Pattern.ShapeY[i];
				
				int newtargetindex = targetindex + x*sGrid.GRID_WIDTH + y;
				
				if (newtargetindex >= 0 && newtargetindex < sGrid.GRID_WIDTH * sGrid.GRID_HEIGHT)
				{
					if (sGrid.GridData[newtargetindex].ValidGrid) //if a valid grid is within the limits of the boundary
					{
						sGrid.AddShape( GridState.Ability, newtargetindex,
						ActiveAbility, Power, sAbilityManager.AbilityList[ActiveAbility].EffectType.Impact, 
						sAbilityManager.AbilityList[ActiveAbility].EffectType.PersistenceType, 
						sAbilityManager.AbilityList[ActiveAbility].EffectType.PersistenceDuration, 
						sAbilityManager.AbilityList[ActiveAbility].EffectType.Type , 
						sAbilityManager.AbilityList[ActiveAbility].EffectType.ES,
						effectpower,
						originindex,true);
					}
				}	
			}
		}
		else if (sAbilityManager.AbilityList[ActiveAbility].EffectType.Type == EffectList.BoostAtk)
		{
			// Attack boost repeats the defence boost walk, with every cell marked as core.
			for (int i = 0; i < sAbilityManager.AbilityList[ActiveAbility].Pattern.ShapeX.Length; i++)
			{
				int x = sAbilityManager.AbilityList[ActiveAbility].Pattern.ShapeX[i];
				int y = sAbilityManager.AbilityList[ActiveAbility].Pattern.ShapeY[i];
				
				int newtargetindex = targetindex + x*sGrid.GRID_WIDTH + y;
				
				if (newtargetindex >= 0 && newtargetindex < sGrid.GRID_WIDTH * sGrid.GRID_HEIGHT)
				{
					if (sGrid.GridData[newtargetindex].ValidGrid) //if a valid grid is within the limits of the boundary
					{
						sGrid.AddShape( GridState.Ability, newtargetindex,
						ActiveAbility, Power, sAbilityManager.AbilityList[ActiveAbility].EffectType.Impact, 
						sAbilityManager.AbilityList[ActiveAbility].EffectType.PersistenceType, 
						sAbilityManager.AbilityList[ActiveAbility].EffectType.PersistenceDuration, 
						sAbilityManager.AbilityList[ActiveAbility].EffectType.Type , 
						sAbilityManager.AbilityList[ActiveAbility].EffectType.ES,
						effectpower,
						originindex,true);
					}
				}	
			}
		}
		
		
	}
}
