/*
 * Holds the current mission's goal value and keeps mission progress in one binary save file. After
 * injection, Initialize subscribes to mission events and loads any saved HexagonMissionData into
 * MissionData. A StartMission event sets the goal. AccessMissionGoal reads the shared
 * LevelUpAndAccessGoal state from AccessGoalManager, moves the player's mission through
 * HexagonPlayerManager and dispatches MissionChanged with an AccessMission payload. Each Save
 * method copies the player's score and mission plus one board snapshot into MissionData and
 * rewrites the whole file, and the Get methods rebuild board dictionaries from those snapshots.
 */
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Rendering;

public class HexagonMissionManager
{
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }

    public HexagonMissionData MissionData { get; private set; }

    /// <summary>
    /// Written by StartMission events, by SetGoalValue and when a mission is passed; GoalValue only
    /// reads it.
    /// </summary>
    private int _goalValue;

    public int GoalValue
    {
        get
        {
            return _goalValue;
        }
        private set { }
    }

    /// <summary>
    /// 设置目标值
    /// </summary>
    public void SetGoalValue()
    {
        // Reads the goal from the definition of the player's current mission, so
        // HexagonPlayerManager must already have loaded its player data.
        _goalValue = StrangeIocUtils.GetInstance<GameDefManager>().GetMissionDefById(StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Mission).GoalValue;
    }

    /// <summary>
    /// Runs after StrangeIoC injection, so dispatcher is set by the time the listeners are added.
    /// </summary>
    [PostConstruct]
    public void Initialize()
    {
        dispatcher.AddListener(HexagonMissionTypeEvent.StartMission, OnStartMissionEvent);
        dispatcher.AddListener(HexagonMissionTypeEvent.AccessMissionGoal, OnAccessMissionGoalEvent);
        dispatcher.AddListener(HexagonMissionTypeEvent.NextMission, OnNextMissionEvent);

        // MissionData must exist before LoadMission, which copies saved fields into this instance
        // rather than replacing it.
        if(MissionData == null)
        {
            MissionData = new HexagonMissionData();
        }
        LoadMission();
    }

    private void OnNextMissionEvent(IEvent e)
    {
    }

    private void OnAccessMissionGoalEvent(IEvent e)
    {
        LevelUpAndAccessGoal levelUpAccessGoal = AccessGoalManager.LevelUpAndAccessGoal;
        // If no shared level-up state exists, passing the goal does nothing.
        if (levelUpAccessGoal == null) { return; }
        Debug.Log("过关逻辑");

        AccessMission accessMission;

        // 没到达最大关卡
        if (!StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.IsLastMission)
        {
            // The next mission's goal is read before UpdateMission moves the player there, and the
            // same value goes out in the MissionChanged payload.
            _goalValue = StrangeIocUtils.GetInstance<GameDefManager>().GetMissionDefById(StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.NextMission).GoalValue;
            Debug.LogFormat("下一关 = {0}，下一关目标值 = {1}", StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.NextMission, _goalValue);
            StrangeIocUtils.GetInstance<HexagonPlayerManager>().UpdateMission(StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.NextMission);
            accessMission = new AccessMission(levelUpAccessGoal.GoalPos, _goalValue, levelUpAccessGoal.IsLevelUp, false);
            dispatcher.Dispatch(HexagonMissionTypeEvent.MissionChanged, accessMission);
        }
        else
        {
            // 已经通过所有关卡
            Debug.Log("最后一关");
            // After the final mission the payload carries goal 0, no level-up and the last-mission
            // flag. Listeners receive it before the player is sent back to the first defined
            // mission.
            accessMission = new AccessMission(levelUpAccessGoal.GoalPos, 0, false, true);
            dispatcher.Dispatch(HexagonMissionTypeEvent.MissionChanged, accessMission);

            // 通关从头开始
            StrangeIocUtils.GetInstance<HexagonPlayerManager>().UpdateMission(StrangeIocUtils.GetInstance<GameDefManager>().GetAllMissionDef().First().id);
        }
    }

    private void OnStartMissionEvent(IEvent e)
    {
        // The event data must be a boxed int, or the cast throws.
        _goalValue = (int)e.data;
    }

    /// <summary>
    /// Empties MissionData and immediately overwrites the save file with that empty state.
    /// </summary>
    public void ClearMissionData()
    {
        MissionData.ClearData();
        // 保存游戏数据
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, MissionData);
        byte[] sGameData = ms.ToArray();
        ms.Close();
        ms.Dispose();
        File.WriteAllBytes(HexagonMissionManager.SavePath, sGameData);
        Debug.Log("保存关卡数据");
    }

    public static string SavePath // 保存关卡数据的文件存储路径
    {
        // The file sits under Application.persistentDataPath and holds BinaryFormatter output, not
        // text.
        get { return Application.persistentDataPath + "/" + "savegame.txt"; }
    }

    /// <summary>
    /// An empty file leaves MissionData as it was. When deserialising fails, a new
    /// HexagonMissionData is used and its values are copied in, so MissionData takes that object's
    /// starting values.
    /// </summary>
    public HexagonMissionData LoadMission()
    {
        byte[] bytes = File.ReadAllBytes(HexagonMissionManager.SavePath);
        HexagonMissionData data = null;

        if (bytes != null && bytes.Length != 0)
        {
            BinaryFormatter gameBf = new BinaryFormatter();
            MemoryStream gameMemory = new MemoryStream(bytes);
            gameMemory.Position = 0;
            gameMemory.Seek(0, SeekOrigin.Begin);
            try
            {
                data = gameBf.Deserialize(gameMemory) as HexagonMissionData;
            }
            catch (System.Exception ex)
            {
                // A save that cannot be read loads as no saved mission data.
                Debug.LogWarningFormat("Load mission data error {0}", ex.Message);
                data = new HexagonMissionData();
            }
            gameMemory.Close();
            gameMemory.Dispose();
            // Each saved field is copied into the existing MissionData instead of swapping the
            // object.
            MissionData.SetMission(data.Mission);
            MissionData.SetScore(data.Score);
            MissionData.SetFailedMapData(data.FailedMapData);
            MissionData.SetLastGameMapData(data.LastGameMapData);
            MissionData.SetLateAccessMapData(data.LateAccessMapData);
        }

        Debug.Log("读取关卡数据");
        return MissionData;
    }


    /// <summary>
    /// Stores the current board in the last-game slot together with the current score and mission.
    /// The failed and late-access slots keep what MissionData already holds, and the whole object
    /// is written out.
    /// </summary>
    public void SaveLastGameMission()
    {
        MissionData.SetScore(StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Score);
        MissionData.SetLastGameMapData(CellDataHexagonMapManager.SaveMapData());
        MissionData.SetMission(StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Mission);
        // 保存游戏数据
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, MissionData);
        byte[] sGameData = ms.ToArray();
        ms.Close();
        ms.Dispose();
        File.WriteAllBytes(HexagonMissionManager.SavePath, sGameData);
    }

    /// <summary>
    /// Same as SaveLastGameMission, but the board goes into the late-access slot.
    /// </summary>
    public void SaveLateAccessMission()
    {
        MissionData.SetScore(StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Score);
        MissionData.SetLateAccessMapData(CellDataHexagonMapManager.SaveMapData());
        MissionData.SetMission(StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Mission);
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, MissionData);
        byte[] sGameData = ms.ToArray();
        ms.Close();
        ms.Dispose();
        File.WriteAllBytes(HexagonMissionManager.SavePath, sGameData);
        Debug.Log("保存关卡数据");
    }

    /// <summary>
    /// Same as SaveLastGameMission, but the board goes into the failed slot.
    /// </summary>
    public void SaveGameFailedMission()
    {
        MissionData.SetScore(StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Score);
        MissionData.SetFailedMapData(CellDataHexagonMapManager.SaveMapData());
        MissionData.SetMission(StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Mission);
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, MissionData);
        byte[] sGameData = ms.ToArray();
        ms.Close();
        ms.Dispose();
        File.WriteAllBytes(HexagonMissionManager.SavePath, sGameData);
        Debug.Log("保存失败关卡数据");
    }

    public SortedDictionary<int, List<HexagonData<CellData>>> GetFailedMapData()
    {
        return GetMapData(MissionData.FailedMapData);
    }

    public SortedDictionary<int, List<HexagonData<CellData>>> GetLastGameMapData()
    {
        return GetMapData(MissionData.LastGameMapData);
    }

    public SortedDictionary<int, List<HexagonData<CellData>>> GetLateAccessMissionMapData()
    {
        return GetMapData(MissionData.LateAccessMapData);
    }

    /// <summary>
    /// Rebuilds board cells from saved entries. Each SaveData gives its row, col and num to a new
    /// HexagonData that holds a new CellData.
    /// </summary>
    private SortedDictionary<int, List<HexagonData<CellData>>> GetMapData(SortedDictionary<int, List<SaveData>> map)
    {
        // A null slot gives back null, not an empty map.
        if (map == null)
        {
            Debug.Log("SortedDictionary<int, List<SaveData>> map == null");
            return null;
        }
        SortedDictionary<int, List<HexagonData<CellData>>> loadMap = new SortedDictionary<int, List<HexagonData<CellData>>>();
        // Keys are read as 0 to Count-1, so the saved groups must be keyed from 0 with no gaps.
        // For example, keys 0, 1 and 2 give Count 3 and all three are read, but a missing key
        // makes map[i] throw.
        for (int i = 0; i < map.Count; i++)
        {
            if (!loadMap.ContainsKey(i))
            {

                loadMap[i] = new List<HexagonData<CellData>>();
            }

            for (int j = 0; j < map[i].Count; j++)
            {
                HexagonData<CellData> hexagon = new HexagonData<CellData>();
                hexagon.row = map[i][j].row;
                hexagon.col = map[i][j].col;
                hexagon.data = new CellData();
                hexagon.data.num = map[i][j].num;
                loadMap[i].Add(hexagon);
            }
        }
        return loadMap;
    }
}
