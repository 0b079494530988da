using System;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.SiMock2.WPF.CBPro
{
    /// <summary>
    /// Names the control of a wizard page on its page-ID member; read by PageControlFactory.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class Page_TypeAttribute : PageControlAttribute
    {
        public Page_TypeAttribute(Type control_type) : base(control_type)
        {
        }
    }

    /// <summary>
    /// The title of a wizard page on its page-ID member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class Short_DescriptionAttribute : Com.ValmeRix.Timing.Device.WPF.CBPro.CaptionTemplateAttribute
    {
        public Short_DescriptionAttribute(string text) : base(text)
        {
        }
    }

}
