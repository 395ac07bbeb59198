/// <summary>
/// Registers each panel with the view registry as a PanelKeys entry, the view type and a prefab
/// path, for example Prefabs/Hexagon/Shop for the shop. AppContext calls this once during
/// mapBindings, right after binding the ViewFactory instance as the ViewRegistry, so all ten panels
/// are registered in that one object.
/// </summary>
public class ViewCfg
{
    public static void DoConfig(ViewRegistry registry)
    {
        registry.AddViewDef(PanelKeys.Debug, typeof(DebugView), "Prefabs/DebugPanel");
        registry.AddViewDef(PanelKeys.DemoAds, typeof(DemoAdsView), "Prefabs/DemoAdsPanel");
        registry.AddViewDef(PanelKeys.HexagonGame, typeof(HexagonGameView), "Prefabs/Hexagon/HexagonGamePanel");
        registry.AddViewDef(PanelKeys.HexagonGameOver, typeof(HexagonGameOverView), "Prefabs/Hexagon/HexagonGameGameOver");
        registry.AddViewDef(PanelKeys.RestartGame, typeof(HexagonRestartGamePanelView), "Prefabs/Hexagon/HexagonGameRestartPanel");
        registry.AddViewDef(PanelKeys.LevelUp, typeof(HexagonLevelUpView), "Prefabs/Hexagon/HexagonGameUpDatePanel");
        registry.AddViewDef(PanelKeys.GameAccess, typeof(HexagonGameAccessPanel), "Prefabs/Hexagon/HexagonGameAccessPanel");
        registry.AddViewDef(PanelKeys.Wheel, typeof(HexagonWheelOfFortuneView), "Prefabs/Hexagon/WheelOfFortune");
        registry.AddViewDef(PanelKeys.Setting, typeof(HexagonSettingView), "Prefabs/Hexagon/HexagonGameSetting");
        registry.AddViewDef(PanelKeys.Shop, typeof(HexagonShopView), "Prefabs/Hexagon/Shop");
    }
}
