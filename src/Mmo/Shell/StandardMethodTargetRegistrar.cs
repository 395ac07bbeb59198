using System.Collections.Generic;
using System.Reflection;
namespace Mmo.Shell
{
    /// <summary>
    /// Registers the public methods each command bean declares (not property accessors) under the method
    /// name; a later bean's method replaces an earlier one of the same name.
    /// </summary>
    public class StandardMethodTargetRegistrar
    {
        private readonly List<object> _commandBeans = new List<object>();

        public void AddCommandBean(object bean)
        {
            _commandBeans.Add(bean);
        }

        public void Register(IDictionary<string, MethodTarget> commands)
        {
            foreach (var bean in _commandBeans)
            {
                var methods = bean.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                foreach (var method in methods)
                {
                    if (!method.IsSpecialName)
                    {
                        commands[method.Name] = new MethodTarget(bean, method);
                    }
                }
            }
        }
    }
}
