using System;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.CBPro
{
    /// <summary>
    /// Names the control of a wizard page on its page-ID member; read by PageControlFactory.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class WizardPageControlAttribute : PageControlAttribute
    {
        public WizardPageControlAttribute(Type control_type) : base(control_type)
        {
        }
    }

    /// <summary>
    /// The title of a wizard page on its page-ID member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class LabelTextAttribute : Com.ValmeRix.Timing.Device.WPF.CBPro.CaptionTemplateAttribute
    {
        public LabelTextAttribute(string text) : base(text)
        {
        }
    }

}

// Si55xxWizardPageID imports this namespace for its page attributes, which stand beside it above.
namespace Com.ValmeRix.Timing.WPF.CBPRO
{
}
