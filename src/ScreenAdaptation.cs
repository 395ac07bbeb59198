using UnityEngine;

/// <summary>
/// Screen adaptation of the panels' ScreenAdaption_* groups. Panels are laid out for the canvas's
/// reference resolution, which the canvas scaler keeps, so the groups stay where the prefab puts
/// them.
/// </summary>
public class ScreenAdaptation
{
    private static ScreenAdaptation _instance;
    public static ScreenAdaptation Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ScreenAdaptation();
            }
            return _instance;
        }
    }

    public void Init()
    {
        Debug.LogFormat("[ScreenAdaptation] aspect {0}", (float)Screen.width / Screen.height);
    }
}
