/*
 * Builds the board's cell and cell-group objects from assets held by HexagonSetup.instance, and
 * picks which piece shape the player gets next. Initialize runs once after injection to copy
 * prefabs and textures and to register view definitions. SetCellGroup must be called before the
 * parameterless BuildCellGroup overload is used. A build starts in the bool overload, which clears
 * the old piece and turns MaxNum (or the GM override) into a group id. It then moves to the int
 * overload, which rolls a shape, corrects it against what still fits on the board and instantiates
 * it. The newest piece is kept in CurrentGroupView, which also gates later non-refresh builds.
 */
using Mmo;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HexagonViewFactory
{

    private GameObject cellPrefab;
    private GameObject cellGroupPrefab;

    /// <summary>
    /// numTextures and bgTextures are both filled from setup.colorSkins, so they index the same
    /// array.
    /// </summary>
    private Texture2D[] numTextures;

    private Texture2D[] bgTextures;
    private Sprite[] numSprite;

    private GameObject _chessboardNodePrefab;

    public CellGroupView CurrentGroupView
    {
        get; private set;
    }

    /// <summary>
    /// A non-refresh BuildCellGroup returns early while this holds a view, so it has to be set to
    /// null before such a build can create a new piece.
    /// </summary>
    public void SetCurrentGroupView(CellGroupView currentGroupView)
    {
        CurrentGroupView = currentGroupView;
    }

    [Inject]
    public ViewRegistry viewRegistry { get; set; }
    /// <summary>
    /// [PostConstruct] runs after injection, so viewRegistry is already set when the view
    /// definitions are registered here; the prefab, texture and sprite fields and gameDefManager
    /// stay null until this runs.
    /// </summary>
    [PostConstruct]
    public void Initialize()
    {
        var setup = HexagonSetup.instance;
        cellPrefab = setup.cellPrefab;
        cellGroupPrefab = setup.cellGroupPrefab;

        bgTextures = setup.colorSkins;
        numTextures = setup.colorSkins;
        numSprite = setup.numberSprite;

        _chessboardNodePrefab = setup.chessboardNodePrefab;

        foreach (var viewDef in setup.viewDefinitions)
        {
            viewRegistry.AddViewDef(viewDef.name, viewDef.type, viewDef.prefab);
        }
        gameDefManager = StrangeIocUtils.GetInstance<GameDefManager>();
        Debug.Log("HexagonViewFactory Initialized ");
    }

    public GameObject chessboardNodePrefab
    {
        get
        {
            return _chessboardNodePrefab;
        }
    }

    /// <summary>
    /// Default parent for the parameterless BuildCellGroup; set it through SetCellGroup first.
    /// </summary>
    Transform _cellGroup;
    public void SetCellGroup(Transform cellGroup)
    {
        _cellGroup = cellGroup;
    }

    public Texture GetCellNumTexture(int num)
    {

        return numTextures[num];

    }
    public Sprite GetCellNumSprite(int num)
    {

        return numSprite[num];

    }
    /// <summary>
    /// num is a reward id, not an index: the reward definition's texture field picks the entry in
    /// bgTextures.
    /// </summary>
    public Texture GetCellBgTexture(int num)
    {
        return bgTextures[gameDefManager.GetRewardById(num).texture];
    }
    /// <summary>
    /// Prefabs are indexed by the enum value minus one, so a shape whose value is 1 uses element 0.
    /// </summary>
    public GameObject GetCellGroupPrefab(ShapeType type)
    {
        return HexagonSetup.instance.cellGroupPrefabs[(int)type - 1];
    }

    /// <summary>
    /// Shape of the piece being replaced on a refresh; BuildCellGroup(Transform, int) re-rolls
    /// while the new shape equals it.
    /// </summary>
    ShapeType oleShape = ShapeType.Single;

    /// <summary>
    /// Stays -1 unless the last refresh replaced a Single piece, in which case it holds that
    /// piece's cell number.
    /// </summary>
    public int oldNumber = -1;
    public void BuildCellGroup(bool isRefreshClick)
    {
        BuildCellGroup(_cellGroup, isRefreshClick);
        // Clears the merge flag after every build through this overload, including one that
        // returned early.
        GameManager.IsMerage = false;

    }
    public void BuildCellGroup(Transform parent, bool isRefreshClick)
    {
        // Without a refresh, an existing CurrentGroupView stops the build, so a piece already on
        // offer is kept; the check reads the factory from the container rather than this instance.
        if (!isRefreshClick)
        {
            var groupView = StrangeIocUtils.GetInstance<HexagonViewFactory>().CurrentGroupView;
            if (groupView != null)
            {
                return;
            }
        }
        oldNumber = -1;
        // Read and then reset by the int overload, so only this one build is forced to differ from
        // oleShape.
        needDifferent = isRefreshClick;
        if (isRefreshClick && parent.childCount > 0)
        {

            // Reads the outgoing piece before its children are destroyed below; a Single's number
            // comes from its first cell.
            oleShape = parent.GetChild(0).GetComponent<CellGroupView>().GetshapeType();
            if (oleShape == ShapeType.Single)
            {
                oldNumber = parent.GetChild(0).GetChild(0).GetComponent<CellView>().num;
            }

        }

        Mmo.GuiUtils.DestroyChildren(parent.gameObject);
        GameDefManager dm = StrangeIocUtils.GetInstance<GameDefManager>();
        var maxNum = 0;
        // With the GM option on, HexagonSetup._MaxValue replaces the player's MaxNum when choosing
        // the group id.
        if (HexagonSetup._isGMOpen)
        {
            maxNum = HexagonSetup._MaxValue;
        }else
        {
            maxNum = StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.MaxNum;
        }

        int groupId = dm.GetBuildNumberById(maxNum).groupId;
        BuildCellGroup(parent, groupId);

    }
    bool needDifferent = false;
    /// <summary>
    /// Rolls a shape, then corrects it by what the board can take. No Single spot forces Single and
    /// dispatches GameFail. A two-cell shape that does not fit is swapped through getShapeType.
    /// When none of the three two-cell shapes fit, the result becomes Single. Only the first
    /// matching branch applies, so a rolled TwoMid that fits is kept even while TwoLeft does not.
    /// </summary>
    public void BuildCellGroup(Transform parent, int groupId)
    {
        GameDefManager dm = StrangeIocUtils.GetInstance<GameDefManager>();

        ShapeType shapeType = (ShapeType)dm.GetRandomShape();

       

        while (needDifferent && shapeType == oleShape)
        {
            shapeType = (ShapeType)dm.GetRandomShape();
        }
        // Cleared so that builds after this one accept any shape again.
        needDifferent = false;


        if (!CellDataHexagonMapManager.IsHasSingle())
        {
            // 如果没有一个格子可以消除则要发出一个格子出来，因为多个的话挖的坑无论如何都消除不了
            shapeType = ShapeType.Single;
            StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(GameEventType.GameFail);

        }
        else if (!CellDataHexagonMapManager.IsHasTwoLeft() && shapeType == ShapeType.TwoLeft)
        {
            shapeType = getShapeType(shapeType);

        }
        else if (!CellDataHexagonMapManager.IsHasTwoMid() && shapeType == ShapeType.TwoMid)
        {
            shapeType = getShapeType(shapeType);

        }
        else if (!CellDataHexagonMapManager.IsHasTwoRight() && shapeType == ShapeType.TwoRight)
        {
            shapeType = getShapeType(shapeType);

        }
        else if (!CellDataHexagonMapManager.IsHasTwoLeft() && !CellDataHexagonMapManager.IsHasTwoMid() && !CellDataHexagonMapManager.IsHasTwoRight())
        {
            shapeType = ShapeType.Single;

        }

        // The pose is reset after parenting so the piece sits at the parent's origin at unit
        // scale; Init gets the final shape, not the first roll.
        GameObject groupObject = GameObject.Instantiate(GetCellGroupPrefab(shapeType), parent);
        groupObject.GetComponent<CellGroupView>().Init(shapeType, groupId);
        groupObject.transform.localPosition = Vector3.zero;
        groupObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
        groupObject.transform.localScale = Vector3.one;
        CurrentGroupView = groupObject.GetComponent<CellGroupView>();

    }

    /// <summary>
    /// Picks a random shape, other than the one passed, among those that currently fit. Callers
    /// reach it only when IsHasSingle is true and the passed shape does not fit, so the list holds
    /// Single and never the passed shape, and the retry loop ends at its first check.
    /// </summary>
    private ShapeType getShapeType(ShapeType shapeType)
    {
        List<ShapeType> list = new List<ShapeType>();
        if (CellDataHexagonMapManager.IsHasTwoLeft())
        {
            list.Add(ShapeType.TwoLeft);
        }
        if (CellDataHexagonMapManager.IsHasSingle())
        {
            list.Add(ShapeType.Single);
        }
        if (CellDataHexagonMapManager.IsHasTwoRight())
        {
            list.Add(ShapeType.TwoRight);
        }
        if (CellDataHexagonMapManager.IsHasTwoMid())
        {
            list.Add(ShapeType.TwoMid);
        }
        ShapeType newShape = list[UnityEngine.Random.Range(0, list.Count)];
        while (newShape == shapeType)
        {
            newShape = list[UnityEngine.Random.Range(0, list.Count)];
        }
        return newShape;
    }
    /// <summary>
    /// The cell is parented after Instantiate and its local pose reset so it lands on the parent's
    /// position; it starts with its number set and highlight off.
    /// </summary>
    public CellView BuildCellSingle(Transform parent, int num)
    {
        GameObject cellObject = GameObject.Instantiate(cellPrefab);
        cellObject.transform.SetParent(parent);
        cellObject.transform.localPosition = Vector3.zero;
        cellObject.transform.localScale = Vector3.one;
        cellObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
        var cv = cellObject.GetComponent<CellView>();
        cv.InitByNumber(num, true);
        cv.SetHighLight(false);

        return cv;
    }
    public CellGroupView BuildGroupTwo(ShapeType showType, int num1, int num2)
    {
        return GameObject.Instantiate(cellGroupPrefab).GetComponent<CellGroupView>();


    }
    public GameObject BuildCellView()
    {
        return GameObject.Instantiate(cellPrefab);
    }

    GameDefManager gameDefManager;



}
