/*
 * Keeps the static state and rules of a hexagonal number board: it scans cell values, checks where
 * a dragged piece can land, finds groups of equal connected cells to merge, and clears, saves and
 * restores cells. Every method works on the inherited _map, indexed as _map[row][col], plus a few
 * shared statics. SlotsList and tableP locate the board's slots in the scene, filterList records
 * slots already claimed during one placement check, and _merageTemp is scratch space for the merge
 * search. A placement check runs IsCanPlace on the piece's views; it claims one free slot per view
 * by world distance, then tests a two-cell piece's shape against the claimed slot coordinates. A
 * merge runs MerageCollect from the dropped cell to gather its equal-valued group, drops the start
 * cell, and raises that cell by one when enough partners remain, leaving the partners in the list,
 * which AfterMerageClear can then zero and destroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using StrangeIoC.scripts.strange.extensions.injector.api;
using DG.Tweening;

/// <summary>
/// Every member is static, so the whole game shares one board. ClearMapData passes loop indices
/// straight in as row and col, while scans such as IsHasSingle pass each entry's own row and col
/// back into _map[row][col]. Both rely on an entry's row and col matching its place in _map.
/// </summary>
public class CellDataHexagonMapManager : HexagonMapManager<CellData> {
    /// <summary>
    /// Set by InitCheckPlaceParameter from the object named CanvasUI. World2UI takes its own
    /// parameter of the same name, which hides this field inside that method.
    /// </summary>
    public static RectTransform canvasR;
    /// <summary>
    /// The Chessboard/Table transform under HexagonGamePanel. IsCanPlace treats child i, child j of
    /// it as the slot for _map[i][j]. It stays null while the panel cannot be found, and IsCanPlace
    /// retries the lookup on every call until it succeeds.
    /// </summary>
    public static Transform tableP;

    /// <summary>
    /// Written only through InitSlots. IsCanPlace(List) reads it to reset highlights and to get
    /// slot world positions, so InitSlots must run before any multi-cell placement check.
    /// </summary>
    public static List<Slot> SlotsList {
        get; private set;
    }

    public static void InitSlots(List<Slot> slots) {
        // Stores the caller's list object itself, so later changes the caller makes to that list
        // are seen here.
        SlotsList = slots;
    }

    public static void InitCheckPlaceParameter() {
        // GameObject.Find only returns active objects, so this has to run while CanvasUI and
        // HexagonGamePanel are active in the scene.
        canvasR = GameObject.Find("CanvasUI").GetComponent<RectTransform>();

        // When the panel is absent, tableP keeps whatever value it had before.
        if (GameObject.Find("HexagonGamePanel") != null) {
            tableP = GameObject.Find("HexagonGamePanel").transform.Find("Chessboard/Table");
        }
    }



    /// <summary>
    /// 获取当前棋盘最大值
    /// </summary>
    /// <returns>The max value.</returns>
    public static int GetMaxValue() {
        // Starting at 1 means an empty board, or one whose cells are all 0, reports 1. For
        // example, values {0, 3, 5} give 5.
        int maxValue = 1;
        for (int i = 0; i < _map.Count; i++) {
            for (int j = 0; j < _map[i].Count; j++) {
                if (_map[i][j].data.num > maxValue)
                    maxValue = _map[i][j].data.num;
            }
        }
        return maxValue;
    }

    /// <summary>
    /// 清空指定数字的方块并返回对应的方块位置x,y为Vector2(x,y),是否游戏结束bool
    /// </summary>
    /// <param name="num">Number.</param>
    public static Tuple<bool, Vector2> ClearCellNumerByNumInMap(SortedDictionary<int, List<HexagonData<CellData>>> map, int num) {
        // A null map, or a map with no cell holding num, yields false together with GameManager's
        // ResetGoalPos instead of a board coordinate.
        if (map == null)
            return new Tuple<bool, Vector2>(false, StrangeIocUtils.GetInstance<GameManager>().ResetGoalPos);
        // map[i] looks up the key i, not the i-th entry, so the dictionary's keys must run
        // 0..Count-1 or the lookup throws.
        for (int i = 0; i < map.Count; i++) {
            for (int j = 0; j < map[i].Count; j++) {
                // Cells with null data are skipped here, unlike the scans over _map below, which
                // read data.num directly.
                if(map[i][j].data != null) {
                    if(map[i][j].data.num == num) {
                        map[i][j].data.num = 0;
                        // Only the first match in row-then-column order is zeroed, even when
                        // several cells share num. Its cellView is left in place, and the returned
                        // Vector2 carries (row, col).
                        return new Tuple<bool, Vector2>(true, new Vector2(map[i][j].row, map[i][j].col));
                    }
                }
                
            }
        }
        return new Tuple<bool, Vector2>(false, StrangeIocUtils.GetInstance<GameManager>().ResetGoalPos);
    }

    /// <summary>
    /// 获取当前棋盘最小值
    /// </summary>
    /// <returns>The min value.</returns>
    public static int GetMinValue() {
        // Zero cells count as empty and are ignored. The search starts at 52, so values {0, 4, 2}
        // give 2, and a board with no positive value (or only values of 52 and above) gives 52.
        int minValue = 52;
        for (int i = 0; i < _map.Count; i++) {
            for (int j = 0; j < _map[i].Count; j++) {
                if (_map[i][j].data.num > 0 && _map[i][j].data.num < minValue)
                    minValue = _map[i][j].data.num;
            }
        }
        return minValue;
    }

    /// <summary>
    /// 获取当前棋盘最小值
    /// </summary>
    /// <returns>The min value cell.</returns>
    public static HexagonData<CellData> GetMinValueCell() {
        // Returns the first cell in row-then-column order whose value equals GetMinValue. When no
        // positive cell exists, that value is 52, and the method returns null unless some cell
        // holds exactly 52.
        int minValue = GetMinValue();
        UnityEngine.Debug.LogFormat("最小值为{0}", minValue);
        for (int i = 0; i < _map.Count; i++) {
            for (int j = 0; j < _map[i].Count; j++) {
                if (_map[i][j].data.num == minValue) {
                    UnityEngine.Debug.LogFormat("最小值坐标为({0},{1})", _map[i][j].row, _map[i][j].col);
                    return _map[i][j];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 获取当前棋盘最小值
    /// </summary>
    /// <returns>The min value.</returns>
    public static int GetMin2Value(int totalLast) {
        // Produces the same smallest positive value as GetMinValue, with the same 52 starting
        // point.
        int minValue = 52;
        for (int i = 0; i < _map.Count; i++) {
            for (int j = 0; j < _map[i].Count; j++) {
                if (_map[i][j].data.num > 0 && _map[i][j].data.num < minValue)
                    minValue = _map[i][j].data.num;
            }
        }
        return minValue;
    }

    /// <summary>
    /// 获取当前棋盘最小值
    /// </summary>
    /// <returns>The two min value cells.</returns>
    public static List<HexagonData<CellData>> GetMin2ValueCell(int totalLast) {
        // Only positive cells are candidates. Their distinct values are sorted ascending, then
        // cells are taken value by value in row-then-column order until two are held. For example,
        // values 3, 1, 3, 1, 2 give both 1s, and values 1, 3, 3 give the 1 and the first 3. A
        // board with fewer than two positive cells returns a shorter list.
        List<HexagonData<CellData>> cells = new List<HexagonData<CellData>>();
        for (int i = 0; i < _map.Count; i++) {
            for (int j = 0; j < _map[i].Count; j++) {
                if (_map[i][j].data.num > 0) {
                    cells.Add(_map[i][j]);
                }
            }
        }
        int min = 1;
        List<int> mins = new List<int>();
        for (int i = 0; i < cells.Count; i++) {
            if (cells[i].data.num >= min) {
                if (!mins.Contains(cells[i].data.num)) {
                    mins.Add(cells[i].data.num);
                }
            }
        }
        mins.Sort();
        List<HexagonData<CellData>> cellMins = new List<HexagonData<CellData>>();
        for (int i = 0; i < mins.Count; i++) {
            for (int j = 0; j < cells.Count; j++) {
                // This break leaves only the inner loop; the outer loop keeps running but adds
                // nothing once two cells are held.
                if (cellMins.Count >= 2)
                    break;
                if (cells[j].data.num == mins[i])
                    cellMins.Add(cells[j]);
            }
        }
        return cellMins;
    }

    public static void Debug() {
        for (int i = 0; i < _map.Count; i++) {
            for (int j = 0; j < _map[i].Count; j++) {
            }
        }
    }
    /// <summary>
    /// 更新Cell数据
    /// </summary>
    /// <param name="row">行</param>
    /// <param name="col">列</param>
    /// <param name="cellData">数据</param>
    public static void UpdateCellData(int row, int col, CellView cellView, int num) {
        // GetData must return a non-null CellData for (row, col). The view and value are set on
        // it, then the result is written back through UpdateData.
        CellData cell = GetData(row, col);
        cell.cellView = cellView;
        cell.num = num;
        UpdateData(row, col, cell);
    }
    /// <summary>
    /// 更新Cell数据
    /// </summary>
    /// <param name="row">行</param>
    /// <param name="col">列</param>
    /// <param name="cellData">数据</param>
    public static void UpdateCellDataView(int row, int col, CellView cellView) {
        // Same read, change and write-back as UpdateCellData, but num keeps its current value.
        CellData cell = GetData(row, col);
        cell.cellView = cellView;
        UpdateData(row, col, cell);
    }
    /// <summary>
    /// 更新Cell数据
    /// </summary>
    /// <param name="row">行</param>
    /// <param name="col">列</param>
    /// <param name="cellData">数据</param>
    public static void ClearCellData(int row, int col) {
        // Drops the view reference without destroying the view object, unlike AfterMerageClear and
        // ClearGoal. DestroyXCell calls the view's EffectDestory before using this.
        CellData cell = GetData(row, col);
        cell.cellView = null;
        cell.num = 0;
        UpdateData(row, col, cell);
    }
    /// <summary>
    /// 收集可以进行合并的左上，合并会相关递归，收集在里面。
    /// </summary>
    /// <param name="row">Row.</param>
    /// <param name="col">Col.</param>
    private static void GetLeftTopDataMerages(int row, int col, ref List<HexagonData<CellData>> merages) {
        // Each step first moves the cursor, then asks GetLeftTopData about the moved position and
        // offers the result to Merages with the start cell's value. A non-matching cell is simply
        // not added, and the walk goes on. Only a true Item2, which the code treats as the board
        // edge, ends it before three steps.
        int value = _map[row][col].data.num;
        //如果在上部
        if (row <= 3 && row > 0) {
            // Rows 1 to 3 take this branch. Row 0 and rows 4 and above use the other branch, where
            // the column only shifts while row stays below 3.
            for (int i = 1; i < 4; i++) {
                if (row > 0) {
                    row--;
                    if (col > 0)
                        col--;
                }
                //获取左上数据
                Tuple<HexagonData<CellData>, bool> data = GetLeftTopData(row, col);
                //如果为左上方边界则无效
                if (data.Item2) {
                    break;
                }
                //满足条件则添加进集合
                Merages(data, ref merages, value);
            }
        } else {
            //如果在下部，总为开发者左上
            //4-7
            for (int i = 1; i < 4; i++) {
                //下方执行三次，先上移一次，向右一次
                if (row > 0)
                    row--;
                // Example from row 5, col 2. Step 1 moves to row 4, col 2 (row is not below 3);
                // step 2 moves to row 3, col 2; step 3 moves to row 2, col 1.
                if (row < 3 && col > 0)
                    col--;
                //获取左上数据
                Tuple<HexagonData<CellData>, bool> data = GetLeftTopData(row, col);
                //如果为左上方边界则无效
                if (data.Item2) {
                    break;
                }
                //满足条件则添加进集合
                Merages(data, ref merages, value);
            }
        }
    }

    /// <summary>
    /// 收集可以进行合并的右上，合并会相关递归，收集在里面。
    /// </summary>
    /// <param name="row">Row.</param>
    /// <param name="col">Col.</param>
    private static void GetRightTopDataMerages(int row, int col, ref List<HexagonData<CellData>> merages) {
        // Walks toward the upper right with the same step, edge and Merages rules as
        // GetLeftTopDataMerages.
        int value = _map[row][col].data.num;
        //如果在上部
        if (row <= 3 && row > 0) {
            for (int i = 1; i < 4; i++) {
                // In rows 1 to 3 only the row moves up; the column stays fixed.
                if (row > 0) {
                    row--;
                }
                Tuple<HexagonData<CellData>, bool> data = GetRightTopData(row, col);
                //如果为左上方边界则无效
                if (data.Item2) {
                    break;
                }
                Merages(data, ref merages, value);
            }
        } else {
            //如果在下部，总为开发者左上
            for (int i = 1; i < 4; i++) {
                if (row > 0)
                    row--;
                // Example from row 5, col 2. The steps land on (4, 3), then (3, 4), then (2, 4),
                // because the column stops growing once the row drops below 3.
                if (row >= 3)
                    col++;
                Tuple<HexagonData<CellData>, bool> data = GetRightTopData(row, col);
                //如果为左上方边界则无效
                if (data.Item2) {
                    break;
                }
                Merages(data, ref merages, value);
            }
        }
    }

    /// <summary>
    /// 收集可以进行合并的左下，合并会相关递归，收集在里面。
    /// </summary>
    /// <param name="row">Row.</param>
    /// <param name="col">Col.</param>

    private static void GetLeftBottomDataMerages(int row, int col, ref List<HexagonData<CellData>> merages) {
        // Walks down toward the lower left for up to three steps. The row is capped at 6, which
        // the code treats as the last row.
        int value = _map[row][col].data.num;
        //如果在上部
        if (row <= 3 && row > 0) {
            for (int i = 1; i < 4; i++) {
                if (row < 6)
                    row++;
                // Example from row 2, col 3. The steps land on (3, 3), then (4, 2), then (5, 1),
                // because the column only shifts once the row passes 3.
                if (row > 3 && col > 0)
                    col--;
                Tuple<HexagonData<CellData>, bool> data = GetLeftBottomData(row, col);
                //如果为左上方边界则无效
                if (data.Item2) {
                    break;
                }
                Merages(data, ref merages, value);
            }
        } else {
            //如果在下部，总为开发者左上
            for (int i = 1; i < 4; i++) {
                if (row < 6)
                    row++;
                // In the lower branch the column moves left on every step until it reaches 0.
                if (col > 0)
                    col--;
                Tuple<HexagonData<CellData>, bool> data = GetLeftBottomData(row, col);
                //如果为左上方边界则无效
                if (data.Item2) {
                    break;
                }
                Merages(data, ref merages, value);
            }
        }
    }
    /// <summary>
    /// 收集可以进行合并的右下，合并会相关递归，收集在里面。
    /// </summary>
    /// <param name="row">Row.</param>
    /// <param name="col">Col.</param>
    private static void GetRightBottomDataMerages(int row, int col, ref List<HexagonData<CellData>> merages) {
        // Walks down toward the lower right for up to three steps, with the same caps as the
        // left-bottom walk.
        int value = _map[row][col].data.num;
        //如果在上部
        if (row <= 3 && row > 0) {
            for (int i = 1; i < 4; i++) {
                if (row < 6)
                    row++;
                // Example from row 2, col 1. The steps land on (3, 2), then (4, 2), then (5, 2),
                // because the column only grows while the row is 3 or less.
                if (row <= 3)
                    col++;
                Tuple<HexagonData<CellData>, bool> data = GetRightBottomData(row, col);
                //如果为左上方边界则无效
                if (data.Item2) {
                    break;
                }
                Merages(data, ref merages, value);
            }
        } else {
            //如果在下部，总为开发者左上
            for (int i = 1; i < 4; i++) {
                if (row < 6)
                    row++;
                // In the lower branch only the row moves; the column stays where it started.
                Tuple<HexagonData<CellData>, bool> data = GetRightBottomData(row, col);
                //如果为左上方边界则无效
                if (data.Item2) {
                    break;
                }
                Merages(data, ref merages, value);
            }
        }
    }

    /// <summary>
    /// 收集可以进行合并的左，合并会相关递归，收集在里面。
    /// </summary>
    /// <param name="row">Row.</param>
    /// <param name="col">Col.</param>
    private static void GetLeftDataMerages(int row, int col, ref List<HexagonData<CellData>> merages) {
        // Up to seven steps along the same row. Once col reaches 0 it stops moving, so the same
        // GetLeftData(row, 0) is asked again until its Item2 ends the loop. The Contains test in
        // Merages keeps the repeats from being added twice.
        int value = _map[row][col].data.num;
        for (int i = 0; i < 7; i++) {
            if (col > 0)
                col--;
            Tuple<HexagonData<CellData>, bool> data = GetLeftData(row, col);
            //如果为左上方边界则无效
            if (data.Item2) {
                break;
            }
            Merages(data, ref merages, value);
        }
    }
    /// <summary>
    /// 收集可以进行合并的右，合并会相关递归，收集在里面。
    /// </summary>
    /// <param name="row">Row.</param>
    /// <param name="col">Col.</param>
    private static void GetRightDataMerages(int row, int col, ref List<HexagonData<CellData>> merages) {
        int value = _map[row][col].data.num;
        for (int i = 0; i < 7; i++) {
            // col grows while it is below the row's length, so it can reach _map[row].Count itself
            // before GetRightData is called.
            if (col < _map[row].Count)
                col++;
            Tuple<HexagonData<CellData>, bool> data = GetRightData(row, col);
            //如果为左上方边界则无效
            if (data.Item2) {
                break;
            }
            Merages(data, ref merages, value);
        }
    }

    /// <summary>
    /// Shared by every MerageCollect call, including nested ones, and cleared at the start of each.
    /// Its contents therefore reflect only the most recent call.
    /// </summary>
    private static List<HexagonData<CellData>> _merageTemp = new List<HexagonData<CellData>>();

    /// <summary>
    /// Runs the six directional walks from one start cell into one list. It does not call itself,
    /// so the group it returns is limited to those straight lines from the start.
    /// </summary>
    private static void MerageCollect(int row, int col, ref List<HexagonData<CellData>> merages) {
        GetLeftTopDataMerages(row, col, ref merages);
        GetLeftBottomDataMerages(row, col, ref merages);
        GetRightTopDataMerages(row, col, ref merages);
        GetRightBottomDataMerages(row, col, ref merages);
        GetLeftDataMerages(row, col, ref merages);
        GetRightDataMerages(row, col, ref merages);
    }

    /// <summary>
    /// Flood fill over equal, non-zero, live cells. merages ends up holding the connected group,
    /// including the start cell, and merageFilters holds the cells already expanded. Both lists are
    /// only added to here, so anything a caller leaves in them beforehand counts as found or
    /// already visited.
    /// </summary>
    private static void MerageCollect(int row, int col, ref List<HexagonData<CellData>> merages, ref List<HexagonData<CellData>> merageFilters) {
        int value = _map[row][col].data.num;
        _merageTemp.Clear();
        // The start cell is always put in merages, which is why every caller removes it again
        // before counting partners.
        if (!merages.Contains(_map[row][col]))
            merages.Add(_map[row][col]);
        // Only the six immediate neighbours are tested here. Reaching farther cells comes from the
        // recursion below.
        Merages(GetLeftTopData(row, col), ref _merageTemp, value);
        Merages(GetRightTopData(row, col), ref _merageTemp, value);
        Merages(GetLeftData(row, col), ref _merageTemp, value);
        Merages(GetRightData(row, col), ref _merageTemp, value);
        Merages(GetLeftBottomData(row, col), ref _merageTemp, value);
        Merages(GetRightBottomData(row, col), ref _merageTemp, value);

        // With no equal neighbour nothing else happens, and the start cell is not added to
        // merageFilters.
        if (_merageTemp.Count > 0) {

            for (int i = 0; i < _merageTemp.Count; i++) {
                if (!merages.Contains(_merageTemp[i])) {
                    merages.Add(_merageTemp[i]);
                }
            }
            //如果merages里面有这个数据了
            for (int i = 0; i < merages.Count; i++) {
                for (int j = 0; j < _merageTemp.Count; j++) {
                    if (merages[i] == _merageTemp[j]) {
                        _merageTemp.Remove(_merageTemp[j]);
                        break;
                    }
                }
            }
            // A cell is marked as expanded before any recursion starts from it. This, together
            // with the merageFilters check in the loops below, is what ends the recursion.
            if (!merageFilters.Contains(_map[row][col]))
                merageFilters.Add(_map[row][col]);
            if (_merageTemp.Count > 0) {
                //如果merageFilters里面有这个数据了
                for (int i = 0; i < merageFilters.Count; i++) {
                    for (int j = 0; j < _merageTemp.Count; j++) {
                        if (merageFilters[i] == _merageTemp[j]) {
                            _merageTemp.Remove(_merageTemp[j]);
                            break;
                        }
                    }
                }
            }
            //如果_merageTemp已经不存在东西了
            if (_merageTemp.Count == 0) {
                //递归请求
                for (int i = 0; i < merages.Count; i++) {
                    if (!merageFilters.Contains(merages[i])) {
                        MerageCollect(merages[i].row, merages[i].col, ref merages, ref merageFilters);
                    }
                }
            } else {
                //递归请求
                for (int i = 0; i < _merageTemp.Count; i++) {
                    if (!merageFilters.Contains(_merageTemp[i])) {
                        MerageCollect(_merageTemp[i].row, _merageTemp[i].col, ref merages, ref merageFilters);
                    }
                }

            }

        }
    }

    /// <summary>
    /// 当前位置进行合并。
    /// </summary>
    /// <param name="row">行</param>
    /// <param name="col">列</param>
    public static bool Merage(int row, int col, ref List<HexagonData<CellData>> merages, ref List<HexagonData<CellData>> merageFilters) {
        // The lists are not cleared here, so callers should pass empty ones. After success,
        // merages holds only the partners, ready for AfterMerageClear. Example: three connected 4s
        // leave two partners, and the start cell becomes 5.
        MerageCollect(row, col, ref merages, ref  merageFilters);

        // The start cell was added by MerageCollect, so Find returns it and Remove takes it out
        // before the count.
        HexagonData<CellData> startCell = merages.Find(p => p.row == row && p.col == col);
        merages.Remove(startCell);
        if (IsCanMearge(merages)) {
            _map[row][col].data.num += 1;
            // PlayerData.MaxNum is only raised, never lowered, here.
            if (_map[row][col].data.num > StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.MaxNum) {
                StrangeIocUtils.GetInstance<HexagonPlayerManager>().UpdateMaxNum(_map[row][col].data.num);//记录最高值
            }
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// 当前位置进行合并。
    /// </summary>
    /// <param name="row">行</param>
    /// <param name="col">列</param>
    public static bool MerageAgain(int row, int col, ref List<HexagonData<CellData>> merages, ref List<HexagonData<CellData>> merageFilters) {
        // Same collection and start-cell removal as Merage, but a single equal partner is enough
        // to raise the cell by one.
        MerageCollect(row, col, ref merages, ref  merageFilters);
        HexagonData<CellData> startCell = merages.Find(p => p.row == row && p.col == col);
        merages.Remove(startCell);
        if (IsCanAgainMearge(merages)) {
            _map[row][col].data.num = _map[row][col].data.num = _map[row][col].data.num + 1;

            if (_map[row][col].data.num > StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.MaxNum) {
                StrangeIocUtils.GetInstance<HexagonPlayerManager>().UpdateMaxNum(_map[row][col].data.num);//记录最高值
            }
            return true;
        } else {
            return false;

        }
    }

    /// <summary>
    /// 当前位置检查是否合并。
    /// </summary>
    /// <param name="row">行</param>
    /// <param name="col">列</param>
    public static bool IsCanMerage(int row, int col) {
        // Works on fresh local lists and changes no cell value, so it can be called freely before
        // a real merge.
        List<HexagonData<CellData>> merages = new List<HexagonData<CellData>>();
        List<HexagonData<CellData>> merageFilter = new List<HexagonData<CellData>>();
        // As in Merage, the start cell is removed, so two partners besides it are needed.
        MerageCollect(row, col, ref merages, ref merageFilter);
        merages.Remove(merages.Find(p => p.row == row && p.col == col));
        return IsCanMearge(merages);
    }

    /// <summary>
    /// 当前位置检查是否合并。
    /// </summary>
    /// <param name="row">行</param>
    /// <param name="col">列</param>
    public static Tuple<bool, int> IsCanMerage2(int row, int col) {
        // Returns the merge flag together with the start cell's current value, which is not yet
        // raised, and logs every partner coordinate.
        List<HexagonData<CellData>> merages = new List<HexagonData<CellData>>();
        List<HexagonData<CellData>> merageFilter = new List<HexagonData<CellData>>();
        MerageCollect(row, col, ref merages, ref merageFilter);
        //除去自己当前格子
        HexagonData<CellData> startCell = merages.Find(p => p.row == row && p.col == col);
        merages.Remove(startCell);
        for (int i = 0; i < merages.Count; i++) {
            UnityEngine.Debug.LogFormat("可以合并的坐标（{0}，{1}）", merages[i].row, merages[i].col);
        }
        return new Tuple<bool, int>(IsCanMearge(merages), GetData(row, col).num);
    }

    /// <summary>
    /// 当前位置检查是否合并。
    /// </summary>
    /// <param name="row">行</param>
    /// <param name="col">列</param>
    public static Tuple<bool, int> IsCanMerage1(int row, int col) {
        // Same as IsCanMerage2, but uses the one-partner threshold of IsCanAgainMearge.
        List<HexagonData<CellData>> merages = new List<HexagonData<CellData>>();
        List<HexagonData<CellData>> merageFilter = new List<HexagonData<CellData>>();
        MerageCollect(row, col, ref merages, ref merageFilter);
        HexagonData<CellData> startCell = merages.Find(p => p.row == row && p.col == col);
        merages.Remove(startCell);
        for (int i = 0; i < merages.Count; i++) {
            UnityEngine.Debug.LogFormat("可以合并的坐标（{0}，{1}）", merages[i].row, merages[i].col);
        }
        return new Tuple<bool, int>(IsCanAgainMearge(merages), GetData(row, col).num);
    }

    public static bool IsCanAgainMerage(int row, int col) {
        List<HexagonData<CellData>> merages = new List<HexagonData<CellData>>();
        List<HexagonData<CellData>> merageFilter = new List<HexagonData<CellData>>();
        MerageCollect(row, col, ref merages, ref merageFilter);
        // As in MerageAgain, the start cell is removed, so one equal partner is needed.
        merages.Remove(merages.Find(p => p.row == row && p.col == col));
        return IsCanAgainMearge(merages);
    }

    /// <summary>
    /// 指定数字进行合并。
    /// </summary>
    public static bool IsCanMearge(List<HexagonData<CellData>> merages) {
        // Expects the start cell to be removed already. Two partners means a group of at least
        // three equal cells.
        if (merages.Count >= 2) {
            return true;
        } else {
            return false;
        }

    }

    public static bool IsCanAgainMearge(List<HexagonData<CellData>> merages) {
        // With the start cell removed, one partner means a group of at least two equal cells.
        if (merages.Count >= 1) {
            return true;
        } else {
            return false;
        }

    }

    /// <summary>
    /// Every entry must have a non-null cellView, because Destroy is called without a check.
    /// Entries that came through Merages meet this. The list is emptied at the end, so it can be
    /// reused.
    /// </summary>
    public static void AfterMerageClear(ref List<HexagonData<CellData>> merages) {
        for (int i = 0; i < merages.Count; i++) {
            CellData cell = merages[i].data;
            cell.num = 0;
            cell.cellView.Destroy();
            cell.cellView = null;
            UpdateData(merages[i].row, merages[i].col, cell);
        }
        merages.Clear();
    }

    public static void Merages(Tuple<HexagonData<CellData>, bool> tuple, ref List<HexagonData<CellData>> merages, int value) {
        //如果边界存在关闭节点，如果数据等于现有数据且不为空，则添加进列表。
        if (!tuple.Item2 && tuple.Item1.data.num == value && value != 0 && !tuple.Item1.data.cellView.isOnDestroy  && !merages.Contains(tuple.Item1)) {
            merages.Add(tuple.Item1);
        }
    }


    /// <summary>
    /// 目标清除
    /// </summary>
    /// <param name="row"></param>
    /// <param name="col"></param>
    public static void ClearGoal(int row, int col) {
        // Changes the cell's data in place and does not call UpdateData, unlike ClearCellData. The
        // cell must have a view, because Destroy is called without a check.
        CellData data = _map[row][col].data;
        data.num = 0;
        data.cellView.Destroy();
        data.cellView = null;
    }

    /// <summary>
    /// 当前位置是否可放置，返回当前有Slot的位置，如果为null，则为不能放置。
    /// </summary>
    /// <param name="views">Views.</param>
    public static Tuple<bool, List<Vector2>> IsCanPlace(List<CellView> views) {
       
        // A board with no empty cell fails at once, before any slot highlight is touched.
        if (!IsHasSingle()) {
            return new Tuple<bool, List<Vector2>>(false, null);
        }
        List<Vector2> poss = new List<Vector2>();
        // Clearing here keeps claims from a previous check from blocking slots. Within this call,
        // each view still gets a different slot.
        filterList.Clear();
        // SetHighLight(true) hides every slot's highlight before the fit is checked; the caller
        // lights the landing slots again with SetHighLight(false).
        for (int i = 0; i < SlotsList.Count; i++) {
            SlotsList[i].GetComponent<ChessboardNodeView>().SetHighLight(true);
        }
        List<HexagonPosition> shapes = new List<HexagonPosition>();
        bool isCan = false;
        for (int i = 0; i < views.Count; i++) {
            // Each piece cell takes the last free slot within range that no earlier piece cell
            // has already claimed.
            Tuple<bool, Vector2> place = IsCanPlace(views[i].gameObject, ref filterList);
            //只要存在任何一个不能放置就返回全局不能放置。而不是返回单一放置。
            if (!place.Item1) {
                isCan = false;
                // Any view without a free slot fails the whole piece, and no positions are
                // returned.
                return new Tuple<bool, List<Vector2>>(isCan, null);
            } else {
                //设置为true
                isCan = true;
            }
            poss.Add(place.Item2);
            //记录当前CellView形状
            shapes.Add(views[i].hexagonPosition);
        }

        /*
         * 判断已经放置的坐标是否符合规范
         */
        //1.如果当前形状来自单个六边形
        if (shapes.Count == 1) {
            // A single-cell piece only needs its one slot.
            return new Tuple<bool, List<Vector2>>(isCan, poss);
        }

        //2.如果当前形状来自两个六边形
        if (shapes.Count == 2) {
            // Diagonal pair. It is rejected outright when both cells share a row, or when the row
            // or column gap is more than 1. Otherwise the slots' world positions decide which cell
            // is higher.
            if ((shapes[0] == HexagonPosition.LeftTop && shapes[1] == HexagonPosition.RightBottom) || shapes[0] == HexagonPosition.RightBottom && shapes[1] == HexagonPosition.LeftTop) {
                //减去一个单位是否等于某一个值，如果绝对值等于一则相邻。 做排除，如果同一行无法继续往上到下或者下到上。
                if (poss[0].x == poss[1].x || Mathf.Abs(poss[0].y - poss[1].y) > 1 || Mathf.Abs(poss[0].x - poss[1].x) > 1) {
                    isCan = false;
                } else {
                    var p1 = SlotsList.Find(p => p.row == poss[0].x && p.col == poss[0].y).transform.position;
                    var p2 = SlotsList.Find(p => p.row == poss[1].x && p.col == poss[1].y).transform.position;

                    // poss[0] is higher and poss[1] lies to its right. Above row 3 the lower
                    // cell's column must be one greater, so (2,1) with (3,2) passes and (2,1) with
                    // (3,1) fails. From row 3 on the columns must match, for example (4,2) with
                    // (5,2).
                    if (p1.y > p2.y) {
                        if (p2.x > p1.x) {
                            if (poss[0].x < 3) {
                                if (poss[0].y == poss[1].y - 1) {
                                    isCan = true;
                                } else {
                                    isCan = false;
                                }
                            } else {
                                if (poss[1].y == poss[0].y)
                                    isCan = true;
                                else
                                    isCan = false;
                            }

                        } else {
                            isCan = false;
                        }
                    } else if (p1.y < p2.y) {
                        // Mirror of the case above with the roles of poss[0] and poss[1] swapped.
                        if (p2.x < p1.x) {
                            if (poss[1].x < 3) {
                                if (poss[1].y == poss[0].y - 1) {
                                    isCan = true;
                                } else {
                                    isCan = false;
                                }
                            }
                            else {
                                if (poss[0].y == poss[1].y)
                                    isCan = true;
                                else
                                    isCan = false;
                            }

                        } else {
                            isCan = false;
                        }
                    }
                }
            } else if ((shapes[0] == HexagonPosition.LeftBottom && shapes[1] == HexagonPosition.RightTop) || shapes[0] == HexagonPosition.RightTop && shapes[1] == HexagonPosition.LeftBottom) {
                //如果为德尔塔型
                if (poss[0].x == poss[1].x || Mathf.Abs(poss[0].y - poss[1].y) > 1 || Mathf.Abs(poss[0].x - poss[1].x) > 1) {
                    isCan = false;
                } else {
                    var p1 = SlotsList.Find(p => p.row == poss[0].x && p.col == poss[0].y).transform.position;
                    var p2 = SlotsList.Find(p => p.row == poss[1].x && p.col == poss[1].y).transform.position;

                    // poss[0] is higher and poss[1] lies to its left. When the lower cell is above
                    // row 4 the columns must match, for example (2,2) with (3,2). Otherwise the
                    // lower cell's column must be one less, for example (4,3) with (5,2).
                    if (p1.y > p2.y) {
                        if (p2.x < p1.x) {
                            if (poss[1].x < 4) {
                                if (poss[0].y == poss[1].y) {
                                    isCan = true;
                                } else {
                                    isCan = false;
                                }
                            } else {
                                if (poss[1].y == poss[0].y - 1)
                                    isCan = true;
                                else
                                    isCan = false;
                            }
                        } else {
                            isCan = false;
                        }
                    } else if (p1.y < p2.y) {
                        if (p2.x > p1.x) {
                            if (poss[0].x < 4) {
                                if (poss[1].y == poss[0].y) {
                                    isCan = true;
                                } else {
                                    isCan = false;
                                }
                            } else {
                                if (poss[0].y == poss[1].y - 1)
                                    isCan = true;
                                else
                                    isCan = false;
                            }
                        } else {
                            isCan = false;
                        }
                    }
                }
            } else if ((shapes[0] == HexagonPosition.Left && shapes[1] == HexagonPosition.Right) || (shapes[0] == HexagonPosition.Right && shapes[1] == HexagonPosition.Left)) {
                //如果为左右型
                //同一列，且距离为1
                if (Mathf.Abs(poss[0].x - poss[1].x) == 0 && Mathf.Abs(poss[0].y - poss[1].y) == 1) {
                    isCan = true;
                } else {
                    isCan = false;
                }
            }
        }
        //3.如果不满足要求抛出false
        return new Tuple<bool, List<Vector2>>(isCan, poss);
    }

    /// <summary>
    /// World2s the UGU.
    /// </summary>
    /// <returns>UI的位置.</returns>
    /// <param name="canvasRectTransform">Canvas rect transform.</param>
    /// <param name="camera">Camera.</param>
    /// <param name="worldPosition">World position.</param>
    public static Vector2 WorldToUGUIPosition(RectTransform canvasRectTransform, Camera camera, Vector3 worldPosition) {
        // The viewport point lies in 0..1 and is scaled by the canvas rect size, so the result is
        // measured from the rect's bottom-left corner, not its pivot. Example: viewport (0.5,
        // 0.25) on a 1080×1920 rect gives (540, 480).
        Vector2 viewportPoint = camera.WorldToViewportPoint(worldPosition);
        var x = canvasRectTransform.rect.width * viewportPoint.x;
        var y = canvasRectTransform.rect.height * viewportPoint.y;
        return new Vector2(x, y);
    }

    public static Vector2 World2UI(Vector3 worldPos, RectTransform canvasR) {
        // Converts through screen space with Camera.main on both sides. The result is in canvasR's
        // local space, measured from its pivot, unlike WorldToUGUIPosition.
        Vector2 screenPos = Camera.main.WorldToScreenPoint(worldPos);
        Vector2 UIPos = new Vector2();
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasR, screenPos, Camera.main, out UIPos);
        return UIPos;
    }

    /// <summary>
    /// Slots already claimed by earlier views of the piece being checked. IsCanPlace(List) clears
    /// it, and the single-view overload appends to it.
    /// </summary>
    private static List<Vector2> filterList = new List<Vector2>();
    /// <summary>
    /// 当前位置是否可放置，如果为null，则为不能放置。
    /// </summary>
    /// <param name="hexagon">Hexagon.</param>
    public static Tuple<bool, Vector2> IsCanPlace(GameObject hexagon, ref List<Vector2> filterList) {
        if (tableP == null) {
            InitCheckPlaceParameter();
        }
        //插槽的大小
        float size = 55;
        Vector2 placePos = new Vector2(-1, -1);
        bool checkCan = false;

        // Fails before scanning when the board has no empty cell at all.
        if (!IsHasSingle()) {
            return new Tuple<bool, Vector2>(checkCan, placePos);
        }

        //1.遍历
        for (int i = 0; i < _map.Count; i++) {
            for (int j = 0; j < _map[i].Count; j++) {
                // A slot counts as free when its cell has no view, whatever its num. Example: when
                // two unclaimed free slots both lie within range, the later one in row-then-column
                // order is returned.
                if (Vector3.Distance(tableP.GetChild(i).GetChild(j).position, hexagon.transform.position) <= size && _map[i][j].data.cellView == null) {
                    // The last free slot within range that filterList does not hold yet is returned,
                    // and only that one is added to filterList.
                    Vector2 pos = new Vector2(_map[i][j].row, _map[i][j].col);
                    if (!filterList.Contains(pos)) {
                        placePos = pos;
                        checkCan = true;
                    }
                }
            }
        }
        // A failed lookup claims nothing, so the remaining views of the same piece still see every
        // slot.
        if (checkCan)
            filterList.Add(placePos);
        return new Tuple<bool, Vector2>(checkCan, placePos);
    }

    /// <summary>
    /// 当前位置中是否为空
    /// </summary>
    /// <returns><c>true</c>, if in this position was nulled, <c>false</c> otherwise.</returns>
    public static bool IsNullInThisPos(int row, int col) {
        // A cell that has data but no view counts as empty here, even if its num is non-zero.
        if (_map[row][col].data == null || _map[row][col].data.cellView == null)
            return true;
        return false;
    }
    /// <summary>
    /// 当前左上方中是否为空
    /// </summary>
    /// <returns><c>true</c>, if in this position was nulled, <c>false</c> otherwise.</returns>
    public static bool IsNullInThisLeftTop(int row, int col) {
        //不存在则返回假
        if (GetLeftTopData(row, col).Item1 == null && GetLeftTopData(row, col).Item2) {
            return false;

        } else {
            if (GetLeftTopData(row, col).Item1.data.cellView == null && !GetLeftTopData(row, col).Item2) {
                return true;
            } else {
                return false;
            }
        }
    }
    /// <summary>
    /// 当前右上方中是否为空
    /// </summary>
    /// <returns><c>true</c>, if in this position was nulled, <c>false</c> otherwise.</returns>
    public static bool IsNullInThisRightTop(int row, int col) {
        // Same edge handling as IsNullInThisLeftTop, applied to the upper-right neighbour.
        if (GetRightTopData(row, col).Item1 == null && GetRightTopData(row, col).Item2) {
            return false;

        } else {
            if (GetRightTopData(row, col).Item1.data.cellView == null && !GetRightTopData(row, col).Item2) {
                return true;
            } else {
                return false;
            }
        }
    }
    /// <summary>
    /// 当前左下方中是否为空
    /// </summary>
    /// <returns><c>true</c>, if in this position was nulled, <c>false</c> otherwise.</returns>
    public static bool IsNullInThisLeftBottom(int row, int col) {
        // Same edge handling, applied to the lower-left neighbour; IsHasTwoRight depends on it.
        if (GetLeftBottomData(row, col).Item1 == null && GetLeftBottomData(row, col).Item2) {
            return false;

        } else {
            if (GetLeftBottomData(row, col).Item1.data.cellView == null && !GetLeftBottomData(row, col).Item2) {
                return true;
            } else {
                return false;
            }
        }
    }
    /// <summary>
    /// 当前右下方中是否为空
    /// </summary>
    /// <returns><c>true</c>, if in this position was nulled, <c>false</c> otherwise.</returns>
    public static bool IsNullInThisRightBottom(int row, int col) {
        // Same edge handling, applied to the lower-right neighbour; IsHasTwoLeft depends on it.
        if (GetRightBottomData(row, col).Item1 == null && GetRightBottomData(row, col).Item2) {
            return false;

        } else {
            if (GetRightBottomData(row, col).Item1.data.cellView == null && !GetRightBottomData(row, col).Item2) {
                return true;
            } else {
                return false;
            }
        }
    }
    /// <summary>
    /// 当前左方中是否为空
    /// </summary>
    /// <returns><c>true</c>, if in this position was nulled, <c>false</c> otherwise.</returns>
    public static bool IsNullInThisLeft(int row, int col) {
        // Same edge handling, applied to the neighbour on the left in the same row.
        if (GetLeftData(row, col).Item1 == null && GetLeftData(row, col).Item2) {
            return false;

        } else {
            if (GetLeftData(row, col).Item1.data.cellView == null && !GetLeftData(row, col).Item2) {
                return true;
            } else {
                return false;
            }
        }
    }
    /// <summary>
    /// 当前右方中是否为空
    /// </summary>
    /// <returns><c>true</c>, if in this position was nulled, <c>false</c> otherwise.</returns>
    public static bool IsNullInThisRight(int row, int col) {
        // Same edge handling, applied to the neighbour on the right; IsHasTwoMid depends on it.
        if (GetRightData(row, col).Item1 == null && GetRightData(row, col).Item2) {
            return false;

        } else {
            if (GetRightData(row, col).Item1.data.cellView == null && !GetRightData(row, col).Item2) {
                return true;
            } else {
                return false;
            }
        }
    }

    /// <summary>
    /// 是否含有两方块左型
    /// </summary>
    /// <returns><c>true</c>, if has two left was ised, <c>false</c> otherwise.</returns>
    public static bool IsHasTwoLeft() {
        // Stops at the first empty cell whose lower-right neighbour is also empty, so a matching
        // empty pair anywhere is enough.
        for (int i = 0; i < _map.Count; i++) {
            for (int j = 0; j < _map[i].Count; j++) {
                if (IsNullInThisPos(_map[i][j].row, _map[i][j].col) && IsNullInThisRightBottom(_map[i][j].row, _map[i][j].col))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 是否含有两方块右型
    /// </summary>
    /// <returns><c>true</c>, if has two right was ised, <c>false</c> otherwise.</returns>
    public static bool IsHasTwoRight() {
        // Looks for an empty cell with an empty lower-left neighbour.
        for (int i = 0; i < _map.Count; i++) {
            for (int j = 0; j < _map[i].Count; j++) {
                if (IsNullInThisPos(_map[i][j].row, _map[i][j].col) && IsNullInThisLeftBottom(_map[i][j].row, _map[i][j].col))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 是否含有两方块中
    /// </summary>
    /// <returns><c>true</c>, if has two mid was ised, <c>false</c> otherwise.</returns>
    public static bool IsHasTwoMid() {
        // Looks for an empty cell with an empty neighbour to its right in the same row.
        for (int i = 0; i < _map.Count; i++) {
            for (int j = 0; j < _map[i].Count; j++) {
                if (IsNullInThisPos(_map[i][j].row, _map[i][j].col) && IsNullInThisRight(_map[i][j].row, _map[i][j].col))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True as soon as any cell has no view. An empty _map gives false.
    /// </summary>
    public static bool IsHasSingle() {
        for (int i = 0; i < _map.Count; i++) {
            for (int j = 0; j < _map[i].Count; j++) {
                if (IsNullInThisPos(_map[i][j].row, _map[i][j].col))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The exact negation of IsHasSingle: true only when no cell lacks a view, and also true for an
    /// empty _map.
    /// </summary>
    public static bool IsFail() {
        for (int i = 0; i < _map.Count; i++) {
            for (int j = 0; j < _map[i].Count; j++) {
                if (IsNullInThisPos(_map[i][j].row, _map[i][j].col))
                    return false;
            }
        }
        return true;
    }


    /// <summary>
    /// One list per row, keyed by row index. Each entry copies only row, col and num, so views are
    /// not saved.
    /// </summary>
    public static SortedDictionary<int, List<SaveData>> SaveMapData() {
        SortedDictionary<int, List<SaveData>> maps = new SortedDictionary<int, List<SaveData>>();
        for (int i = 0; i < _map.Count; i++) {
            if (!maps.ContainsKey(i)) {
                maps[i] = new List<SaveData>();
            }
            for (int j = 0; j < _map[i].Count; j++) {
                SaveData saveData = new SaveData();
                HexagonData<CellData> data = GetHexagonData(i, j);
                saveData.row = data.row;
                saveData.col = data.col;
                saveData.num = data.data.num;
                maps[i].Add(saveData);
            }
        }
        return maps;
    }

    /// <summary>
    /// 清空当前棋盘数据
    /// </summary>
    public static void ClearMapData() {
        // Each cell's value and view reference are cleared before its row is emptied, and the
        // views are not destroyed here. Afterwards _map is empty, so GetMaxValue gives 1,
        // GetMinValue gives 52 and IsFail gives true.
        UnityEngine.Debug.Log("ClearMapData");
        for (int i = 0; i < _map.Count; i++) {

            for (int j = 0; j < _map[i].Count; j++) {
                ClearCellData(i, j);
            }
            _map[i].Clear();
        }

        _map.Clear();
    }

    /// <summary>
    /// Only positive source values are copied. A 0 in the source leaves the current value in place,
    /// and views are not touched. The source keys must run 0..Count-1, and its rows must be no
    /// longer than _map's.
    /// </summary>
    public static void UpdateMapNum(SortedDictionary<int, List<HexagonData<CellData>>> map) {
        for (int i = 0; i < map.Count; i++) {
            for (int j = 0; j < map[i].Count; j++) {
                if (map[i][j].data.num > 0)
                    _map[i][j].data.num = map[i][j].data.num;
            }
        }
    }

    /// <summary>
    /// Views are returned in row-then-column order; cells without a view are skipped.
    /// </summary>
    public static List<CellView> GetAllCellView() {
        List<CellView> cellViews = new List<CellView>();
        for (int i = 0; i < _map.Count; i++) {
            for (int j = 0; j < _map[i].Count; j++) {
                if (_map[i][j].data.cellView != null) {
                    cellViews.Add(_map[i][j].data.cellView);
                }
            }
        }
        return cellViews;
    }

    /// <summary>
    /// Picks cells the same way as GetMin2ValueCell, but up to xCount of them. Example: xCount 3
    /// with values 2, 1, 2, 5 picks the 1 and both 2s. An xCount of 0 or less picks nothing.
    /// </summary>
    public static void DestroyXCell(int xCount) {
        List<HexagonData<CellData>> cells = new List<HexagonData<CellData>>();
        for (int i = 0; i < _map.Count; i++) {
            for (int j = 0; j < _map[i].Count; j++) {
                if (_map[i][j].data.num > 0) {
                    cells.Add(_map[i][j]);
                }
            }
        }
        int min = 1;
        List<int> mins = new List<int>();
        for (int i = 0; i < cells.Count; i++) {
            if (cells[i].data.num >= min) {
                if (!mins.Contains(cells[i].data.num)) {
                    mins.Add(cells[i].data.num);
                }
            }
        }
        mins.Sort();
        List<HexagonData<CellData>> cellMins = new List<HexagonData<CellData>>();
        for (int i = 0; i < mins.Count; i++) {
            for (int j = 0; j < cells.Count; j++) {
                if (cellMins.Count >= xCount)
                    break;
                if (cells[j].data.num == mins[i])
                    cellMins.Add(cells[j]);
            }
        }

        //清除
        for (int i = 0; i < cellMins.Count; i++) {
            // Each picked cell holds a positive value and is expected to have a view, which gets
            // its effect before ClearCellData drops the reference.
            GetData(cellMins[i].row, cellMins[i].col).cellView.EffectDestory();
            ClearCellData(cellMins[i].row, cellMins[i].col);
        }
    }
}
