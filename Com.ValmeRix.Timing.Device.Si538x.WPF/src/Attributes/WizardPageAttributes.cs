using System;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Attributes
{
	/// <summary>
	/// Names the control of a wizard page on its page-ID member; read by PageControlFactory.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
	public class WzdAttribute : PageControlAttribute
	{
		public WzdAttribute(Type control_type) : base(control_type)
		{
		}
	}

	/// <summary>
	/// The title of a wizard page on its page-ID member.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
	public class DisplayAttribute : Com.ValmeRix.Timing.Device.WPF.CBPro.CaptionTemplateAttribute
	{
		public DisplayAttribute(string text) : base(text)
		{
		}
	}

}
