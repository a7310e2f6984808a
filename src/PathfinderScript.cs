/*
 * Computes breadth-first movement ranges and paths on a rectangular grid whose cells come from the
 * GridScript on the same object, indexed as y*GRID_WIDTH+x. Both public entry points clear the
 * shared lists, seed the origin and its passable four neighbours, then hand off to ProcessNode.
 * ProcessNode keeps expanding the front of OpenList and moving it into CloseList until OpenList is
 * empty. GroundPreview publishes every closed cell as the reachable area, while StartPathFind
 * walks Parent links back from the destination to publish a step list. Start must run first so
 * SourceData is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathFinderScript : MonoBehaviour {

    private GridScript SourceData;

    int iterator;

	public List<int> PreviewIndex;

	int DestNode;


	/// <summary>
	/// One search entry: cost is the step count from the origin, and Parent links back toward it,
	/// ending at the origin node whose Parent is null.
	/// </summary>
	public class PNode
	{
		public float cost;
		public int gridID;
		public PNode Parent;
		/// <summary>
		/// Holds the OR of the cell's unit, wall and hole flags, so true means the cell cannot be
		/// entered.
		/// </summary>
		public bool UnitOnSquare;
        public bool ValidGrid;
	}

	/// <summary>
	/// OpenList works as a FIFO queue: nodes are taken from index 0 and appended at the end, which
	/// makes the search breadth-first.
	/// </summary>
	List<PNode> OpenList = new List<PNode>();
	List<PNode> CloseList = new List<PNode>();		// list des that are done
	List<PNode> NavList = new List<PNode>();		// les chemins finaux

	/// <summary>
	/// A private constructor stops other classes from creating this component with new.
	/// </summary>
	private PathFinderScript() {
	}

	// Use this for initialization
	void Start () {
        // The GridScript must sit on the same GameObject, because every search reads GridData,
        // GRID_WIDTH and GRID_HEIGHT through this reference.
        SourceData = GetComponent<GridScript>();
        PreviewIndex = new List<int>();
	}

	public void StartPathFind (int movementpoints, int origin, int destination)
	{
		OpenList.Clear ();
		CloseList.Clear ();
		PreviewIndex.Clear ();
		NavList.Clear ();

		PNode CurPNode = new PNode();
		CurPNode.cost = 0;
		CurPNode.Parent = null;
		CurPNode.gridID = origin;
        // The origin's blocked flag is recorded but never used to reject it, so a search can start
        // on a cell holding a unit.
        CurPNode.UnitOnSquare = SourceData.GridData[origin].UnitOnSquare | SourceData.GridData[origin].WallOnSquare | SourceData.GridData[origin].HoleOnSquare;
        CurPNode.ValidGrid = SourceData.GridData[origin].ValidGrid;
		OpenList.Add (CurPNode);



		// Splits the index into column and row, for example width 10 and origin 23 give RestY 2
		// and RestX 3.
		int RestY = Mathf.FloorToInt(origin/SourceData.GRID_WIDTH);
		int RestX = origin - (RestY*SourceData.GRID_WIDTH);
		
		// i from 0 to 3 selects the offsets +y, +x, -y and -x, so only orthogonal moves exist.
		for (int i = 0; i < 4; i++) {

			int checkposy;
			int checkposx;

			checkposy = 0;
			checkposx = 0;

			if (i == 0) {
				checkposy = 1;
				checkposx = 0;}
			else if (i == 1) {
				checkposy = 0;
				checkposx = 1;}
			else if (i == 2) {
				checkposy = -1;
				checkposx = 0;}
			else if (i == 3) {
				checkposy = 0;
				checkposx = -1;}

			// The bounds test stops x from wrapping into the next row: with width 10, RestX 9
			// skips the +x neighbour instead of reaching the next row's first cell.
			if (RestX+checkposx < SourceData.GRID_WIDTH && RestX+checkposx >= 0 && RestY+checkposy < SourceData.GRID_HEIGHT && RestY+checkposy >= 0) 
			{
				PNode NeighborPNode = new PNode();
				// This first ring gets cost 1 without being compared to movementpoints.
				NeighborPNode.cost = 1;
				NeighborPNode.Parent = CurPNode;
				NeighborPNode.gridID = (RestY+checkposy)*SourceData.GRID_WIDTH+RestX+checkposx;
                NeighborPNode.UnitOnSquare = SourceData.GridData[NeighborPNode.gridID].UnitOnSquare | SourceData.GridData[NeighborPNode.gridID].WallOnSquare | SourceData.GridData[NeighborPNode.gridID].HoleOnSquare;
                NeighborPNode.ValidGrid = SourceData.GridData[NeighborPNode.gridID].ValidGrid;

				if (!NeighborPNode.UnitOnSquare && NeighborPNode.ValidGrid) {
					OpenList.Add (NeighborPNode);
				}
			}
		}

		// The origin is closed first, so it stays at CloseList index 0 and ProcessNode never
		// queues it again.
		CloseList.Add (OpenList [0]);
		OpenList.RemoveAt (0);

		if (OpenList.Count > 0) {ProcessNode(movementpoints);}


		// DestNode defaults to 0, the origin, so an unreached destination leaves the walk below
		// with nothing to add and PreviewIndex empty.
		DestNode = 0;
		for (int i = 0; i < CloseList.Count; i++) {
			if (CloseList [i].gridID == destination)
			{
				DestNode = i;
			}		
		}

		PNode Navigator = new PNode();
		Navigator = CloseList [DestNode];
		// The walk stops at the origin, whose Parent is null, so the origin itself is not part of
		// the path.
		while (Navigator.Parent != null)
		{
			NavList.Add(Navigator);
			Navigator = Navigator.Parent;
		}


        // Reverses the destination-first NavList, so on width 10 a move from 23 to 25 publishes 24
        // then 25.
        for (int i = NavList.Count-1; i >= 0; i--)
        {
            PreviewIndex.Add(NavList[i].gridID);

        }

    }

    public void GroundPreview(int movementpoints, int origin)
    {
        OpenList.Clear();
        CloseList.Clear();
        PreviewIndex.Clear();
        iterator = 0;
        PNode CurPNode = new PNode();
        CurPNode.cost = 0;
        CurPNode.Parent = null;
        CurPNode.gridID = origin;
        CurPNode.UnitOnSquare = SourceData.GridData[origin].UnitOnSquare | SourceData.GridData[origin].WallOnSquare | SourceData.GridData[origin].HoleOnSquare;
        CurPNode.ValidGrid = SourceData.GridData[origin].ValidGrid;
        OpenList.Add(CurPNode);



        int RestY = Mathf.FloorToInt(origin / SourceData.GRID_WIDTH);
        int RestX = origin - (RestY * SourceData.GRID_WIDTH);

        for (int i = 0; i < 4; i++)
        {

            int checkposy;
            int checkposx;

            checkposy = 0;
            checkposx = 0;

            if (i == 0)
            {
                checkposy = 1;
                checkposx = 0;
            }
            else if (i == 1)
            {
                checkposy = 0;
                checkposx = 1;
            }
            else if (i == 2)
            {
                checkposy = -1;
                checkposx = 0;
            }
            else if (i == 3)
            {
                checkposy = 0;
                checkposx = -1;
            }

            if (RestX + checkposx < SourceData.GRID_WIDTH && RestX + checkposx >= 0 && RestY + checkposy < SourceData.GRID_HEIGHT && RestY + checkposy >= 0)
            {
                PNode NeighborPNode = new PNode();
                NeighborPNode.cost = 1;
                NeighborPNode.Parent = CurPNode;
                NeighborPNode.gridID = (RestY + checkposy) * SourceData.GRID_WIDTH + RestX + checkposx;
                NeighborPNode.UnitOnSquare = SourceData.GridData[NeighborPNode.gridID].UnitOnSquare | SourceData.GridData[NeighborPNode.gridID].WallOnSquare | SourceData.GridData[NeighborPNode.gridID].HoleOnSquare;
                NeighborPNode.ValidGrid = SourceData.GridData[NeighborPNode.gridID].ValidGrid;

                if (!NeighborPNode.UnitOnSquare && NeighborPNode.ValidGrid)
                {
                    OpenList.Add(NeighborPNode);
                }
            }
        }

        CloseList.Add(OpenList[0]);
        OpenList.RemoveAt(0);

        if (OpenList.Count > 0) { ProcessNode(movementpoints); }

        // The reachable area is listed in closing order, starting with the origin.
        foreach (PNode PNoderoparcourir in CloseList)
        {

                PreviewIndex.Add(PNoderoparcourir.gridID);

        }



    }


    /// <summary>
    /// Each call expands one node and then calls itself, so stack depth grows with the number of
    /// reachable cells.
    /// </summary>
    public void ProcessNode (int movementpoints)
	{
		PNode CurPNode = new PNode ();
		if (OpenList.Count != 0) {
			CurPNode = OpenList [0];

			// processing

			int RestY = Mathf.FloorToInt (CurPNode.gridID / SourceData.GRID_WIDTH);
			int RestX = CurPNode.gridID - (RestY * SourceData.GRID_WIDTH);

			for (int i = 0; i < 4; i++) {

				int checkposy;
				int checkposx;

				checkposy = 0;
				checkposx = 0;

				if (i == 0) {
					checkposy = 1;
					checkposx = 0;
				} else if (i == 1) {
					checkposy = 0;
					checkposx = 1;
				} else if (i == 2) {
					checkposy = -1;
					checkposx = 0;
				} else if (i == 3) {
					checkposy = 0;
					checkposx = -1;
				}

				if (RestX + checkposx < SourceData.GRID_WIDTH && RestX + checkposx >= 0 && RestY + checkposy < SourceData.GRID_HEIGHT && RestY + checkposy >= 0) {
					int ID = (RestY + checkposy) * SourceData.GRID_WIDTH + RestX + checkposx;

					// A linear scan skips cells that are already expanded.
					bool NeedProcess = true;
					foreach (PNode checkclose in CloseList) {
						if (checkclose.gridID == ID) {
							NeedProcess = false;
						}
					}

					if (NeedProcess) {
						PNode NeighborPNode = new PNode ();
						NeighborPNode.cost = 1 + CurPNode.cost;
						NeighborPNode.Parent = CurPNode;
						NeighborPNode.gridID = ID;
						NeighborPNode.UnitOnSquare = SourceData.GridData[NeighborPNode.gridID].UnitOnSquare | SourceData.GridData[NeighborPNode.gridID].WallOnSquare | SourceData.GridData[NeighborPNode.gridID].HoleOnSquare;
                        NeighborPNode.ValidGrid = SourceData.GridData[NeighborPNode.gridID].ValidGrid;
						bool AddOpenlist = true;
						// verif que ce ne soit pas deja dans openlist	
						foreach (PNode checkopen in OpenList) {
							if (checkopen.gridID == NeighborPNode.gridID) {
								if (NeighborPNode.cost < checkopen.cost) {
									checkopen.Parent = CurPNode;
								}
								AddOpenlist = false;
							}	
						}
						// The movementpoints limit ends the spread, for example with 3 points a
						// cell at cost 4 is never queued.
						if (AddOpenlist && NeighborPNode.cost <= movementpoints && !NeighborPNode.UnitOnSquare && NeighborPNode.ValidGrid) {
							OpenList.Add (NeighborPNode);
						}
					}
				}
			}

			// OpenList[0] is still CurPNode here, because new neighbours were appended behind it.
			CloseList.Add (OpenList[0]);
			OpenList.RemoveAt (0);

			// iterator counts these recursive calls and is reset only in GroundPreview.
			if (OpenList.Count > 0) {   iterator++; ProcessNode(movementpoints);}

		}


	}

}
