/*
 * Keeps one lazily created instance that records in PlayerPrefs whether the player is entering the
 * game for the first time. InitFirstEnterGame stores the first-enter value, IsFirstEnterGame
 * compares the stored value against it, and SetNotFirstEnterGame replaces it.
 */
using UnityEngine;

public class FirstGameManager
{
    private static FirstGameManager _instance;

    public static FirstGameManager Instance
    {
        get {
            if (_instance == null)
            {
                _instance = new FirstGameManager();
            }
            return _instance;
        }
    }

    public void InitFirstEnterGame()
    {
        // Writes only when the key is absent, so calling this again does not undo an earlier
        // SetNotFirstEnterGame.
        if(!PlayerPrefs.HasKey(GameConst.IsFirstEnterGameKey))
        {
            PlayerPrefs.SetInt(GameConst.IsFirstEnterGameKey, GameConst.FirstEnterGameKeyValue);
            PlayerPrefs.Save();
            Debug.LogError("第一次进入游戏");
        }
    }

    public bool IsFirstEnterGame()
    {
        if(PlayerPrefs.GetInt(GameConst.IsFirstEnterGameKey) == GameConst.FirstEnterGameKeyValue)
        {
            return true;
        }
        return false;
    }

    public void SetNotFirstEnterGame()
    {
        PlayerPrefs.SetInt(GameConst.IsFirstEnterGameKey, GameConst.NotFirstEnterGameKeyValue);
    }
}
