using System;
using System.Linq;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Debug = Com.ValmeRix.Timing.Misc.Log;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
	/// <summary>
	/// Interaction logic for OutputClockDriversPageControl.xaml
	/// </summary>
	public partial class OutputClockDriversPageControl : Si538xWizardPageControl
	{
		#region Constructor(s)

		/// <summary>
		/// Constructor
		/// </summary>
		public OutputClockDriversPageControl()
		{
			// Load the XAML so Clock_Output_Drivers_Control exists before Show binds it.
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
			// The handler attached in Show is detached in Leaving_Page, so each Show and
			// Leaving_Page pair must stay balanced to avoid duplicate subscriptions.
			base.Show(mode);

			// Back is enabled explicitly on this page.
			base.Wizard[WizardButtonID.Previous] = WizardButtonState.Enabled;

			// Bind before subscribing and evaluating, so the control shows the current outputs.
			this.Clock_Output_Drivers_Control.Bind(this.Design);

			// Monitor output changes
			Config.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Config_PropertyChanged);

			// Evaluate once now, because no config change may follow to trigger it.
			Update_Next();
		}

		/// <summary>
		/// This method is called when this page is being left
		/// </summary>
		protected override void Leaving_Page()
		{
			// Removing a new delegate works because delegate equality compares the target and
			// method, which match the one added in Show.
			base.Leaving_Page();

			Config.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(Config_PropertyChanged);
		}

		#endregion

		#region Event Handler(s)

		/// <summary>
		/// This method is called when the config has chnaged
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Config_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Any config property change re-checks all outputs rather than just the one that
			// changed.
			Debug.Write_Line("EVENT: Config_PropertyChanged");

			// The check is cheap enough to rerun on every config change.
			Update_Next();
		}
		#endregion

		#region Update Functions

        /// <summary>
        /// This method will update the enable state of the Next button
        /// </summary>
        private void Update_Next()
        {
            // Only outputs included in the frequency plan are checked; excluded outputs may keep
            // an invalid format or disabled state.
            var outputs = Config.Outputs.Items;
            // Next stays enabled when no outputs are included, because a count of zero passes. One
            // included output with an invalid format gives a count of 1, which disables Next.
            bool all_outputs_selected_a_format = outputs.Count(x => (x.Include_In_Freq_Plan && (!x.Format.Is_Valid || !x.Is_Disabled_State_Valid))) == 0;

            // Enable or disable Next from the result of the output check.
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, all_outputs_selected_a_format);
        }

        #endregion
    }
}
