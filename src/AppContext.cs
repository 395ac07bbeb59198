/*
 * Sets up the StrangeIoC context for the whole game. mapBindings first runs first-launch setup and
 * creates the save file. Next it sets the active environment profiles, and only then reads the
 * environment and binds it along with app properties, SDK, ads, game definitions, localization,
 * the view registry, managers, mediators and commands. The order matters because several steps
 * read what an earlier step bound, such as I18nCfg taking the GameDefManager from the injector.
 * postBindings then resolves a few singletons so they are built at launch.
 */
using System;
using DG.Tweening;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.implicitBind.api;
using strange.extensions.injector.api;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using RedGift;
using strange.extensions.implicitBind.impl;

public class AppContext : MVCSContext
{
    public AppContext(MonoBehaviour view) : base(view)
    {
    }

    /// <summary>
    /// AppContextView uses this overload with MANUAL_LAUNCH and calls Launch itself right after
    /// construction.
    /// </summary>
    public AppContext(MonoBehaviour view, ContextStartupFlags flags) : base(view, flags)
    {
    }
    /// <summary>
    /// Runs before Env.sharedInstance and GetProperties are read in mapBindings, so the profiles
    /// chosen by EnvCfg are already in place. It also registers the LitJson custom importers before
    /// GameDefManager.Initialize runs.
    /// </summary>
    private void BeforeMapBindings()
    {
        Mmo.Env.activeProfiles = EnvCfg.GetProfiles();
        LitJsonUtils.RegisterCustomImporter();
    }
    protected override void mapBindings()
    {
        // These two steps run before any bindings. EnsureSaveGameFile makes sure the save file
        // exists.
        FirstGameManager.Instance.InitFirstEnterGame();
        EnsureSaveGameFile();
        BeforeMapBindings();
        Mmo.IEnvironment env = Mmo.Env.sharedInstance;
        // Bound as a value, so every injection of IEnvironment gets this same shared instance.
        injectionBinder.Bind<Mmo.IEnvironment>().ToValue(env);
        injectionBinder.Bind<AppProperties>().ToValue(Mmo.Env.GetProperties<AppProperties>());
        //平台SDK
        injectionBinder.Bind<SdkManager>().ToSingleton();
      
        //广告
        var adsCfg= new AdsCfg();
        // env has to be set before Initialize, which reads the provider setting from it; an
        // unknown provider throws there and stops mapBindings.
        adsCfg.env = env;
        adsCfg.Initialize();
        injectionBinder.Bind<AdsServiceLike>().ToValue(adsCfg.adsService);
        
        //游戏配置
        var gameDefManager = new GameDefManager();
        // Initialized before binding, because GameOptions on the next lines is taken from it and
        // I18nCfg below reads its string items.
        gameDefManager.Initialize();
        injectionBinder.Bind<GameDefManager>().ToValue(gameDefManager);
        injectionBinder.Bind<GameOptions>().ToValue(gameDefManager.gameOptions);
        //本地化多语言
        var i18nCfg = I18nCfg.Create(Locale.SIMPLIFIED_CHINESE,injectionBinder.GetInstance<GameDefManager>());
        // The GameDefManager resolved for I18nCfg is the instance bound just above, so
        // localization texts come from the same loaded definitions.
        injectionBinder.Bind<MessageSourceAccessor>().ToValue(i18nCfg.MessageSourceAccessor).ToSingleton();
        
        //视图注册
        injectionBinder.Bind<ViewFactory>().ToSingleton();
        // ViewFactory is resolved once and that same object is then bound as ViewRegistry, so both
        // keys yield one instance, and ViewCfg registers the panels into it.
        var viewFactory = injectionBinder.GetInstance<ViewFactory>();
        injectionBinder.Bind<ViewRegistry>().ToValue(viewFactory);
        ViewCfg.DoConfig(injectionBinder.GetInstance<ViewRegistry>());
        
        //SoundController则用于播放背景音乐短暂的音乐音效。
        injectionBinder.Bind<SoundController>().ToSingleton();
        injectionBinder.Bind<PopupMediator>().ToSingleton();
        
        //player相关
        commandBinder.Bind(NotificationType.PlayerCommandSetup).To<PlayerCommand>();
        injectionBinder.Bind<HexagonPlayerManager>().ToSingleton();
        injectionBinder.Bind<HexagonMissionManager>().ToSingleton();
        injectionBinder.Bind<SettingManager>().ToSingleton();
        commandBinder.Bind(NotificationType.SettingCommandSetup).To<SettingCommand>();
        injectionBinder.Bind<HexagonViewFactory>().ToSingleton();

        
        ScreenManager.Instance.Initialize();
        ScreenAdaptation.Instance.Init();
      
        injectionBinder.Bind<GameManager>().ToSingleton();
        mediationBinder.Bind<HexagonGameView>().To<HexagonGameMediator>();
        commandBinder.Bind(NotificationType.HexagonCommandSetup).To<HexagonGameCommand>();
        mediationBinder.Bind<HexagonGameOverView>().To<HexagonGameOverMediator>();

        Debug.LogFormat("[AppContext] StartCommand");
        // Once makes StartCommand run only on the first START event; StrangeIoC drops the binding
        // after it fires.
        commandBinder.Bind(ContextEvent.START).To<StartCommand>().Once();

        Debug.LogFormat("[AppContext] StartCommand ...");
        mediationBinder.Bind<HexagonShopView>().To<HexagonShopMediator>();
        mediationBinder.Bind<HexagonWheelOfFortuneView>().To<HexagonWheelOfFortuneMediator>();  
        mediationBinder.Bind<HexagonGameAccessPanel>().To<HexagonGameAccessMediator>();
        mediationBinder.Bind<HexagonLevelUpView>().To<HexagonLevelUpMediator>();
        mediationBinder.Bind<HexagonRestartGamePanelView>().To<HexagonRestartGamePanelMediator>();
        mediationBinder.Bind<HexagonSettingView>().To<HexagonSettingMediator>();
        mediationBinder.Bind<BoxFullLevelNowCoinUIView>().To<BoxFullLevelNowCoinUIMediator>();
        
        //GM指令
        injectionBinder.Bind<GmManager>().ToSingleton();
        injectionBinder.Bind<GmPlayerHandler>().ToSingleton();
        injectionBinder.Bind<GmMetadataCommands>().ToSingleton();
        
        // Bound with To rather than ToSingleton, so StrangeIoC builds a new
        // DalrorenRedGiftListener for each injection.
        injectionBinder.Bind<RedGiftListenerLike>().To<DalrorenRedGiftListener>();
        var configuration = new RedGiftConfiguration();
        // Runs after the RedGiftListenerLike binding, so that binding already exists when the
        // configuration works on this context.
        configuration.DoContextConfig(this);
        mediationBinder.Bind<CoinAddView>().To<CoinAddMediator>();
        //Sdk命令
        commandBinder.Bind(NotificationType.SdkCommandSetup).To<SdkCommand>();




    }

