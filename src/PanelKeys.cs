/*
 * Keys naming each UI panel; their order fixes the numeric values, starting with Hall at 0.
 */
using UnityEngine;

/// <summary>
/// 面板名字
/// </summary>
public enum PanelKeys
{
    Hall,
    CoinAdd,
    Mission,
    MissionResult,
    Band,
    HexagonGame,
    HexagonGameOver,
    Shop,
    Wheel,
    LevelUp,
    RestartGame,
    GameAccess,
    Setting,
    Debug,
    DemoAds,
    FullLevelUI
}
