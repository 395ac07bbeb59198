// Stand-in for StrangeIoC's context extension (strange.extensions.context.*).
using System;
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.context.api
{
    public interface IContext
    {
        void Launch();
    }

    /// <summary>
    /// StrangeIoC also has MANUAL_MAPPING, which defers mapBindings; this stub has no such flag, so
    /// the constructor always maps.
    /// </summary>
    [Flags]
    public enum ContextStartupFlags
    {
        AUTOMATIC = 0,
        MANUAL_LAUNCH = 2,
    }

    public enum ContextEvent
    {
        START,
    }

    /// <summary>
    /// StrangeIoC also has CONTEXT, CONTEXT_VIEW and CROSS_CONTEXT_DISPATCHER keys; this stub has
    /// only the context dispatcher key.
    /// </summary>
    public enum ContextKeys
    {
        CONTEXT_DISPATCHER,
    }
}

namespace strange.extensions.context.impl
{
    /// <summary>Holds a context; destroying it forgets the context.</summary>
    public class ContextView : MonoBehaviour
    {
        public IContext context { get; set; }

        protected virtual void OnDestroy() { Context.Forget(this); }
    }

    public abstract class Context : IContext
    {
        /// <summary>The first context constructed; views outside any ContextView use it.</summary>
        public static IContext firstContext;

        internal static readonly List<Context> live = new List<Context>();
        // Views that woke before their context finished its bindings.
        internal static readonly List<View> pending = new List<View>();

        static Context()
        {
            StandIn.OnReset += () => { firstContext = null; live.Clear(); pending.Clear(); };
        }

        internal readonly MonoBehaviour contextView;

        /// <summary>Runs addCoreComponents, mapBindings and postBindings, then Launch unless MANUAL_LAUNCH.</summary>
        protected Context(MonoBehaviour view, ContextStartupFlags flags)
        {
            if (firstContext == null) firstContext = this;
            contextView = view;
            live.Add(this);
            addCoreComponents();
            mapBindings();
            postBindings();
            if ((flags & ContextStartupFlags.MANUAL_LAUNCH) == 0) Launch();
        }

        protected virtual void addCoreComponents() { }
        protected virtual void mapBindings() { }
        protected virtual void postBindings() { }
        public virtual void Launch() { }

        internal static void Forget(MonoBehaviour view)
        {
            live.RemoveAll(c => ReferenceEquals(c.contextView, view));
            if (firstContext is Context c && ReferenceEquals(c.contextView, view)) firstContext = null;
        }
    }

    public class MVCSContext : Context
    {
        private bool _ready;

        public MVCSContext(MonoBehaviour view) : this(view, ContextStartupFlags.AUTOMATIC) { }
        public MVCSContext(MonoBehaviour view, ContextStartupFlags flags) : base(view, flags) { }

        public IInjectionBinder injectionBinder { get; private set; }
        public ICommandBinder commandBinder { get; private set; }
        public IMediationBinder mediationBinder { get; private set; }

        /// <summary>The context's event bus; its events also trigger the bound commands.</summary>
        public IEventDispatcher dispatcher { get; private set; }

        /// <summary>
        /// StrangeIoC's MVCSContext also binds the context, its view and its binders for injection;
        /// this stub binds only IEventDispatcher, so injecting any of those throws.
        /// </summary>
        protected override void addCoreComponents()
        {
            var injection = new InjectionBinder();
            var commands = new CommandBinder(injection);
            var bus = new EventDispatcher();
            bus.trigger = commands.Trigger;
            injectionBinder = injection;
            commandBinder = commands;
            mediationBinder = new MediationBinder(injection);
            dispatcher = bus;
            injection.Bind<IEventDispatcher>().ToValue(bus).ToName(ContextKeys.CONTEXT_DISPATCHER);
            // An unnamed dispatcher is a fresh local one for each injection.
            injection.Bind<IEventDispatcher>().To<EventDispatcher>();
        }

        /// <summary>Mediates the views of this context that woke before it was ready.</summary>
        protected override void postBindings()
        {
            _ready = true;
            pending.RemoveAll(v => v == null);
            var mine = pending.FindAll(v => Find(v) == this);
            pending.RemoveAll(mine.Contains);
            ((MediationBinder)mediationBinder).Register(mine);
        }

        public override void Launch() { dispatcher.Dispatch(ContextEvent.START); }

        private static MVCSContext Find(View v)
        {
            for (var t = v.transform; t != null; t = t.parent)
                foreach (var c in live)
                    if (c.contextView != null && c.contextView.gameObject == t.gameObject) return c as MVCSContext;
            return firstContext as MVCSContext;
        }

        internal static void ViewWoke(View v)
        {
            var s = MediationBinder.states.GetOrCreateValue(v);
            if (s.registered) return;
            s.registered = true;
            var c = Find(v);
            if (c == null || !c._ready) pending.Add(v);
            else ((MediationBinder)c.mediationBinder).Register(new List<View> { v });
        }

        internal static void ViewDestroyed(View v)
        {
            pending.Remove(v);
            if (!MediationBinder.states.TryGetValue(v, out var s) || s.mediators == null) return;
            foreach (var m in s.mediators) m.OnRemove();
            s.mediators = null;
        }
    }
}
