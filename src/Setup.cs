/*
 * HexagonViewDef ties a panel key to a prefab and a type name, which Type.GetType resolves on each
 * read of type and returns null for an unknown name. HexagonSetup publishes itself as a singleton
 * in Awake for asset lookups. It creates the SaveData timer in Start and maps debug keys to game
 * events in Update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class HexagonViewDef
{
    [SerializeField] public PanelKeys name;
    [SerializeField] public string typeName;
    [SerializeField] public GameObject prefab;

    public Type type { get { return Type.GetType(typeName); } }
}

public class HexagonSetup : MonoBehaviour
{
    public static HexagonSetup instance { get; private set; }
    public Texture2D[] colorSkins;
    public GameObject cellPrefab;
    public GameObject cellGroupPrefab;
    public GameObject[] cellGroupPrefabs;
    public GameObject chessboardNodePrefab;
    public Texture2D[] merageAgainSprites;
    public Sprite[] numberSprite;

    [SerializeField] public List<HexagonViewDef> viewDefinitions;

    public static bool _isGMOpen = false;
    public static int _MaxValue;

    void Awake()
    {
        instance = this;
    }


    void Start()
    {
        // If a timer is returned, each completion saves the player and the last game mission.
        ITimer timer = TimerManagerService.Instance.CreateTimer(TimerId.SaveData,10, true);
        if(timer != null)
        {
            timer.AddCompleteListener(delegate {
                StrangeIocUtils.GetInstance<HexagonPlayerManager>().SavePlayer();
                StrangeIocUtils.GetInstance<HexagonMissionManager>().SaveLastGameMission();
                });
        }
    }

    /// <summary>
    /// The else-if chain handles at most one key per frame, checked in the order F, R, Escape, A,
    /// B.
    /// </summary>
    void Update()
    {
        //Test measure
        if (Input.GetKeyDown(KeyCode.F))
        {
            StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(GameEventType.GameRevival);//广告复活
        }
        else if (Input.GetKeyDown(KeyCode.R))
        {
            StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(GameEventType.GameLateMissionAccess);//直接进行宝箱任务
        }
        else if (Input.GetKeyDown(KeyCode.Escape))//PC的返回键
        {
            //退出
            StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(GameEventType.ExitGame);
        }
        else if (Input.GetKeyDown(KeyCode.A))
        {
            StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(GameEventType.GameAccessRestart);
        }
        else if (Input.GetKeyDown(KeyCode.B))
        {
            // B deletes the saved player-data entry stored under GameConst.PlayerDataKey.
            PlayerPrefs.DeleteKey(GameConst.PlayerDataKey);
        }
    }
}
