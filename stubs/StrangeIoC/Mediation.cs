// Stand-in for StrangeIoC's mediation extension (strange.extensions.mediation.*).
using System;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.impl;
using UnityEngine;

namespace strange.extensions.mediation.api
{
    /// <summary>
    /// This stub offers only Bind; StrangeIoC's own IMediationBinder is a full binder with more
    /// members, such as Trigger.
    /// </summary>
    public interface IMediationBinder
    {
        strange.extensions.mediation.impl.MediationBinding Bind<T>();
    }
}

namespace strange.extensions.mediation.impl
{
    using strange.extensions.mediation.api;

    /// <summary>
    /// A view registers with its context when it wakes: it is injected, then gets the mediators
    /// bound to its exact type. Its mediators get OnRemove when it is destroyed.
    /// </summary>
    public class View : MonoBehaviour
    {
        protected virtual void Awake() { MVCSContext.ViewWoke(this); }

        // Registers here if a subclass's own Awake hid this one.
        protected virtual void Start() { MVCSContext.ViewWoke(this); }

        protected virtual void OnDestroy() { MVCSContext.ViewDestroyed(this); }
    }

    /// <summary>
    /// Only OnRegister and OnRemove are offered here; StrangeIoC's own Mediator also has
    /// PreRegister, OnEnabled and OnDisabled hooks, which this stub does not have or call.
    /// </summary>
    public class Mediator : MonoBehaviour
    {
        public virtual void OnRegister() { }
        public virtual void OnRemove() { }
    }

    public class EventMediator : Mediator
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }
    }

    public class MediationBinding
    {
        internal readonly List<Type> mediators = new List<Type>();

        public MediationBinding To<T>() where T : Mediator
        {
            if (!mediators.Contains(typeof(T))) mediators.Add(typeof(T));
            return this;
        }
    }

    public class MediationBinder : IMediationBinder
    {
        internal sealed class ViewState
        {
            public bool registered, injected;
            public List<Mediator> mediators;
        }

        // Kept outside the component, so a cloned view starts unregistered.
        internal static readonly System.Runtime.CompilerServices.ConditionalWeakTable<View, ViewState> states =
            new System.Runtime.CompilerServices.ConditionalWeakTable<View, ViewState>();

        private readonly Dictionary<Type, MediationBinding> _bindings = new Dictionary<Type, MediationBinding>();
        private readonly InjectionBinder _injectionBinder;

        internal MediationBinder(InjectionBinder injectionBinder) { _injectionBinder = injectionBinder; }

        public MediationBinding Bind<T>()
        {
            if (!_bindings.TryGetValue(typeof(T), out var b)) _bindings[typeof(T)] = b = new MediationBinding();
            return b;
        }

        /// <summary>Injects the views and the views below them (active or not), then mediates the views.</summary>
        internal void Register(List<View> views)
        {
            foreach (var v in views) InjectTree(v.transform);
            foreach (var v in views) Mediate(v);
        }

        private void InjectTree(Transform t)
        {
            var v = t.GetComponent<View>();
            if (v != null)
            {
                var s = states.GetOrCreateValue(v);
                if (!s.injected)
                {
                    s.injected = true;
                    _injectionBinder.Inject(v);
                }
            }
            for (int i = 0; i < t.childCount; i++) InjectTree(t.GetChild(i));
        }

        private void Mediate(View v)
        {
            var s = states.GetOrCreateValue(v);
            if (s.mediators != null) return;
            s.mediators = new List<Mediator>();
            if (!_bindings.TryGetValue(v.GetType(), out var b)) return;
            foreach (var type in b.mediators)
            {
                var m = (Mediator)v.gameObject.AddComponent(type);
                _injectionBinder.Inject(m, v.GetType(), v);
                s.mediators.Add(m);
                m.OnRegister();
            }
        }
    }
}
