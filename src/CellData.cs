/*
 * Plain data for one board cell (view, number, state, position, parent) and for a shaped group of
 * such cells.
 */
using UnityEngine;

public class CellData
{
    public CellView cellView;
    public int num;
    public BlockState state;
    public Vector3 position;
    public Transform parent;
}

public class CellGroupData
{
    public ShapeType type;
	public CellData[] items;

}
