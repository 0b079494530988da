using System;

namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
    /// <summary>
    /// Reads the attributes on an enum member (the wizard's page-ID attributes).
    /// </summary>
    public static class AttributeUtils
    {
        /// <summary>
        /// The attribute of type T (or one derived from it) on the first member declared with enum_value, or null.
        /// </summary>
        public static T Get_Attribute<T>(object enum_value) where T : Attribute
        {
            if (enum_value == null)
                return null;
            var field = System.Linq.Enumerable.FirstOrDefault(enum_value.GetType().GetFields(), f => f.IsLiteral && f.GetValue(null).Equals(enum_value));
            if (field == null)
                return null;
            return (T)Attribute.GetCustomAttribute(field, typeof(T));
        }
    }
}
