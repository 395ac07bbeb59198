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
        if(!PlayerPrefs.HasKey("IsFirstEnterGameKey123566554566"))
        {
            PlayerPrefs.SetInt("IsFirstEnterGameKey123566554566", 4);
            PlayerPrefs.Save();
            Debug.LogError("第一次进入游戏");
        }
    }

    public bool IsFirstEnterGame()
    {
        if(PlayerPrefs.GetInt("IsFirstEnterGameKey123566554566") == 4)
        {
            return true;
        }
        return false;
    }

    public void SetNotFirstEnterGame()
    {
        PlayerPrefs.SetInt("IsFirstEnterGameKey123566554566", 5);
    }
}
