/*
 * StrangeIoC context for the red gift feature. mapBindings sets up JSON import, the listener
 * binding, environment profiles and the feature configuration; postBindings then sends
 * CommandSetup once all bindings exist.
 */
using strange.extensions.context.impl;
using UnityEngine;
using v2;

namespace RedGift
{
    public class RedGiftContext : MVCSContext
    {
        public RedGiftContext(MonoBehaviour view) : base(view)
        {
        }

        protected override void mapBindings()
        {
            LitJsonUtils.RegisterCustomImporter();
            injectionBinder.Bind<RedGiftListenerLike>().To<ExampleRedGiftListener>();

            // Profiles are assigned before the shared environment is bound and before the
            // configuration step runs.
            Mmo.Env.activeProfiles = EnvCfg.GetProfiles(false, AppChannelType.demo, AppBuildType.debug);
            injectionBinder.Bind<Mmo.IEnvironment>().ToValue(Mmo.Env.sharedInstance);
            
            new RedGiftConfiguration().DoContextConfig(this);
        }

        protected override void postBindings()
        {
            base.postBindings();
            // Sent after base.postBindings so handlers reached by CommandSetup can resolve every
            // binding made above.
            dispatcher.Dispatch(RedGiftEvents.CommandSetup);
        }

        private void InitializeLitJson()
        {
        }
    }
}
