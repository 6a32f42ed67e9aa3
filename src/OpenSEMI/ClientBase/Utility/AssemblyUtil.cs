using System;
using System.Linq;

namespace OpenSEMI.ClientBase.Utility
{
    public static class AssemblyUtil
    {
        /// <summary>
        /// The type of that full name in the loaded assemblies, or null.
        /// </summary>
        public static Type GetType(string typeName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null);
        }

        public static object CreateInstance(Type type)
        {
            return Activator.CreateInstance(type);
        }
    }
}
