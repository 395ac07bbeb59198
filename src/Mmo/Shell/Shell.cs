using System;
using System.Collections.Generic;
using UnityEngine;
namespace Mmo.Shell
{
    /// <summary>
    /// GM console. Initialize lets every registrar fill the command table (command name -> method target).
    /// </summary>
    public class Shell
    {
        private readonly IDictionary<string, MethodTarget> _commands = new Dictionary<string, MethodTarget>();

        public event Action<IDictionary<string, MethodTarget>> Registrar;

        public IDictionary<string, MethodTarget> commands
        {
            get { return _commands; }
        }

        public void Initialize()
        {
            _commands.Clear();
            if (Registrar != null)
            {
                Registrar(_commands);
            }
            Debug.LogFormat("[Shell] {0} commands: {1}", _commands.Count, string.Join(", ", _commands.Keys));
        }
    }
}
