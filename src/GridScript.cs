/*
 * Keeps the battle grid as a flat GridNode array indexed row * GRID_WIDTH + column, fills it from
 * child tiles at startup, and builds from it the square lists, AI attack options and highlight
 * visuals that the rest of the game reads. Awake allocates GridData; Start then finds cameras and
 * scene objects by tag, loads circle materials and marks as valid only the squares that have a
 * UnitTile child. AI choices run in a fixed order: GenerateMovePreview fills MovePreviewPoints,
 * FillAllAttackOptions turns each point into four AttackOption entries, and the Select and Find
 * methods narrow AttackOptionsList down to one square index. Units live in
 * sGameWorld.sInstanciatedUnit, and slots 0 to 2 and 3 to 5 are treated as opposing sides. Preview
 * methods set flags, times and indexes that Update reads each frame to spawn, scale, rotate and
 * fade circles and AOE visuals.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridScript : MonoBehaviour 
{
	//public variables
	private MediumRangeOutlineScript sAOEOutline;
	public float AdjacentWallOffset;
	public int[] WallsInZone; // each zone of the map has its walls and destroyed walls saved here. easier than saving upon each wall.
	public int[] SquaresInZone; // each zone of the map has its square types saved here. Not used.
	
	public Material GrassNormalMaterial, FireNormalMaterial, WaterNormalMaterial;// material for the different types of square. See GridDisplayScript for more info.
	/// <summary>
	/// Used by DestroyTile to fill a slot that a shift has left without a visual.
	/// </summary>
	public GameObject UnitSquarePrefab;

	// private variables
	private MeshFilter mfUnitHex;
	private MeshRenderer mrUnitHex;

	private GameObject GameWorld;
	private GameWorldScript sGameWorld;
	private GameObject AbilityManager;
	private AbilityScript sAbilityManager;
	private Mesh Hex;

	// variables used to animate the preview circles
	private bool ActiveUnitCircleFadeOutStart;
	/// <summary>
	/// Holds Time.time from when HighlightTargets type 2 started shrinking the active circle.
	/// Update measures the 0.625 second shrink and a 2 second cutoff from this value.
	/// </summary>
	private float ActiveUnitCircleFadeOutTimer;
	private int ActiveUnitCircleIndex;
	private bool EnemyUnitsCircleStart;
	private float EnemyUnitsCircleTimer;
	// end circle animations variables

	public int[] Walls_LD1; // destroyed walls on level 1 stock here
	public int[] Walls_LD2; // destroyed walls on level 2 stock here
	public int[] Walls_LD3; // destroyed walls on level 3 stock here
	
	/// <summary>
	/// Start resets this to 0 and raises it to 2 as soon as any tile carries an Obstacle child.
	/// </summary>
	public int Walls_LDindex; //level index

	public GameObject[] GridVisual; // keep a link on the visual of the square to manipulate the gameobjects. easier than digging gameobjects


	public GridDisplayScript sGridVisual; // link to grid display script

	/// <summary>
	/// Indexed y * GRID_WIDTH + x and allocated in Awake with GRID_WIDTH * GRID_HEIGHT nodes.
	/// Example with GRID_WIDTH 10: square x 3, y 2 is index 23.
	/// </summary>
	public GridNode[] GridData; // link to every squares and datas in each squares( walls, holes, elements around, units)
	public bool InitDone;

	/// <summary>
	/// Set by GenerateAOEPreview to the ability's target square. Update spawns the AOE visual only
	/// on the preview point equal to this index.
	/// </summary>
	public int CurrentTargetIndex;

	//all these point lists are for visuals, and are for storing indexes and coordinates.
	public List < int > Int_Points;
	/// <summary>
	/// Reachable squares copied from PF.PreviewIndex by GenerateMovePreview. Entries accumulate
	/// across calls until FlushMovePreview clears the list. FillAllAttackOptions builds one block
	/// of options per entry, duplicates included.
	/// </summary>
	public List < int > MovePreviewPoints;
	/// <summary>
	/// Squares reached by a clear ray from the caster, built by GenerateShapePreview. SuperPreview
	/// and CheckIfvalidShape consider only squares found here.
	/// </summary>
	public List < int > ShapePreviewPoints;
	/// <summary>
	/// Pattern squares around the current AOE target. A non-empty list together with AOEPreviewDone
	/// makes Update spawn the visual.
	/// </summary>
	public List < int > AOEPreviewPoints;
	/// <summary>
	/// Manhattan diamond of valid squares built by GenerateMediumRangePreview, with no
	/// line-of-sight test.
	/// </summary>
	public List < int > MediumRangePreviewPoints;

	/// <summary>
	/// When true, Update spins the active circle. TargetHighlight clears it when the active unit
	/// targets its own square.
	/// </summary>
	private bool AnimateCircleEnable; // animate yellow circle under units that can be activated. might not need it.
	
	
	/// <summary>
	/// GenerateAOEPreview sets it to true and Update consumes it on the next frame, so one Generate
	/// call spawns at most one AOE visual.
	/// </summary>
	private bool AOEPreviewDone; // set to false once the animation is played.

	// never use that for checking if sotmeething is true
	private ElementalState MovePreviewType; // might not be used
	private ElementalState ShapePreviewType; // might not be used
	/// <summary>
	/// Index into sAbilityManager.AbilityList of the ability whose AOE is previewed. Update reads
	/// that ability's AssetsAndTimings every frame.
	/// </summary>
	private int AOEPreviewAbility;

	// visuals of every squares - deprecated. might not be used
	public GameObject MovePreviewPrefab; 
	public GameObject[] InstanceMovePreview;
	/// <summary>
	/// Created by HighlightTargets and destroyed by both flush methods. While it exists, Update
	/// keeps its x and z on the active unit.
	/// </summary>
	private GameObject ActiveInstanceMovePreview; //active yellow unit circle
	public GameObject ShapePreviewPrefab;
	public GameObject[] InstanceShapePreview;

	// should be visuals of previewed AoE ability
	public GameObject[] InstanceAOEPreview;

	// animate everything that reveal graphically the ability and it's effect
	private bool AOEPreviewRotationEnable;
	/// <summary>
	/// Scale-down animation state run by Update. FlushAOEPreview starts it, and FlushAOEPreviewInt
	/// ends it after 0.33 seconds.
	/// </summary>
	private bool AOEPreviewFadeOut;
	/// <summary>
	/// True while the current AOE visual is a SpreadEffect. The flush path then calls
	/// RetractAnimation on it instead of scaling it down.
	/// </summary>
	private bool newAOEPreviewFadeOut;
	/// <summary>
	/// Scale-up animation state. When its 0.33 seconds end, Update snaps the visual to full scale
	/// and sets AOEPreviewActive.
	/// </summary>
	private bool AOEPreviewFadeIn;
	/// <summary>
	/// Lets FlushAOEPreview know whether the visual has finished growing, which decides between an
	/// immediate flush and a retract or shrink animation.
	/// </summary>
	private bool AOEPreviewActive;
	private bool AOEPreviewRotationEnable2;
	private bool AOEPreviewActive2;

	// animate previewAOE
	private float StartTimeAOEPreview;
	/// <summary>
	/// The fields ending in 2 describe the instance being shrunk. A fade-out therefore keeps its
	/// own index, start time and scale, while the unsuffixed fields may already describe a newer
	/// preview.
	/// </summary>
	private float StartTimeAOEPreview2;
	private float DeltaScaleAOEPreview;
	private float DeltaScaleAOEPreview2;
	private float StartScaleAOEPreview;
	private float StartScaleAOEPreview2;
	/// <summary>
	/// Square index under which the current AOE instance is stored in InstanceAOEPreview.
	/// </summary>
	private int AOEPreviewRotationIndex;
	private int AOEPreviewRotationIndex2;

	// visual for special AOE spirit effects
	public GameObject InstanceSpiritAOEPreview;

	public GameObject WallShapePrefab; // visual of Earth walls
	public GameObject WallShapePrefab2; // visual of ice walls
	public GameObject HoleShapePrefab; // visual of destroyed wall
	public GameObject DamageShapePrefab; // not used

	/// <summary>
	/// Written only by SuperPreview type 2.
	/// </summary>
	private float damagetempvalue;

	// lists of potential AI actions
	public List< AttackOption > AttackOptionsList;
	/// <summary>
	/// FindBestMove2 fills it with killing options. When none exist, it makes this field refer to
	/// the whole source list itself rather than to a copy.
	/// </summary>
	public List< AttackOption > KillOptionsList;
	public List< AttackOption > MaxDamageOptionsList;
	public List< AttackOption > IdealRangeOptionsList;
	/// <summary>
	/// Shortlist built by SelectPositionToTarget or SelectTargetFromPosition. FindBestMove2 types 1
	/// and 2 read it instead of AttackOptionsList, so it must be rebuilt before those calls.
	/// </summary>
	public List< AttackOption > ShortAttackOptionsList;
	public List< AttackOption > NoAdjacentOptionsList;
	//end lists of potential AI actions
	
	public int GRID_WIDTH;
	public int GRID_HEIGHT;

	public PathFinderScript PF; // for pathfinding, potential AoO, destination points, etc.
	
	// materials to animate the target highlights
	private Material gridselectedmaterial;
	private Material gridtargetmaterial;
	private Material gridbesttargetmaterial;
	//end material

	public bool[] UnitAvailable; // which of the three units are in range of an attack
	/// <summary>
	/// Unit slot whose hitting option scored highest in HighlightTargets, or ActiveUnit when no
	/// option scores above zero.
	/// </summary>
	public int BestTarget; // best target.
	/// <summary>
	/// Set by HighlightTargets types 0 and 2 to the last unit flagged isActive. Update,
	/// ResetActiveUnitCircle and TargetHighlight read it.
	/// </summary>
	public int ActiveUnit; // if one unit is currently activate

	// Cameras links for screen shake or effect if needed
	private GameObject CameraRoot;
	private GameObject Camera1;
	private Camera sCamera1;
	private GameObject Camera2;
	private Camera sCamera2;
	private GameObject Camera3;
	private Camera sCamera3;
	/// <summary>
	/// Main camera pixel width divided by height, computed once in Start.
	/// </summary>
	public float screenratio;
	private GameObject startcards;

	// Use this for initialization
	void Awake()
	{
		// The nodes exist from Awake, which runs before any Start, so other components can index
		// GridData in their own Start. ValidGrid and the positions are filled only in this
		// component's Start.
		GridData = new GridNode[GRID_WIDTH * GRID_HEIGHT];
		for (int i=0; i<(GRID_WIDTH*GRID_HEIGHT); i++)
		{
			GridData[i] = new GridNode();
		}
	}

	/// <summary>
	/// Each tag and child name looked up here must exist in the scene, because every result is
	/// dereferenced at once. The grid scan at the end needs the GridData built in Awake, and it
	/// sets InitDone last so that readers can wait for it.
	/// </summary>
	private void Start()
	{
		CameraRoot = GameObject.FindGameObjectWithTag ("CameraRoot"); 
		Camera1 = CameraRoot.transform.FindChild ("Main Camera").gameObject;
		sCamera1 = Camera1.GetComponent<Camera> ();
		Camera2 = CameraRoot.transform.FindChild ("NoShadowCamera").gameObject;
		sCamera2 = Camera2.GetComponent<Camera> ();
		Camera3 = CameraRoot.transform.FindChild ("UICamera").gameObject;
		sCamera3 = Camera3.GetComponent<Camera> ();

		GameWorld = GameObject.FindGameObjectWithTag ("GameWorld");
		sGameWorld = GameWorld.GetComponent<GameWorldScript> ();


		// The camera size follows the aspect ratio. 1920x1080 gives 1.78 and size 2, 1600x1024
		// gives 1.5625 and size 2.2, and 1440x960 gives exactly 1.5, which fails the strict test
		// and gets 2.66. All three cameras share the size.
		float w = sCamera1.pixelRect.width;
		float h = sCamera1.pixelRect.height;
		screenratio = w / h;

		startcards = GameObject.FindGameObjectWithTag ("StartCards");

		if (screenratio > 1.62f) { // some old attemps to stabilize the screen according to various ratio
			sCamera1.orthographicSize = 2f;
			sCamera2.orthographicSize = 2f;
			sCamera3.orthographicSize = 2f;
		} else if (screenratio > 1.5f) {
			sCamera1.orthographicSize = 2.2f;
			sCamera2.orthographicSize = 2.2f;
			sCamera3.orthographicSize = 2.2f;
		} else {
			sCamera1.orthographicSize = 2.66f;
			sCamera2.orthographicSize = 2.66f;
			sCamera3.orthographicSize = 2.66f;
		}

		ActiveUnitCircleFadeOutStart = false; 
		EnemyUnitsCircleStart = false;

		Walls_LDindex = 0;
		UnitAvailable = new bool[6];

		AnimateCircleEnable = false; 

		gridselectedmaterial = Resources.Load ("Materials/ui_step_selectedUnit") as Material; 
		gridtargetmaterial = Resources.Load ("Materials/ui_step_target") as Material; 
		gridbesttargetmaterial = Resources.Load ("Materials/ui_step_circle4") as Material; 

		// Needs a child named AOEPreview under this object. FlushAOEPreviewInt calls KillOutline
		// on it.
		sAOEOutline = transform.Find ("AOEPreview").GetComponent<MediumRangeOutlineScript> (); 
		AbilityManager = GameObject.FindGameObjectWithTag( "AbilityManager" );
		sAbilityManager = AbilityManager.GetComponent<AbilityScript>();

		// The visual arrays share GridData's length, so any grid index can address a tile, a
		// circle or an AOE instance.
		GridVisual = new GameObject[GRID_WIDTH*GRID_HEIGHT ];

		Int_Points 	= new List<int>();
		MovePreviewPoints = new List<int>();
		ShapePreviewPoints = new List<int>();
		AOEPreviewPoints = new List<int>();
		MediumRangePreviewPoints = new List<int>();

		InstanceMovePreview = new GameObject[GRID_WIDTH*GRID_HEIGHT];
		InstanceShapePreview = new GameObject[GRID_WIDTH*GRID_HEIGHT];
		InstanceAOEPreview = new GameObject[GRID_WIDTH*GRID_HEIGHT];

		AOEPreviewRotationEnable = false;
		AOEPreviewRotationEnable2 = false;

		AOEPreviewFadeOut = false;
		newAOEPreviewFadeOut = false;
		AOEPreviewFadeIn = false;
		AOEPreviewActive = false;
		AOEPreviewActive2 = false;

		// Taken from the same GameObject. GenerateMovePreview and FindPath call into it.
		PF = GetComponent<PathFinderScript>();

		AttackOptionsList = new List<AttackOption>();
		KillOptionsList = new List<AttackOption>();
		MaxDamageOptionsList = new List<AttackOption>();
		IdealRangeOptionsList = new List<AttackOption>();
		ShortAttackOptionsList = new List<AttackOption>();
		NoAdjacentOptionsList = new List<AttackOption>();


		// Every node starts invalid, and only nodes later matched to a UnitTile child become
		// valid. Squares without a tile therefore stay out of previews and line-of-sight scans.
		for(int u = 0; u < GRID_HEIGHT; u++) // operation to remove the height above level 1
		{
			for(int i = 0; i < GRID_WIDTH; i++)
			{
				GridData[u*GRID_WIDTH+i].ValidGrid = false;
			}
		}

		// Only direct children are scanned. A tile's GridID picks its node, and its world position
		// becomes GridPosition, which GetPosFromSquareUnit reads for every ray and placement.
		for (int i = 0; i < transform.childCount; i++ )
		{
			GameObject tile = transform.GetChild(i).gameObject;
			if (tile.tag == "UnitTile")
			{
				int gridID = tile.GetComponent<GridDisplayScript>().GridID;
				GridVisual[gridID] = tile;
				GridData[gridID].ValidGrid = true;
				GridData[gridID].ES = ElementalState.Neutral;
				GridData[gridID].GridPosition = tile.transform.position;
				GridData[gridID].HeightOffset = 0.0f;
				

				// Only the tile's first child is checked for an Obstacle tag.
				if( tile.transform.childCount != 0)
				{
					GameObject obstacle = tile.transform.GetChild(0).gameObject;
					if(obstacle.tag == "Obstacle") // if some visual walls exists in the squares. visual only, data exists elsewhere.
					{
						// The obstacle is registered as a shape with persistencetype 0, which is
						// what makes MergeShape set WallOnSquare to true.
						Shape sIncomingShape = new Shape();

						sIncomingShape.impact = 1;
						sIncomingShape.intensity = 1.0f;
						sIncomingShape.type = 4;
						sIncomingShape.direction = 0;
						sIncomingShape.persistencetype = 0;
						sIncomingShape.persistenceduration = 2;
						sIncomingShape.cur_persistenceduration = 2;

						GridData[gridID].ShapeOnSquare.Add(sIncomingShape);
						
						
						MergeShape(gridID);

						// The scene obstacle becomes the first shape's visual. This lets
						// ClearShapeOnSquare destroy it and PutInShadowWalls find its mesh.
						GridData[gridID].ShapeOnSquare[0].visual = obstacle;


						Walls_LDindex = 2;
					}
				}
			}
		}
		// Set only after every tile has been processed.
		InitDone = true;
	}

	/// <summary>
	/// For each valid wall square, casts a ray from square index to the wall. The wall's mesh is
	/// lit when no Obstacle collider belonging to a different square lies on the way. Each lit wall
	/// gets _lit set to 1 through Renderer.material, which gives that renderer its own material
	/// copy. Every wall square is expected to hold a shape at index 0 whose visual has a
	/// mesh_env_obs child.
	/// </summary>
	public void PutInShadowWalls(int index) // after generation, remove the shadows of walls behind other walls. looks better
	{
		for (int i = 0; i < GridData.Length; i++)
		{
			if (GridData[i].ValidGrid)
			{
				if (GridData[i].WallOnSquare == true)
				{
					Vector3 backvect = new Vector3();
					Vector3 fromPos = GetPosFromSquareUnit(index);
					Vector3 toPos = GetPosFromSquareUnit(i);

					backvect = toPos - fromPos;

					Ray ray = new Ray(fromPos, backvect);
					RaycastHit[] hit = Physics.RaycastAll(ray, backvect.magnitude);

					bool mustStop = false;

					for (int j = 0; j < hit.Length; j++)
					{
						if (hit[j].collider.tag == "Obstacle")
						{
							// The hit collider is mapped back to its square, so the wall's own
							// collider, on square i, never counts as blocking.
							int hitgridID = GetSquareUnitFromPosition(hit[j].collider.gameObject.transform.position);

							if (hitgridID != i)
							{
								mustStop = true;
							}
						}
					}

					GameObject shapemesh = GridData[i].ShapeOnSquare[0].visual.transform.FindChild("mesh_env_obs").gameObject;
					if(!mustStop){
						Renderer r = shapemesh.GetComponent<Renderer>();

						r.material.SetFloat("_lit", 1.0f);
					}
				}
			}
		}
	}

	/// <summary>
	/// Destroys the highlight circles stored at the squares of unit slots 3, 4 and 5, and leaves
	/// any other circles in place.
	/// </summary>
	public void RemoveRed()
	{
		Destroy(InstanceMovePreview[sGameWorld.sInstanciatedUnit[3].CurrentGridID]);
		Destroy(InstanceMovePreview[sGameWorld.sInstanciatedUnit[4].CurrentGridID]);
		Destroy(InstanceMovePreview[sGameWorld.sInstanciatedUnit[5].CurrentGridID]);
	}
		

	/// <summary>
	/// Only unit slots below 3 search. For them it scans the available options whose target differs
	/// from their origin, which leaves out self-aimed options such as option 3. It keeps the target
	/// square with the smallest Manhattan distance from the unit's current square, and ties keep
	/// the first option found. With no match, or for slots 3 to 5, it returns the unit's current
	/// square; 1000 marks none found.
	/// </summary>
	public int FindNearestEnemy(int UnitID)
	{
		int targetGridID = 1000;
		int targetDistance = 1000;

		int[] enemyID =new int[3];

		int currentID = sGameWorld.sInstanciatedUnit[UnitID].CurrentGridID;
		// Integer division already floors, so this splits an index into row and column. Example
		// with GRID_WIDTH 10: index 23 gives y 2 and x 3, and a target at 47 (x 7, y 4) is 4 + 2 =
		// 6 away.
		int yfromID = Mathf.FloorToInt(currentID / GRID_WIDTH);
		int xfromID = currentID - yfromID * GRID_WIDTH;

		if (UnitID < 3)
		{
			int targetID, ytargetID, xtargetID;

			for (int j = 0; j < AttackOptionsList.Count; j++)
			{
					if (AttackOptionsList[j].Available)
					{
						if (AttackOptionsList[j].TargetGridID != AttackOptionsList[j].FromGridID)
						{
							targetID = AttackOptionsList[j].TargetGridID;
							ytargetID = Mathf.FloorToInt(targetID / GRID_WIDTH);
							xtargetID = targetID - ytargetID * GRID_WIDTH;

							int distance = Mathf.Abs(xtargetID - xfromID) + Mathf.Abs(ytargetID - yfromID);
							if (distance < targetDistance)
							{
								targetDistance = distance;
								targetGridID = AttackOptionsList[j].TargetGridID;
							}
						}
					}
			}
		}

		if(targetGridID!= 1000){
			return targetGridID;
		}

		return currentID;
	}
	

	/// <summary>
	/// Narrows an option list in stages and returns one square. The stages are: kills, highest
	/// total impact, no neighbouring units, and closest to an element-based distance. Types 0 and 3
	/// start from AttackOptionsList, and types 1 and 2 from ShortAttackOptionsList. Types 0 and 2
	/// return the first survivor's FromGridID, and types 1 and 3 its TargetGridID. When nothing
	/// survives, it returns the unit's current square. The four intermediate lists are replaced on
	/// entry and hold this call's results afterwards.
	/// </summary>
	public int FindBestMove2(int UnitID, int type)
	{
		KillOptionsList = new List<AttackOption>();
		NoAdjacentOptionsList = new List<AttackOption>();
		MaxDamageOptionsList = new List<AttackOption>();
		IdealRangeOptionsList = new List<AttackOption>();


		// Opponents occupy slots firstOpponent to firstOpponent + 2. That is slots 3 to 5 for a
		// unit whose isEnemy is false, and 0 to 2 otherwise.
		int firstOpponent = 0;
		if (sGameWorld.sInstanciatedUnit[UnitID].isEnemy == false)
		{
			firstOpponent = 3;
		}

		if(type == 0 || type == 3){
			for (int n = 0; n < AttackOptionsList.Count; n++)
			{
				// An option counts as a kill when it would bring any living opponent to 0 or
				// below; dead opponents are ignored. Example: hitpoints 5 and impact 6 give -1, a
				// kill, while hitpoints 5 and impact 4 do not.
				bool killunit = false;
				for (int o = 0; o < 3; o++)
				{
					float checkDamage = AttackOptionsList[n].ImpactOnUnit[o + firstOpponent];

					if (sGameWorld.sInstanciatedUnit[o+firstOpponent].isDead == false)
					{
						if ((sGameWorld.sInstanciatedUnit[o+firstOpponent].hitpoints - checkDamage) <= 0)
						{
							killunit = true;
						}
					}
				}
				if (killunit == true)
				{
					KillOptionsList.Add(AttackOptionsList[n]);
				}
			}
		}else{
			for (int n = 0; n < ShortAttackOptionsList.Count; n++)
			{
				bool killunit = false;
				for (int o = 0; o < 3; o++)
				{
					float checkDamage = ShortAttackOptionsList[n].ImpactOnUnit[o + firstOpponent];

					if (sGameWorld.sInstanciatedUnit[o+firstOpponent].isDead == false)
					{
						if ((sGameWorld.sInstanciatedUnit[o+firstOpponent].hitpoints - checkDamage) <= 0)
						{
							killunit = true;
						}
					}
				}
				if (killunit == true)
				{
					KillOptionsList.Add(ShortAttackOptionsList[n]);
				}
			}
		}

		// With no kill available, the whole source list is used, as the same list object rather
		// than a copy.
		if (KillOptionsList.Count == 0)
		{
			if(type == 0 || type == 3){
				KillOptionsList = AttackOptionsList;
			}else{
				KillOptionsList = ShortAttackOptionsList;
			}
		}


		// if any unit can be killed, go for that unit
		// since every unit are in the options list, threatening every player units
		// NOPE ! BUGGY, there may not be any move possible, making the unit move in an unpredictible way
		// five conditions are tested.
		// 1. if all units are out of range and cannot be within range after one move, the enemy attacks the unit who is out of range. apply only when player or enemy

		float MaxDamage = -5000.0f;
		// Sums the impact on all six units. FillAttackOptionsFromPosition stores harm to opponents
		// and help to allies as positive, and the reverse as negative. Only available options
		// enter: a strictly higher sum restarts the list, and an equal one joins it. Example: sums
		// 7, 9, 9 keep the two options with 9.
		for (int n = 0; n < KillOptionsList.Count; n++)
		{
			float incomingDamageTest = 0.0f;
			for (int o = 0; o < 6; o++)
			{
				incomingDamageTest += KillOptionsList[n].ImpactOnUnit[o];
			}

			if (incomingDamageTest > MaxDamage)
			{
				if (KillOptionsList[n].Available == true)
				{
					MaxDamage = incomingDamageTest;
					MaxDamageOptionsList.Clear();
					MaxDamageOptionsList.Add(KillOptionsList[n]);
				}
			}
			else if (incomingDamageTest == MaxDamage)
			{
				if (KillOptionsList[n].Available == true)
				{
					MaxDamageOptionsList.Add(KillOptionsList[n]);
				}
			}
		}

		// those whom maximize damage are kept only
		// 2. if two (or our of 4) choices produces the same damage, take the one with the less obstacles around

		for (int p = 0; p < MaxDamageOptionsList.Count; p++)
		{
			// Keeps an option only when the four neighbours of its from square (+1, -1,
			// +GRID_WIDTH and -GRID_WIDTH) hold no unit other than this one. The -1 and
			// -GRID_WIDTH neighbours are skipped when they fall below index 0. The +1 and
			// +GRID_WIDTH neighbours are read as they are, so from squares need those indexes to
			// be inside GridData.
			if(GridData[MaxDamageOptionsList[p].FromGridID + 1].UnitOnSquare == false || GridData[MaxDamageOptionsList[p].FromGridID + 1].UnitIndexOnSquare == UnitID ){
				if (MaxDamageOptionsList[p].FromGridID - 1 < 0) {
					if(GridData[MaxDamageOptionsList[p].FromGridID + GRID_WIDTH].UnitOnSquare == false || GridData[MaxDamageOptionsList[p].FromGridID + GRID_WIDTH].UnitIndexOnSquare == UnitID){
						if (MaxDamageOptionsList[p].FromGridID - GRID_WIDTH < 0) {
							NoAdjacentOptionsList.Add (MaxDamageOptionsList [p]);
						} else if (GridData [MaxDamageOptionsList [p].FromGridID - GRID_WIDTH].UnitOnSquare == false || GridData [MaxDamageOptionsList [p].FromGridID - GRID_WIDTH].UnitIndexOnSquare == UnitID) {
							NoAdjacentOptionsList.Add (MaxDamageOptionsList [p]);
						}
					}
				} else if (GridData [MaxDamageOptionsList [p].FromGridID -1].UnitOnSquare == false || GridData [MaxDamageOptionsList [p].FromGridID - 1].UnitIndexOnSquare == UnitID) {
					if(GridData[MaxDamageOptionsList[p].FromGridID + GRID_WIDTH].UnitOnSquare == false || GridData[MaxDamageOptionsList[p].FromGridID + GRID_WIDTH].UnitIndexOnSquare == UnitID){
						if (MaxDamageOptionsList[p].FromGridID - GRID_WIDTH < 0) {
							NoAdjacentOptionsList.Add (MaxDamageOptionsList [p]);
						} else if (GridData [MaxDamageOptionsList [p].FromGridID - GRID_WIDTH].UnitOnSquare == false || GridData [MaxDamageOptionsList [p].FromGridID - GRID_WIDTH].UnitIndexOnSquare == UnitID) {
							NoAdjacentOptionsList.Add (MaxDamageOptionsList [p]);
						}
					}
				} 

			}

		}

		// if no options is left ( there was obstacles all around destination points ), take the whole maximized damage action
		if (NoAdjacentOptionsList.Count == 0)
		{
			NoAdjacentOptionsList = MaxDamageOptionsList;
		}

		// now calc from kept options cloeseness to ideal elemental position.
		int ideality = 0;
		// ideality is the Manhattan distance the unit tries to keep from its chosen opponent: 12
		// for a FireNormal primary element, 1 for WaterNormal, and 3 for any other.
		if (sGameWorld.sInstanciatedUnit[UnitID].UnitPrimaryElement == ElementalState.FireNormal)
		{
			ideality = 12;
		}
		else if (sGameWorld.sInstanciatedUnit[UnitID].UnitPrimaryElement == ElementalState.WaterNormal)
		{
			ideality = 1;
		}
		else
		{
			ideality = 3;
		}

		// first need to know which of the available enemies is the closest to ideal position
		float bestelmt = 0.0f;
		// Picks the living opponent with the highest TestElements(1, ...) score above 0, and ties
		// keep the lower slot. This stage expects at least one opponent scoring above 0 whenever
		// options remain, because DistanceOnUnit is indexed with unitindex, which starts at -1.
		int unitindex = -1;
		for (int n = 0; n < 3; n++)
		{
			if (sGameWorld.sInstanciatedUnit[n + firstOpponent].isDead == false)
			{
				float testelmt = sGameWorld.TestElements(1, sGameWorld.sInstanciatedUnit[UnitID].UnitPrimaryElement, sGameWorld.sInstanciatedUnit[n + firstOpponent].UnitPrimaryElement, (n + firstOpponent));
				if (testelmt > bestelmt)
				{
					bestelmt = testelmt;
					unitindex = (n + firstOpponent);
				}
			}
		}


		// with the closest desired unit known, select the square in the options list that keeps unit the closest possible from desired range.
		// obviously limits to range one attacks
		float closestdifference = 100.0f;
		// Keeps the options whose distance to that opponent is nearest to ideality. Example:
		// ideality 3 and distances 2, 5, 4 give differences 1, 2, 1, so the first and third
		// options stay and the first is returned.
		for (int i=0; i<NoAdjacentOptionsList.Count; i++)
		{	
			if (Mathf.Abs(NoAdjacentOptionsList[i].DistanceOnUnit[unitindex] - ideality) < closestdifference)
			{
				closestdifference = Mathf.Abs(NoAdjacentOptionsList[i].DistanceOnUnit[unitindex] - ideality); // if better than before, keep it. could be one of many, will have to check every others options next
				IdealRangeOptionsList.Clear();
				IdealRangeOptionsList.Add(NoAdjacentOptionsList[i]);
			}
			else if (Mathf.Abs(NoAdjacentOptionsList[i].DistanceOnUnit[unitindex] - ideality) == closestdifference) // Unit found another option at same distance from ideal place, will go there if no other good options
			{
				IdealRangeOptionsList.Add(NoAdjacentOptionsList[i]);
			}
		}

		// Empty only when the earlier stages left nothing, for instance when the source list was
		// empty.
		if (IdealRangeOptionsList.Count == 0)
		{
			return sGameWorld.sInstanciatedUnit[UnitID].CurrentGridID;
		} 
		else if (type == 0 || type == 2)
		{
			return IdealRangeOptionsList[0].FromGridID;
		} 
		return IdealRangeOptionsList[0].TargetGridID;


	}

	/// <summary>
	/// Shortlists the options that have positive impact on unit slot TargetID and whose target
	/// square is the one that unit stands on. FindBestMove2 type 2 then chooses among them by kill,
	/// damage, neighbours and distance, and returns the square to stand on. Relies on
	/// AttackOptionsList having been built by FillAllAttackOptions for the current moves.
	/// </summary>
	public int SelectPositionToTarget(int UnitID, int TargetID)
	{
		ShortAttackOptionsList = new List<AttackOption>();
		for (int n = 0; n < AttackOptionsList.Count; n++)
		{
			if (AttackOptionsList[n].ImpactOnUnit[TargetID] > 0.0f) // scan through all possible action that damage target
			{
				if (GridData[AttackOptionsList[n].TargetGridID].UnitIndexOnSquare == TargetID)// if attack comes from the exact sqaure of target, keep the action
				{
					ShortAttackOptionsList.Add(AttackOptionsList[n]);
				}

			}
		}
		// calculate the closest range to ideal elemental options
		return FindBestMove2(UnitID, 2);
	}

	/// <summary>
	/// Considers only self-aimed options, where from equals target, and scores each by the sum of
	/// its impacts. An option that also has positive impact on TargetID competes for the main
	/// result; the others compete for a fallback. Both pass the same myHit &gt; BestHit gate, so
	/// once a main result exists, a fallback must beat it too. Example: sums 4 (no target) then 3
	/// (with target) give main 3 and fallback 4, and the main square is returned. Without either,
	/// the unit's current square comes back.
	/// </summary>
	public int SelectPositionToBoost(int UnitID, int TargetID)
	{
		float BestHit = -10000.0f;
		int BestHitID = -1;

		float BestHit2 = -10000.0f;
		int BestHitID2 =-1;
		for (int n = 0; n < AttackOptionsList.Count; n++)
		{
			if (AttackOptionsList[n].FromGridID == AttackOptionsList[n].TargetGridID)
			{
				float myHit = 0.0f;
				for (int o = 0; o < AttackOptionsList[n].ImpactOnUnit.Length; o++)
				{
					myHit += AttackOptionsList[n].ImpactOnUnit[o];
				}

				if (myHit > BestHit)
				{
					if (AttackOptionsList[n].ImpactOnUnit[TargetID] > 0.0f)
					{
						BestHit = myHit;
						BestHitID = AttackOptionsList[n].FromGridID;
					}
					else if (myHit > BestHit2)
					{
						BestHit2 = myHit;
						BestHitID2 = AttackOptionsList[n].FromGridID;
					}
				}
			}
		}

		if (BestHitID == -1)
		{
			if (BestHitID2 == -1)
			{
				return sGameWorld.sInstanciatedUnit[UnitID].CurrentGridID;
			}
			return BestHitID2;
		}
		return BestHitID;
	}

	/// <summary>
	/// Zeroes anticipateddamage on every unit. DisplayPreviewDamageOnUnitsFromPosition only writes
	/// non-zero impacts, so stale values remain unless this runs first.
	/// </summary>
	public void FlushPreviewDamage()
	{
		for (int i=0; i < sGameWorld.sInstanciatedUnit.Length; i++)
		{
			sGameWorld.sInstanciatedUnit[i].anticipateddamage = 0.0f;
		}
	}

	/// <summary>
	/// Shortlists the options computed from CurrentGridID. That is the four from one
	/// FillAttackOptionsFromPosition call, or more if the square appears repeatedly in
	/// MovePreviewPoints. FindBestMove2 type 1 then returns the chosen TargetGridID.
	/// </summary>
	public int SelectTargetFromPosition(int UnitID, int CurrentGridID)
	{
		ShortAttackOptionsList = new List<AttackOption>();
		for (int n = 0; n < AttackOptionsList.Count; n++)
		{
			if (AttackOptionsList[n].FromGridID == CurrentGridID) // shortlist action that happen on the current square
			{
				ShortAttackOptionsList.Add(AttackOptionsList[n]);
			}
		}
		// return closest range to ideal element
		return FindBestMove2(UnitID, 1);
	}


	// preview stuff
	public void DisplayPreviewBoostOnUnitsFromPosition(int CurrentGridID, float ExtraAttack)
	{
		// Only the self-aimed option of CurrentGridID matches. Every unit's anticipatedboost is
		// overwritten, zero included, and units off that square with a non-zero impact are lit
		// through BoostUnitLight. When several options match, the last one's values remain.
		for (int n = 0; n < AttackOptionsList.Count; n++)
		{
			if (AttackOptionsList[n].FromGridID == CurrentGridID) // search for a potential spell at this index
			{
				if (AttackOptionsList[n].TargetGridID == CurrentGridID)
				{
					for (int m = 0; m < 6; m++) // all units take the new number that modify their hp, negative = instant damage
					{
						sGameWorld.sInstanciatedUnit[m].anticipatedboost = AttackOptionsList[n].ImpactOnUnit[m];
						if (sGameWorld.sInstanciatedUnit[m].CurrentGridID != CurrentGridID && AttackOptionsList[n].ImpactOnUnit[m] != 0.0f){
							sGameWorld.BoostUnitLight(m);
							
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// TargetID is compared with TargetGridID, so it is a square index here. The shown figure is
	/// the impact divided by OverTimeDivider: impact 9 with divider 3 previews 3. Units with zero
	/// impact keep their previous anticipateddamage.
	/// </summary>
	public void DisplayPreviewDamageOnUnitsFromPosition(int CurrentGridID, int TargetID, float ExtraAttack)
	{
		for (int n = 0; n < AttackOptionsList.Count; n++)
		{
			if (AttackOptionsList[n].FromGridID == CurrentGridID) // search for a potential spell at this index
			{
				if (AttackOptionsList[n].TargetGridID == TargetID)
				{
					for (int m = 0; m < 6; m++) // all units take the new number that modify their hp, negative = instant damage
					{
						if(Mathf.Abs(AttackOptionsList[n].ImpactOnUnit[m])>0.0f){
							sGameWorld.sInstanciatedUnit[m].anticipateddamage = AttackOptionsList[n].ImpactOnUnit[m]/AttackOptionsList[n].OverTimeDivider; // , and shows visually on the unit;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets full opacity on the circles at unit slots 3 to 5. The tint goes to the renderer's
	/// shared material, so every circle sharing it changes too. After a flush, entries still hold
	/// destroyed circles, and Unity's null check treats them as null only once destruction
	/// completes at frame end.
	/// </summary>
	public void StopActiveCircles()
	{
		for (int n=3; n<6; n++)
		{
			if (InstanceMovePreview[sGameWorld.sInstanciatedUnit[n].CurrentGridID] != null)
			{
				InstanceMovePreview[sGameWorld.sInstanciatedUnit[n].CurrentGridID].transform.FindChild("circle").gameObject.GetComponent<Renderer>().sharedMaterial.SetColor("_TintColor", new Color(0.9019608f, 0.8039216f, 0.21568628f, 1f));
			}
		}
	}

	/// <summary>
	/// Needs a circle made by HighlightTargets since the last flush, because the circle is not
	/// null-checked. Places it on square index, raised by HeightOffset + 0.05, sets scale 1 or 1.4
	/// and tint alpha 0.75, and restarts the spin. Update copies the active unit's x and z onto the
	/// circle every frame, so mainly the height set here lasts.
	/// </summary>
	public void MoveActiveUnitCircle(int index, Vector3 point, bool big)
	{
		ActiveInstanceMovePreview.transform.FindChild("circle").gameObject.GetComponent<Renderer>().sharedMaterial = gridselectedmaterial;
		AnimateCircleEnable = true;
		ActiveInstanceMovePreview.transform.position = GetPosFromSquareUnit(index) + new Vector3(0, GridData[index].HeightOffset + 0.05f, 0);

		if (!big)
		{
			ActiveInstanceMovePreview.transform.FindChild("circle").gameObject.transform.localScale = new Vector3(1, 1, 1);
		}
		else
		{
			ActiveInstanceMovePreview.transform.FindChild("circle").gameObject.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
		}

		gridselectedmaterial.SetColor("_TintColor", new Color( 0.9019608f, 0.8039216f, 0.21568628f, 0.75f));
	}


	/// <summary>
	/// Works like MoveActiveUnitCircle but places the circle at a world point raised by 0.05, and
	/// checks for null. intensity picks alpha 0.75 over 0.375. The tint is applied to
	/// gridselectedmaterial even when no circle exists.
	/// </summary>
	public void MoveActiveUnitCircleExact(Vector3 point, bool big, bool intensity)
	{
		if (ActiveInstanceMovePreview != null)
		{
			ActiveInstanceMovePreview.transform.FindChild("circle").gameObject.GetComponent<Renderer>().sharedMaterial = gridselectedmaterial;
			AnimateCircleEnable = true;
			ActiveInstanceMovePreview.transform.position = point + new Vector3(0, 0.05f, 0);
			ActiveInstanceMovePreview.transform.FindChild("circle").gameObject.transform.localScale = new Vector3(1, 1, 1);

			if (!big)
			{
				ActiveInstanceMovePreview.transform.FindChild("circle").gameObject.transform.localScale = new Vector3(1, 1, 1);
			}
			else
			{
				ActiveInstanceMovePreview.transform.FindChild("circle").gameObject.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
			}
		}

		if (!intensity)
		{
			gridselectedmaterial.SetColor("_TintColor", new Color( 0.9019608f, 0.8039216f, 0.21568628f, 0.375f));
		}
		else
		{
			gridselectedmaterial.SetColor("_TintColor", new Color( 0.9019608f, 0.8039216f, 0.21568628f, 0.75f));
		}
	}

	/// <summary>
	/// Returns the circle to the active unit's square at scale 1 with alpha 0.375 and restarts the
	/// spin. ActiveUnit must have been set by HighlightTargets.
	/// </summary>
	public void ResetActiveUnitCircle()
	{
		int index = sGameWorld.sInstanciatedUnit[ActiveUnit].CurrentGridID;
		if (ActiveInstanceMovePreview != null)
		{
			ActiveInstanceMovePreview.transform.position = GetPosFromSquareUnit(index) + new Vector3(0, GridData[index].HeightOffset + 0.05f, 0);
			ActiveInstanceMovePreview.transform.FindChild("circle").gameObject.transform.localScale = new Vector3(1, 1, 1);
		}

		gridselectedmaterial.SetColor("_TintColor", new Color( 0.9019608f, 0.8039216f, 0.21568628f, 0.375f));
		AnimateCircleEnable = true;
	}

	/// <summary>
	/// Enlarges the circle on TargetGridIndex to 1.6 and gives it the best-target material pulsing
	/// at _speed 14. When that square is the active unit's own, the spin stops. Afterwards it dims
	/// the selected tint to alpha 0.375 and the target tint to 0.5, whether or not a circle was
	/// found.
	/// </summary>
	public void TargetHighlight(int TargetGridIndex)
	{
		if (InstanceMovePreview[TargetGridIndex] != null)
		{
			InstanceMovePreview[TargetGridIndex].transform.FindChild("circle").gameObject.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
			InstanceMovePreview[TargetGridIndex].transform.FindChild("circle").gameObject.GetComponent<Renderer>().sharedMaterial = gridbesttargetmaterial;
			InstanceMovePreview[TargetGridIndex].transform.FindChild("circle").gameObject.GetComponent<Renderer>().sharedMaterial.SetFloat("_speed", 14.0f);


			if (TargetGridIndex == sGameWorld.sInstanciatedUnit[ActiveUnit].CurrentGridID)
			{
				AnimateCircleEnable = false;
			}
		}

		gridselectedmaterial.SetColor("_TintColor", new Color( 0.9019608f, 0.8039216f, 0.21568628f, 0.375f));
		gridtargetmaterial.SetColor("_TintColor", new Color( 0.9019608f, 0.8039216f, 0.21568628f, 0.5f));

	}

	

	/// <summary>
	/// Rebuilds all circles. FlushInstanceMovePreview removes the old ones, a new active circle is
	/// made under the active unit, and circles are placed on enemy units marked in UnitAvailable.
	/// Types 0 and 2 recompute UnitAvailable, ActiveUnit and BestTarget from AttackOptionsList;
	/// other types reuse the values left by the last such call. Type 2 starts every circle
	/// transparent and the active one at scale 5, for Update to shrink and fade in.
	/// </summary>
	public void HighlightTargets(int type)
	{

		gridselectedmaterial.SetColor("_TintColor", new Color( 0.9019608f, 0.8039216f, 0.21568628f, 0.75f));
		gridtargetmaterial.SetColor("_TintColor", new Color( 0.9019608f, 0.8039216f, 0.21568628f, 1f));

		FlushInstanceMovePreview();
		// check for the most productive move, tells which target the unit is able to hit
		float maxScore = 0;
		int bestTargetID = 10;


		if(type == 0 || type == 2){

			

			for (int j = 0; j < 6; j++)
			{
				UnitAvailable[j] = false;

				if (sGameWorld.sInstanciatedUnit[j].isActive == true)
				{
					ActiveUnit = j;
				}
			}
			bestTargetID = ActiveUnit;


			for (int j = 0; j < AttackOptionsList.Count; j++)
			{
				for (int k = 0; k < AttackOptionsList[j].ImpactOnUnit.Length; k++)
				{
					if(AttackOptionsList[j].ImpactOnUnit[k] > 0.0f){

						if (AttackOptionsList[j].TargetGridID == sGameWorld.sInstanciatedUnit[k].CurrentGridID)
						{
							UnitAvailable[k] = true;
						}

						// An option's score is the same for every unit it touches: impact on slots
						// 3 to 5 minus impact on slots 0 to 2. A strictly greater score moves the
						// best target to the first positively hit unit of that option. maxScore
						// starts at 0, so options scoring 0 or less never set it. Example: impacts
						// 0,0,0,4,0,2 give 6, with unit 3 as best.
						float score = 0.0f;
						for(int so=0; so<3; so++){
							score -= AttackOptionsList[j].ImpactOnUnit[so];
						}

						for(int so=3; so<6; so++){
							score += AttackOptionsList[j].ImpactOnUnit[so];
						}

						if (score > maxScore)
						{
							maxScore = score;
							bestTargetID = k;
						}

					}
				}
			}
			BestTarget = bestTargetID;

		}

		int currentgridID = sGameWorld.sInstanciatedUnit[ActiveUnit].CurrentGridID;
		// A fresh circle is made on each call, because FlushInstanceMovePreview above destroyed
		// the previous one.
		ActiveInstanceMovePreview = Instantiate(MovePreviewPrefab);
		ActiveInstanceMovePreview.transform.FindChild("circle").gameObject.GetComponent<Renderer>().material = gridselectedmaterial;
		AnimateCircleEnable = true;
		
		// Type 2 stores the start time and square for Update, which takes the scale from 5 down to
		// 1 while the alpha rises.
		if (type == 2)
		{
			ActiveInstanceMovePreview.transform.FindChild("circle").gameObject.transform.localScale = new Vector3(5, 5, 5);
			ActiveInstanceMovePreview.transform.FindChild("circle").gameObject.GetComponent<Renderer>().sharedMaterial.SetColor("_TintColor", new Color( 0.9019608f, 0.8039216f, 0.21568628f, 0f));
			ActiveUnitCircleFadeOutStart = true;
			ActiveUnitCircleFadeOutTimer = Time.time;
			ActiveUnitCircleIndex = currentgridID;
		}
		else
		{
			ActiveInstanceMovePreview.transform.FindChild("circle").gameObject.transform.localScale = new Vector3(1, 1, 1);
		}

		ActiveInstanceMovePreview.transform.position = GetPosFromSquareUnit(currentgridID) + new Vector3(0, GridData[currentgridID].HeightOffset + 0.05f, 0);

		for (int i = 0; i < 6; i++)
		{
			if (UnitAvailable[i])
			{
				int GridIndex = sGameWorld.sInstanciatedUnit[i].CurrentGridID;

				if (sGameWorld.sInstanciatedUnit[i].isEnemy == true)
				{
					InstanceMovePreview[GridIndex] = Instantiate(MovePreviewPrefab);
					InstanceMovePreview[GridIndex].transform.FindChild("circle").gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
					InstanceMovePreview[GridIndex].transform.position = GetPosFromSquareUnit(GridIndex) + new Vector3(0, GridData[GridIndex].HeightOffset + 0.05f, 0);
					
					if (i == bestTargetID && (type==0||type==2))
					{
						InstanceMovePreview[GridIndex].transform.FindChild("circle").gameObject.GetComponent<Renderer>().material = gridtargetmaterial;
						
					}else{
						InstanceMovePreview[GridIndex].transform.FindChild("circle").gameObject.GetComponent<Renderer>().material = gridtargetmaterial;
					}
					if(type == 2){
						InstanceMovePreview [GridIndex].transform.FindChild ("circle").gameObject.GetComponent<Renderer> ().sharedMaterial.SetColor ("_TintColor", new Color( 0.9019608f, 0.8039216f, 0.21568628f, 0f));
					}
				}
			}
		}
	}

	/// <summary>
	/// Does the same cleanup as FlushInstanceMovePreview, and MovePreviewPoints are kept.
	/// </summary>
	public void DestroyHightlightTargets()
	{
		FlushInstanceMovePreview();
	}

	/// <summary>
	/// Starts by blocking boosts for unit slots 0 to 2, then unblocks each slot that any option in
	/// AttackOptionsList gives a positive impact. Slots 3 to 5 are left as they were.
	/// </summary>
	public void FlagBoostPossibleUnits(int unitID)
	{
		for (int j = 0; j < 3; j++)
		{
			sGameWorld.sInstanciatedUnit[j].isBoostBlocked = true;
		}

		for (int i = 0; i < AttackOptionsList.Count; i++)
		{
			if (AttackOptionsList[i].ImpactOnUnit[0] > 0.0f)
			{
				sGameWorld.sInstanciatedUnit[0].isBoostBlocked = false;
			}
			if (AttackOptionsList[i].ImpactOnUnit[1] > 0.0f)
			{
				sGameWorld.sInstanciatedUnit[1].isBoostBlocked = false;
			}
			if (AttackOptionsList[i].ImpactOnUnit[2] > 0.0f)
			{
				sGameWorld.sInstanciatedUnit[2].isBoostBlocked = false;
			}
		}
	}
	// preview stuff

	// AI stuffs
	public void FillAllAttackOptions(int unitID, int CurrentGridID)
	{
		// Clears the list, then calls FillAttackOptionsFromPosition once per entry of
		// MovePreviewPoints, so GenerateMovePreview must have run for the same unit. Each call
		// appends four options, giving 4 × N entries in move-point order.
		AttackOptionsList.Clear();
		for (int i = 0; i < MovePreviewPoints.Count; i++) // scan all possible movepoints
		{
			FillAttackOptionsFromPosition(unitID,MovePreviewPoints[i]);

		}
	}

	
	/// <summary>
	/// Builds four options for the unit standing hypothetically on CurrentGridID. Options 0 to 2
	/// attack the three opponent slots in order, and option 3 applies the unit's slot-2 ability
	/// around the square itself. Every option is appended even when unavailable, which keeps the
	/// list in blocks of four. In ImpactOnUnit, positive means harm to an opponent or help to an
	/// ally.
	/// </summary>
	public void FillAttackOptionsFromPosition(int unitID, int CurrentGridID)
	{
		AttackOption[] newAttackOptions = new AttackOption[4];
		for (int j = 0; j < newAttackOptions.Length; j++)
		{
			newAttackOptions[j] = new AttackOption();
		}
	    
		// create a new setting of action for each of the four ability

		if (CurrentGridID == 117)
		{
				Debug.Log("Break here");
		}
		int firstOpponent = 0;
		float extraAttack = sGameWorld.sInstanciatedUnit[unitID].ExtraAttack;

		int fromID = CurrentGridID;
		int yfromID = Mathf.FloorToInt (fromID / GRID_WIDTH);
		int xfromID = fromID - yfromID * GRID_WIDTH;

		int distance = 100;
		Vector3 fromPos = new Vector3();
		Vector3 toPos = new Vector3();

		fromPos = GetPosFromSquareUnit(fromID);
		int[] testID = new int[6];
		int[] ytestID = new int[6];
		int[] xtestID = new int[6];

		// Manhattan distances from the candidate square to all six units go into every option.
		// FindBestMove2 reads them later, even for unavailable options.
		for(int e=0; e<6; e++){

			testID[e] = sGameWorld.sInstanciatedUnit[e].CurrentGridID;
			ytestID[e] = Mathf.FloorToInt (testID[e] / GRID_WIDTH);
			xtestID[e] = testID[e] - ytestID[e] * GRID_WIDTH;

			for(int i=0; i<4; i++){
				newAttackOptions[i].DistanceOnUnit[e] =  Mathf.Abs (xtestID[e] - xfromID) + Mathf.Abs (ytestID[e] - yfromID);
			}

		}

		//where the each units of any data regarding units are at this position. when player flag, this starts at 3 and focus on first enemy unit in the array.
		if (sGameWorld.sInstanciatedUnit[unitID].isEnemy == false)
		{
			firstOpponent = 3;
		}

		for (int i = 0; i < 3; i++)
		{
			// A dead opponent yields an unavailable option that is still appended.
			if (sGameWorld.sInstanciatedUnit[i + firstOpponent].isDead == true)
			{
				newAttackOptions[i].Available = false;
				AttackOptionsList.Add(newAttackOptions[i]);
			}
			else
			{
				int toID = sGameWorld.sInstanciatedUnit[i + firstOpponent].CurrentGridID;
				int yID = Mathf.FloorToInt(toID / GRID_WIDTH);
				int xID = toID - yID * GRID_WIDTH;

				toPos = GetPosFromSquareUnit(sGameWorld.sInstanciatedUnit[i + firstOpponent].CurrentGridID);
				distance = Mathf.Abs(xID - xfromID) + Mathf.Abs(yID - yfromID);

				Vector3 backvect = new Vector3();
				backvect = toPos - fromPos;


				// The ray starts 0.5 above the candidate square and runs parallel to the line to
				// the opponent's square, over that line's length. Any Obstacle blocks. A
				// GenericUnit blocks unless it stands on the start or end square or is the acting
				// unit.
				Ray ray = new Ray(fromPos+new Vector3(0,0.5f,0), backvect);
				RaycastHit[] hit = Physics.RaycastAll(ray, backvect.magnitude);
				bool blocked = false;
				for(int j = 0; j<hit.Length; j++){
					if(hit[j].collider.tag == "Obstacle"){
						blocked = true;
					}
					if(hit[j].collider.tag == "GenericUnit"){
						if (hit[j].collider.gameObject.GetComponent<UnitScript>().CurrentGridID != CurrentGridID)
						{
							if (hit[j].collider.gameObject.GetComponent<UnitScript>().CurrentGridID != sGameWorld.sInstanciatedUnit[i + firstOpponent].CurrentGridID)
							{
								if (hit[j].collider.gameObject.GetComponent<UnitScript>().UnitID != unitID)
								{
									// do not test owner of the action, both for performance, but to not get stuck behind own unit.
									blocked = true;
								}
							}
						}
					}
				}

				if(blocked){
					newAttackOptions[i].Available = false;
					AttackOptionsList.Add(newAttackOptions[i]);
				}else{
					newAttackOptions[i].Available = true;

					newAttackOptions[i].TargetGridID = toID;
					newAttackOptions[i].FromGridID = fromID;
					newAttackOptions[i].distance = distance;

					int decidespell;
					float powertouse;
					// Targets at distance 0 or 1 use ability slot 0, and farther ones use slot 1.
					if (distance <= 1)
					{
						decidespell = sGameWorld.sInstanciatedUnit[unitID].UnitAbilities.Spirit[0];
						powertouse = sGameWorld.sInstanciatedUnit[unitID].UnitAbilities.Power[0];
					}
					else
					{
						decidespell = sGameWorld.sInstanciatedUnit[unitID].UnitAbilities.Spirit[1];
						powertouse = sGameWorld.sInstanciatedUnit[unitID].UnitAbilities.Power[1];
					}

					// Power is scaled by the caster's affinity with the ability's element, then
					// ExtraAttack is added. Example: Power 10, affinity 1.5 and ExtraAttack 2 give
					// 17.
					float UnitAffinity = sGameWorld.TestElements(0, sAbilityManager.AbilityList[decidespell].EffectType.ES, sGameWorld.sInstanciatedUnit[unitID].UnitPrimaryElement, unitID);
					powertouse *= UnitAffinity;

					powertouse += extraAttack;

					for (int shapeCell = 0; shapeCell < sAbilityManager.AbilityList[decidespell].Pattern.ShapeX.Length; shapeCell++)
					{
						// Pattern offsets are applied around the target: ShapeX moves whole rows
						// and ShapeY moves columns. Example with GRID_WIDTH 10: target 45 and
						// offset (1, -1) give 45 + 10 - 1 = 54. No bounds test is made, so
						// patterns must stay inside the grid.
						int index = toID + sAbilityManager.AbilityList[decidespell].Pattern.ShapeX[shapeCell] * GRID_WIDTH + sAbilityManager.AbilityList[decidespell].Pattern.ShapeY[shapeCell];
						if (GridData[index].UnitOnSquare == true)
						{	
							for (int targetUnit = 0; targetUnit < sGameWorld.sInstanciatedUnit.Length; targetUnit++)
							{
								// The caster counts only when ExcludeCaster is false and the cell
								// is the candidate square. The cell must also be marked occupied
								// in GridData, which is the case on the caster's current square.
								if (targetUnit == unitID)
								{
									if (sAbilityManager.AbilityList[decidespell].EffectType.ExcludeCaster == false)
									{
										if (CurrentGridID == index)
										{	
											if(!sGameWorld.sInstanciatedUnit[targetUnit].isDead){
												float unitElementTest = sGameWorld.TestElements(1, sAbilityManager.AbilityList[decidespell].EffectType.ES, sGameWorld.sInstanciatedUnit[targetUnit].UnitPrimaryElement, targetUnit);
												float unitpower = powertouse * unitElementTest;

												// C# binds == before ^, so this is a plain XOR on
												// isEnemy. Opposite sides store +unitpower, and the
												// same side stores -unitpower.
												if (sGameWorld.sInstanciatedUnit[unitID].isEnemy ^ sGameWorld.sInstanciatedUnit[targetUnit].isEnemy == true)
												{
													newAttackOptions[i].ImpactOnUnit[targetUnit] = unitpower;
												}else{
													newAttackOptions[i].ImpactOnUnit[targetUnit] = -unitpower;
												}
											}
												
										}

									}
								}
								else
								{
									if (sGameWorld.sInstanciatedUnit[targetUnit].CurrentGridID == index)
									{
										if(!sGameWorld.sInstanciatedUnit[targetUnit].isDead){

											float unitElementTest = sGameWorld.TestElements(1, sAbilityManager.AbilityList[decidespell].EffectType.ES, sGameWorld.sInstanciatedUnit[targetUnit].UnitPrimaryElement, targetUnit);
											float unitpower = powertouse * unitElementTest;

											if (sGameWorld.sInstanciatedUnit[unitID].isEnemy ^ sGameWorld.sInstanciatedUnit[targetUnit].isEnemy == true)
											{
												newAttackOptions[i].ImpactOnUnit[targetUnit] = unitpower;
											}else{
												newAttackOptions[i].ImpactOnUnit[targetUnit] = -unitpower;
											}
											
										}
									}
								}
							}

						}
					}
						
					// OverTimeDivider is 1 plus the integer part of OverTime, so it is 1 when
					// OverTime is 0. Preview damage is divided by it.
					newAttackOptions[i].OverTimeDivider = 1 + (int)(sAbilityManager.AbilityList[decidespell].EffectType.OverTime);

					AttackOptionsList.Add(newAttackOptions[i]);

				}

			}

		}



		// Option 3 is always available and aimed at the candidate square itself.
		newAttackOptions[3].Available = true;

		newAttackOptions[3].FromGridID = fromID;
		newAttackOptions[3].TargetGridID = fromID;

		int power4decidespell = sGameWorld.sInstanciatedUnit[unitID].UnitAbilities.Spirit[2];
		bool powboost;
		// BoostAtk compares the potential with the target's current ExtraAttack; any other effect
		// compares it with extrahitpoints.
		if (sAbilityManager.AbilityList[power4decidespell].EffectType.Type == EffectList.BoostAtk)
		{
			powboost = true;
		}
		else
		{
			powboost = false;
		}

		float power4powertouse = sGameWorld.sInstanciatedUnit[unitID].UnitAbilities.Power[2];

		float power4UnitAffinity = sGameWorld.TestElements(0, sAbilityManager.AbilityList[power4decidespell].EffectType.ES, sGameWorld.sInstanciatedUnit[unitID].UnitPrimaryElement, unitID);
		// Unlike options 0 to 2, ExtraAttack is not added here.
		float power4PotentialDamage = power4powertouse * power4UnitAffinity;
		

		for (int shapeCell = 0; shapeCell < sAbilityManager.AbilityList[power4decidespell].Pattern.ShapeX.Length; shapeCell++)
		{
			int index = fromID + sAbilityManager.AbilityList[power4decidespell].Pattern.ShapeX[shapeCell] * GRID_WIDTH + sAbilityManager.AbilityList[power4decidespell].Pattern.ShapeY[shapeCell];
			// The candidate square counts even if GridData shows it empty, and the caster is
			// matched by the candidate square rather than by its current one.
			if (GridData[index].UnitOnSquare == true || index == fromID)
			{
				for (int targetUnit = 0; targetUnit < sGameWorld.sInstanciatedUnit.Length; targetUnit++)
				{
					int Squarestochange;

					if (targetUnit == unitID)
					{
						Squarestochange = fromID;
					}
					else
					{
						Squarestochange = sGameWorld.sInstanciatedUnit[targetUnit].CurrentGridID;
					}


					if (Squarestochange == index)
					{
						if(!sGameWorld.sInstanciatedUnit[targetUnit].isDead){
							float usedvalue;

							if (powboost == false)
							{
								usedvalue = sGameWorld.sInstanciatedUnit[targetUnit].extrahitpoints;
							}else{
								usedvalue = sGameWorld.sInstanciatedUnit[targetUnit].ExtraAttack;
							}

							// Only the part above the target's current value counts. Example:
							// potential 6 and current 4 give 2, while current 8 gives 0.
							if (power4PotentialDamage > usedvalue)
							{
								usedvalue = power4PotentialDamage - usedvalue;
							}
							else
							{
								usedvalue = 0.0f;
							}


							// Opposite sides store the value negated and the same side stores it
							// positive, matching the sign rule used for options 0 to 2.
							if (sGameWorld.sInstanciatedUnit[unitID].isEnemy ^ sGameWorld.sInstanciatedUnit[targetUnit].isEnemy == true)
							{
								newAttackOptions[3].ImpactOnUnit[targetUnit] = -usedvalue;

							}else{
								newAttackOptions[3].ImpactOnUnit[targetUnit] = usedvalue;


							}
						}
					}
				}
			}
		}

		newAttackOptions[3].OverTimeDivider = 1 + (int)(sAbilityManager.AbilityList[power4decidespell].EffectType.OverTime);

		AttackOptionsList.Add(newAttackOptions[3]);
	}

	/// <summary>
	/// Chooses an opponent and an ability for unitID, then shows or stores the result depending on
	/// type. Type 1 proceeds only if targetID holds a living opponent that is in
	/// ShapePreviewPoints. Types 0 and 2 pick the nearest visible opponent and may then swap it for
	/// one weak to the ability's element. Types 0 and 1 store AbilityToTarget and PositionToTarget
	/// and light the affected units, while type 2 only stores a damage estimate.
	/// GenerateShapePreview must have filled ShapePreviewPoints for the same unit.
	/// </summary>
	public void SuperPreview(int type, int unitID, int targetID)
	{
		bool checkintersect = false;
		if (type == 1)
		{

			if (GridData[targetID].UnitOnSquare)
			{
				for (int i = 0; i < sGameWorld.sInstanciatedUnit.Length; i++)
				{
					if (sGameWorld.sInstanciatedUnit[i].isEnemy == true && sGameWorld.sInstanciatedUnit[unitID].isEnemy == false)
					{
						if (sGameWorld.sInstanciatedUnit[i].CurrentGridID == targetID && !sGameWorld.sInstanciatedUnit[i].isDead)
						{
							if (ShapePreviewPoints.Exists(x => x == targetID))
							{
								checkintersect = true;
							}
						}
					}else if(sGameWorld.sInstanciatedUnit[i].isEnemy == false && sGameWorld.sInstanciatedUnit[unitID].isEnemy == true){
						if (sGameWorld.sInstanciatedUnit[i].CurrentGridID == targetID && !sGameWorld.sInstanciatedUnit[i].isDead)
						{
							if (ShapePreviewPoints.Exists(x => x == targetID))
							{
								checkintersect = true;
							}
						}
					}
				}
			}
			if (!checkintersect)
			{
				return;
			}
		}
		int RealobjectiveID = 0;
		float closestDistance = 1000.0f;


		// Distances are Manhattan from the unit's current square. If no opponent qualifies,
		// RealobjectiveID stays 0 and closestDistance stays 1000.
		int currentgridID = sGameWorld.sInstanciatedUnit[unitID].CurrentGridID;
		int testy = Mathf.FloorToInt (currentgridID / GRID_WIDTH);
		int testx = currentgridID - testy * GRID_WIDTH;

		int ytestID, xtestID;
		int distance = 100;
		for (int id = 0; id < sGameWorld.sInstanciatedUnit.Length; id++)
		{
			
			if ((sGameWorld.sInstanciatedUnit[unitID].isEnemy == true && sGameWorld.sInstanciatedUnit[id].isEnemy == false) || (sGameWorld.sInstanciatedUnit[unitID].isEnemy == false && sGameWorld.sInstanciatedUnit[id].isEnemy == true))
			{
				if (ShapePreviewPoints.Exists(x => x == sGameWorld.sInstanciatedUnit[id].CurrentGridID) && !sGameWorld.sInstanciatedUnit[id].isDead)
				{
					ytestID = Mathf.FloorToInt(sGameWorld.sInstanciatedUnit[id].CurrentGridID / GRID_WIDTH);
					xtestID = sGameWorld.sInstanciatedUnit[id].CurrentGridID - ytestID * GRID_WIDTH;
					distance = Mathf.Abs(xtestID - testx) + Mathf.Abs(ytestID - testy);

					// Only living opponents visible in ShapePreviewPoints are candidates. For type
					// 1 the one on targetID wins, and any AOE preview is flushed at once.
					if(type == 0 || type == 2){
						if (distance < closestDistance)
						{
							RealobjectiveID = id;
							closestDistance = distance;
						}
					}else if(type == 1 && checkintersect){
						if (sGameWorld.sInstanciatedUnit [id].CurrentGridID == targetID) {
							RealobjectiveID = id;
							closestDistance = distance;
							FlushAOEPreview (0.0f);
						}
					}
				}

			}


		}
		int bestRangedAbility = 0;
		float bestPowerAbility = 0.0f;
		bool somepresence = false;
		float maxrange2 = 1000.0f;
		// find closest enemy, and select the maximal range ability that reaches it.
		//keep closest range in case no power is available

		for(int slot = 0; slot < sGameWorld.sInstanciatedUnit[unitID].UnitAbilities.Spirit.Length; slot++){
			// A slot replaces the current pick only if it has higher power and a range that
			// reaches closestDistance yet is shorter than the last pick's. Example at distance 2:
			// slot A with power 5 and range 4 is taken, then slot B with power 8 and range 2
			// replaces it. With no qualifying slot, bestRangedAbility stays 0, which is an index
			// into AbilityList rather than a slot.
			int spirit = sGameWorld.sInstanciatedUnit[unitID].UnitAbilities.Spirit[slot];

			if((sGameWorld.sInstanciatedUnit[unitID].UnitAbilities.Power[slot] > bestPowerAbility) && sAbilityManager.AbilityList[spirit].EffectType.Range >= closestDistance && sAbilityManager.AbilityList[spirit].EffectType.Range < maxrange2){
				bestRangedAbility = spirit;
				bestPowerAbility = sGameWorld.sInstanciatedUnit[unitID].UnitAbilities.Power[slot];
				maxrange2 = sAbilityManager.AbilityList[spirit].EffectType.Range;
			}

		}

		// Among visible opponents within the chosen ability's range, an element match replaces the
		// pick: FireNormal ability against Neutral, WaterNormal against FireNormal, and Neutral
		// against WaterNormal. Before any match, each in-range opponent overrides the nearest one.
		// After a match, only later matches replace it.
		if (type == 0 || type == 2)
		{
			for (int it = 0; it < sGameWorld.sInstanciatedUnit.Length; it++)
			{
				if ((sGameWorld.sInstanciatedUnit[unitID].isEnemy == true && sGameWorld.sInstanciatedUnit[it].isEnemy == false) || (sGameWorld.sInstanciatedUnit[unitID].isEnemy == false && sGameWorld.sInstanciatedUnit[it].isEnemy == true))
				{
					if (ShapePreviewPoints.Exists(x => x == sGameWorld.sInstanciatedUnit[it].CurrentGridID) && !sGameWorld.sInstanciatedUnit[it].isDead)
					{

						ytestID = Mathf.FloorToInt(sGameWorld.sInstanciatedUnit[it].CurrentGridID / GRID_WIDTH);
						xtestID = sGameWorld.sInstanciatedUnit[it].CurrentGridID - ytestID * GRID_WIDTH;
						distance = Mathf.Abs(xtestID - testx) + Mathf.Abs(ytestID - testy);
						// now calculate the found power, then test if units are affected by this power.


						// searching elemental damage
						if (distance <= sAbilityManager.AbilityList[bestRangedAbility].EffectType.Range)
						{


							if (sAbilityManager.AbilityList[bestRangedAbility].EffectType.ES == ElementalState.FireNormal && sGameWorld.sInstanciatedUnit[it].UnitPrimaryElement == ElementalState.Neutral)
							{
								RealobjectiveID = it;
								somepresence = true;
							}
							else if (sAbilityManager.AbilityList[bestRangedAbility].EffectType.ES == ElementalState.WaterNormal && sGameWorld.sInstanciatedUnit[it].UnitPrimaryElement == ElementalState.FireNormal)
							{
								RealobjectiveID = it;
								somepresence = true;
							}
							else if (sAbilityManager.AbilityList[bestRangedAbility].EffectType.ES == ElementalState.Neutral && sGameWorld.sInstanciatedUnit[it].UnitPrimaryElement == ElementalState.WaterNormal)
							{
								RealobjectiveID = it;
								somepresence = true;
							}
							else
							{
								if (somepresence == false)
								{
									RealobjectiveID = it;
								}
							}
						}
					}

				}
			}
		}

		if (type == 0 || type == 1)
		{
		// ok, now need to know which ability to attack the aoe
			sGameWorld.sInstanciatedUnit[unitID].AbilityToTarget = bestRangedAbility;
			sGameWorld.sInstanciatedUnit[unitID].PositionToTarget = sGameWorld.sInstanciatedUnit[RealobjectiveID].CurrentGridID;
			// The AOE preview is generated only for units whose isEnemy is false.
			if (!sGameWorld.sInstanciatedUnit [unitID].isEnemy) {
				GenerateAOEPreview (bestRangedAbility, sGameWorld.sInstanciatedUnit [RealobjectiveID].CurrentGridID);
			}


			// DefUnit marks the objective's square, and DefUnitLight marks each other occupied
			// pattern cell around it, skipping cells holding unitID. Offsets use the same
			// rows-by-ShapeX rule as FillAttackOptionsFromPosition.
			sGameWorld.DefUnit(sGameWorld.sInstanciatedUnit[RealobjectiveID].CurrentGridID, sAbilityManager.AbilityList[bestRangedAbility].EffectType.ES);
			for (int j = 0; j < sAbilityManager.AbilityList[bestRangedAbility].Pattern.ShapeX.Length; j++)
			{
				int xtestAttackRange = sAbilityManager.AbilityList[bestRangedAbility].Pattern.ShapeX[j];
				int ytestAttackRange = sAbilityManager.AbilityList[bestRangedAbility].Pattern.ShapeY[j];

				int testIndex = sGameWorld.sInstanciatedUnit[RealobjectiveID].CurrentGridID + xtestAttackRange * GRID_WIDTH + ytestAttackRange;
				if (GridData[testIndex].UnitOnSquare && GridData[testIndex].UnitIndexOnSquare != unitID)
				{
					sGameWorld.DefUnitLight(testIndex, sAbilityManager.AbilityList[bestRangedAbility].EffectType.ES);
				}
			}
		}else if(type == 2){
			// Type 2 picks a Power slot by the ability's element: slot 1 for FireNormal, slot 0
			// for WaterNormal, slot 2 otherwise. It multiplies the value by 1.5 when an elemental
			// match was found. Example: Power 8 with a match gives 12.
			if (sAbilityManager.AbilityList [bestRangedAbility].EffectType.ES == ElementalState.FireNormal) {
				damagetempvalue = sGameWorld.sInstanciatedUnit [unitID].UnitAbilities.Power [1];
			} else if (sAbilityManager.AbilityList [bestRangedAbility].EffectType.ES == ElementalState.WaterNormal) {
				damagetempvalue = sGameWorld.sInstanciatedUnit [unitID].UnitAbilities.Power [0];
			} else {
				damagetempvalue = sGameWorld.sInstanciatedUnit [unitID].UnitAbilities.Power [2];
			}
			if (somepresence) {
				damagetempvalue *= 1.5f;
			}
		}
	}


	// public function, time to explode !

	// uses the data inside, 
	public void ClearShapeOnSquare(int index)
	{
		
		if (GridData[index].ShapeOnSquare.Count > 0) // if there's a shape on the square currently
		{
			// remove visual of the shape

			GameObject.Destroy(GridData[index].ShapeOnSquare[0].visual); // remove visual
			// Every shape leaves the list, but only the first one's visual was destroyed above.
			// WallOnSquare is not changed here; MergeShape would recompute it from the now empty
			// list.
			GridData[index].ShapeOnSquare.Clear();	// remove all shapes to that square
		}

		// The element resets to Neutral even when the square held no shape.
		GridData[index].ES = ElementalState.Neutral;
	}

	// applies the incoming effect to the unit on the square, if any: boost or damage
	public void AddShape(int direction, int index, int ability, float intensity, int impact, int pertype, int perduration, EffectList effect, ElementalState atkelemental, float atkmultiplier, int originindex, bool center)
	{
		
				// An empty square ends the call with no effect. Boost effects go to BoostUnit with
				// atkmultiplier. Everything else goes to DamageUnit with atkmultiplier times
				// extradamage, which is 1.0 here, so the multiplier passes through unchanged.
				float extradamage = 1.0f;

				if (GridData[index].UnitOnSquare == false)
				{
				}
				else if (effect == EffectList.BoostAtk || effect == EffectList.BoostDef)
				{
					sGameWorld.BoostUnit(index, atkmultiplier,ability);

				}
				else
				{
					// damageunit uses a series of tests to determine if a unit is weak or strong to something, and affects the damage potential accordingly.
					sGameWorld.DamageUnit(index, atkmultiplier* extradamage, atkelemental, originindex,ability,center);
				}

			
		
	}

	// first the destroyed wall, and then the square is destroyed, making holes and destroying pieces of gamegrid
	// not used anymore, it seems.
	public void DestroyTile(int direction, int index)
	{
		// Splits index into row y and column x. Each direction slides the nodes and visuals on one
		// side of the square one step toward it, overwriting it. Direction 0 pulls from the right
		// along the row, 2 from the left, 1 from the following rows in the column, and 3 from the
		// preceding rows.
		int y = Mathf.FloorToInt (index / GRID_WIDTH);
		int x = index - y * GRID_WIDTH;

		if (direction == 0)
		{
			bool setarray = false;
			Destroy(GridVisual[index]);
			GridVisual[index] = new GameObject();
			for (int i = x; i < GRID_WIDTH-1; i++)
			{
				int testindex = y * GRID_WIDTH + i;
				GridData[testindex] = GridData[testindex + 1];
				GridVisual[testindex] = GridVisual[testindex + 1];

				// Moved visuals are repositioned to their new index. An empty slot gets a new tile
				// from UnitSquarePrefab, placed at (row, 0, column) and marked valid. Spawning
				// stops after filling the first slot whose node was invalid.
				if (GridVisual[testindex] != null)
				{
					GridVisual[testindex].transform.position = GetPosFromSquareUnit(testindex);
					Debug.Log("destroy");
				}
				else
				{
					if (setarray == false)
					{
						if (GridData[testindex].ValidGrid == false)
						{
							setarray = true;
						}

						Debug.Log("spawn");
						GridVisual[testindex] = new GameObject();
						GridVisual[testindex] = Instantiate(UnitSquarePrefab);

						int newy = Mathf.FloorToInt(testindex / GRID_WIDTH);
						int newx = testindex - newy * GRID_WIDTH;

						GridVisual[testindex].transform.position = new Vector3(newy, 0, newx);
						GridVisual[testindex].transform.parent = this.gameObject.transform;

						GridData[testindex].ValidGrid = true;
					}
				}
			
			}
		}
		else if (direction == 2)
		{
			bool setarray = false;
			Destroy(GridVisual[index]);
			GridVisual[index] = new GameObject();
			for (int i = x; i > 0; i--)
			{
				int testindex = y * GRID_WIDTH + i;
				GridData[testindex] = GridData[testindex - 1];
				GridVisual[testindex] = GridVisual[testindex - 1];

				if (GridVisual[testindex] != null)
				{
					GridVisual[testindex].transform.position = GetPosFromSquareUnit(testindex);
					Debug.Log("destroy");
				}
				else
				{
					if (setarray == false)
					{
						if (GridData[testindex].ValidGrid == false)
						{
							setarray = true;
						}

						Debug.Log("spawn");
						GridVisual[testindex] = new GameObject();
						GridVisual[testindex] = Instantiate(UnitSquarePrefab);

						int newy = Mathf.FloorToInt(testindex / GRID_WIDTH);
						int newx = testindex - newy * GRID_WIDTH;

						GridVisual[testindex].transform.position = new Vector3(newy, 0, newx);
						GridVisual[testindex].transform.parent = this.gameObject.transform;

						GridData[testindex].ValidGrid = true;
					}
				}
			}
		}
		else if (direction == 1)
		{
			bool setarray = false;
			Destroy(GridVisual[index]);
			GridVisual[index] = new GameObject();
			for (int i = y; i < GRID_HEIGHT-1; i++)
			{
				int testindex = i * GRID_WIDTH + x;
				GridData[testindex] = GridData[testindex + GRID_WIDTH];
				GridVisual[testindex] = GridVisual[testindex + GRID_WIDTH];

				if (GridVisual[testindex] != null)
				{
					GridVisual[testindex].transform.position = GetPosFromSquareUnit(testindex);
					Debug.Log("destroy");
					
				}
				else
				{
					if (setarray == false)
					{
						if (GridData[testindex].ValidGrid == false)
						{
							setarray = true;
						}

						Debug.Log("spawn");
						GridVisual[testindex] = new GameObject();
						GridVisual[testindex] = Instantiate(UnitSquarePrefab);

						int newy = Mathf.FloorToInt(testindex / GRID_WIDTH);
						int newx = testindex - newy * GRID_WIDTH;

						GridVisual[testindex].transform.position = new Vector3(newy, 0, newx);
						GridVisual[testindex].transform.parent = this.gameObject.transform;

						GridData[testindex].ValidGrid = true;
					}
				}
			}
		}
		else if (direction == 3)
		{
			bool setarray = false;
			Destroy(GridVisual[index]);
			GridVisual[index] = new GameObject();
			for (int i = y; i > 0; i--)
			{
				int testindex = i * GRID_WIDTH + x;
				GridData[testindex] = GridData[testindex - GRID_WIDTH];
				GridVisual[testindex] = GridVisual[testindex - GRID_WIDTH];

				if (GridVisual[testindex] != null)
				{
					GridVisual[testindex].transform.position = GetPosFromSquareUnit(testindex);
					Debug.Log("destroy");
					

				}
				else
				{
					if (setarray == false)
					{
						if (GridData[testindex].ValidGrid == false)
						{
							setarray = true;
						}

						Debug.Log("spawn");
						GridVisual[testindex] = new GameObject();
						GridVisual[testindex] = Instantiate(UnitSquarePrefab);

						int newy = Mathf.FloorToInt(testindex / GRID_WIDTH);
						int newx = testindex - newy * GRID_WIDTH;

						GridVisual[testindex].transform.position = new Vector3(newy, 0, newx);
						GridVisual[testindex].transform.parent = this.gameObject.transform;

						GridData[testindex].ValidGrid = true;
					}
				}
			}
		}
	}


	/// <summary>
	/// Recomputes the square's flags from its shape list. Any shape with persistencetype 0 sets
	/// WallOnSquare, while types 1 and 2 set nothing, so HoleOnSquare and DamageOnSquare end false
	/// after each call.
	/// </summary>
	public void MergeShape(int index)
	{
		GridData[index].WallOnSquare = false;
		GridData[index].HoleOnSquare = false;
		GridData[index].DamageOnSquare = false;
		for (int i = 0; i < GridData[index].ShapeOnSquare.Count; i++)
		{
			if (GridData[index].ShapeOnSquare[i].persistencetype == 0)
			{
				GridData[index].WallOnSquare = true;
			}
			else if (GridData[index].ShapeOnSquare[i].persistencetype == 1)
			{
			}
			else if (GridData[index].ShapeOnSquare[i].persistencetype == 2)
			{
				
			}
		}
	}

	/// <summary>
	/// Marks index as occupied by unitID. FindBestMove2, SelectPositionToTarget and SuperPreview
	/// compare UnitIndexOnSquare with unit slots.
	/// </summary>
	public void SetUnitOnGrid(int index, int unitID)
	{
		GridData[index].UnitOnSquare = true;
		GridData[index].UnitIndexOnSquare = unitID;
	}

	public void UnSetUnitOnGrid(int index)
	{
		GridData[index].UnitOnSquare = false;
		// 1000 marks no unit and cannot equal any slot from 0 to 5.
		GridData[index].UnitIndexOnSquare = 1000;
	}

	/// <summary>
	/// Sets the flag only and adds no shape or visual, so a later PutInShadowWalls still expects a
	/// shape on this square.
	/// </summary>
	public void SetWallOnGrid(int index)
	{
		GridData[index].WallOnSquare = true;
	}

	public void UnSetWallOnGrid(int index)
	{
		GridData[index].WallOnSquare = false;
	}

	/// <summary>
	/// Linear search of MovePreviewPoints; returns true if index appears at least once.
	/// </summary>
	public bool CheckIfValidMove(int index)
	{
		bool value = false;
		for (int i = 0; i < MovePreviewPoints.Count; i++)
		{
			if (MovePreviewPoints[i] == index)
			{
				value = true;
			}
		}

		return value;
	}

	/// <summary>
	/// Linear search of ShapePreviewPoints; returns true if index appears at least once.
	/// </summary>
	public bool CheckIfvalidShape(int index)
	{
		bool value = false;
		for (int i = 0; i < ShapePreviewPoints.Count; i++)
		{
			if (ShapePreviewPoints[i] == index)
			{
				value = true;
			}
		}

		return value;
	}

	void Update () {
		
		// Runs the animations started elsewhere, in this order each frame: spin the active circle,
		// spawn a pending AOE visual, grow or shrink it, rotate it, run the active circle's type-2
		// shrink, fade in enemy circles, and keep the active circle under the active unit.
		if (AnimateCircleEnable == true && ActiveInstanceMovePreview != null)
		{
			// Sets an absolute angle of 20 degrees per second of game time. After a pause, the
			// spin resumes at the angle for the current time rather than where it stopped.
			ActiveInstanceMovePreview.transform.eulerAngles = new Vector3(0,20 * Time.time,0);
		}

		if (AOEPreviewPoints.Count > 0)
		{
			if (AOEPreviewDone)
			{
				AOEPreviewDone = false;
				// Only the point equal to CurrentTargetIndex gets a visual, and only when the
				// ability's AOEEnable is set. AOEPreviewDone is consumed either way.
				if(AOEPreviewPoints.Count > 0){

					for (int i = 0; i < AOEPreviewPoints.Count; i++)
					{
						if(CurrentTargetIndex == AOEPreviewPoints[i] && sAbilityManager.AbilityList[AOEPreviewAbility].AssetsAndTimings.AOEEnable){
							if(!sAbilityManager.AbilityList[AOEPreviewAbility].AssetsAndTimings.NewAOETrigger)
							{
								InstanceAOEPreview [AOEPreviewPoints [i]] = Instantiate (sAbilityManager.AbilityList [AOEPreviewAbility].AssetsAndTimings.AOEPreview);
								AOEPreviewRotationEnable = sAbilityManager.AbilityList [AOEPreviewAbility].AssetsAndTimings.AOEPreviewRotationEnable;
								AOEPreviewFadeIn = true;
								AOEPreviewRotationIndex = AOEPreviewPoints [i];
								StartTimeAOEPreview = Time.time;
								// Growth runs from 10% to 100% of AOELocalScale.x. Example: x 2
								// starts at 0.2 with a delta of 1.8.
								DeltaScaleAOEPreview = sAbilityManager.AbilityList [AOEPreviewAbility].AssetsAndTimings.AOELocalScale.x*0.9f;
								StartScaleAOEPreview = sAbilityManager.AbilityList [AOEPreviewAbility].AssetsAndTimings.AOELocalScale.x*0.1f;
								InstanceAOEPreview [AOEPreviewPoints [i]].transform.localScale = sAbilityManager.AbilityList [AOEPreviewAbility].AssetsAndTimings.AOELocalScale*0.1f;
								InstanceAOEPreview [AOEPreviewPoints [i]].transform.position = GetPosFromSquareUnit (AOEPreviewPoints [i]) + new Vector3 (0, GridData [AOEPreviewPoints [i]].HeightOffset + 0.025f, 0);
							}
							else
							{
								
								// SpreadEffect visuals animate themselves. newAOEPreviewFadeOut
								// tells the flush path to retract them instead of shrinking them.
								InstanceAOEPreview [AOEPreviewPoints [i]] = Instantiate (sAbilityManager.AbilityList [AOEPreviewAbility].AssetsAndTimings.AOEPreview);
								InstanceAOEPreview [AOEPreviewPoints [i]].transform.position = GetPosFromSquareUnit (AOEPreviewPoints [i]) + new Vector3 (0, GridData [AOEPreviewPoints [i]].HeightOffset + 0.025f, 0);
								InstanceAOEPreview [AOEPreviewPoints [i]].GetComponent<SpreadEffect> ().PlayAnimation ();
								AOEPreviewRotationIndex = AOEPreviewPoints [i];
								newAOEPreviewFadeOut = true;
								InstanceAOEPreview[AOEPreviewPoints[i]].GetComponent<SpreadEffect>().CenterTile = AOEPreviewPoints[i];
							}
						}
					}
				}
			}
		}

		if (AOEPreviewFadeIn)
		{
			// EaseOutQuad maps the elapsed time to 0..1 over 0.33 seconds. Only the x of
			// AOELocalScale drives a uniform scale until the final frame sets the full vector.
			float TimeFactor = sGameWorld.EaseOutQuad(Time.time - StartTimeAOEPreview, 0, 1.0f, 0.33f);
			if (Time.time - StartTimeAOEPreview < 0.33f)
			{
				InstanceAOEPreview[AOEPreviewRotationIndex].transform.localScale = new Vector3(StartScaleAOEPreview + TimeFactor*DeltaScaleAOEPreview, StartScaleAOEPreview + TimeFactor*DeltaScaleAOEPreview, StartScaleAOEPreview + TimeFactor*DeltaScaleAOEPreview);
			}
			else
			{
				InstanceAOEPreview[AOEPreviewRotationIndex].transform.localScale = sAbilityManager.AbilityList[AOEPreviewAbility].AssetsAndTimings.AOELocalScale;
				AOEPreviewActive = true;
				AOEPreviewFadeIn = false;
			}
		}

		if (AOEPreviewRotationEnable)
		{
			InstanceAOEPreview[AOEPreviewRotationIndex].transform.Rotate(new Vector3(0, 1, 0), 10.0f * Time.deltaTime);
		}

		if (AOEPreviewFadeOut)
		{
			// Shrinks from the scale at flush time by the negated growth delta. Example: from 2.0
			// with delta -1.8 it reaches 0.2 after 0.33 seconds, and then FlushAOEPreviewInt
			// destroys it.
			float TimeFactor2 = sGameWorld.EaseInQuad(Time.time - StartTimeAOEPreview2, 0, 1.0f, 0.33f);
			if (Time.time - StartTimeAOEPreview2 < 0.33f)
			{
				InstanceAOEPreview[AOEPreviewRotationIndex2].transform.localScale = new Vector3(StartScaleAOEPreview2 + TimeFactor2 * DeltaScaleAOEPreview2, StartScaleAOEPreview2 + TimeFactor2 * DeltaScaleAOEPreview2, StartScaleAOEPreview2 + TimeFactor2 * DeltaScaleAOEPreview2);
				
			}
			else
			{
				FlushAOEPreviewInt(0.0f);
			}
		}

		if (ActiveUnitCircleFadeOutStart == true)
		{
			// For t seconds since the start, scale is 5 - 6t and alpha is 0.5625t. Example: t 0.3
			// gives scale 3.2 and alpha about 0.17. Past 0.625 seconds, the circle holds scale 1
			// and alpha 0.375.
			float timeFactor3 = 0.75f * (Time.time - ActiveUnitCircleFadeOutTimer);

			if (ActiveInstanceMovePreview != null)
			{
				if (Time.time < (ActiveUnitCircleFadeOutTimer + 0.625f))
				{
					ActiveInstanceMovePreview.transform.FindChild("circle").gameObject.transform.localScale = new Vector3(5 - timeFactor3 * 8, 5 - timeFactor3 * 8, 5 - timeFactor3 * 8);
					ActiveInstanceMovePreview.transform.FindChild("circle").gameObject.GetComponent<Renderer>().sharedMaterial.SetColor("_TintColor", new Color( 0.9019608f, 0.8039216f, 0.21568628f, timeFactor3 * 0.75f));
				}
				else
				{
					// While ActiveUnitCircleFadeOutStart stays set, every frame reapplies scale 1
					// and alpha 0.375, overriding any scale or tint set by other methods.
					ActiveInstanceMovePreview.transform.FindChild("circle").gameObject.transform.localScale = new Vector3 (1, 1, 1);
					ActiveInstanceMovePreview.transform.FindChild("circle").gameObject.GetComponent<Renderer>().sharedMaterial.SetColor("_TintColor", new Color( 0.9019608f, 0.8039216f, 0.21568628f, 0.375f));
				}
			}

		}

		if (EnemyUnitsCircleStart == true)
		{
			float tempClock = Time.time - EnemyUnitsCircleTimer;
			for (int i = 3; i < 6; i++)
			{
				// Alpha is the time since EnemyUnitsCircleTimer minus one second, held at 0 until
				// then. Example: 1.5 seconds in gives alpha 0.5.
				float tempTimer = tempClock - 1.0f;
				if(tempTimer < 0.0f)
				{
					tempTimer = 0.0f;
				}
				if (UnitAvailable[i] == true)
				{
					if (InstanceMovePreview[sGameWorld.sInstanciatedUnit[i].CurrentGridID] != null)
					{
						if (Time.time < (ActiveUnitCircleFadeOutTimer + 2.0f))
						{
							InstanceMovePreview[sGameWorld.sInstanciatedUnit[i].CurrentGridID].transform.FindChild("circle").gameObject.GetComponent<Renderer>().sharedMaterial.SetColor("_TintColor", new Color( 0.9019608f, 0.8039216f, 0.21568628f, tempTimer));
						}
						else
						{
							InstanceMovePreview[sGameWorld.sInstanciatedUnit[i].CurrentGridID].transform.FindChild("circle").gameObject.GetComponent<Renderer>().sharedMaterial.SetColor("_TintColor", new Color( 0.9019608f, 0.8039216f, 0.21568628f, 1.0f));
							ActiveUnitCircleFadeOutStart = false;
						}
					}
				}
			}
		}

		if (ActiveInstanceMovePreview != null)
		{
			// Keeps the circle's own height but copies the active unit's x and z.
			ActiveInstanceMovePreview.transform.position = new Vector3(sGameWorld.InstanciatedUnit[ActiveUnit].transform.position.x, ActiveInstanceMovePreview.transform.position.y, sGameWorld.InstanciatedUnit[ActiveUnit].transform.position.z);
		}
	}


	/// <summary>
	/// Empties MovePreviewPoints and destroys the active circle and every per-square circle. Array
	/// entries keep the destroyed objects, and Unity's null check reports them as null once
	/// destruction completes at frame end.
	/// </summary>
	public void FlushMovePreview() // remove visuals of range preview instances (yellow circle)
	{
		MovePreviewPoints.Clear();
		Destroy(ActiveInstanceMovePreview);
		for (int i = 0; i < (GRID_WIDTH * GRID_HEIGHT); i++)
		{
			if (InstanceMovePreview[i] == null)
			{
				
			}
			else
			{
				Destroy(InstanceMovePreview[i]);
			}
		}
	}

	/// <summary>
	/// Does the same visual cleanup as FlushMovePreview, but MovePreviewPoints stay, so attack
	/// options can still be built from them.
	/// </summary>
	public void FlushInstanceMovePreview(){ // reset isntance and destination dot preview visuals
		Destroy(ActiveInstanceMovePreview);
		for (int i = 0; i < (GRID_WIDTH * GRID_HEIGHT); i++)
		{
			if (InstanceMovePreview[i] == null)
			{
				
			}
			else
			{
				Destroy(InstanceMovePreview[i]);
			}
		}
	}

	/// <summary>
	/// Appends PF.PreviewIndex after calling PF.GroundPreview and does not clear MovePreviewPoints
	/// first, so points from an earlier call remain until FlushMovePreview runs.
	/// </summary>
	public void GenerateMovePreview(int movementpoints, int currentgridID) // pathfind around for best case movement
	{
		PF.GroundPreview(movementpoints,currentgridID);
		for (int i=0; i < PF.PreviewIndex.Count; i++)
		{
			MovePreviewPoints.Add(PF.PreviewIndex[i]);
		}
	}

	/// <summary>
	/// Clears the point list and destroys every entry of InstanceShapePreview.
	/// </summary>
	public void FlushShapePreview()
	{
		ShapePreviewPoints.Clear();
		for (int i = 0; i < (GRID_WIDTH * GRID_HEIGHT); i++)
		{
				Destroy(InstanceShapePreview[i]);
		}
	}


	/// <summary>
	/// Takes one of three paths. A preview that has not finished growing is removed at once, and a
	/// growing one is first recorded in AOEPreviewRotationIndex2 so that it is the one destroyed. A
	/// grown SpreadEffect visual gets RetractAnimation with AOEdelay. A grown scaled visual starts
	/// the 0.33 second shrink, which Update ends with FlushAOEPreviewInt.
	/// </summary>
	public void FlushAOEPreview(float AOEdelay) // remove aoe preview (spirit animation just before the spell hits)
	{
		if (!AOEPreviewActive) // if not active yet, flush right away.
		{
			if (AOEPreviewFadeIn) // still fading in: that preview goes too
			{
				AOEPreviewRotationIndex2 = AOEPreviewRotationIndex;
				AOEPreviewFadeIn = false;
			}
			FlushAOEPreviewInt(AOEdelay);
		}
		else // if active, play the retract animation.
		{
			if (newAOEPreviewFadeOut == true)
			{
				
				InstanceAOEPreview [AOEPreviewRotationIndex].GetComponent<SpreadEffect> ().RetractAnimation (AOEdelay);
				newAOEPreviewFadeOut = false;
			}
			else
			{
				AOEPreviewFadeOut = true;
				AOEPreviewRotationIndex2 = AOEPreviewRotationIndex;
				StartScaleAOEPreview2 = InstanceAOEPreview[AOEPreviewRotationIndex].transform.localScale.x;
				DeltaScaleAOEPreview2 = -DeltaScaleAOEPreview;
				StartTimeAOEPreview2 = Time.time;
				newAOEPreviewFadeOut = false;
			}	
		}

	}

	/// <summary>
	/// Performs the final teardown. It retracts a pending SpreadEffect unless a shrink is running,
	/// resets the animation flags, and empties AOEPreviewPoints. It then destroys the instance at
	/// AOEPreviewRotationIndex2 and the spirit preview, stops rotation and removes the outline.
	/// Clearing the points stops Update from spawning until GenerateAOEPreview runs again.
	/// </summary>
	private void FlushAOEPreviewInt(float AOEdelay)
	{
		if (newAOEPreviewFadeOut == true && AOEPreviewFadeOut == false)
		{
			InstanceAOEPreview[AOEPreviewRotationIndex].GetComponent<SpreadEffect>().RetractAnimation(AOEdelay);
			newAOEPreviewFadeOut = false;
		}

		AOEPreviewFadeOut = false;
		AOEPreviewActive = false;
		AOEPreviewDone = false;
		AOEPreviewPoints.Clear();
		Destroy(InstanceAOEPreview[AOEPreviewRotationIndex2]);
		
		Destroy(InstanceSpiritAOEPreview);
		AOEPreviewRotationEnable = false;

		sAOEOutline.KillOutline ();
	}



	/// <summary>
	/// Records the ability and the target, and lists each pattern cell as targetindex + ShapeX *
	/// GRID_WIDTH + ShapeY in AOEPreviewPoints. The visual itself appears in the next Update, which
	/// reads AOEPreviewDone and CurrentTargetIndex.
	/// </summary>
	public void GenerateAOEPreview(int ActiveAbility, int targetindex) // generate points of aoe range
	{
		AOEPreviewDone = true;
		AOEPreviewPoints.Clear();
		AOEPreviewAbility = ActiveAbility;
		
		for (int i = 0; i < sAbilityManager.AbilityList[ActiveAbility].Pattern.ShapeX.Length; i++)
		{
			int x = sAbilityManager.AbilityList[ActiveAbility].Pattern.ShapeX[i];
			int y = sAbilityManager.AbilityList[ActiveAbility].Pattern.ShapeY[i];

			int testwall = targetindex + x * GRID_WIDTH + y;

			Vector3 fromPos = new Vector3();

			fromPos = GetPosFromSquareUnit(targetindex);

			Vector3 toPos = new Vector3();

			toPos = GetPosFromSquareUnit(testwall);

			Vector3 backvect = new Vector3();
			backvect = toPos - fromPos;

			Ray ray = new Ray(fromPos, backvect);
			RaycastHit[] hit = Physics.RaycastAll(ray, backvect.magnitude);

			bool mustStop = false;

			for (int j = 0; j < hit.Length; j++)
			{
				if (hit[j].collider.tag == "Obstacle")
				{
				}
			}

			if (mustStop)
			{
				continue;

			}



			AOEPreviewPoints.Add(testwall);
		}
		CurrentTargetIndex = targetindex;
	}


	/// <summary>
	/// Lists the valid squares within a Manhattan distance of 20 that a ray 0.5 above the ground
	/// reaches from currentgridID. Every unit's isBlocked is reset first. Units on unreachable
	/// squares are flagged again: enemy units always, and others only when donthideplayerunits is
	/// false.
	/// </summary>
	public void GenerateShapePreview(int abilityindex, int currentgridID, bool donthideplayerunits) // generate points of shapes.
	{
		
		ShapePreviewPoints.Clear();

		for (int j = 0; j < sGameWorld.sInstanciatedUnit.Length; j++)
		{
			sGameWorld.sInstanciatedUnit[j].isBlocked = false;
		}

		int lineofsight = 20;
		int yfromID = Mathf.FloorToInt(currentgridID / GRID_WIDTH);
		int xfromID = currentgridID - yfromID * GRID_WIDTH;

		for (int i = 0; i < GRID_HEIGHT; i++)
		{
			for (int j = 0; j < GRID_WIDTH; j++)
			{
				if ((Mathf.Abs(yfromID - i) + Mathf.Abs(xfromID - j)) <= lineofsight && GridData[i * GRID_WIDTH + j].ValidGrid)
				{
					
					Vector3 fromPos = new Vector3();
					fromPos = GetPosFromSquareUnit(currentgridID);

					Vector3 toPos = new Vector3();
					toPos = GetPosFromSquareUnit(i * GRID_WIDTH + j);

					Vector3 backvect = new Vector3();
					backvect = toPos - fromPos;

					Ray ray = new Ray(fromPos+new Vector3(0,0.5f,0), backvect);
					RaycastHit[] hit = Physics.RaycastAll(ray, backvect.magnitude);

					bool mustStop = false;
					for (int k = 0; k < hit.Length; k++)
					{
						if (hit[k].collider.tag == "Obstacle")
						{
							mustStop = true;
						}

						// A unit collider blocks unless it stands on the start or end square.
						if (hit[k].collider.tag == "GenericUnit" )
						{
							if (hit[k].collider.gameObject.GetComponent<UnitScript>().CurrentGridID != currentgridID)
							{
								if (hit[k].collider.gameObject.GetComponent<UnitScript>().CurrentGridID != i * GRID_WIDTH + j)
								{
									mustStop = true;
								}
							}
						}
					}

					if (mustStop)
					{
						for (int gg = 0; gg < sGameWorld.sInstanciatedUnit.Length; gg++)
						{
							if (sGameWorld.sInstanciatedUnit[gg].CurrentGridID == (i * GRID_WIDTH + j))
							{
								if(sGameWorld.sInstanciatedUnit[gg].isEnemy || !donthideplayerunits){
									sGameWorld.sInstanciatedUnit[gg].isBlocked = true;
								}
							}
						}
					}
					else
					{
						ShapePreviewPoints.Add(i * GRID_WIDTH + j);
					}

				}
			}
		}


	}

	/// <summary>
	/// Lists every valid square within rangepoints Manhattan steps, ignoring walls. Example:
	/// rangepoints 1 on an open interior square gives the square and its four neighbours.
	/// </summary>
	public void GenerateMediumRangePreview(int rangepoints, int currentgridID)
	{
		MediumRangePreviewPoints.Clear();
		int AIrange = rangepoints;
		int yfromID = Mathf.FloorToInt(currentgridID / GRID_WIDTH);
		int xfromID = currentgridID - yfromID * GRID_WIDTH;

		for (int i = 0; i < GRID_HEIGHT; i++)
		{
			for (int j = 0; j < GRID_WIDTH; j++)
			{	
				if ((Mathf.Abs(yfromID - i) + Mathf.Abs(xfromID - j)) <= AIrange && GridData[i * GRID_WIDTH + j].ValidGrid)
				{
					MediumRangePreviewPoints.Add(i * GRID_WIDTH + j);
				}
			}
		}
	}

	/// <summary>
	/// Compares the Manhattan distance with movementpoints only; walls, units and grid edges are
	/// not considered. Example with GRID_WIDTH 10: 23 to 47 is 6 steps, so 6 movement points are
	/// enough.
	/// </summary>
	public bool DestinationPossible(int movementpoints, int currentgridID, int gridID)
	{
		int yfromID = Mathf.FloorToInt(currentgridID / GRID_WIDTH);
		int xfromID = currentgridID - yfromID * GRID_WIDTH;

		int ytoID = Mathf.FloorToInt(gridID / GRID_WIDTH);
		int xtoID = gridID - ytoID * GRID_WIDTH;

		if ((Mathf.Abs(ytoID - yfromID) + Mathf.Abs(xtoID - xfromID)) <= movementpoints)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	// pretty useful. can return index from Vector3 position, even with the pyramidal grid clipping a bit here and there
	public int GetSquareUnitFromPosition(Vector3 position)
	{
		// Converts a world position to an index using fixed factors and rounds each axis to the
		// nearest integer. Example: x 0.72 and z 0 give offset -0.5 and base2 0.5, so column 1,
		// row 0, index 1. The result is not checked against the grid bounds.
		float offset = 0.694f * position.z - 0.5f * position.x / 0.72f;
		float base2 = offset + position.x / 0.72f;
		
		int xVAL = Mathf.FloorToInt(base2 + 0.5f);
		int yVAL = Mathf.FloorToInt(offset + 0.5f);

		return (yVAL * GRID_WIDTH + xVAL);
	}

	public Vector3 GetPosFromSquareUnit(int index) // spawn point from data array index
	{

		// Every ray and placement starts from GridPosition plus 0.07 on z, so GridPosition must
		// have been filled by Start before use.
		return GridData[index].GridPosition+new Vector3(0,0,0.07f);
	}

	/// <summary>
	/// Calls PF.StartPathFind and appends PF.PreviewIndex to Int_Points. Int_Points is not cleared
	/// here, so results from earlier calls stay at the front.
	/// </summary>
	public void FindPath(int movementpoints, int origin, int destination)
	{
		PF.StartPathFind(movementpoints, origin, destination);
		for (int i = 0; i < PF.PreviewIndex.Count; i++)
		{
			Int_Points.Add(PF.PreviewIndex[i]);
		}

		int yfromID = Mathf.FloorToInt(origin / GRID_WIDTH);
		int xfromID = origin - yfromID * GRID_WIDTH;

		int ytoID = Mathf.FloorToInt(destination / GRID_WIDTH);
		int xtoID = destination - ytoID * GRID_WIDTH;

		int yplus = yfromID;
		int xplus = xfromID;

		int ytest = 0;
		int xtest = 0;

		if (ytoID - yfromID > 0)
		{
			ytest = 1;
		}
		else if (ytoID - yfromID < 0)
		{
			ytest = -1;
		}
		if (xtoID - xfromID > 0)
		{
			xtest = 1;
		}
		else if (xtoID - xfromID < 0)
		{
			xtest = -1;
		}

		while (yplus != ytoID)
		{
			yplus += ytest;
		}

		while (xplus != xtoID)
		{
			xplus += xtest;
		}
	}
}
