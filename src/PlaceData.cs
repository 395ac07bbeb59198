/*
 * Bundles placement positions, cell views and a cell group object, assigned only by the
 * constructor.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlaceData
{
    public List<Vector2> PlacePos { get; private set; }
    public List<CellView> CellViews { get; private set; }
    public GameObject CellGroup { get; private set; }

    /// <summary>
    /// Keeps the caller's lists themselves, not copies.
    /// </summary>
    public PlaceData(List<Vector2> placePos, List<CellView> cellViews,GameObject cellGroupObj)
    {
        this.PlacePos = placePos;
        this.CellViews = cellViews;
        this.CellGroup = cellGroupObj;
    }
}
