/*
 * Runs one unit on the battle grid, polled frame by frame through Update. Start finds the world,
 * grid, ability and config objects by tag and marks the unit's pre-init flag. Each frame Update
 * lands the unit, then walks any queued path; otherwise an enemy advances its AI step by step, and
 * a player unit builds its preview once and answers mouse clicks on units or tiles. Clicks lead to
 * TargetPreview, AbilityPreview or MoveTo, and Cast ends the turn by setting isDone, which
 * delayed_isDone follows 1.5 s later. Hit and ApplyEffectOverTime change health and shield.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

// A unit on the battle grid: readiness, landing, its turn (player clicks or AI), effects over time, damage and death.
public class UnitScript : MonoBehaviour {

	/// <summary>
	/// Enemy ids start at 3: Movement reads the enemy config at UnitID - 3, and AITurn treats units
	/// 0 to 2 as the player's side.
	/// </summary>
	public int UnitID;
	public bool isEnemy;
	public ElementalState UnitPrimaryElement;
	public EquipedAbilities UnitAbilities;
	/// <summary>
	/// ApplyEffectOverTime walks a copy of this list, so effects can be removed while it runs.
	/// </summary>
	public List<EffectOverTime> effectslist = new List<EffectOverTime>();

	/// <summary>
	/// Cells are numbered row by row: row = id / GRID_WIDTH, column = id % GRID_WIDTH.
	/// </summary>
	public int CurrentGridID;
	/// <summary>
	/// AbilityToTarget and PositionToTarget are set by the previews or the AI and read by Cast.
	/// </summary>
	public int AbilityToTarget;
	public int PositionToTarget;
	public int CurrentAbilityIndex;

	public float hitpoints;
	public float maxhitpoints;
	/// <summary>
	/// A shield: Hit takes damage from it before hitpoints.
	/// </summary>
	public float extrahitpoints;
	public float anticipatedboost;
	public float anticipateddamage;
	/// <summary>
	/// Cast passes this to the spell and resets it to 0, so a boost serves one cast.
	/// </summary>
	public float ExtraAttack;
	/// <summary>
	/// Truncated when added to movement points: 1.9 gives 1 extra cell.
	/// </summary>
	public float ExtraMove;

	public bool isActive;
	public bool isDead;
	public bool isDone;
	/// <summary>
	/// Turns true on the first frame more than 1.5 s after Cast.
	/// </summary>
	public bool delayed_isDone;
	public bool isBlocked;
	public bool isBoostBlocked;
	/// <summary>
	/// False makes Update rebuild the preview; Walk clears it after the last step, so the preview
	/// is redone from the new cell.
	/// </summary>
	public bool isMovePreviewDone;
	public bool AbilityEnable;
	public bool CallAI;
	public bool CallAIAttack;
	public bool GetLightOnSelf;
	public bool PreviewBoost;
	public bool SuggestEnable;
	/// <summary>
	/// Once true, TurnPreview offers only the current cell and ClickCell no longer moves the unit.
	/// </summary>
	public bool UnitHasMoved;

	/// <summary>
	/// Delay before falling starts, counted from the first frame the unit is above ground.
	/// </summary>
	public float FallingTimeOffset;
	public float GetLightOnSelfTimer;
	/// <summary>
	/// The AI starts moving 1 s after this time.
	/// </summary>
	public float TimeBeforeMove;
	/// <summary>
	/// Update does nothing until 1.5 s after this time.
	/// </summary>
	public float elapsedtime;
	public float timeline;

	GameWorldScript sGameWorld;
	GridScript sGrid;
	AbilityScript sAbilityManager;
	ConfigScript sConfig;

	/// <summary>
	/// 0 means the fall time is not yet set.
	/// </summary>
	float FallStart;
	float DoneTime;
	float CastTime;
	int AIDestination;
	/// <summary>
	/// Cells still to walk; while any remain, Update walks instead of playing.
	/// </summary>
	List<int> Path = new List<int>();
	float StepStart;
	Vector3 StepFrom;

	/// <summary>
	/// Objects tagged GameWorld, Grid, AbilityManager and Config must exist, or these lookups fail.
	/// </summary>
	void Start() {
		sGameWorld = GameObject.FindGameObjectWithTag("GameWorld").GetComponent<GameWorldScript>();
		sGrid = GameObject.FindGameObjectWithTag("Grid").GetComponent<GridScript>();
		sAbilityManager = GameObject.FindGameObjectWithTag("AbilityManager").GetComponent<AbilityScript>();
		sConfig = GameObject.FindGameObjectWithTag("Config").GetComponent<ConfigScript>();
		sGameWorld.UnitsPreInitDone[UnitID] = true;
	}

	void Update() {
		// Land runs on every frame, before the done and active checks.
		Land();
		if(isDone) {
			if(!delayed_isDone && Time.time > DoneTime + 1.5f) {
				delayed_isDone = true;
			}
			return;
		}
		if(!isActive || isDead || !sGameWorld.GameReadyToStart || Time.time < elapsedtime + 1.5f) {
			return;
		}
		// Walking comes first: an enemy finishes its move before AITurn goes on, and a player's
		// clicks are ignored mid-walk.
		if(Path.Count > 0) {
			Walk();
		}
		else if(isEnemy) {
			AITurn();
		}
		else if(!isMovePreviewDone) {
			TurnPreview();
		}
		else if(Input.GetMouseButtonDown(0)) {
			RaycastHit hit;
			if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit)) {
				UnitScript unit = hit.collider.GetComponent<UnitScript>();
				GridDisplayScript tile = hit.collider.GetComponentInParent<GridDisplayScript>();
				// A unit's collider wins over the tile under it; clicking a unit gives its cell.
				if(unit != null) {
					ClickCell(unit.CurrentGridID);
				}
				else if(tile != null) {
					ClickCell(tile.GridID);
				}
			}
		}
	}

	// Player units arrive from above and land on their cell.
	void Land() {
		// The resting height is the cell position plus its HeightOffset.
		float ground = sGrid.GetPosFromSquareUnit(CurrentGridID).y + sGrid.GridData[CurrentGridID].HeightOffset;
		// At or below ground nothing happens, so a unit is never lifted.
		if(transform.position.y <= ground) {
			return;
		}
		if(FallStart == 0) {
			FallStart = Time.time + FallingTimeOffset;
		}
		if(Time.time > FallStart) {
			// Drops 20 units per second, clamped at ground: 5 above ground takes 0.25 s after
			// FallStart.
			transform.position = new Vector3(transform.position.x, Mathf.Max(ground, transform.position.y - 20f * Time.deltaTime), transform.position.z);
		}
	}

	int Movement() {
		// Example: enemy UnitID 4 reads enemyplayableunits[1].
		ConfigScript.PlayableUnit u = isEnemy ? sConfig.ingameinput.enemyplayableunits[UnitID - 3] : sConfig.ingameinput.playerplayableunits[UnitID];
		return u.movementpoints + (int)ExtraMove;
	}

	int Slot(int ability) {
		// The equipped slot of an ability, or -1 when it is not equipped.
		return Array.IndexOf(UnitAbilities.Spirit, ability);
	}

	int Distance(int cell) {
		// Manhattan distance in rows and columns; with GRID_WIDTH 8, from cell 9 (row 1, column 1)
		// to cell 27 (row 3, column 3) it is 2 + 2 = 4.
		return Mathf.Abs(cell / sGrid.GRID_WIDTH - CurrentGridID / sGrid.GRID_WIDTH) + Mathf.Abs(cell % sGrid.GRID_WIDTH - CurrentGridID % sGrid.GRID_WIDTH);
	}

	bool IsBoost(int ability) {
		// Any effect type other than DamageOnly, such as BoostAtk or BoostDef, counts as a boost.
		return sAbilityManager.AbilityList[ability].EffectType.Type != EffectList.DamageOnly;
	}

	/*****PLAYER TURN*****/

	// Reachable cells, attack options, targets in sight and the unit's spirit cards.
	void TurnPreview() {
		sGrid.FlushMovePreview();
		Debug.Log("Unit " + UnitID + " plays from cell " + CurrentGridID + ", health " + hitpoints + "/" + maxhitpoints);
		// After a move only the current cell is reachable.
		if(UnitHasMoved) {
			sGrid.MovePreviewPoints.Add(CurrentGridID);
		}
		else {
			// Before moving a picked spirit is dropped; after a move AbilityEnable is kept, so the
			// check at the end re-shows that spirit from the new cell.
			AbilityEnable = false;
			sGrid.GenerateMovePreview(Movement(), CurrentGridID);
		}
		// What the board would show: the reachable cells and the enemies' cells.
		Debug.Log("Reachable cells: " + string.Join(" ", sGrid.MovePreviewPoints) + "; enemies on cells: "
			+ string.Join(" ", Array.FindAll(sGameWorld.sInstanciatedUnit, u => u.isEnemy && !u.isDead && u.gameObject.activeSelf).Select(u => u.name + " " + u.CurrentGridID)));
		sGrid.FillAllAttackOptions(UnitID, CurrentGridID);
		sGrid.GenerateShapePreview(0, CurrentGridID, true);
		sGrid.HighlightTargets(0);
		sGameWorld.DisplayUnitCards(false, 0, false, UnitID, 0);
		// Set before AbilityPreview, which returns early unless this flag is true.
		isMovePreviewDone = true;
		if(AbilityEnable) {
			AbilityPreview(CurrentAbilityIndex);
		}
	}

	void ClickCell(int cell) {
		// -1 marks an empty cell.
		int target = sGrid.GridData[cell].UnitOnSquare ? sGrid.GridData[cell].UnitIndexOnSquare : -1;
		if(target >= 0 && sGameWorld.sInstanciatedUnit[target].isEnemy) {
			TargetPreview(cell, sGameWorld.sInstanciatedUnit[target]);
		}
		else if(target >= 0) {
			// Clicking a friendly unit previews the third equipped spirit.
			AbilityPreview(UnitAbilities.Spirit[2]);
		}
		else if(!UnitHasMoved && sGrid.CheckIfValidMove(cell)) {
			FlushAbilityPreview();
			FlushAOEPreview();
			MoveTo(cell);
		}
	}

	// A clicked enemy in sight: the picked spirit if it reaches, else the best one (SuperPreview); its area, the damage to come and the confirm button.
	void TargetPreview(int cell, UnitScript target) {
		// The cell must lie within the shape preview built earlier.
		if(!sGrid.CheckIfvalidShape(cell)) {
			return;
		}
		FlushAbilityPreview();
		if(AbilityEnable && !IsBoost(CurrentAbilityIndex)) {
			// A picked damage spirit must reach by Manhattan distance: with Range 3 a cell 4 away
			// shows nothing, the confirm having just been hidden.
			if(Distance(cell) > sAbilityManager.AbilityList[CurrentAbilityIndex].EffectType.Range) {
				return;
			}
			AbilityToTarget = CurrentAbilityIndex;
			PositionToTarget = cell;
			sGrid.GenerateAOEPreview(AbilityToTarget, cell);
			sGameWorld.DefUnit(cell, sAbilityManager.AbilityList[AbilityToTarget].EffectType.ES);
		}
		else {
			// This branch does not set AbilityToTarget or PositionToTarget itself; the code below
			// reads whatever they hold after SuperPreview.
			sGrid.SuperPreview(1, UnitID, cell);
		}
		ShapePattern pattern = sAbilityManager.AbilityList[AbilityToTarget].Pattern;
		for(int i = 0; i < pattern.ShapeX.Length; i++) {
			// ShapeX is a row offset and ShapeY a column offset: with GRID_WIDTH 8, target 19 and
			// offset (1, -1) the cell is 19 + 8 - 1 = 26.
			int c = PositionToTarget + pattern.ShapeX[i] * sGrid.GRID_WIDTH + pattern.ShapeY[i];
			if(c != PositionToTarget && c >= 0 && c < sGrid.GRID_WIDTH * sGrid.GRID_HEIGHT && sGrid.GridData[c].UnitOnSquare) {
				sGameWorld.DefUnitLight(c, sAbilityManager.AbilityList[AbilityToTarget].EffectType.ES);
			}
		}
		float affinity = sGameWorld.TestElements(1, sAbilityManager.AbilityList[AbilityToTarget].EffectType.ES, target.UnitPrimaryElement, target.UnitID);
		// Affinity above 1 gives qualifier 1, below 1 gives -1, exactly 1 gives 0.
		sGameWorld.DisplayConfirm(Slot(AbilityToTarget), affinity > 1 ? 1 : (affinity < 1 ? -1 : 0));
	}

	// A spirit picked with its card: a damage spirit shows the cells in sight, a boost its effect on the units around and the confirm button.
	public void AbilityPreview(int ability) {
		if(!isMovePreviewDone) {
			return;
		}
		FlushAbilityPreview();
		if(IsBoost(ability)) {
			// A boost is centred on the unit's own cell; here the confirm always gets slot 2 and
			// qualifier 0.
			AbilityToTarget = ability;
			PositionToTarget = CurrentGridID;
			PreviewBoost = true;
			sGrid.DisplayPreviewBoostOnUnitsFromPosition(CurrentGridID, ExtraAttack);
			sGrid.GenerateAOEPreview(ability, CurrentGridID);
			sGameWorld.DisplayConfirm(2, 0);
		}
		else {
			// A damage spirit only shows the cells in sight; the target is picked by the next
			// enemy click.
			sGrid.GenerateShapePreview(ability, CurrentGridID, true);
		}
	}

	public void FlushAbilityPreview() {
		PreviewBoost = false;
		sGameWorld.HideConfirm();
		sGameWorld.FlushAllAnticipatedBoost();
	}

	public void FlushAOEPreview() {
		sGrid.FlushAOEPreview(0f);
	}

	/*****MOVE*****/

	void MoveTo(int cell) {
		// Path copies Int_Points after FindPath, so this clears any older path first.
		sGrid.Int_Points.Clear();
		sGrid.FindPath(Movement(), CurrentGridID, cell);
		Path.AddRange(sGrid.Int_Points);
		// The grid marks the new cell taken at once, while the unit is still walking there.
		sGrid.UnSetUnitOnGrid(CurrentGridID);
		sGrid.SetUnitOnGrid(cell, UnitID);
		Debug.Log("Unit " + UnitID + " moves from " + CurrentGridID + " to " + cell + " (" + string.Join(" ", Path) + ")");
		CurrentGridID = cell;
		UnitHasMoved = true;
		StepStart = Time.time;
		StepFrom = transform.position;
	}

	// One cell every 0.2 s along the path; then the turn goes on from the new cell.
	void Walk() {
		// Each step is linear over 0.2 s: after 0.1 s the unit is halfway to the next cell.
		Vector3 to = sGrid.GetPosFromSquareUnit(Path[0]) + new Vector3(0, sGrid.GridData[Path[0]].HeightOffset, 0);
		float t = Mathf.Min(1f, (Time.time - StepStart) / 0.2f);
		transform.position = StepFrom + (to - StepFrom) * t;
		if(t < 1f) {
			return;
		}
		Path.RemoveAt(0);
		// The next step starts from where this one ended.
		StepStart = Time.time;
		StepFrom = transform.position;
		if(Path.Count == 0) {
			isMovePreviewDone = false;
		}
	}

	/*****AI*****/

	// The enemy plans its move and target with the grid's attack options.
	public void AIDecisionIntro() {
		Debug.Log("Enemy unit " + UnitID + " plays from cell " + CurrentGridID + ", health " + hitpoints + "/" + maxhitpoints);
		sGrid.FlushMovePreview();
		sGrid.GenerateMovePreview(Movement(), CurrentGridID);
		sGrid.FillAllAttackOptions(UnitID, CurrentGridID);
		PositionToTarget = sGrid.FindBestMove2(UnitID, 3);
		AIDestination = sGrid.FindBestMove2(UnitID, 0);
		// Read before checking UnitOnSquare; the condition below checks it before this value is
		// used.
		int target = sGrid.GridData[PositionToTarget].UnitIndexOnSquare;
		// When the cell to hit differs from the cell to move to and holds a player unit, the
		// destination is recomputed for that unit.
		if(PositionToTarget != AIDestination && sGrid.GridData[PositionToTarget].UnitOnSquare && !sGameWorld.sInstanciatedUnit[target].isEnemy) {
			AIDestination = sGrid.SelectPositionToTarget(UnitID, target);
		}
	}

	void AITurn() {
		if(!CallAI) {
			// First phase: wait 1 s after TimeBeforeMove, then move if needed; Update walks the
			// path before AITurn runs again.
			if(Time.time > TimeBeforeMove + 1f) {
				CallAI = true;
				if(AIDestination != CurrentGridID) {
					MoveTo(AIDestination);
				}
			}
		}
		else if(!CallAIAttack) {
			// Second phase, run once after arriving; the cast follows 1 s later.
			CallAIAttack = true;
			CastTime = Time.time + 1f;
			sGrid.GenerateShapePreview(0, CurrentGridID, false);
			bool inSight = false;
			// Checks whether any living unit among 0 to 2 stands in the shape preview from the
			// current cell.
			for(int i = 0; i < 3; i++) {
				inSight |= !sGameWorld.sInstanciatedUnit[i].isDead && sGrid.CheckIfvalidShape(sGameWorld.sInstanciatedUnit[i].CurrentGridID);
			}
			if(PositionToTarget != CurrentGridID && inSight) {
				sGrid.SuperPreview(0, UnitID, PositionToTarget);
			}
			else {
				// With no target in sight, or a target cell equal to its own cell, the enemy uses
				// its third spirit on its own cell.
				AbilityToTarget = UnitAbilities.Spirit[2];
				PositionToTarget = CurrentGridID;
				sGrid.DisplayPreviewBoostOnUnitsFromPosition(CurrentGridID, ExtraAttack);
			}
		}
		else if(Time.time > CastTime) {
			Cast();
		}
	}

	/*****CAST*****/

	// The spirit AbilityToTarget is cast on PositionToTarget through ShapeScript, with the caster's affinity and attack boost; the camera zooms towards it; the turn ends.
	public void Cast() {
		ShapeScript shape = new ShapeScript();
		shape.ActiveAbility = AbilityToTarget;
		shape.Power = UnitAbilities.Power[Slot(AbilityToTarget)];
		shape.originindex = CurrentGridID;
		shape.targetindex = PositionToTarget;
		// The attack boost is consumed here, before the spell runs.
		float extra = ExtraAttack;
		ExtraAttack = 0;
		Debug.Log("Unit " + UnitID + " casts " + sAbilityManager.AbilityList[AbilityToTarget].Name + " on cell " + PositionToTarget);
		SFXCameraScript sfx = GameObject.FindGameObjectWithTag("CameraRoot").GetComponent<SFXCameraScript>();
		sfx.Coord2DCast = Camera.main.WorldToScreenPoint(transform.position);
		sfx.Coord2DTarget = Camera.main.WorldToScreenPoint(sGrid.GetPosFromSquareUnit(PositionToTarget));
		sfx.Execute(AbilityToTarget);
		// TestElements takes 0 here with the caster's element, and 1 in previews and Hit with the
		// target's element.
		shape.Execute(sGameWorld.TestElements(0, sAbilityManager.AbilityList[AbilityToTarget].EffectType.ES, UnitPrimaryElement, UnitID), extra);
		FlushAbilityPreview();
		FlushAOEPreview();
		sGrid.FlushShapePreview();
		sGrid.FlushMovePreview();
		sGameWorld.FlushDisplayCard();
		sGameWorld.FlushUnitCardsVariables();
		sGameWorld.ExitTacticalTurn();
		AbilityEnable = false;
		isDone = true;
		// Starts the 1.5 s wait before delayed_isDone.
		DoneTime = Time.time;
	}

	/*****DAMAGE AND EFFECTS*****/

	// The shield takes the damage first; at 0 health the unit dies.
	// The hit shows its damage number, in the spell's color, marked by the target's affinity to it.
	public void Hit(float damage, ElementalState element) {
		float affinity = sGameWorld.TestElements(1, element, UnitPrimaryElement, UnitID);
		DamageIndicatorScript indicator = Instantiate(sGameWorld.DamageIndicator, GameObject.FindGameObjectWithTag("UIRoot").transform).GetComponent<DamageIndicatorScript>();
		indicator.DamageLevel = damage;
		indicator.DamageQualifier = affinity > 1 ? 1 : affinity < 1 ? -1 : 0;
		indicator.DamageColor = element;
		indicator.UnitIndex = UnitID;
		// Shield 10 and damage 25: the shield drops to 0 and health loses 15; damage 6 leaves a
		// shield of 4 and health unchanged. Health never goes below 0.
		float shield = Mathf.Min(extrahitpoints, damage);
		extrahitpoints -= shield;
		hitpoints = Mathf.Max(0f, hitpoints - (damage - shield));
		Debug.Log("Unit " + UnitID + " takes " + damage + " damage: health " + hitpoints + "/" + maxhitpoints + ", shield " + extrahitpoints);
		// The isDead check lets death run only once.
		if(hitpoints <= 0 && !isDead) {
			isDead = true;
			sGrid.UnSetUnitOnGrid(CurrentGridID);
			// With the collider off, clicks no longer hit the unit.
			GetComponent<Collider>().enabled = false;
			if(isEnemy) {
				// Sets the first entry of wasKilled still false, so entries fill in order of
				// deaths, whichever enemy died.
				sGameWorld.wasKilled[Array.IndexOf(sGameWorld.wasKilled, false)] = true;
			}
			Debug.Log("Unit " + UnitID + " dies");
		}
	}

	// At the end of a turn: damage over time hits when the unit's camp has played, a shield wears off when the other camp has.
	public void ApplyEffectOverTime(bool enemy) {
		foreach(EffectOverTime effect in effectslist.ToArray()) {
			// Damage effects run when enemy equals isEnemy, other effects when it differs: for a
			// player unit, a call with false ticks damage and skips shields. Once a Hit kills the
			// unit, its remaining effects are skipped.
			if(isDead || (effect.type == EffectType.Damage) != (isEnemy == enemy)) {
				continue;
			}
			// The count drops before use: an effect with 2 turns hits twice, then is removed.
			effect.numberOfTurns--;
			if(effect.type == EffectType.Damage) {
				Hit(effect.impactOverTime, effect.element);
			}
			else if(effect.numberOfTurns == 0) {
				// A shield is cleared only when its count reaches exactly 0.
				extrahitpoints = 0;
			}
			if(effect.numberOfTurns <= 0) {
				effectslist.Remove(effect);
			}
		}
	}

	/*****TURN STATE*****/

	public void ResetCharacter() {
		// Clears the done flags for a new turn, unlike StopCharacter, which clears the anticipated
		// values.
		AbilityEnable = false;
		isDone = false;
		delayed_isDone = false;
		Path.Clear();
	}

	public void StopCharacter() {
		Path.Clear();
		AbilityEnable = false;
		anticipateddamage = 0;
		anticipatedboost = 0;
	}

	/*****SHADOW VOLUME (hidden while the spirit light is on the unit)*****/

	public void DeactivateShadowVolume() {
		// Needs a child named ShadowVolume.
		transform.FindChild("ShadowVolume").gameObject.SetActive(false);
	}

	void ActivateShadowVolume() {
		transform.FindChild("ShadowVolume").gameObject.SetActive(true);
	}

	public void SlowActivateShadowVolume() {
		// Calls the method by name after 0.33 s, so the string must match the method name.
		Invoke("ActivateShadowVolume", 0.33f);
	}

	public void SlowDeactivateShadowVolume() {
		Invoke("DeactivateShadowVolume", 0.33f);
	}
}