    protected override void postBindings()
    {
        Debug.LogFormat("[AppContext] postBindingsStart ...");
        // Base postBindings runs first. The GetInstance calls after it only force creation, so
        // these singletons and the ads service are built at launch instead of on first injection.
        base.postBindings();
        injectionBinder.GetInstance<SdkManager>();
        injectionBinder.GetInstance<SoundController>();
        injectionBinder.GetInstance<AdsServiceLike>();
        injectionBinder.GetInstance<HexagonViewFactory>();
        Debug.LogFormat("[AppContext] postBindingsFinish ...");
    }
    /// <summary>
    /// Logs sample definition lookups with fixed ids; if a lookup returns null, the field access in
    /// the next log line throws.
    /// </summary>
    public void TestReadConfigDef(GameDefManager gameDefManager)
    {
        //获取奖励信息
        var rewardDef = gameDefManager.GetRewardByValue(2);
        Debug.LogFormat("积分为：{0},经验为{1},颜色为{2}", rewardDef.rewardExp, rewardDef.exp, rewardDef.color);
        //根据组Id获取数字配置
        var buildNumberDef = gameDefManager.GetBuildNumberById(7);
        Debug.LogFormat("groupId == {0}", buildNumberDef.groupId);
        //获取炸弹信息
        var buildShapeDef = gameDefManager.GetBuildShapeById(1);
        Debug.LogFormat("shapeId == {0}", buildShapeDef.shapeId);
        //根据组Id找随机数
        var randomNumId = gameDefManager.GetRandomNumByGroupId(5);
        Debug.LogFormat("产生的随机数为{0}", randomNumId);
        //获取玩家升级配置数据
        var playerLevelDef = gameDefManager.GetPlayerLevelDefByLevel(2);
        Debug.LogFormat("PlayerLevelDef 配置数据 升级经验 = {0}", playerLevelDef.LevelUpExp);
        //获取皮肤配置数据
        var skin = gameDefManager.GetSkinByID(1001);
        Debug.LogFormat("SkinDef 配置数据 展示图ShowImage = {0}", skin.ShowImage);
        //获取物品配置数据
        var shopItemDef = gameDefManager.GetShopItemDefByID(1001);
        Debug.LogFormat("ShopItemDef 配置数据 皮肤id = {0}", shopItemDef.SkinId);
        //商品价格配置数据
        var shopPriceDef = gameDefManager.GetShopPriceDefByBuyCount(2);
        Debug.LogFormat("ShopPriceDef 配置数据 Price = {0}", shopPriceDef.Price);
        // The turntable id is drawn at random first and then used to look up its definition, so
        // each call may log a different entry.
        var turnTableRandomId = gameDefManager.GetRandomTurnTableId();
        var turnTableDef = gameDefManager.GetTurnTableDefById(turnTableRandomId);
        Debug.LogFormat("TurnTableDef 配置数据 随机配置id = {0} 奖励数量 = {1}", turnTableRandomId, turnTableDef.Number);
    }
    /// <summary>
    /// FileTool.CreatFilePath is called on the path first. The file itself is created only when
    /// missing, and CreateText's writer is disposed at once, leaving an empty file with no open
    /// handle. An existing save is left untouched.
    /// </summary>
    private void EnsureSaveGameFile()
    {
        string path = HexagonMissionManager.SavePath;
        FileTool.CreatFilePath(path);
        if (!System.IO.File.Exists(path))
        {
            System.IO.File.CreateText(path).Dispose();
        }
    }
}
