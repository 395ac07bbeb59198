// Stand-in for StrangeIoC's command extension (strange.extensions.command.*).
using System;
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.impl;

namespace strange.extensions.command.api
{
    public interface ICommand
    {
        void Execute();
        void Retain();
        void Release();
    }

    public interface ICommandBinder
    {
        strange.extensions.command.impl.CommandBinding Bind(object evt);
    }
}

namespace strange.extensions.command.impl
{
    /// <summary>
    /// StrangeIoC's Command also has Fail, Cancel, sequence and pooling members; this stub has none
    /// of them, and Retain and Release only add it to or remove it from the binder's retained list.
    /// </summary>
    public class Command : ICommand
    {
        internal CommandBinder binder;

        public virtual void Execute() { }

        /// <summary>Keeps this command alive after Execute (e.g. while it listens for events).</summary>
        public void Retain() { binder?.retained.Add(this); }

        public void Release() { binder?.retained.Remove(this); }
    }

    public class EventCommand : Command
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }

        /// <summary>The event that triggered this command.</summary>
        public IEvent evt { get; set; }
    }

    public class CommandBinding
    {
        internal readonly List<Type> commands = new List<Type>();
        internal bool once;

        public CommandBinding To<T>() where T : Command { commands.Add(typeof(T)); return this; }

        /// <summary>Unbinds after the first run.</summary>
        public CommandBinding Once() { once = true; return this; }
    }

    /// <summary>Runs a fresh injected command for each event dispatched on the context dispatcher.</summary>
    public class CommandBinder : ICommandBinder
    {
        private readonly Dictionary<object, CommandBinding> _bindings = new Dictionary<object, CommandBinding>();
        private readonly InjectionBinder _injectionBinder;
        internal readonly List<Command> retained = new List<Command>();

        internal CommandBinder(InjectionBinder injectionBinder) { _injectionBinder = injectionBinder; }

        public CommandBinding Bind(object evt)
        {
            if (!_bindings.TryGetValue(evt, out var b)) _bindings[evt] = b = new CommandBinding();
            return b;
        }

        internal void Trigger(IEvent e)
        {
            if (!_bindings.TryGetValue(e.type, out var b)) return;
            if (b.once) _bindings.Remove(e.type);
            foreach (var type in b.commands.ToArray())
            {
                var c = (Command)Activator.CreateInstance(type);
                c.binder = this;
                if (c is EventCommand ec) ec.evt = e;
                _injectionBinder.Inject(c);
                c.Execute();
            }
        }
    }
}
