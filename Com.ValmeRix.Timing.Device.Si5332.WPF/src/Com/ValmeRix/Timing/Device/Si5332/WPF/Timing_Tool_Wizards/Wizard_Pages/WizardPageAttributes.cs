using System;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.Timing_Tool_Wizards.Wizard_Pages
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

}
