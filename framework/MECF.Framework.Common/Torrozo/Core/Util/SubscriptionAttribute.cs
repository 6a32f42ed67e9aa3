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

    /// <summary>
    /// Marks a property whose object has [Subscription] members of its own, read under the
    /// module's name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SubscriptionModuleAttribute : Attribute
    {
        public SubscriptionModuleAttribute(string module)
        {
            Module = module;
        }

        public string Module { get; private set; }
    }
}
