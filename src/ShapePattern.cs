using System;

// Cells of a spirit's area, as offsets from the target cell.
[Serializable]
public class ShapePattern
{
	public int[] ShapeX;
	public int[] ShapeY;
}
