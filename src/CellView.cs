/*
 * Drives one hexagon tile on a Unity UI board. It picks or receives the tile's number and shows
 * the matching sprite and texture on a 3D model child. While the pointer is held on a group, it
 * tilts the models of every sibling tile. Static flags on RotateCellDataManager, GameManager and
 * HexagonGameMediator are shared with the rest of the game, so click handling, drag state and the
 * ad-plane button depend on those values being read and reset in the right order. Start caches the
 * original anchor, pivot, collider offset and airplane anchor that the restore methods later put
 * back, so it must run before them. Merge, airplane, hammer and placement sequences are chained
 * DOTween tweens whose completion callbacks spawn prefabs from Resources, update board data and
 * then invoke the caller's callback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[System.Serializable]
public class CellView : MonoBehaviour,ISerializable,IPointerDownHandler,IPointerUpHandler
{
    [SerializeField]
    private RawImage _numberImage;

    [SerializeField]
    private RawImage _bgImage;

    [SerializeField]
    private Image _highLightImage;

    /// <summary>
    /// Shown during flights, the ad-plane idle loop and BuildAirPlane. Start records its anchored
    /// position so PlayAirPlaneAnimation can put it back after flying.
    /// </summary>
    [SerializeField] 
    public Image _airplaneImage;
    
    [SerializeField]
    private Image _goalImage;  //变化位置闪烁点

    /// <summary>
    /// Side of the tile that GetAnchorPosition uses to pick the drag offset; PlayAnimation swaps it
    /// to the opposite side.
    /// </summary>
    public HexagonPosition hexagonPosition;
    
    private Button clickBtn;
    /// <summary>
    /// Backing store for num and data. The num setter creates a fresh CellData here when none is
    /// set, so writing num works on a tile with no model data.
    /// </summary>
    private CellData _data;
    
    private HexagonViewFactory _hexagonViewFactory;
    
    private RectTransform _targetRectTrans;

    public ContactFilter2D collideLayers;

    private RectTransform _rectTransform;
    
    /// <summary>
    /// Reports the flag SetParent writes: true when the tile was highlighted at the moment it was
    /// placed in a slot.
    /// </summary>
    public bool  IsGoalPos
    {
        get { return _isGoalPos; }
        private set
        {
           
        }
    }

    /// <summary>
    /// Looked up lazily from the child named "Number" and cached, so the first read needs that
    /// child to exist.
    /// </summary>
    public RectTransform TargetRectTrans
    {
        get
        {
            if (_targetRectTrans == null)
            {
                _targetRectTrans = transform.Find("Number").GetComponent<RectTransform>();
            }
            return _targetRectTrans;
        }
    }

    /// <summary>
    /// Turning on starts two endless 0.6 s loops that restart rather than reverse. The outer image
    /// shrinks to half scale while fading to alpha 0. Its first child grows from 0.3 to 1.5 while
    /// brightening from alpha 0.2 to white, which reads as a repeating pulse. Turning off only
    /// hides the object.
    /// </summary>
    public void SetGoalActive(bool isActive)
    {
        if (isActive)
        {
            _goalImage.gameObject.SetActive(isActive);
          _goalImage.transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.6f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
          _goalImage.transform.GetComponent<Image>().DOColor(new Color(1f, 1f, 1f, 0f), 0.6f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
          // The child is reset before its tweens start so every activation begins from the same
          // small, faint state.
          _goalImage.transform.GetChild(0).localScale = new Vector3(0.3f, 0.3f, 0.3f);
          _goalImage.transform.GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0.2f);
          _goalImage.transform.GetChild(0).DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.6f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
          _goalImage.transform.GetChild(0).GetComponent<Image>().DOColor(Color.white, 0.6f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        }
        else
        {
            _goalImage.gameObject.SetActive(isActive);
        }
    }

    
    /// <summary>
    /// Resolved once through StrangeIocUtils on first access and cached in _hexagonViewFactory.
    /// </summary>
    public HexagonViewFactory HexagonViewFactory
    {
        get
        {
            if (_hexagonViewFactory == null)
            {
                _hexagonViewFactory = StrangeIocUtils.GetInstance<HexagonViewFactory>();
            }
            return _hexagonViewFactory;
        }
    }

    /// <summary>
    /// Captured in Start and written back by SetBeforeDragRectTrans; SetDragRectTrans zeroes the
    /// live offset in between.
    /// </summary>
    public Vector2 PolygonColliderOffset { get; private set; }

    public Vector2 AirplaneOrginalAnchorPos { get; private set; }

    public bool isOnDestroy=false;

    /// <summary>
    /// Maps the tile's side to a fixed anchored offset for dragging: diagonals sit at (±25, ±39)
    /// and the horizontal sides at (±49, 0). For example LeftTop gives (-25, 39) and Right gives
    /// (49, 0). None, or any value without a case, leaves Vector2.zero.
    /// </summary>
    public Vector2 GetAnchorPosition()
    {
        Vector2 newPos=Vector2.zero;
        switch (hexagonPosition)
        {
            case HexagonPosition.LeftTop:
                newPos = new Vector2(-25, 39);
                break; 
            case HexagonPosition.RightBottom:
                newPos = new Vector2(25, -39);
                break;
            case HexagonPosition.LeftBottom:
                newPos = new Vector2(-25, -39);
                break;
            case HexagonPosition.RightTop:
                newPos = new Vector2(25, 39);
                break; 
            case HexagonPosition.Left:
                newPos = new Vector2(-49, 0);
                break;
            case HexagonPosition.Right:
                newPos = new Vector2(49, 0);
                break;            
            case HexagonPosition.None:
                newPos = Vector2.zero;
                break;
            
        }

        return newPos;
    }
    
   
    /// <summary>
    /// Full set-up for a tile that animates on click. It finds the model, wires the Button to
    /// playAnimation, then rolls and shows a random number for the group. judgeNumber receives the
    /// rolled number before it is drawn.
    /// </summary>
    public void InitByGroupId(int groupId,System.Action<int> playAnimation,System.Action<int> judgeNumber)
    {
	    // The model is moved under the Bg child, so rotations applied to Bg carry it along. This
	    // must happen before InitViewTwo, which reads Model.
	    Model = transform.Find("NewModel");
	    Model.transform.SetParent(transform.Find("Bg"));
	    
	    InitComponent(playAnimation);
	    InitViewTwo(groupId,playAnimation,judgeNumber);
    }
    
    /// <summary>
    /// Unlike InitViewOne, this roll does not avoid HexagonViewFactory.oldNumber.
    /// </summary>
    private void InitViewTwo(int groupId,System.Action<int> playAnima,System.Action<int> judgeNumber)
    {
	    int randomNumber = StrangeIocUtils.GetInstance<GameDefManager>().GetRandomNumByGroupId(groupId);
	    judgeNumber.Invoke(randomNumber);
	    Model.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = HexagonViewFactory.GetCellNumSprite(randomNumber);
        Model.GetComponent<MeshRenderer>().material.mainTexture = HexagonViewFactory.GetCellBgTexture(randomNumber);
        num = randomNumber;
        // Clears the shared click counter that the Button listener increments, so the next
        // accepted click reports 1.
        RotateCellDataManager._clickNumber = 0;

        SetHighLight(false);
        
        _airplaneImage.gameObject.SetActive(false);
        SetGoalActive(false);
    }
    
    
    /// <summary>
    /// Rolls a number for the group and shows it. Model must already be assigned, since this path
    /// never looks it up by name.
    /// </summary>
    public void InitViewOne(int groupId) 
    {
	    
	    GameDefManager gameDefManager= StrangeIocUtils.GetInstance<GameDefManager>();
	    int randomNumber = gameDefManager.GetRandomNumByGroupId(groupId);
	    // When the factory remembers a previous number (-1 means none), the roll is repeated until
	    // it differs. The marker is then cleared, so only this one roll avoids it. Example:
	    // oldNumber 4 and a first roll of 4 rerolls, say to 7, and oldNumber becomes -1.
	    if (HexagonViewFactory.oldNumber != -1)
	    {
		    while (randomNumber == HexagonViewFactory.oldNumber)
		    {
			   randomNumber= gameDefManager.GetRandomNumByGroupId(groupId);
		    }
		    HexagonViewFactory.oldNumber=-1;
	    }
	    
	    Model.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = HexagonViewFactory.GetCellNumSprite(randomNumber);
	    Model.GetComponent<MeshRenderer>().material.mainTexture = HexagonViewFactory.GetCellBgTexture(randomNumber);
	    num = randomNumber;
	    
	    _airplaneImage.gameObject.SetActive(false);
	    SetGoalActive(false);
	    SetHighLight(false);
        RotateCellDataManager._clickNumber = 0;
        
    }
    
    private Vector3 forwardV3=Vector3.zero;

 
    /// <summary>
    /// Scale applied to the distances in CalculatePos. At 0.5 the midway point moves an eighth of
    /// the horizontal gap toward the target and three quarters of the vertical gap away from it.
    /// </summary>
    private float distanceCount = 0.5f;
    
    /// <summary>
    /// When false, pointer down and up leave the sibling models alone.
    /// </summary>
    public bool pointDownClickStateOn = true;
    /// <summary>
    /// Caches this tile's Button and RectTransform; without a Button on the same object no click
    /// listener is attached.
    /// </summary>
    private void InitComponent(System.Action<int> playAnima)
    {
        clickBtn = GetComponent<Button>();
        _rectTransform = transform.GetComponent<RectTransform>();
       
        if (clickBtn != null)
        {
            // Clearing first keeps repeated initialisation from stacking several listeners on one
            // Button.
            clickBtn.onClick.RemoveAllListeners();
            clickBtn.onClick.AddListener((() =>
            {
                // The shared isClick flag makes the first click win: later clicks on any tile
                // wired this way do nothing until isClick is cleared. Each accepted click also
                // raises isDrag and passes the incremented shared counter to the callback.
                if (!RotateCellDataManager.isClick)
                {
                        RotateCellDataManager.isClick = true;
                        RotateCellDataManager.isDrag = true;
                        RotateCellDataManager._clickNumber++;
                        playAnima.Invoke(RotateCellDataManager._clickNumber);
                }
                return;
                
            }));
        }
    }
    
    /// <summary>
    /// 给选中的加载
    /// </summary>
    /// <param name="groupId"></param>
    public void InitByGroupId(int groupId)
    {
        // Uses a no-op click callback, so clicks still raise the shared flags and counter but
        // start no animation from here.
        InitComponent((number) => {});
        InitViewOne(groupId);
        // Sends GameManager.ResetGoalPos as the event payload so listeners can clear the stored
        // merge position.
        StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(GameEventType.ClearMeragePos, StrangeIocUtils.GetInstance<GameManager>().ResetGoalPos);
    }

    /// <summary>
    /// Writes num first, creating data if needed, then updates the model's sprite and texture.
    /// </summary>
    public void InitByNumber(int number, bool noEffect = true)
    {
        num = number;
        SetModel( number, noEffect);
    }
    
    /// <summary>
    /// Same as InitByNumber, but also zeroes the tile and Bg rotations and puts the model back to
    /// its resting angle (-90, 180, 0).
    /// </summary>
    public void SetNumber(int number, bool noEffect = true)
    {
        InitByNumber(number, noEffect);
        
        transform.localEulerAngles = Vector3.zero;
        transform.Find("Bg").transform.localEulerAngles = Vector3.zero;
        Model.transform.localEulerAngles = new Vector3(-90, 180, 0);
    }
    
     /// <summary>
     /// With noeffect false, the tile plays the burst and wave prefabs and pops from 0.6 scale back
     /// to 1 over 0.5 s with an OutBack overshoot. Either way the sprite and texture come from the
     /// factory for number, and all three rotations are reset to their resting values.
     /// </summary>
     public void SetModel(int number, bool noeffect = true)
    {
       if (!noeffect)
       {
	       qibaoEffect();
	       transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
	       transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
	       waveEffect();
       }

       ModelSetNumber = number;
       Model.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = HexagonViewFactory.GetCellNumSprite(number);
       Model.GetComponent<MeshRenderer>().material.mainTexture = HexagonViewFactory.GetCellBgTexture(number);
       transform.Find("Bg").transform.localEulerAngles = Vector3.zero;

       transform.localEulerAngles = Vector3.zero;
       Model.transform.localEulerAngles = new Vector3(-90, 180, 0);

    }

    /// <summary>
    /// Puts the tile into a board slot with a centred pivot, zero local position and unit scale, so
    /// it fits the slot exactly.
    /// </summary>
    public void SetParent(Transform parent)
    {
        transform.SetParent(parent);
        transform.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        // The highlighted node is the nearest ChessboardNodeView at or above the new parent, so
        // parent must sit under one.
        transform.GetComponentInParent<ChessboardNodeView>().SetHighLight(true);
        
        // A tile that was highlighted when dropped becomes the goal position and loses its
        // highlight. Any other placement clears the goal flag.
        if (_isHighLight)
        {
            _isGoalPos = true;
            SetHighLight(false);
        }
        else
        {
            _isGoalPos = false;
        }
    }

    /// <summary>
    /// Drops the data reference and removes the Button listeners, whose closures capture this tile.
    /// </summary>
    public void OnDestroy()
    {
        _data = null;
        if (GetComponent<Button>()!=null)
        {
            GetComponent<Button>().onClick.RemoveAllListeners();
        }
    }

    public Vector3 OrginalAnchorPosition { get; private set; }
    public Vector2 OrginalPivot { get; private set; }
    private Canvas _canvas;
    private Transform targetTrans;

    /// <summary>
    /// Records the layout values the drag-restore methods need, then hides the airplane and goal
    /// marker so a new tile starts plain.
    /// </summary>
    private void Start()
    {
        _canvas = GetComponentInParent<Canvas>();
        OrginalAnchorPosition = GetComponent<RectTransform>().anchoredPosition;
        OrginalPivot = GetComponent<RectTransform>().pivot;
        PolygonColliderOffset = GetComponent<PolygonCollider2D>().offset;
        AirplaneOrginalAnchorPos = _airplaneImage.rectTransform.anchoredPosition;
        _airplaneImage.gameObject.SetActive(false);
        SetGoalActive(false);
    }

    /// <summary>
    /// Mirrors hexagonPosition to the opposite side: LeftTop and RightBottom swap, LeftBottom and
    /// RightTop swap, Left and Right swap, and None stays. No tween is started here.
    /// </summary>
    public void PlayAnimation()
    {
        switch (hexagonPosition)
        {
            case HexagonPosition.LeftTop:
                hexagonPosition = HexagonPosition.RightBottom;
                break; 
            case HexagonPosition.RightBottom:
                hexagonPosition =HexagonPosition.LeftTop;
                break;
            case HexagonPosition.LeftBottom:
                hexagonPosition =HexagonPosition.RightTop;
                break;
            case HexagonPosition.RightTop:
                hexagonPosition = HexagonPosition.LeftBottom;
                break; 
            case HexagonPosition.Left:
                hexagonPosition = HexagonPosition.Right;
                break;
            case HexagonPosition.Right:
                hexagonPosition = HexagonPosition.Left;
                break;            
            case HexagonPosition.None:
                break;
            
        }
    }

    /// <summary>
    /// Flies this tile's model to position while spinning it. CellRotateFunction sets the spin axis
    /// and hands the model to Update. The path curves through a point offset from the start, and a
    /// coroutine finishes the merge before the path ends. Example with duration 1: the path runs
    /// from 0.2 s to 1.7 s, while the spin stops and the board cell is updated at 1.2 s.
    /// </summary>
    public void PlayMerageAnimation(Vector3 position, float duration,System.Action doAnimationCallBack)
    {
       
        CellRotateFunction(position);

        Vector3[] paths = new Vector3[3];
        paths[0] = copyCat.transform.position;
        // Subtracting (-40, 60, 80) moves the middle control point 40 right, 60 down and 80 toward
        // negative z.
        paths[1] = copyCat.transform.position-new Vector3(-40, 60, 80);
        paths[2] =  position;
        copyCat.transform.DOPath(paths, duration*1.5f,PathType.CatmullRom).SetDelay(0.2f);
        
        // The coroutine waits 1.2 × duration, which is shorter than the path's 0.2 s delay plus
        // 1.5 × duration, so the merge result appears while the model is still moving.
        StartCoroutine(DoPathCallBack(duration*1.2f,doAnimationCallBack));
    }


    /// <summary>
    /// Ends the spin by clearing copyCat and CheckBack, which Update checks, then writes num + 1
    /// into the board cell at GameManager's current row and column. The second SetModel call
    /// reapplies that number with no effects after SetNumber has already played them.
    /// </summary>
    private IEnumerator DoPathCallBack(float waitTime,System.Action doAnimationCallBack)
    {
        yield return new WaitForSeconds(waitTime);
        if (copyCat != null)
        {
            copyCat = null;
            CheckBack = false;
        }
        
        int row = StrangeIocUtils.GetInstance<GameManager>().GameManager_row;
        int col = StrangeIocUtils.GetInstance<GameManager>().GameManager_col;

        HexagonMapManager<CellData>.GetData(row, col).cellView.SetNumber(num + 1,false);

        HexagonMapManager<CellData>.GetData(row, col).cellView.SetModel( num + 1,true);
        doAnimationCallBack.Invoke();
        
        StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(GameEventType.AfterAnimationPlay);

        // If this tile was carrying the ad plane, merging it away turns the plane off and restarts
        // the AdPlaneDelay timer. AirPlaneTimeCheckPass becomes true only when that timer
        // completes.
        if (AirPlaneClickOn)
        {
            GameManager.AdPlaneIsOn = false;
            GameManager.AdPlaneButton = null;
            // The delay length is read from game option 1402 of the defs.
            int runTime = StrangeIocUtils.GetInstance<GameDefManager>().GetGameOptionInt(1402);
            Debug.LogFormat("开始为广告飞机检测运行倒计时--{0}",runTime);
            ITimer timer=TimerManagerService.Instance.CreateOrRestartTimer(TimerId.AdPlaneDelay,runTime);
            if(timer!=null)
            {
                timer.AddCompleteListener((() =>
                {
                    Debug.LogFormat("开始为广告飞机检测运行倒计时结束");
                    HexagonGameMediator.AirPlaneTimeCheckPass = true;
                }));
            }
        }
        
    }

    /// <summary>
    /// Prepares the spin used by PlayMerageAnimation. It hides the airplane, pulls the model to
    /// local z -60 and chooses a rotation axis from the 2D direction to position.
    /// </summary>
    private void CellRotateFunction(Vector3 position)
    {
        _airplaneImage.gameObject.SetActive(false);
        GameObject model = Model.gameObject;
        model.transform.localPosition=new Vector3(model.transform.localPosition.x,model.transform.localPosition.y,-60);
        Vector2 path = position - model.transform.position;
        
        // Unsigned angles from the right and up axes, negated when the target lies to the right or
        // above. Example: a target 100 right and 100 up gives horAngle -45 and verAngle -45.
        float horAngle = Vector3.Angle(path.normalized, Vector3.right);
        horAngle = path.x > 0 ? horAngle * -1 : horAngle;

        float verAngle = Vector3.Angle(path.normalized, Vector3.up);
        verAngle = path.y > 0 ? verAngle * -1 : verAngle;
        float x = position.x - model.transform.position.x;
        float y = position.y - model.transform.position.y;
        Vector3 rot = Vector3.zero;
        // Near-horizontal or near-vertical moves, within 10 units on the other axis, snap to a
        // single axis. For example, a target 100 right and 5 up gives horAngle 0 and verAngle 180,
        // so the spin is purely about z.
        if (y>-10 && y<10)
        {
            horAngle = 0;
            if(x >0)
                verAngle = 180;
            else
                verAngle = -180;
        }
        else if (x > -10 && x < 10)
        {
            verAngle = 0;
            if (y > 0)
                horAngle = 180;
            else
                horAngle = -180;
        }
     
        // The angles are used as an axis, not as rotations: x comes from horAngle and z from
        // verAngle, scaled to length 200. The -45/-45 example becomes about (-141.4, 0, -141.4).
        forwardV3 = new Vector3(horAngle, 0, verAngle);

        forwardV3 = forwardV3.normalized * 200;
        
        // Handing the model to copyCat with CheckBack set is what makes Update start rotating it
        // each frame.
        copyCat = model.transform;
        CheckBack = true;
    }
    
    private Vector3 GetStartRotate(Vector2 startV,Vector2 endV)
    {
        var x = endV.x - startV.x;
        var y = endV.y - startV.y;
        if (x>-10 && x<10)
        {
            x = 0;
        }
        if (y>-10 && y<10)
        {
            y = 0;
        }
        Vector3 startRotate = Vector3.zero;
        if (x == 0 && y > 0)
        {
            startRotate = new Vector3(360, 180, 0);
        }else if (x == 0 && y < 0)
        {
            startRotate = new Vector3(180, 180, 0);
        }
        else if (x > 0 && y == 0)
        {
            startRotate = new Vector3(270, 180, 90);
        }
        else if (x < 0 && y == 0)
        {
            startRotate = new Vector3(270, 0, -90);
        }
        else if (x > 0 && y > 0)
        {
            startRotate = new Vector3(315, 270, 0);
        }else if (x > 0 && y < 0)
        {
            startRotate = new Vector3(225, 270, 0);
        }
        else if (x < 0 && y < 0)
        {
            startRotate = new Vector3(225, 90, 0);
        }
        else if (x < 0 && y > 0)
        {
            startRotate = new Vector3(225, -90, 180);
        }

        return startRotate;
    }

    private Vector3 GetLoopRotate(Vector2 startV, Vector2 endV)
    {
        var x = endV.x - startV.x;
        var y = endV.y - startV.y;
        if (x>-10 && x<10)
        {
            x = 0;
        }
        if (y>-10 && y<10)
        {
            y = 0;
        }
        Vector3 startLoopRotate=Vector3.zero;
        if (x == 0 && y > 0)
        {
            startLoopRotate = new Vector3(360, 0, 0);
        }
        else if (x == 0 && y < 0)
        {
            startLoopRotate = new Vector3(-360, 0, 0);
        }

        else if (x > 0 && y == 0)
        {
            startLoopRotate = new Vector3(0, 0, 360);
        }
        else if (x < 0 && y == 0)
        {
            startLoopRotate = new Vector3(0, 0, -360);
        }
        else if (x > 0 && y >0)
        {
            startLoopRotate = new Vector3(0, 0, 360);
        }
        else if (x > 0 && y <0)
        {
            startLoopRotate = new Vector3(0, 0, 360);
        }
        else if (x < 0 && y <0)
        {
            startLoopRotate = new Vector3(0, 0, -360);
        }
        else if (x < 0 && y >0)
        {
            startLoopRotate = new Vector3(0, 0, 360);
        }

        return startLoopRotate;
    }

    /// <summary>
    /// Returns a unit vector in the xz plane perpendicular to _dir, since (-z/x, 0, 1) has a zero
    /// dot product with (x, 0, z). Example: (1, 0, 1) gives about (-0.707, 0, 0.707). A direction
    /// with z 0 gets (0, 0, -1).
    /// </summary>
    public static Vector3 GetVerticalDir(Vector3 _dir)
    {
       if (_dir.z==0)
       {
           return new Vector3(0, 0, -1);
       }
       else
       {
           return new Vector3(-_dir.z/_dir.x,0,1).normalized;
       }
    }

    public Vector3 Position
    {
        get { return transform.position; }
    }
    
    /// <summary>
    /// Restores only the anchored position captured in Start; pivot and collider offset stay as
    /// they are.
    /// </summary>
    public void BackToOrginalPosition()
    {
        GetComponent<RectTransform>().anchoredPosition = OrginalAnchorPosition;
    }

    #region 数据
    //数字.
    public int num {
        // Reads 0 when no data is set, so an uninitialised tile reports number 0.
        get { return this.data==null?0:this.data.num; }

        set {
            if (_data == null)
            {
                _data=new CellData();
            }
            this._data.num = value;
            // Setting the flag defers visual work to the next Update.
            m_DelayedUpdateVisuals = true;
        }
    }
    
    //Model数据
    public CellData data {
        get {
            return _data;
        }
        set {
            // value must not be null, because num is read from it straight away. The value is then
            // written back through num, which also raises the update flag.
            _data = value;
            this.num = this.data.num;
            m_DelayedUpdateVisuals = true;
        }
    }

    private bool m_DelayedUpdateVisuals = false;
    private bool _isGoalPos;

    /// <summary>
    /// Runs the deferred visual update once per flag raise, then spins copyCat while a merge is in
    /// flight.
    /// </summary>
    void Update()
    {
        if (m_DelayedUpdateVisuals)
        {
            m_DelayedUpdateVisuals = false;
            UpdateVisuals();
        }
        if (CheckBack&&copyCat!=null)
        {
            cache = CopyCatisBack==true ? 1 : -1;
            // Each Euler component advances by 5 × its forwardV3 value per second, and zero
            // components are skipped. With (0, 0, 200) that is 1000 degrees per second about z.
            copyCat.transform.Rotate(new Vector3(forwardV3.x==0?0:forwardV3.x*5*Time.deltaTime, forwardV3.y==0?0:forwardV3.y*5*Time.deltaTime, forwardV3.z==0?0:forwardV3.z*5*Time.deltaTime));
        }
    }

    private void UpdateVisuals()
    {
        CellData bufferData = this._data;
        if (bufferData==null)
        {
            return;
        }
    }

    /// <summary>
    /// Shifts the anchored position by offset; repeated calls accumulate.
    /// </summary>
    public void Offset(Vector2 offset)
    {
        transform.GetComponent<RectTransform>().anchoredPosition=transform.GetComponent<RectTransform>().anchoredPosition+offset;
    }

    
    /// <summary>
    /// Destroys the whole tile object, including any effects still parented to it.
    /// </summary>
    public void Destroy()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// 设置拖拽的位置
    /// </summary>
    public void SetDragRectTrans()
    {
        // Drag layout: a centred pivot and an anchored offset from GetAnchorPosition. The collider
        // offset is zeroed so the shape matches the shifted tile.
        GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
        GetComponent<RectTransform>().anchoredPosition = GetAnchorPosition();
        transform.GetComponent<PolygonCollider2D>().offset = Vector2.zero;
    }
    
    /// <summary>
    /// 拖拽没成功，回到原来位置
    /// </summary>
    public void SetBeforeDragRectTrans()
    {
        // Needs Start to have run, since the pivot, anchor and collider offset come from the
        // values it captured.
        GetComponent<RectTransform>().pivot = OrginalPivot;
        GetComponent<RectTransform>().anchoredPosition = OrginalAnchorPosition;
        transform.GetComponent<PolygonCollider2D>().offset = PolygonColliderOffset;
    }

    
    /// <summary>
    /// Clears only the Button cached by InitComponent, not the Button on Bg used for ad and remove
    /// clicks.
    /// </summary>
    public void RemoveButtonAllListener()
    {
        if (clickBtn!=null)
        {
            clickBtn.onClick.RemoveAllListeners();
        }
        
    }
    
    #region 回归原位
    private int cache = -1;

    public Tween RotateTween=null;
    public Tween CancelRotateTween = null;
    public Tween temoporaryTween = null;

    public bool AllReadyRotate = false;
    /// <summary>
    /// Settles a lifted model back into place. It stops any lift tween, snaps the angle to rest and
    /// slides the model to local zero over 0.2 s. It then plays the scatter effect with a pop from
    /// 0.6 scale.
    /// </summary>
    public void PlaceCellEffect(PlaceData placeData=null)
    {
        if (RotateTween!=null)
        {
            // Killing without completing leaves the model wherever the lift tween had reached; the
            // next line snaps its angle instead.
            RotateTween.Kill(false);
        }

        RotateTween = null;
        Model.transform.localEulerAngles = new Vector3(-90, 180, 0);
        Model.transform.DOLocalMove(Vector3.zero, 0.2f, false).OnComplete((() =>
        {
            fasanEffect();
            transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        }));
    }
    #endregion
    

    #region 高亮状态
    /// <summary>
    /// Mirrors whether _highLightImage is shown; SetParent reads it to decide the goal flag.
    /// </summary>
    private bool _isHighLight;

    public bool IsHighLight
    {
        get { return _isHighLight; }
        private set
        {
        }
    }

    /// <summary>
    /// Keeps the flag and the image visibility in step, so change both through here.
    /// </summary>
    public void SetHighLight(bool isHighLight)
    {
        _isHighLight = isHighLight;
        _highLightImage.gameObject.SetActive(isHighLight);
    }

    #endregion

    #endregion

    #region 合并效果
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
    }

    /// <summary>
    /// 目标的rectTrans.
    /// </summary>
    /// <param name="targetRectTr"></param>
    public void RocketFly(RectTransform targetRectTr,System.Action animationCallBack)
    {
        Color newC;
        // Flies this tile's own airplane image to the target tile in two legs, first to a midway
        // point bent off the straight line and then to the target, with 1.7 s of movement in
        // total. The ad-plane button is disabled for the flight and turned back on in the final
        // callback.
        if (GameManager.AdPlaneButton != null)
        {
            GameManager.AdPlaneButton.enabled = false;
         }
        // Stops the idle scale loop that AddAdPlaneClickFunction started, so it does not fight the
        // flight's scale tweens.
        if(airPlaneTween!=null)
        {
            airPlaneTween.Kill(false);
        }
        // The explosion colour comes from the reward def matching the target tile's number, so
        // targetRectTr's parent must carry a CellView.
        RewardDef def= StrangeIocUtils.GetInstance<GameDefManager>().GetRewardById(
	        targetRectTr.parent.GetComponent<CellView>().num);

        ColorUtility.TryParseHtmlString("#"+def.color,out newC);
        // Stored because 返回中转点 falls back to targetTrans when no transform is passed.
        targetTrans = targetRectTr;
        
        Vector3 path1 = targetTrans.position - transform.position;
        float zAngle = Vector3.Angle(path1.normalized, Vector3.up);
        float angleSign = Vector3.Dot(Vector3.up, Vector3.Cross(path1, Vector3.up)) < 0 ? -1 : 1;

        zAngle = zAngle * angleSign;

        // 返回到中转向量的增量 returns a zero vector, so MidwayPoint is just the point from 返回中转点.
        Vector3 MidwayPoint = 返回中转点(path1)+返回到中转向量的增量(path1);


        float MidwayAngleZ = Vector3.Angle(MidwayPoint.normalized, Vector3.up);
        
        _airplaneImage.gameObject.SetActive(true);
        // Start pose in the tile's local space; the z of -100 keeps the plane in front of the
        // tile.
        _airplaneImage.transform.localPosition =new Vector3(22.6f, -14.478f, -100);
        _airplaneImage.transform.localScale=Vector3.one;

            float rotateAtlast = 返回真实的角度旋转(zAngle, path1.x > 0, path1.y > 0);
            rotateAtlast = rotateAtlast > 0 ? rotateAtlast + 20 : rotateAtlast - 20;
           _airplaneImage.transform.localEulerAngles=new Vector3(0, 0, 返回真实的角度旋转(MidwayAngleZ, path1.x > 0, path1.y > 0));
            // Over the first 1.2 s the plane turns to face the target, grows to 1.2 and moves
            // linearly to the midway point, 150 units further toward negative z.
            _airplaneImage.transform.DOLocalRotate(new Vector3(0, 0, 返回真实的角度旋转(zAngle, path1.x > 0, path1.y > 0)), 1.2f).SetEase(Ease.Linear);
            _airplaneImage.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 1.2f);
                   Vector3 ZhongZhuan = 返回中转点(path1);
                   _airplaneImage.transform.DOMove( ZhongZhuan+new Vector3(0, 0, -150), 1.2f).SetEase(Ease.Linear).OnComplete((() =>
                   {
                            // The second leg is measured from the midway point, so the heading is
                            // recomputed for that segment.
                            Vector3 path2 = targetTrans.transform.position - ZhongZhuan ;
                            float zAngle2 = Vector3.Angle(path2.normalized, Vector3.up);

                            _airplaneImage.transform.DOLocalRotate(new Vector3(0, 0, 返回真实的角度旋转(zAngle2, path2.x > 0, path2.y > 0)), 0.4f).SetEase(Ease.Linear);
                            _airplaneImage.transform.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.45f);
                            _airplaneImage.transform.DOMove( targetTrans.transform.position+new Vector3(0, 0, -150), 0.5f).SetEase(Ease.Linear).OnComplete((() =>
                            {
                                // Both effects are parented to this tile at the target's x and y,
                                // then pushed forward in local z. They destroy themselves after 2
                                // s and 1 s.
                                GameObject huojian = (GameObject)Instantiate(Resources.Load("Prefabs/Hexagon/BoomEffect"));
                                huojian.transform.SetParent(transform);
                                huojian.transform.localScale = Vector3.one;
                                // Setting world position first and then local position keeps the x
                                // and y that the world assignment produced while fixing only the
                                // local z.
                                huojian.transform.position = new Vector3(targetTrans.position.x,
	                                targetTrans.position.y, 0);
                                huojian.transform.localPosition = new Vector3(huojian.transform.localPosition.x,
	                                huojian.transform.localPosition.y, -100);
                                huojian.transform.eulerAngles = new Vector3(-75, 0, 0);

                                huojian.transform.GetChild(0).GetComponent<Renderer>().material.SetColor("Albedo",newC);
                                huojian.transform.GetChild(0).GetComponent<Renderer>().material.color=newC;
                                UnityEngine.Object.Destroy(huojian, 2f);
                                GameObject endEffect = (GameObject) UnityEngine.Object.Instantiate(
	                                Resources.Load("Prefabs/Hexagon/hebingjieshu"));
                                endEffect.transform.SetParent(transform);
                                endEffect.transform.position = new Vector3(targetTrans.position.x,
	                                targetTrans.position.y, 0);
                                endEffect.transform.localPosition = new Vector3(endEffect.transform.localPosition.x,
	                                endEffect.transform.localPosition.y, -200);
                                endEffect.transform.localScale = new Vector3(150f, 150, 150);
                                endEffect.transform.localEulerAngles = new Vector3(90, 0, 0);
                                UnityEngine.Object.Destroy(endEffect, 1f);
                            
                                StrangeIocUtils.GetInstance<GameManager>().dispatcher
	                                .Dispatch(HexagonGameView.Events.Vibrates);
                                if (GameManager.AdPlaneButton != null)
                                {
                                    GameManager.AdPlaneButton.enabled = true;
                                }

                                CellGroupView cellgroup = UnityEngine.Object.FindObjectOfType<CellGroupView>();
                                if (cellgroup != null)
                                {
                                    // Hides the BottomMask image found three parents above the
                                    // first CellGroupView in the scene, which the ad-plane click
                                    // had shown.
                                    cellgroup.transform.parent.parent.parent.Find("BottomMask").GetComponent<Image>().enabled = false;
                                }

                                if (GameManager.AdPlaneButton != null)
                                {
                                    GameManager.AdPlaneButton.enabled = true;
                                }

                                _airplaneImage.gameObject.SetActive(false);
                                // The caller's callback fires only after the plane reaches the
                                // target and the effects are spawned.
                                animationCallBack.Invoke();
                            }));
                        }));

        // Runs as soon as the tweens are queued, not when the plane arrives.
        targetRectTr.parent.GetComponent<CellView>().AimEffect();
    }

    /// <summary>
    /// Same flight as RocketFly, but it flies a newly created airplane prefab instead of the tile's
    /// own image, so more than one flight can run at once. The copy is hidden and destroyed at the
    /// end.
    /// </summary>
    public void SecondRocketFly(RectTransform targetRectTr,System.Action animationCallBack)
    {
        Color newC;
        if (GameManager.AdPlaneButton != null)
        {
            GameManager.AdPlaneButton.enabled = false;
        }
        if(airPlaneTween!=null)
        {
            airPlaneTween.Kill(false);
        }
        RewardDef def= StrangeIocUtils.GetInstance<GameDefManager>().GetRewardById(
	        targetRectTr.parent.GetComponent<CellView>().num);

        ColorUtility.TryParseHtmlString("#"+def.color,out newC);

        Vector3 path1 =targetRectTr.position - transform.position;
        
        float zAngle = Vector3.Angle(path1.normalized, Vector3.up);
        float angleSign = Vector3.Dot(Vector3.up, Vector3.Cross(path1, Vector3.up)) < 0 ? -1 : 1;

        zAngle = zAngle * angleSign;

        // Passing targetRectTr into 返回中转点 avoids the shared targetTrans field, so overlapping
        // flights do not redirect each other.
        Vector3 MidwayPoint =返回中转点(path1,targetRectTr)+返回到中转向量的增量(path1);


        float MidwayAngleZ = Vector3.Angle(MidwayPoint.normalized, Vector3.up);
        
        GameObject CopyAirPlane = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Hexagon/airPlane"));
        // Parented beside the tile's own airplane image so the same local start pose applies.
        CopyAirPlane.transform.SetParent(_airplaneImage.transform.parent);
        
        CopyAirPlane.gameObject.SetActive(true);
        CopyAirPlane.transform.localPosition =new Vector3(22.6f, -14.478f, -100);
        CopyAirPlane.transform.localScale=Vector3.one;
        
        float rotateAtlast = 返回真实的角度旋转(zAngle, path1.x > 0, path1.y > 0);
        rotateAtlast = rotateAtlast > 0 ? rotateAtlast + 20 : rotateAtlast - 20;
        CopyAirPlane.transform.localEulerAngles=new Vector3(0, 0, 返回真实的角度旋转(MidwayAngleZ, path1.x > 0, path1.y > 0));
        CopyAirPlane.transform.DOLocalRotate(new Vector3(0, 0, 
	    返回真实的角度旋转(zAngle, path1.x > 0, path1.y > 0)), 1.2f).SetEase(Ease.Linear);
        CopyAirPlane.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 1.2f);
        Vector3 ZhongZhuan = 返回中转点(path1,targetRectTr);
        CopyAirPlane.transform.DOMove( ZhongZhuan+new Vector3(0, 0, -150), 1.2f).SetEase(Ease.Linear).OnComplete((() =>
        {
            Vector3 path2 = targetRectTr.transform.position - ZhongZhuan ;
            float zAngle2 = Vector3.Angle(path2.normalized, Vector3.up);

            CopyAirPlane.transform.DOLocalRotate(new Vector3(0, 0, 
	            返回真实的角度旋转(zAngle2, path2.x > 0, path2.y > 0)), 0.4f).SetEase(Ease.Linear);
            CopyAirPlane.transform.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.45f);
            CopyAirPlane.transform.DOMove( targetRectTr.transform.position+new Vector3(0, 0, -150), 0.5f).SetEase(Ease.Linear).OnComplete((() =>
            {
                GameObject huojian = (GameObject)Instantiate(Resources.Load("Prefabs/Hexagon/BoomEffect"));
                huojian.transform.SetParent(transform);
                huojian.transform.localScale = Vector3.one;
                huojian.transform.position = new Vector3(targetRectTr.position.x,
	                targetRectTr.position.y, 0);
                huojian.transform.localPosition = new Vector3(huojian.transform.localPosition.x,
	                huojian.transform.localPosition.y, -100);
                huojian.transform.eulerAngles = new Vector3(-75, 0, 0);

                huojian.transform.GetChild(0).GetComponent<Renderer>().material.SetColor("Albedo",newC);
                huojian.transform.GetChild(0).GetComponent<Renderer>().material.color=newC;
                UnityEngine.Object.Destroy(huojian, 2f);
                GameObject endEffect = (GameObject) UnityEngine.Object.Instantiate(
	                Resources.Load("Prefabs/Hexagon/hebingjieshu"));
                endEffect.transform.SetParent(transform);
                endEffect.transform.position = new Vector3(targetRectTr.position.x,
	                targetRectTr.position.y, 0);
                endEffect.transform.localPosition = new Vector3(endEffect.transform.localPosition.x,
	                endEffect.transform.localPosition.y, -200);
                endEffect.transform.localScale = new Vector3(150f, 150, 150);
                endEffect.transform.localEulerAngles = new Vector3(90, 0, 0);
                UnityEngine.Object.Destroy(endEffect, 1f);
                                
                StrangeIocUtils.GetInstance<GameManager>().dispatcher
                    .Dispatch(HexagonGameView.Events.Vibrates);
                if (GameManager.AdPlaneButton != null)
                {
                    GameManager.AdPlaneButton.enabled = true;
                }
                CellGroupView cellgroup = UnityEngine.Object.FindObjectOfType<CellGroupView>();
                if (cellgroup != null)
                {
                    cellgroup.transform.parent.parent.parent.Find("BottomMask").GetComponent<Image>().enabled = false;
                }

                if (GameManager.AdPlaneButton != null)
                {
                    GameManager.AdPlaneButton.enabled = true;
                }
                CopyAirPlane.gameObject.SetActive(false);
                // Only the copy is destroyed; the tile's _airplaneImage is left as it was.
                Destroy(CopyAirPlane);
                animationCallBack.Invoke();
            }));
        }));

        targetRectTr.parent.GetComponent<CellView>().AimEffect();
    }
    
    /// <summary>
    ///特效.
    /// </summary>
    public void AimEffect()
    {
    }

    /// <summary>
    /// Midway point for a flight: halfway from this tile to the target, pushed sideways by 30% of
    /// the path length along a perpendicular. Example: path (200, 0) gives the tile position plus
    /// (100, 60), and path (100, 100) gives about plus (20, 80).
    /// </summary>
    private Vector3 返回中转点(Vector3 path,Transform tT=null)
    {

        // The target is tT when given, otherwise targetTrans, which RocketFly sets beforehand.
        Vector3 path1 = ((tT != null ? tT.position : targetTrans.position) - transform.position) * 0.5f;
        Vector3 vector = 返回路径向量的垂线(path);
        Vector3 res = (path1 + transform.position) + vector * path.magnitude * 0.3f;
        return res;
    }
    
   
    /// <summary>
    /// Returns a unit vector perpendicular to path in the xy plane, since (-y/x, 1) has a zero dot
    /// product with (x, y). Its y is positive, so the bend leans upward. A path with y 0 gets (0,
    /// 1, 0).
    /// </summary>
    private Vector3 返回路径向量的垂线(Vector3 path)
    {
        if (path.y == 0)
        {
            return new Vector3(0, 1, 0);
        }
        else
        {
            return new Vector3(-path.y / path.x, 1, 0).normalized;
        }
    }

    /// <summary>
    /// For the non-negative Vector3.Angle results passed here, this gives a signed z rotation from
    /// the up axis. Targets to the right get a negative angle, which turns clockwise, and others
    /// keep a positive one. Example: a path of (100, 100) is 45 from up and returns -45, while
    /// (-100, 100) stays 45.
    /// </summary>
    private float 返回真实的角度旋转(float angle, bool x正向, bool y正向)
    {
        float res = angle;
        if (x正向)
        {
            if (y正向)
            {
                res *= -1;
            }
            else
            {
                if (angle > 0)
                {
                    res *= -1;
                }
            }
        }
        else if (!y正向)
        {
            if (angle < 0)
            {
                res *= -1;
            }
        }
        else
        {
            if (angle < 0)
            {
                res *= -1;
            }
        }

        return res;
    }

    /// <summary>
    /// Returns a zero vector, so adding it leaves the midway point unchanged.
    /// </summary>
    private Vector3 返回到中转向量的增量(Vector3 目标路径向量)
    {
        return Vector3.zero;
    }
    /// <summary>
    /// Flies the tile's airplane image in a curve, up to the point from CalculatePos and then on to
    /// targetRectTr, before returning it to its stored anchor. Both tiles must sit under a Slot,
    /// since rows and columns come from there.
    /// </summary>
    public void PlayAirPlaneAnimation(RectTransform targetRectTr,System.Action animationCallBack)
    {
        Slot target = targetRectTr.GetComponentInParent<Slot>();
        
        Slot me = GetComponentInParent<Slot>();
        _airplaneImage.gameObject.SetActive(true);
        // dir holds the vertical and horizontal signs worked out from the two slots' rows and
        // columns.
        var dir = CheckTargetDirForMe(target, me);
        
        Vector3 origalFinalRot = targetRectTr.position - _airplaneImage.rectTransform.position;
        float beginAngle=Vector3.Angle(_airplaneImage.transform.up, origalFinalRot);
        Vector3 middlePoint=CalculatePos(dir, _airplaneImage.transform.position, targetRectTr.transform.position);
         Vector3 middlePath = middlePoint - _airplaneImage.transform.position;
        float middleAngle = Vector3.Angle(Vector3.up, middlePath);
        
        
        Vector3 pointerPath = targetRectTr.transform.position - middlePoint;
        float lastAngle = Vector3.Angle(Vector3.up, pointerPath);
        
        // Timeline: 0.3 s wait, 0.1 s turn to middleAngle, 2 s move to the midpoint, 0.3 s grow to
        // 1.5, 0.2 s wait, 0.2 s turn to lastAngle, 1 s move to the target and 0.3 s shrink to 1.
        // The callback then runs, about 4.4 s in all.
        Sequence rotateSeq = DOTween.Sequence();
        rotateSeq.AppendInterval(0.3f);
        rotateSeq.Append(_airplaneImage.rectTransform.DOLocalRotate(new Vector3(0,0,middleAngle), 0.1f, RotateMode.Fast).SetEase(Ease.Linear));
     
        rotateSeq.Append(_airplaneImage.rectTransform.DOMove(middlePoint, 2).SetEase(Ease.Linear));
        rotateSeq.Append(
            _airplaneImage.transform.DOScale(Vector3.one * 1.5f, 0.3f).SetEase(Ease.Linear));
        rotateSeq.AppendInterval(0.2f);
        rotateSeq.Append(_airplaneImage.transform.DOLocalRotate(new Vector3(0, 0, lastAngle), 0.2f)
            .SetEase(Ease.Linear));
        
        rotateSeq.Append(_airplaneImage.rectTransform.DOMove(targetRectTr.position, 1f)
            .SetEase(Ease.Linear).SetOptions(false));
        rotateSeq.Append(_airplaneImage.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.Linear));
        rotateSeq.AppendCallback((() =>
        {
            // The anchor captured in Start is restored before hiding, so the next flight or
            // BuildAirPlane starts from the home spot.
            _airplaneImage.rectTransform.anchoredPosition = AirplaneOrginalAnchorPos;
            _airplaneImage.gameObject.SetActive(false);
            animationCallBack.Invoke();
        }));
    }

    /// <summary>
    /// Swaps the goal marker for the airplane image without changing either one's position or
    /// tweens.
    /// </summary>
    public void BuildAirPlane()
    {
        _goalImage.gameObject.SetActive(false);
        _airplaneImage.gameObject.SetActive(true);
    }

    
    /// <summary>
    /// Returns the flight's midway point. All four branches reduce to the same expression: x moves
    /// distanceCount/4 of the way toward the target, and y moves 1.5 × distanceCount of the
    /// vertical gap away from it. Example with 0.5: origin (0, 0) and target (80, 200) give (10,
    /// -150).
    /// </summary>
    private Vector3 CalculatePos(System.Tuple<int,int> tuple, Vector2 origalPos,Vector2 targetPos)
    {
        if (tuple.Item1==1&&tuple.Item2==-1)
        {
            float halfY = origalPos.y - (targetPos.y - origalPos.y) / 2f*3f * distanceCount;
            return new Vector3(origalPos.x - (origalPos.x - targetPos.x) / 4f*distanceCount, halfY,0);
        }

        if (tuple.Item1==1&&tuple.Item2==1)
        {
            float halfY = origalPos.y - (targetPos.y - origalPos.y)/ 2f * 3f * distanceCount;
            return new Vector3(origalPos.x + (targetPos.x - origalPos.x) / 4f * distanceCount,halfY,0);
        }

        if (tuple.Item1==-1&&tuple.Item2==-1)
        {
            float halfY = origalPos.y+ (origalPos.y-targetPos.y)/2f*3f * distanceCount;
            
            return new Vector3(origalPos.x - (origalPos.x - targetPos.x) / 4f * distanceCount, halfY,0);
        }
        else
        {
            float halfY = origalPos.y+ (origalPos.y-targetPos.y)/2f*3f * distanceCount;
            return new Vector3(origalPos.x + (targetPos.x - origalPos.x) / 4f * distanceCount, halfY,0);
        }
        
    }

    /// <summary>
    /// Classifies the target slot relative to this one and returns (vertical, horizontal) signs.
    /// Item1 is 1 when the target row is lower-numbered, -1 when higher and 0 on the same row.
    /// Item2 is -1 for left and 1 for right. The same slot, or a pair that matches no branch,
    /// returns (0, 0). Each call also logs both positions and the result as errors.
    /// </summary>
    private System.Tuple<int,int> CheckTargetDirForMe(Slot target, Slot me)
    {
        Debug.LogErrorFormat("Target.Pos({0},{1})",target.row,target.col);
        Debug.LogErrorFormat("me.Pos({0},{1})",me.row,me.col);
        int lrValue = 0;
        int tbValue = 0;
            // For a target in a lower-numbered row, which side a same-column target counts as
            // depends on the row. With me.row 3 or more it counts as left, and with me.row below 3
            // as right. Row 3 satisfies both tests, and the first branch decides it.
            if (me.row>=3&&target.row < me.row && target.col <= me.col || me.row<=3&&target.row < me.row && target.col < me.col)
            {
                lrValue = -1;
                tbValue = 1;
            }
            else if (me.row>=3&&target.row < me.row && target.col > me.col || me.row<=3&&target.row < me.row && target.col >= me.col)
            {
                lrValue = 1;
                tbValue = 1;
            }
            else if (target.row>=3&&target.row > me.row && target.col < me.col || target.row<=3&&target.row > me.row && target.col <= me.col)
            {
                lrValue = -1;
                tbValue = -1;
            }
            else if (target.row>=3&&target.row > me.row && target.col <= me.col || target.row<3&&target.row > me.row && target.col > me.col)
            {
                lrValue = 1;
                tbValue = -1;
            }
            //中间排
            else if (target.row == me.row && target.col < me.col)
            {
                lrValue = -1;
                tbValue = 0;
            }
            else if (target.row == me.row && target.col > me.col)
            {
                lrValue = 1;
                tbValue = 0;
            }

            Debug.LogErrorFormat("tbValue = {0},lrValue = {1}",tbValue, lrValue);
            return new System.Tuple<int, int>(tbValue,lrValue);

    }

    public void airPlaneDG()
    {
    }
    #endregion

    #region 广告相关
    /// <summary>
    /// 添加广告的飞机点击响应事件.
    /// </summary>
    public void addClickFunction()
    {
        // Turns Bg into a clickable button for removal mode. It reuses or adds Bg's Button, drops
        // any Rigidbody2D and shows Bg's RawImage so it can be hit. The Number image stops
        // catching raycasts, so clicks reach Bg.
        Button thisClick;
        if(transform.Find("Bg").GetComponent<Button>()!=null)
        {
            thisClick=transform.Find("Bg").GetComponent<Button>();
            thisClick.enabled = true;
        }
        else
        {
         thisClick=transform.Find("Bg").gameObject.AddComponent<Button>();
        }

        if(GetComponent<Rigidbody2D>()!=null)
        {
            Destroy(GetComponent<Rigidbody2D>());
        }
        
       
        thisClick.onClick.RemoveAllListeners();
        
        thisClick.transform.GetComponent<RawImage>().enabled = true;
        // A click sends REMOVECLICKEVENT with this tile. The listeners are cleared first so only
        // this handler runs.
        thisClick.onClick.AddListener((() =>
        {
             StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(Event.REMOVECLICKEVENT,this);
        }));
        
        (transform.Find("Number").GetComponent<RawImage>()).raycastTarget = false;
    }

    public enum Event
    {
        /// <summary>
        ///点击移除事件.
        /// </summary>
        REMOVECLICKEVENT
        
    }
    
    /// <summary>
    /// True while this tile carries the clickable ad plane; AddAdPlaneClickFunction and its click
    /// handler set and clear it.
    /// </summary>
    public bool AirPlaneClickOn = false;

    /// <summary>
    /// Idle scale loop of the ad plane, kept so RocketFly and SecondRocketFly can stop it.
    /// </summary>
    private Tween airPlaneTween; 
    /// <summary>
    /// Arms the ad plane on this tile. The static GameManager.AdPlaneButton points at Bg's Button
    /// so flights can disable it. AirPlaneTimeCheckPass is reset here and stays false until a later
    /// timer sets it again.
    /// </summary>
    public void AddAdPlaneClickFunction()
    {
        // Returns early on a second call, so each arming creates one set of listeners and one idle
        // loop.
        if(AirPlaneClickOn==true)
            return;
        GameManager.AdPlaneIsOn=true;
        AirPlaneClickOn = true;
        if (transform.Find("Bg").GetComponent<Button>()==null)
        {
            transform.Find("Bg").gameObject.AddComponent<Button>();
        }
        HexagonGameMediator.AirPlaneTimeCheckPass = false;
        GameManager.AdPlaneButton =  transform.Find("Bg").GetComponent<Button>();
        transform.Find("Bg").GetComponent<Button>().enabled=true;
        transform.Find("Bg").GetComponent<RawImage>().enabled=true;
        // Alpha 0.01 keeps Bg nearly invisible while it still serves as the button graphic.
        transform.Find("Bg").GetComponent<RawImage>().color = new Color(1,1,1,0.01f);
        transform.Find("Bg").GetComponent<Button>().onClick.RemoveAllListeners();
        // A click disarms the plane, shows the BottomMask and sends PlayerEvent.AdPlane with this
        // tile. The button disables itself first, so further clicks are not handled.
        transform.Find("Bg").GetComponent<Button>().onClick.AddListener((() =>
        {
            transform.Find("Bg").GetComponent<Button>().enabled=false;
            AirPlaneClickOn = false;
            GameManager.AdPlaneButton=null;
            CellGroupView cellgroup = UnityEngine.Object.FindObjectOfType<CellGroupView>();
            if (cellgroup!=null)
            {
                cellgroup.transform.parent.parent.parent.Find("BottomMask").GetComponent<Image>().enabled = true;
            }
            
            StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(PlayerEvent.AdPlane,this);
        }));
        _airplaneImage.gameObject.SetActive(true);
        _airplaneImage.transform.localPosition=new Vector3(19.1f,28.1f,-102.8f);
        _airplaneImage.transform.localScale=new Vector3(1,1,1);
        _airplaneImage.transform.localEulerAngles=new Vector3(31.5f, 10.8f, 42.85f);
        // Scales between 1 and 0.7 every 0.8 s without end, and Yoyo makes it pulse back and
        // forth.
        airPlaneTween = _airplaneImage.gameObject.transform.DOScale(new Vector3(0.7f,0.7f,0.7f), 0.8f).SetLoops(-1, LoopType.Yoyo);

    }
    /// <summary>
    /// 移除点击函数.
    /// </summary>
    public void removeClickFunciton(CellView cellPressed)
    {
        if (transform.Find("Bg").GetComponent<Button>() != null)
        {
            transform.Find("Bg").GetComponent<Button>().onClick.RemoveAllListeners();
            transform.Find("Bg").GetComponent<Button>().enabled = false;
            transform.Find("Bg").GetComponent<RawImage>().enabled=false;
            // Clearing the Button also removed the ad listener, so the flag is reset and
            // AddAdPlaneClickFunction runs again to rebuild it. Without the reset, its early
            // return would skip the rebuild.
            if(AirPlaneClickOn==true)
            {
                AirPlaneClickOn = false;
                AddAdPlaneClickFunction();
            }
        }

        if (cellPressed != null)
        {
            
            // Only the pressed tile is hammered; other tiles just leave removal mode.
            if(cellPressed==this)
            {
                // When the hammered tile carries the ad plane, the plane is turned off and the
                // AdPlaneDelay timer restarts, as after a merge.
                if (AirPlaneClickOn)
                {
                    GameManager.AdPlaneIsOn = false;
                    GameManager.AdPlaneButton = null;
                    int runTime = StrangeIocUtils.GetInstance<GameDefManager>().GetGameOptionInt(1402);
                    Debug.LogFormat("开始为广告飞机检测运行倒计时--{0}",runTime);
                    ITimer timer=TimerManagerService.Instance.CreateOrRestartTimer(TimerId.AdPlaneDelay,runTime);
                    if(timer!=null)
                    {
                        timer.AddCompleteListener((() => {
                            Debug.LogFormat("开始为广告飞机检测运行倒计时结束");
                            HexagonGameMediator.AirPlaneTimeCheckPass=true;
                            }) );
                    }
                }
                // Hammer pose in the tile's local space, tilted -15 degrees. It swings to 18
                // degrees over 0.25 s with an accelerating InQuart ease.
                var hammerGo=(GameObject) Instantiate(Resources.Load("Prefabs/Hexagon/HammerPrefab"));
                hammerGo.transform.SetParent(transform);
                hammerGo.transform.localPosition=new Vector3(170,-134,-100);
                hammerGo.transform.localEulerAngles = new Vector3(0, 0, -15);

                hammerGo.transform.DOLocalRotate(new Vector3(0, 0, 18), .25f, RotateMode.Fast).SetEase(Ease.InQuart).OnComplete((() =>
                {
                    GameObject endEffect = (GameObject) UnityEngine.Object.Instantiate(
                        Resources.Load("Prefabs/Hexagon/hebingJieshu"));
                    endEffect.transform.SetParent(transform);
                    endEffect.transform.localPosition = new Vector3(0, 0,  -200);
                    endEffect.transform.localScale = new Vector3(250, 250, 250);
                    endEffect.transform.eulerAngles = new Vector3( 90, 0, 0);
                    // Reparented to the tile's parent after placement, so the effect survives this
                    // tile being destroyed below.
                    endEffect.transform.SetParent(transform.parent);
                    UnityEngine.Object.Destroy(endEffect, 1f);
                    //消失

                    var slot = GetComponentInParent<Slot>();
		            
                    // Board data is cleared before the view is destroyed, using the row and column
                    // of the Slot above this tile.
                    CellDataHexagonMapManager.ClearCellData(slot.row,slot.col);
                    EffectDestory();
                    AudioPlayer.Instance.PlayAudio(AudioClipName.Knock);
                }));



            }
            
        }
    }

    /// <summary>
    /// Plays a burst tinted with this tile's reward colour, then destroys the tile.
    /// </summary>
    public void EffectDestory()
    {
        RewardDef def= StrangeIocUtils.GetInstance<GameDefManager>().GetRewardById(num);
        Color reward;
        ColorUtility.TryParseHtmlString("#"+def.color,out reward);
        GameObject huojian = (GameObject)Instantiate(Resources.Load("Prefabs/Hexagon/BoomEffect"));
        huojian.transform.SetParent(transform);
        huojian.transform.localScale = Vector3.one;
        huojian.transform.localPosition = new Vector3(0,0,-100);
        huojian.transform.eulerAngles = new Vector3(-75, 0, 0);
        // Moving the burst to the parent keeps it alive for its 2 s after Destroy removes this
        // tile.
        huojian.transform.SetParent(transform.parent);
        huojian.transform.GetChild(0).GetComponent<Renderer>().material.SetColor("Albedo",reward);
        huojian.transform.GetChild(0).GetComponent<Renderer>().material.color=reward;
        UnityEngine.Object.Destroy(huojian, 2f);
        Destroy();
    }

    #endregion

    #region Model

    /// <summary>
    /// Lifts the model to local z -50 and turns it to (265, 56, 96) over 0.3 s. AllReadyRotate
    /// makes repeated pointer-downs do nothing until ResetModel clears it.
    /// </summary>
    public void ModelRotateDG()
    {
        if (AllReadyRotate)
        {
            return;
        }
        
        // A pending 0.05 s reset tween would otherwise finish after this lift, snap the model back
        // and clear AllReadyRotate.
        if (CancelRotateTween != null)
        {
            CancelRotateTween.Kill(false);
        }

        CancelRotateTween = null;
        
        AllReadyRotate = true;
        Model.transform.localPosition = new Vector3(0, 0, -50);
        RotateTween = Model.transform.DOLocalRotate(new Vector3(265, 56, 96), 0.3f, RotateMode.Fast);
    }

    /// <summary>
    /// Undoes ModelRotateDG. With noDG false, the model turns back over 0.05 s and AllReadyRotate
    /// clears when that tween completes. With noDG true, everything snaps at once and the tile
    /// itself also returns to local zero.
    /// </summary>
    public void ResetModel(bool noDG = false)
    {
        if (RotateTween != null)
        {
            RotateTween.Kill(false);
        }

        RotateTween = null;

        if (!noDG)
        {
            Model.transform.localPosition = new Vector3(0, 0, 0);
        }
        else
        {
            Model.transform.localPosition = new Vector3(0, 0, 0);
        }

        if (!noDG)
        {
            // Stored so a new lift can kill it before it clears AllReadyRotate.
            CancelRotateTween = Model.transform.DOLocalRotate(new Vector3(-90, 180, 0), 0.05f, RotateMode.Fast).OnComplete((() => { AllReadyRotate = false; }));
        }
        else
        {
            AllReadyRotate = false;
            Model.transform.localEulerAngles = new Vector3(-90, 180, 0);
        }

        if (noDG)
        {
            transform.localPosition=new Vector3(0,0,0);
        }

    }
    #endregion

    #region 旋转函数

    /// <summary>
    /// Mesh model that shows the number; its first child holds the number sprite. Its resting angle
    /// is (-90, 180, 0).
    /// </summary>
    public Transform Model;
    private int ModelSetNumber;
    /// <summary>
    /// Model transform that Update spins during a merge; it is null when idle.
    /// </summary>
    public Transform copyCat;
    /// <summary>
    /// Update spins only while this is true and copyCat is set.
    /// </summary>
    public bool CheckBack;
    private bool CopyCatisBack;

    /// <summary>
    /// Lifts every tile in the same CellGroupView while the pointer is down. The hand prefab is
    /// destroyed on each press, even when the lift is skipped.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        StrangeIocUtils.GetInstance<PopupMediator>().GetPanel<HexagonGameView>(PanelKeys.HexagonGame).DestroyHandPrefab();
        // Tiles already placed on the board have a different parent and do not lift.
        if(transform.parent.GetComponent<CellGroupView>()==null)
        {
            return;
        }
        if (RotateCellDataManager.isDrag == true)
        {
            return;
        }
        
       if (pointDownClickStateOn)
       {
           for (int i = 0; i < transform.parent.childCount; i++)
           {
                if (transform.parent.GetChild(i).GetComponent<CellView>() != null)
	            {
	        	    transform.parent.GetChild(i).GetComponent<CellView>().ModelRotateDG();
	            }
           }
       }
    }

    /// <summary>
    /// Mirror of OnPointerDown: resets every sibling model with the animated 0.05 s return. It is
    /// skipped during a drag or when the tile is not in a group.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (RotateCellDataManager.isDrag==true)
        {
	        return;
        }
        
        if(transform.parent.GetComponent<CellGroupView>()==null)
        {
	        return;
        }
        if (pointDownClickStateOn)
        {
	        for (int i = 0; i < transform.parent.childCount; i++)
	        {
		        if (transform.parent.GetChild(i).GetComponent<CellView>() != null)
		        {
			        transform.parent.GetChild(i).GetComponent<CellView>().ResetModel();
		        }
		        
	        }
        }
    }
    #endregion


    #region 播放清空效果
    
    /// <summary>
    /// Spawns the merge-end effect at this tile at z -200 and scale 300, removed after 1 s.
    /// </summary>
    public void PlayClearEffect()
    {
	    GameObject endEffect = (GameObject) UnityEngine.Object.Instantiate(
		    Resources.Load("Prefabs/Hexagon/hebingjieshu"));
	    endEffect.transform.SetParent(transform);
	    endEffect.transform.position = new Vector3( transform.position.x,
		    transform.position.y, -200);
	    endEffect.transform.localScale = new Vector3(300, 300, 300  );
	    endEffect.transform.localEulerAngles = new Vector3(90, 0, 0);
	    UnityEngine.Object.Destroy(endEffect, 1f);
    }

    #endregion
  
  
    #region 特效
    
    /// <summary>
    /// Scatter effect placed 200 units in front of the tile's own z, unlike the burst below, which
    /// uses absolute z -200.
    /// </summary>
    private void fasanEffect( )
    {
	    GameObject effect = (GameObject) Instantiate(Resources.Load("Prefabs/Hexagon/fasan"));
	    effect.transform.SetParent(transform);
	    effect.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z-200);
	    effect.transform.localScale = new Vector3(300, 300, 300);
	    effect.transform.localEulerAngles = new Vector3(90, 0, 0);
	    Destroy(effect, 1f);
    }
     
    /// <summary>
    /// Burst used by SetModel when effects are on; scale 150, destroyed after 1 s.
    /// </summary>
    private void qibaoEffect( )
    {
	    GameObject effect = (GameObject) Instantiate(Resources.Load("Prefabs/Hexagon/hebingJieshu"));
	    effect.transform.SetParent(transform);
	    effect.transform.position = new Vector3(transform.position.x, transform.position.y, -200);
	    effect.transform.localScale = new Vector3(150f, 150, 150);
	    effect.transform.localEulerAngles = new Vector3(90, 0, 0);
	    Destroy(effect, 1f);
    }
     
    /// <summary>
    /// Wave ring 100 units in front of the tile, at scale 300, kept for 2 s.
    /// </summary>
    private void waveEffect( )
    {
	    GameObject waveEffect = (GameObject) Instantiate(Resources.Load("Prefabs/Hexagon/wave"));
	    waveEffect.transform.SetParent(transform);
	    waveEffect.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z-100);
	    waveEffect.transform.localScale = new Vector3(300f, 300, 300);
	    waveEffect.transform.localEulerAngles = Vector3.zero;
	    Destroy(waveEffect, 2f);
    }
    #endregion
}
