using System;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si512x.WPF.Wizard
{
    /// <summary>
    /// Names the control of a wizard page on its page-ID member; read by PageControlFactory.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class PageTypeAttribute : PageControlAttribute
    {
        public PageTypeAttribute(Type control_type) : base(control_type)
        {
        }
    }

    /// <summary>
    /// The title of a wizard page on its page-ID member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class PageTitleAttribute : Com.ValmeRix.Timing.Device.WPF.CBPro.CaptionTemplateAttribute
    {
        public PageTitleAttribute(string text) : base(text)
        {
        }
    }

}
