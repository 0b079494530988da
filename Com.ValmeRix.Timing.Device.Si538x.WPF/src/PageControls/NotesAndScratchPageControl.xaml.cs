using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
	/// <summary>
	/// Interaction logic for NotesAndScratchPageControl.xaml
	/// </summary>
	public partial class NotesAndScratchPageControl : Si538xWizardPageControl
	{
		#region Constructor(s)

		/// <summary>
		/// Constructor
		/// </summary>
		public NotesAndScratchPageControl()
		{
			// Load the XAML so DesignIDAndNotesControl exists before Show binds it.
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
			// Notes and design ID are free text, so Next is enabled unconditionally.
			base.Show(mode);

			// Can always proceed foward on this page
			base.Wizard[WizardButtonID.Next] = WizardButtonState.Enabled;

			// Bind
			this.DesignIDAndNotesControl.Bind(this.Design, this.Design.Config.Misc);
		}
 
		#endregion
	}
}
