using System.Windows;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
	/// <summary>
	/// Interaction logic for Si5383LOLFor1ppsPageControl.xaml
	/// </summary>
	public partial class Si5383LOLFor1ppsPageControl : Si538xWizardPageControl
	{
		#region Constructor(s)

		/// <summary>
		/// Constructor
		/// </summary>
		public Si5383LOLFor1ppsPageControl()
		{
			// Load the XAML so DetectorConfigControl exists before Show binds it.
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
			// Next is enabled unconditionally here, because this page places no requirement on its
			// detector settings.
			base.Show(mode);

			// Bind
			this.DetectorConfigControl.Bind(this.Design);

			// Allow always
			this.Wizard[WizardButtonID.Next] = WizardButtonState.Enabled;
		}

		#endregion
	}
}
