/*
 * Sets up the map with this row's row and col, then attaches a Slot to each ChessboardNodeView
 * below it, using the node's index as column.
 */
using UnityEngine;

public class RowView : MonoBehaviour

{

    [SerializeField]
    public int row;

    [SerializeField]
    public int col;

    



    public void Init()
    {
        var nodes = GetComponentsInChildren<ChessboardNodeView>();

        HexagonMapManager<CellData>.Init(row, col, null);
        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i].gameObject.GetOrAddComponent<Slot>().Init(row, i);
        }
        
    }

   
	
}
