using System.Windows;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
	/// <summary>
	/// Interation logic for MonitorLOLPageControl.xaml
	/// </summary>
	public partial class MonitorLOLPageControl : Si538xWizardPageControl
	{
		#region Constructor(s)

		/// <summary>
		/// Constructor
		/// </summary>
		public MonitorLOLPageControl()
		{
			// Load the XAML so Lol_control exists before Show binds it.
			this.InitializeComponent();

			// ------------------------------------------------------------
			// How the controls size & how they are sized

			this.Sizes_To_Parent();
		}
		#endregion

		#region Public Overridden methods & properties

		/// <summary>
		/// This method is called by the Wizard when this page is being Shown
		/// </summary>
		/// <param name="mode"></param>
		public override void Show(WizardShowPageMode mode)
		{
			// This page never disables Next, whatever the loss-of-lock settings are.
			base.Show(mode);

			// Bind
			this.Lol_control.Bind(this.Design);

			// Enabled unconditionally, because no setting on this page blocks moving forward.
			this.Wizard[WizardButtonID.Next] = WizardButtonState.Enabled;
		}

		#endregion
	}
}
