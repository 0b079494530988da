using System;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.WPF.CBPro
{
  /// <summary>
  /// The page attributes that a page-ID enum names as V.PageControlClassName and V.PageTitle.
  /// </summary>
  public static class PartWizardPreimpl
  {
    /// <summary>
    /// Names the control of a wizard page on its page-ID member; read by PageControlFactory.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class PageControlClassNameAttribute : PageControlAttribute
    {
      public PageControlClassNameAttribute(Type control_type) : base(control_type)
      {
      }
    }

    /// <summary>
    /// The title of a wizard page on its page-ID member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class PageTitleAttribute : CaptionTemplateAttribute
    {
      public PageTitleAttribute(string text) : base(text)
      {
      }
    }
  }
}
