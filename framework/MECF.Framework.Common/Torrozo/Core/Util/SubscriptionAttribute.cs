using System;

namespace Torrozo.Core.Util
{
    /// <summary>
    /// Marks a property or field that is filled from the RT data of this key when the page polls.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class SubscriptionAttribute : Attribute
    {
        public SubscriptionAttribute(string key)
        {
            ModuleKey = key;
        }

        public string ModuleKey { get; private set; }
    }
}
