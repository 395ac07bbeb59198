/*
 * Produces the next piece to offer: GetNextCellGroupData returns a TwoLeft group of two cells with
 * random numbers.
 */
using UnityEngine;

public class HexagonGame {

	private        ChessboardNode[][] chessboard;

	public void Start () {
		
	}

	public CellGroupData GetNextCellGroupData()
	{
		CellGroupData gameData = new CellGroupData();
		gameData.type = ShapeType.TwoLeft;
		gameData.items = new CellData[2]
		{
			new CellData
			{
				// Integer Random.Range excludes its upper bound, so this gives 1 to 3, and the
				// second cell gets 5 to 9.
				num = Random.Range(1, 4)
			},
			new CellData
			{
				num = Random.Range(5, 10)
			}
		};
		return gameData;
	}

	private void RandBlock()
	{
		
	}

	private void GetRandBlockValuesExTypes()
	{
		
	}

	private void getRowColFromPos(Vector3 position)
	{
		
	}

	private void InitNodes()
	{
		
	}
}

public class ChessboardNode
{
	private Vector2            gridPosition;
}
