/*
 * Drives one draggable piece of one or two hex cells on the UI canvas. Start caches the canvas and
 * the piece's start point in canvas space. Init collects the child CellViews and, for two-cell
 * shapes, hands each cell callbacks for animation and number checks. A press released within 0.1 s
 * rotates the piece through the static RotateCellDataManager flags. A drag moves the piece with
 * the pointer and checks placement on every drag event; on release it either dispatches a Place
 * event or tweens back. While RotateCellDataManager.isClick is set, the three drag handlers do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cfg;
using DG.Tweening;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Resources = Utils.Resources;
using Random = UnityEngine.Random;


public class CellGroupView : MonoBehaviour,IDragHandler,IBeginDragHandler,IEndDragHandler,IPointerDownHandler,IPointerUpHandler,IPointerEnterHandler,IPointerExitHandler,IPointerClickHandler
{
	private GameManager gm;
	private ShapeType _shapeType;
	private Animation _animation;
	private List<CellView> _cellViews = new List<CellView>();
	private List<int>      _numberList = new List<int>();

	public List<CellView> CellViews => _cellViews;

	private float screenX = 0;
	private float screenY = 0;
	
	private Vector3 startUIp;  //格子ui的初始位置
	private Vector3 startToCenter; //指针和格子中心的距离
	private RectTransform canvasR;    //canvasor

	/// <summary>
	/// Seconds that RotateCellDataManager.isDrag has stayed set; Update calls ResetDrag once this
	/// exceeds checkLimit (0.75 s).
	/// </summary>
	private float dragLockTime = 0;
	/// <summary>
	/// Seconds the pointer has been held, accumulated in Update while pointdown is true;
	/// OnPointerUp treats a value above 0 and up to 0.1 as a tap.
	/// </summary>
	private float pressTime = 0;
	private float checkLimit = 0.75f;
	private bool pointdown;
	private void Start()
	{
		_animation = GetComponent<Animation>();
		screenX = Screen.width;
		screenY = Screen.height;
		// Requires a scene object named CanvasUI with a RectTransform; startUIp is measured in its
		// local space, so this lookup must come before GetStartUiP.
		canvasR = GameObject.Find("CanvasUI").GetComponent<RectTransform>();
		GetStartUiP();
	}

	public ShapeType GetshapeType()
	{
		return _shapeType;
	}

	private void GetStartUiP()
	{
		startUIp = World2UI(transform.position, canvasR);
	}

	/// <summary>
	/// Projects a world position to the screen with Camera.main, then into canvasR's local space
	/// using the same camera.
	/// </summary>
	public static Vector2 World2UI(Vector3 worldPos,RectTransform canvasR)
	{
		Vector2 screenP = Camera.main.WorldToScreenPoint(worldPos);
		Vector2 pos = new Vector2();
		RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasR,screenP,Camera.main,out pos);
		return pos;
	}
	/// <summary>
	/// Fetches gm, fills _cellViews and records OrginalPosition, which ReturnSpaw later tweens back
	/// to; dragging and placement rely on all three.
	/// </summary>
	public void Init(ShapeType shapeType,int groupId)
	{
		gm = StrangeIocUtils.GetInstance<GameManager>();
		_shapeType = shapeType;
		switch (shapeType)
		{
			case ShapeType.Single:
				_cellViews.Clear();
				_cellViews = gameObject.GetComponentsInChildren<CellView>().ToList();
                
				// Single cells get only the group id and no callbacks, so PlayAnimation and
				// JudgeNumber are not wired to them here.
				GetComponentInChildren<CellView>().InitByGroupId(groupId);
				break;
			case ShapeType.TwoLeft:
				InitGroupTwo(groupId);
				break;
			case ShapeType.TwoRight:
				InitGroupTwo(groupId);
				break;
			case ShapeType.TwoMid:
				InitGroupTwo(groupId);
				break;
		}
		// Recorded after the cells are set up; ReturnSpaw animates the anchored position back to
		// this value when placement fails.
		OrginalPosition = transform.GetComponent<RectTransform>().localPosition;
	}

	private Vector2 _orginalPosition;

	public Vector2 OrginalPosition
	{
		get => _orginalPosition;
		private set => _orginalPosition = value;
	}

	public void InitGroupTwo(int groupId)
	{
		_cellViews.Clear();
		_numberList.Clear();
		_cellViews = gameObject.GetComponentsInChildren<CellView>().ToList();
		// Each cell receives PlayAnimation and JudgeNumber as callbacks, so the cells report their
		// numbers back into _numberList.
		foreach (var item in GetComponentsInChildren<CellView>())
		{
			item.InitByGroupId(groupId ,new Action<int>(PlayAnimation),new Action<int>(JudgeNumber));
		}
		
	}

	/// <summary>
	/// Collects numbers reported by the cells; _numberList is cleared only in InitGroupTwo. With
	/// exactly two entries that match (for example 3 and 3), one randomly chosen cell is
	/// highlighted. Two different numbers, or any count other than two, dispatch ClearMeragePos
	/// with the game manager's ResetGoalPos.
	/// </summary>
	public void JudgeNumber(int number)
	{
		_numberList.Add(number);
		if(_numberList.Count == 2)
		{
			if (_numberList[0] == _numberList[1])
			{
				// Integer Random.Range excludes the maximum, so this picks index 0 or 1.
				int randIndex = Random.Range(0, 2);
				_cellViews[randIndex].SetHighLight(true);
			}
			else
			{
				StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(GameEventType.ClearMeragePos ,StrangeIocUtils.GetInstance<GameManager>().ResetGoalPos);
			}
		}
		else
		{
			StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(GameEventType.ClearMeragePos ,StrangeIocUtils.GetInstance<GameManager>().ResetGoalPos);
		}
	}

	/// <summary>
	/// Resets every cell model first, even when there is no Animation component. The parity of
	/// clickNumber picks the clip: odd values play group2a, group2b or group2c, and even values
	/// play the clip with suffix 1. For example, clickNumber 3 on TwoRight plays group2b. Single
	/// shapes play no group clip but still run each cell's own animation.
	/// </summary>
	public void PlayAnimation(int clickNumber)
	{
		for (int i = 0; i < _cellViews.Count; i++)
		{
			_cellViews[i].ResetModel();
		}
		if (_animation == null)
		{ 
			return;
		}
		int index = clickNumber % 2;
		foreach (AnimationState animationState in _animation)
		{
			// Every clip on this Animation plays at 1.5 times speed.
			animationState.speed = 1.5f;
		}
		switch (_shapeType)
		{
			case ShapeType.TwoLeft:
				if (index == 1)
				{
					_animation.Play("group2a");
				}
				else
				{
					_animation.Play("group2a1");
				}
				break;
			case ShapeType.TwoRight:
				if (index == 1)
				{
					_animation.Play("group2b");
				}
				else
				{
					_animation.Play("group2b1");
				}
				break;
			case ShapeType.TwoMid:
				if (index == 1)
				{
					_animation.Play("group2c");
				}
				else
				{
					_animation.Play("group2c1");
				}
				break;
			case ShapeType.Single:
				break;
			default:
				break;
		}
		CellPlayAnimation();
	}

	public void ResetDrag()
	{
		RotateCellDataManager.ResetDrag();
	}
	
	public void CellPlayAnimation()
	{
		for (int i = 0; i < _cellViews.Count; i++)
		{
			_cellViews[i].PlayAnimation();
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		// A pending tap rotation blocks dragging while RotateCellDataManager.isClick is set.
		if(RotateCellDataManager.isClick)return;
		var panel = StrangeIocUtils.GetInstance<PopupMediator>().GetPanel<HexagonGameView>(PanelKeys.HexagonGame);
		panel.DestroyHandPrefab();
		// Keeps Update rotating the cell models while the piece is being dragged.
		pointdown = true;
		
		Vector2 endPosition;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasR,eventData.position,eventData.enterEventCamera,out endPosition);
		// Pointer position in canvas space, minus the start point, raised by 80 units; e.g.
		// pointer (100,200) with startUIp (0,-300) gives (100,580).
		transform.localPosition = new Vector3(endPosition.x, endPosition.y) - startUIp + new Vector3(0,80);
		for (int i = 0; i < _cellViews.Count; i++)
		{
			_cellViews[i].SetDragRectTrans();
			_cellViews[i].transform.Find("Bg").GetComponent<RawImage>().enabled = false;
			// Pushes each model to z -50 while dragging; ResetModel puts it back on release.
			_cellViews[i].Model.localPosition = new Vector3(0,0, -50);
		}
		// Called for its highlighting side effect; only OnEndDrag uses the result.
		IsCanPlace();
	}

	public void OnDestroy()
	{
		_cellViews.Clear();
		_cellViews = null;
	}

	private void Update()
	{
		// Acts as a timeout: once isDrag has stayed set for more than 0.75 s, the shared drag
		// state is reset.
		if (RotateCellDataManager.isDrag)
		{
			dragLockTime += Time.deltaTime;
			if (dragLockTime > checkLimit)
			{
				RotateCellDataManager.ResetDrag();
			}
		}
		else
		{
			dragLockTime = 0;
		}
		if (pointdown)
		{
			// Each frame, only cells not yet flagged AllReadyRotate start ModelRotateDG.
			for (int i = 0; i < _cellViews.Count; i++)
			{
				if (_cellViews[i].AllReadyRotate == false)
				{
					_cellViews[i].ModelRotateDG();
				}
			}
            pressTime += Time.deltaTime;
        }
    }
	public void OnPointer(PointerEventData eventData)
	{}

	public void OnPointerDown(PointerEventData eventData)
	{
        pointdown = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		pointdown = false;
		// A tap counts only if at least one Update frame ran while the pointer was pressed and no
		// more than 0.1 s passed.
		if (pressTime > 0 && pressTime <= 0.1f)
		{
			JudgeCellGroupRotate();
		}
		pressTime = 0;
		for (int i = 0; i < _cellViews.Count; i++)
		{
			
			_cellViews[i].ResetModel();
		}
	}

	/// <summary>
	/// The isClick guard lets only one rotation start until the shared state is reset. _clickNumber
	/// is shared as well, and its parity picks the clip on the factory's current group view, which
	/// need not be this instance.
	/// </summary>
	void JudgeCellGroupRotate()
	{
		if (!RotateCellDataManager.isClick)
		{
			RotateCellDataManager.isClick = true;
			RotateCellDataManager.isDrag = true;
			RotateCellDataManager._clickNumber++;
			var groupView = StrangeIocUtils.GetInstance<HexagonViewFactory>().CurrentGroupView;
			if (groupView != null)
			{
				groupView.PlayAnimation(RotateCellDataManager._clickNumber);
			}
			var panel = StrangeIocUtils.GetInstance<PopupMediator>().GetPanel<HexagonGameView>(PanelKeys.HexagonGame);
			panel.DestroyHandPrefab();
		}
	}

	
	public void OnBeginDrag(PointerEventData eventData)
	{
		if(RotateCellDataManager.isClick)return;
		// Announces the start of a drag with BottomChange set to true.
		StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(HexagonGameView.Events.BottomChange , true);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if(RotateCellDataManager.isClick == true)
			return;
		pointdown = false;
		foreach (var item in _cellViews)
		{
			item.ResetModel();
		}

		if (gm != null)
		{
			gm.SetFlyingRedPackageState(true);
		}
        // Item1 says whether the cells fit; Item2 holds the target grid coordinates, which
        // PlaceData carries along with the cell views and this game object.
        var result = IsCanPlace();
        if (result.Item1)
        {
	        StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(GameEventType.Place, new PlaceData(result.Item2 , _cellViews ,this.gameObject));
        }
        else
        {
	        ReturnSpaw(_cellViews);
        }
	}
	

	/// <summary>
	/// Delegates the fit test to CellDataHexagonMapManager, whose Item2 coordinates use x as row
	/// and y as column. On success, for one- or two-cell groups, it looks up each matching board
	/// slot and calls SetHighLight(false) on it. Other group sizes get the result back untouched.
	/// </summary>
	public Tuple<bool,List<Vector2>> IsCanPlace()
	{
		var result = CellDataHexagonMapManager.IsCanPlace(_cellViews);
		
		if (_cellViews.Count == 1)
		{
			if (result.Item1 == true)
			{
				CellDataHexagonMapManager.SlotsList.Find(p => p.row == result.Item2[0].x && p.col == result.Item2[0].y).GetComponent<ChessboardNodeView>().SetHighLight(false);
			}
		}
		else if (_cellViews.Count == 2)
		{
			if (result.Item1 == true)
			{
				CellDataHexagonMapManager.SlotsList.Find(p => p.row == result.Item2[0].x && p.col == result.Item2[0].y).GetComponent<ChessboardNodeView>().SetHighLight(false);
				CellDataHexagonMapManager.SlotsList.Find(p => p.row == result.Item2[1].x && p.col == result.Item2[1].y).GetComponent<ChessboardNodeView>().SetHighLight(false);
			}
		}
			
		return result;
	}

	public void ReturnSpaw(List<CellView> cellViews)
	{
		// Tweens the anchored position back over 0.2 s and restores each cell's pre-drag
		// RectTransform state.
		transform.GetComponent<RectTransform>().DOAnchorPos(OrginalPosition,0.2f);
		for (int i = 0; i < cellViews.Count; i++)
		{
			cellViews[i].SetBeforeDragRectTrans();
		}
	}
	public void OnPointerEnter(PointerEventData eventData)
	{
		// gm is set only in Init, so before Init these pointer handlers change nothing.
		if (gm != null)
		{
			gm.SetFlyingRedPackageState(false);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (gm != null)
		{
			gm.SetFlyingRedPackageState(true);
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		
	}
}
