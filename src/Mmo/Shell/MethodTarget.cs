using System.Reflection;
namespace Mmo.Shell
{
    /// <summary>
    /// A console command: a public method and the command bean it runs on.
    /// </summary>
    public class MethodTarget
    {
        public object bean { get; }
        public MethodInfo method { get; }

        public MethodTarget(object bean, MethodInfo method)
        {
            this.bean = bean;
            this.method = method;
        }
    }
}
