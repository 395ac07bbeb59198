/*
 * Keeps local key-value data in an in-memory dictionary; each set stores the value and then runs
 * saveLocalData.
 */
using System.Collections.Generic;
using LitJson;

public class GameDataManager
{
    public object getLocalDataItem(string key)
    {
        // The dictionary indexer throws KeyNotFoundException for a key that was never set.
        return _localData[key];
    }

    public void setLocalDataItem(string key, object value)
    {
        _localData[key] = value;
        saveLocalData();
    }

    void saveLocalData()
    {
        JsonMapper.ToJson(_localData);       
    }

    private IDictionary<string, object> _localData = new Dictionary<string, object>();
}
