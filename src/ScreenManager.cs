using UnityEngine;

/// <summary>
/// Screen information at start. The UI scales with the CanvasUI canvas, so nothing is resized here.
/// </summary>
public class ScreenManager
{
    private static ScreenManager _instance;
    public static ScreenManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ScreenManager();
            }
            return _instance;
        }
    }

    public void Initialize()
    {
        Debug.LogFormat("[ScreenManager] screen {0}x{1}", Screen.width, Screen.height);
    }
}
