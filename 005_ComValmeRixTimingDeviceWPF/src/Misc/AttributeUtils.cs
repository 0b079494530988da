using System;

namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
    /// <summary>
    /// Reads the attributes on an enum member (the wizard's page-ID attributes).
    /// </summary>
    public static class AttributeUtils
    {
        /// <summary>
        /// The attribute of type T (or one derived from it) on the member enum_value names, or null.
        /// </summary>
        public static T Get_Attribute<T>(object enum_value) where T : Attribute
        {
            if (enum_value == null)
                return null;
            var field = enum_value.GetType().GetField(enum_value.ToString());
            if (field == null)
                return null;
            return (T)Attribute.GetCustomAttribute(field, typeof(T));
        }
    }
}
