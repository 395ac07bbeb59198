// Stand-in for StrangeIoC's event dispatcher (strange.extensions.dispatcher.*).
using System;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace strange.extensions.dispatcher.api
{
    public interface IDispatcher
    {
        void Dispatch(object eventType);
        void Dispatch(object eventType, object data);
    }
}

namespace strange.extensions.dispatcher.eventdispatcher.api
{
    public delegate void EventCallback(IEvent payload);
    public delegate void EmptyCallback();

    public interface IEvent
    {
        object type { get; set; }
        object data { get; set; }
    }

    public interface IEventDispatcher : strange.extensions.dispatcher.api.IDispatcher
    {
        void AddListener(object evt, EventCallback callback);
        void AddListener(object evt, EmptyCallback callback);
        /// <summary>
        /// StrangeIoC also has a RemoveListener overload for EmptyCallback, plus HasListener and
        /// UpdateListener; this stub has none of them, so an EmptyCallback listener cannot be
        /// removed.
        /// </summary>
        void RemoveListener(object evt, EventCallback callback);
    }
}

namespace strange.extensions.dispatcher.eventdispatcher.impl
{
    internal sealed class TmEvent : IEvent
    {
        public object type { get; set; }
        public object data { get; set; }
    }

    /// <summary>
    /// Delivers events to listeners keyed by event type (enum value or string). The context
    /// dispatcher also hands every event to its command binder first.
    /// </summary>
    public class EventDispatcher : IEventDispatcher
    {
        private readonly Dictionary<object, List<Delegate>> _listeners = new Dictionary<object, List<Delegate>>();
        internal Action<IEvent> trigger;

        public void AddListener(object evt, EventCallback callback) { Add(evt, callback); }
        public void AddListener(object evt, EmptyCallback callback) { Add(evt, callback); }
        public void RemoveListener(object evt, EventCallback callback) { Remove(evt, callback); }

        public void Dispatch(object eventType) { Dispatch(eventType, null); }

        public void Dispatch(object eventType, object data)
        {
            var e = new TmEvent { type = eventType, data = data };
            trigger?.Invoke(e);
            if (!_listeners.TryGetValue(eventType, out var list)) return;
            // A copy, so listeners may add or remove listeners while this event is delivered.
            foreach (var d in list.ToArray())
            {
                if (d is EventCallback withEvent) withEvent(e);
                else ((EmptyCallback)d)();
            }
        }

        private void Add(object evt, Delegate d)
        {
            if (!_listeners.TryGetValue(evt, out var list)) _listeners[evt] = list = new List<Delegate>();
            if (!list.Contains(d)) list.Add(d);
        }

        private void Remove(object evt, Delegate d)
        {
            if (_listeners.TryGetValue(evt, out var list)) list.Remove(d);
        }
    }
}
