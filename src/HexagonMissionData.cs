/*
 * Holds the current mission id, its score and up to three saved board layouts, each a sorted
 * dictionary from row to that row's saved cells. The setters ignore null or empty maps, so an
 * earlier layout stays in place. ClearData returns everything to a fresh state and takes the first
 * mission from GameDefManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.injector.api;
using UnityEngine;

[Serializable]
public class HexagonMissionData
{
    /// <summary>
    /// Stays -1 until SetMission or ClearData assigns a mission id.
    /// </summary>
    public int Mission { get; private set; } = -1;


    public int Score { get; private set; } = 0;

    public SortedDictionary<int, List<SaveData>> LateAccessMapData { get; private set; } = null;
    public SortedDictionary<int, List<SaveData>> FailedMapData { get; private set; } = null;

    public SortedDictionary<int, List<SaveData>> LastGameMapData { get; private set; } = null;


    public void SetLastGameMapData(SortedDictionary<int, List<SaveData>> lastGameMap)
    {
        if(lastGameMap == null || lastGameMap.Count == 0)return;
        LastGameMapData = lastGameMap;
    }

    public void SetFailedMapData(SortedDictionary<int, List<SaveData>> failedMapData)
    {
        if(failedMapData == null || failedMapData.Count == 0)return;
        FailedMapData = failedMapData;
        // Logs each saved cell, reading rows by keys 0 to Count-1.
        for (int i = 0; i < FailedMapData.Count; i++)
        {
            for (int j = 0; j < FailedMapData[i].Count; j++)
            {
                Debug.LogFormat("({0},{1}) == {2}",FailedMapData[i][j].row
                    ,FailedMapData[i][j].col ,FailedMapData[i][j].num);
            }
        }
    }

    public void SetLateAccessMapData(SortedDictionary<int, List<SaveData>> lateAccessMap)
    {
        if(lateAccessMap == null || lateAccessMap.Count == 0)return;
        LateAccessMapData = lateAccessMap;
    }

    public void SetScore(int score)
    {
        Score = score;
    }

    public void SetMission(int mission)
    {
        Mission = mission;
    }
    
    public void ClearData()
    {
        // Requires at least one mission definition, since First() throws on an empty sequence.
        Mission = StrangeIocUtils.GetInstance<GameDefManager>().GetAllMissionDef().First().id;
        if (LateAccessMapData != null)
        {
            // Clearing before nulling also empties the dictionary for any other holder of the same
            // reference.
            LateAccessMapData.Clear();
            LateAccessMapData = null;
        }
        if (FailedMapData != null)
        {
            FailedMapData.Clear();
            FailedMapData = null;
        }
        if (LastGameMapData != null)
        {
            LastGameMapData.Clear();
            LastGameMapData = null;
        }
        Score = 0;
    }
}
