using strange.extensions.context.impl;

namespace RedGift {
    /// <summary>
    /// Adds the red gift module to a context: its properties, the game server link, the managers,
    /// the view group's mediator and the setup command.
    /// </summary>
    public class RedGiftConfiguration {
        public void DoContextConfig(MVCSContext context) {
            context.injectionBinder.Bind<RedGiftProperties>().ToValue(Mmo.Env.GetProperties<RedGiftProperties>());

            // 服务器地址取自配置
            Ball2kMessageSender messageSender = new Ball2kMessageSender();
            messageSender.serverAddress = Mmo.Env.sharedInstance["red-gift.server-address"];
            context.injectionBinder.Bind<Ball2kMessageSender>().ToValue(messageSender);

            // One instance serves both keys; it is injected on first use.
            RedGiftManager redGiftManager = new RedGiftManager();
            context.injectionBinder.Bind<RedGiftManager>().ToValue(redGiftManager);
            context.injectionBinder.Bind<IGpvOptionManager>().ToValue(redGiftManager);
            context.injectionBinder.Bind<RedGiftWechatManager>().ToSingleton();

            context.mediationBinder.Bind<RedGiftView>().To<RedGiftMediator>();
            context.commandBinder.Bind(RedGiftEvents.CommandSetup).To<RedGiftCommand>();
        }
    }
}
