/*
 * Ties a board position to its map entry. Init records row and column, creates a CellData at this
 * transform with no view and number 0, and stores it in the map. InsitiateCellView later reads
 * that entry back and builds a CellView under this transform when its number is nonzero.
 */
using UnityEngine;

public class Slot : MonoBehaviour
{

    public CellData CurrentCellData;
    public int  row;
    public int col;
	// Use this for initialization
	public void Init (int row,int col) {
        this.row = row;
        this.col = col;
         CurrentCellData = new CellData();
        CurrentCellData.position = transform.position;
        CurrentCellData.parent = transform;
        CurrentCellData.cellView = null;
        CurrentCellData.num = 0;
        HexagonMapManager<CellData>.UpdateData(row, col, CurrentCellData);
     
        
    }

   /// <summary>
   /// 对CurrentCellData的cellView进行实例化
   /// </summary>
    public void InsitiateCellView()
    {
        CellData data = HexagonMapManager<CellData>.GetData(row, col);
        // A num of 0 marks an empty cell, as Init sets it, so no view is built.
        if (data.num != 0)
        {
            CellView cv = StrangeIocUtils.GetInstance<HexagonViewFactory>().BuildCellSingle(transform, data.num);
            data.cellView = cv;
            CellDataHexagonMapManager.UpdateCellDataView(row, col, cv);
        }
    }

    public Vector3 WorldPosition
    {
        get
        {
            return transform.position;
        }
    }

    
}
