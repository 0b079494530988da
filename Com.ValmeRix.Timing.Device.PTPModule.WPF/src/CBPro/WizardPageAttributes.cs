using System;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro
{
    /// <summary>
    /// Names the control of a wizard page on its page-ID member; read by PageControlFactory.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class ExplicitPageAttribute : PageControlAttribute
    {
        public ExplicitPageAttribute(Type control_type) : base(control_type)
        {
        }
    }

    /// <summary>
    /// The title of a wizard page on its page-ID member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class WizardOverviewTitleAttribute : Com.ValmeRix.Timing.Device.WPF.CBPro.CaptionTemplateAttribute
    {
        public WizardOverviewTitleAttribute(string text) : base(text)
        {
        }
    }

}
