/*
 * Builds a hexagon chessboard at Awake. It instantiates one node prefab per board cell under the
 * table object, taking the row layout from HexagonConsts.
 */
using UnityEngine;

public class ChessboardView : MonoBehaviour
{
    [SerializeField]
    private GameObject _table;
    
    private ChessboardNodeView[][] _nodeViews = new ChessboardNodeView[HexagonConsts.ChessMaxRow][];

    private HexagonViewFactory _hexagonViewFactory;
    private GameObject chessboardNodePrefab;

    private void Awake()
    {
        // The factory is resolved before CreateNodes because CreateNodes reads its node prefab.
        _hexagonViewFactory = StrangeIocUtils.GetInstance<HexagonViewFactory>();
        CreateNodes();
    }

    private void CreateNodes()
    {
        // Row r covers columns RowStarts[r] up to RowStarts[r] + RowVols[r] - 1. A row with start
        // 2 and volume 3 yields columns 2, 3 and 4, so rows can differ in length and starting
        // column.
        for (int rowIndex = 0; rowIndex < HexagonConsts.ChessMaxRow; rowIndex++)
        {
            int colStart = HexagonConsts.RowStarts[rowIndex];
            int colVol = HexagonConsts.RowVols[rowIndex];
            for (int colIndex = colStart; colIndex < colStart + colVol; colIndex++)
            {
                // 实例化每个节点Prefab
                var position = GetNodePos(rowIndex, colIndex);
                GameObject chessboardNode = Instantiate(_hexagonViewFactory.chessboardNodePrefab);
                chessboardNode.transform.localPosition = position;
                // Parented without keeping the world position, so the position set above stays
                // the node's offset inside the table.
                chessboardNode.transform.SetParent(_table.transform, false);
            }
        }
    }

    private Vector3 GetNodePos(int rowIndex, int colIndex)
    {
        return Vector3.zero;
    }

    public void OnCellGroupMoving(GameObject cellGroup)
    {
        
    }

    public void GetNodeFromPos(Vector3 position)
    {
        
    }
}
