using System.Windows;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
	/// <summary>
	/// Interaction logic for MonitorLOSPageControl.xaml
	/// </summary>
	public partial class MonitorLOSPageControl : Si538xWizardPageControl
	{
		#region Constructor(s)

		/// <summary>
		/// Constructor
		/// </summary>
		public MonitorLOSPageControl()
		{
			// Load the XAML so Los_Control exists before Show binds it.
			this.InitializeComponent();

			// ------------------------------------------------------------
			// How the controls size & how they are sized

			this.Sizes_To_Parent();
		}
		#endregion

		#region Public Overridden methods & properties

		/// <summary>
		/// This method is called when the page is being Displayed
		/// </summary>
		/// <param name="mode"></param>
		public override void Show(WizardShowPageMode mode)
		{
			// This page never disables Next, whatever the loss-of-signal settings are.
			base.Show(mode);

			// Each Show rebinds, so the control picks up the design as it stands now.
			this.Los_Control.Bind(this.Design);

			// Allow always
			this.Wizard[WizardButtonID.Next] = WizardButtonState.Enabled;
		}

		#endregion
	}
}
