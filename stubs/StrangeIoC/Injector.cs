// Stand-in for StrangeIoC's injection binder (strange.extensions.injector.*).
using System;
using System.Collections.Generic;
using System.Reflection;
using strange.extensions.injector.impl;

namespace strange.extensions.injector.api
{
    public interface IInjector
    {
        /// <summary>Fills the [Inject] members of target, then runs its [PostConstruct] methods.</summary>
        object Inject(object target);
    }

    public interface IInjectionBinder
    {
        InjectionBinding Bind<T>();
        T GetInstance<T>();
        T GetInstance<T>(object name);
    }
}

namespace strange.extensions.injector.impl
{
    using strange.extensions.injector.api;

    /// <summary>One binding: key type (+ name) to a type to create, a singleton, or a value.</summary>
    public class InjectionBinding
    {
        internal Type key, type;
        internal object name, value;
        internal bool singleton, hasValue;

        public InjectionBinding To<T>() { type = typeof(T); return this; }
        public InjectionBinding ToValue(object o) { value = o; hasValue = true; return this; }
        public InjectionBinding ToSingleton() { singleton = true; return this; }
        public InjectionBinding ToName(object n) { name = n; return this; }
    }

    public class InjectionBinder : IInjectionBinder, IInjector
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private readonly List<InjectionBinding> _bindings = new List<InjectionBinding>();
        // Bound instances (values and singletons) are injected once, even when bound under several keys.
        private readonly HashSet<object> _injected = new HashSet<object>(ReferenceEqualityComparer.Instance);

        public InjectionBinding Bind<T>()
        {
            var b = new InjectionBinding { key = typeof(T), type = typeof(T) };
            _bindings.Add(b);
            return b;
        }

        public T GetInstance<T>() { return (T)GetInstance(typeof(T), null); }
        public T GetInstance<T>(object name) { return (T)GetInstance(typeof(T), name); }

        private object GetInstance(Type type, object name)
        {
            // The last binding for a key wins.
            var b = _bindings.FindLast(x => x.key == type && Equals(x.name, name));
            // StrangeIoC throws its own InjectionException for an unbound key; this stub throws
            // InvalidOperationException.
            if (b == null)
                throw new InvalidOperationException("StrangeIoC: no binding for " + type.FullName + (name == null ? "" : " named " + name));
            if (b.hasValue)
            {
                if (b.value != null && _injected.Add(b.value)) Inject(b.value, null, null);
                return b.value;
            }
            // StrangeIoC can inject constructor parameters; this stub uses the parameterless
            // constructor only, so a bound type without one makes Activator throw.
            var o = Activator.CreateInstance(b.type);
            if (b.singleton)
            {
                // Stored before injection, so dependencies that point back at it get this instance.
                b.value = o;
                b.hasValue = true;
                _injected.Add(o);
            }
            return Inject(o, null, null);
        }

        public object Inject(object target) { return Inject(target, null, null); }

        /// <summary>Injects target; an unnamed member of exactly viewType gets viewValue (a mediator's view).</summary>
        internal object Inject(object target, Type viewType, object viewValue)
        {
            var seen = new HashSet<string>();
            for (var t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var p in t.GetProperties(Members))
                {
                    var a = p.GetCustomAttribute<InjectAttribute>();
                    if (a != null && seen.Add(p.Name)) p.SetValue(target, Resolve(p.PropertyType, a.name, viewType, viewValue));
                }
                foreach (var f in t.GetFields(Members))
                {
                    var a = f.GetCustomAttribute<InjectAttribute>();
                    if (a != null && seen.Add(f.Name)) f.SetValue(target, Resolve(f.FieldType, a.name, viewType, viewValue));
                }
            }
            // StrangeIoC orders PostConstruct methods by a priority argument; this stub's
            // attribute takes none, so the methods run in reflection order.
            foreach (var m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                if (Attribute.IsDefined(m, typeof(PostConstructAttribute), true)) m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            return target;
        }

        private object Resolve(Type type, object name, Type viewType, object viewValue)
        {
            if (name == null && viewType != null && type == viewType) return viewValue;
            return GetInstance(type, name);
        }
    }
}
