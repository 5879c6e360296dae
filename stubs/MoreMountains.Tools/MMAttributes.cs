// Replacement for MoreMountains.Tools inspector attributes: markers only, nothing is drawn here.
using System;

namespace MoreMountains.Tools
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class MMReadOnlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public class MMInformationAttribute : Attribute
    {
        public enum InformationType { Error, Info, None, Warning }

        /// <summary>
        /// The message is discarded here, while the library shows it as an inspector help box.
        /// </summary>
        public MMInformationAttribute(string message, InformationType type, bool messageAfterProperty)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public class MMConditionAttribute : Attribute
    {
        public MMConditionAttribute(string conditionBoolean, bool hideInInspector = false)
        {
        }
    }
}
