namespace Mmo
{
    /// <summary>
    /// A named set of properties; Env asks its sources from the last to the first.
    /// </summary>
    public abstract class PropertySource
    {
        public string name { get; }

        protected PropertySource(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Null when this source has no such key.
        /// </summary>
        public abstract string GetProperty(string key);
    }
}
