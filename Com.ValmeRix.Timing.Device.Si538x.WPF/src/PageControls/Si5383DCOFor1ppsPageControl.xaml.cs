using System.Windows;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
	/// <summary>
	/// Interaction logic for Si5383DCOFor1ppsPageControl.xaml
	/// </summary>
	public partial class Si5383DCOFor1ppsPageControl : Si538xWizardPageControl
	{
		#region Constructor(s)

		/// <summary>
		/// Constructor
		/// </summary>
		public Si5383DCOFor1ppsPageControl()
		{
			// Load the XAML so DCOControl exists before Show binds it.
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
			// Let the base page prepare the wizard and design before this page binds to them.
			base.Show(mode);

			// Each Show rebinds, so the control picks up the design as it stands now.
			this.DCOControl.Bind(this.Design);

			// Allow always
			this.Wizard[WizardButtonID.Next] = WizardButtonState.Enabled;
		}

		#endregion
	}
}
