using System;

namespace Torrozo.Core.Util
{
    /// <summary>
    /// One process-wide instance of T, created on first use.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static readonly Lazy<T> _instance = new Lazy<T>(() => new T());

        public static T Instance
        {
            get { return _instance.Value; }
        }
    }
}
