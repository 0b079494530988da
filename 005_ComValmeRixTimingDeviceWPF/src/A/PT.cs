using System;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace A
{
    /// <summary>
    /// Names the control of a wizard page on its page-ID member (the board and crosstalk wizards);
    /// read by PageControlFactory.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class PT : PageControlAttribute
    {
        public PT(Type control_type) : base(control_type)
        {
        }
    }
}
