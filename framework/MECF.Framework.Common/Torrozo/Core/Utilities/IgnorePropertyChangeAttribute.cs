using System;

namespace Torrozo.Core.Utilities
{
    /// <summary>
    /// Marks a property that a page does not announce as changed after each poll.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnorePropertyChangeAttribute : Attribute
    {
    }
}
