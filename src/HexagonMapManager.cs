/*
 * Stores a hexagon board as rows of cells, each holding a value of type T, in a static sorted
 * dictionary keyed by row number, and finds each cell's six neighbours. Rows may differ in length,
 * so the diagonal lookups compare the current row's length with the row above or below to decide
 * whether the neighbour's column shifts. Each lookup returns the neighbour plus a flag; the flag
 * is true, with a null cell, at the board edge.
 */
using System;
using System.Collections.Generic;
using cfg;
using UnityEngine;
using Random = System.Random;

/// <summary>
/// One saved cell: its row, column and number.
/// </summary>
[Serializable]
public class SaveData
{
    public int row;
    public int col;
    public int num;
}

public class HexagonData<T>  where T:new()
{
    public T data;
    public int row;
    public int col;
}

public class HexagonMapManager<T> where T : new()
{
    /// <summary>
    /// Static fields in a generic class are separate for each T, so every type argument keeps its
    /// own board. Init creates this dictionary lazily.
    /// </summary>
    public static SortedDictionary<int, List<HexagonData<T>>> _map;

    /// <summary>
    /// Adds a row of colCount cells only if that row is absent; calling it again for an existing
    /// row changes nothing. The same data value goes into every cell, so for a reference-type T all
    /// cells share one object.
    /// </summary>
    public static void Init(int row, int colCount, T data)
    {
        if (_map == null)
        {
            _map = new SortedDictionary<int, List<HexagonData<T>>>();
        }

        if (!_map.ContainsKey(row))
        {
            var newList = new List<HexagonData<T>>();
            for (int col = 0; col < colCount; col++)
            {
                HexagonData<T> cell = new HexagonData<T>();
                cell.row = row;
                cell.col = col;
                cell.data = data;
                newList.Add(cell);
            }

            _map.Add(row, newList);
        }
    }

    /// <summary>
    /// Uses the loop counter as the row key, so it expects rows keyed 0 to Count-1.
    /// </summary>
    public static void Debug()
    {
        for (int i = 0; i < _map.Count; i++)
        {
            for (int j = 0; j < _map[i].Count; j++)
            {
                UnityEngine.Debug.LogFormat("({0},{1}) Data {2} " ,_map[i][j].row , _map[i][j].col, _map[i][j].data);
            }
        }
    }

    /// <summary>
    /// Indexes the row and column directly, without the checks in GetData, so the row must already
    /// exist from Init; UpdateData behaves the same.
    /// </summary>
    public static void AddData(int row, int col, T data)
    {
        _map[row][col].data = data;
    }

    public static void UpdateData(int row, int col, T data)
    {
        AddData(row, col, data);
    }

    public static HexagonData<T> GetHexagonData(int row, int col)
    {
        // A missing row or a column at or past the row's length logs an error and returns null
        // instead of throwing.
        if (!_map.ContainsKey(row) || _map[row].Count <= col)
        {
            UnityEngine.Debug.LogErrorFormat("_map中不存在该行{0}或列{1}", row, col);
            return null;
        }

        return _map[row][col];
    }

    public static T GetData(int row, int col)
    {
        if (!_map.ContainsKey(row) || _map[row].Count <= col)
        {
            UnityEngine.Debug.LogErrorFormat("_map中不存在该行{0}或列{1}", row, col);
            return default(T);
        }
        return _map[row][col].data;
    }

    /// <summary>
    /// Item2 is true when the cell is in column 0 and has no left neighbour.
    /// </summary>
    public static Tuple<HexagonData<T>,bool> GetLeftData(int row, int col)
    {
        //最左侧
        if (col <= 0)
        {
            return new Tuple<HexagonData<T>, bool>(null,true);
        }
        return new Tuple<HexagonData<T>, bool>(_map[row][col - 1],false);
    }

    public static Tuple<HexagonData<T>, bool> GetRightData(int row, int col)
    {
        // 右侧最边上
        if (col >= _map[row].Count - 1)
        {
            return new Tuple<HexagonData<T>, bool>(null, true);
        }

        return new Tuple<HexagonData<T>, bool>(_map[row][col + 1], false);
    }
    /// <summary>
    /// 左上侧
    /// </summary>
    public static Tuple<HexagonData<T>, bool> GetLeftTopData(int row, int col)
    {
        // Longer rows sit in the upper half, where the row above is shifted half a cell: row 1
        // column 2 maps to row 0 column 1, and column 0 has no neighbour. A shorter row keeps the
        // column: row 4 column 0 maps to row 3 column 0.
        if (row == 0 || (col == 0 && _map[row].Count > _map[row - 1].Count))
        {
            return new Tuple<HexagonData<T>, bool>(null, true);
        }
        if (_map[row].Count < _map[row - 1].Count)
        {
            return new Tuple<HexagonData<T>, bool>(_map[row - 1][col] , false);
        }
      
        
        return new Tuple<HexagonData<T>, bool>(_map[row - 1][col-1], false);
    }
    /// <summary>
    /// 右上侧
    /// </summary>
    public static Tuple<HexagonData<T>, bool> GetRightTopData(int row, int col)
    {
        // Mirror of GetLeftTopData: row 1 column 4 (last, and longer than row 0) has no neighbour;
        // row 1 column 2 maps to row 0 column 2; row 4 column 5 maps to row 3 column 6.
        if (row == 0 ||(col == _map[row].Count - 1 && _map[row].Count > _map[row - 1].Count))
        {
            return new Tuple<HexagonData<T>, bool>(null, true);
        }
        if (_map[row].Count < _map[row - 1].Count)
        {
            return new Tuple<HexagonData<T>, bool>(_map[row - 1][col+1] , false);

        }
        return new Tuple<HexagonData<T>, bool>(_map[row - 1][col], false);
     
    }
    /// <summary>
    /// 左下侧
    /// </summary>
    public static Tuple<HexagonData<T>, bool> GetLeftBottomData(int row, int col)
    {
        // The last row is taken as _map.Count - 1, which assumes keys 0 to Count-1. Toward a
        // shorter row below, the column shifts left: row 3 column 3 maps to row 4 column 2. Toward
        // a longer row it stays: row 0 column 0 maps to row 1 column 0.
        if (row == _map.Count -1 || (col == 0 && _map[row].Count > _map[row + 1].Count))
        {
            return new Tuple<HexagonData<T>, bool>(null, true);
        }
        if (_map[row].Count > _map[row + 1].Count)
        {
            return new Tuple<HexagonData<T>, bool>(_map[row + 1][col-1] , false);
        }
        return new Tuple<HexagonData<T>, bool>(_map[row + 1][col], false);
    }
    /// <summary>
    /// 右下侧
    /// </summary>
    public static Tuple<HexagonData<T>,bool> GetRightBottomData(int row, int col)
    {
        // Toward a shorter row below, the column stays, so row 3 column 3 maps to row 4 column 3,
        // and the last column has no neighbour. Toward a longer row it moves right: row 0 column 3
        // maps to row 1 column 4.
        if (row == _map.Count -1 ||(col == _map[row].Count - 1 && _map[row].Count > _map[row + 1].Count))
        {
            return new Tuple<HexagonData<T>, bool>(null, true);
        }
        if (_map[row].Count > _map[row + 1].Count)
        {
            return new Tuple<HexagonData<T>, bool>(_map[row + 1][col] , false);

        }
        return new Tuple<HexagonData<T>, bool>(_map[row + 1][col + 1], false);
        
    }
}
