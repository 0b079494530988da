using System;
using System.Reflection;

namespace Com.ValmeRix.Timing.WPF.Wizard
{
    /// <summary>
    /// Names, on a member of a page-ID enum, the control class that shows that page.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class PageControlAttribute : Attribute
    {
        public readonly Type Control_Type;

        public PageControlAttribute(Type control_type)
        {
            Control_Type = control_type;
        }
    }

    /// <summary>
    /// Creates the control of a page from the PageControlAttribute on its page-ID enum member.
    /// </summary>
    public static class PageControlFactory
    {
        public static TControl Create<TPageID, TControl>(TPageID page_id) where TControl : class
        {
            FieldInfo field = typeof(TPageID).GetField(page_id.ToString(), BindingFlags.Public | BindingFlags.Static);
            var attribute = field == null ? null : (PageControlAttribute)Attribute.GetCustomAttribute(field, typeof(PageControlAttribute), true);
            if (attribute == null)
                throw new NotSupportedException("No page control is named for " + typeof(TPageID).Name + "." + page_id);
            return (TControl)Activator.CreateInstance(attribute.Control_Type);
        }
    }
}
