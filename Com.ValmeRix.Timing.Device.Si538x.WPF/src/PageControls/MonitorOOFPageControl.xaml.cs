using System.Windows;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
	/// <summary>
	/// Interaction logic for MonitorOOFPageControl.xaml
	/// </summary>
	public partial class MonitorOOFPageControl : Si538xWizardPageControl
	{
		#region Constructor(s)

		/// <summary>
		/// Constructor
		/// </summary>
		public MonitorOOFPageControl()
		{
			// Load the XAML so Detector_Config_Control exists before Show binds it.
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
			// This page never disables Next, whatever the frequency monitor settings are.
			base.Show(mode);

			// Bind
			this.Detector_Config_Control.Bind(this.Design);

			// Always allow next
			this.Wizard[WizardButtonID.Next] = WizardButtonState.Enabled;
		}

		#endregion

	}
}
