using System;
using System.Windows;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using TimingAPI = Com.ValmeRix.Timing.WPF.TimingAPI;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
	/// <summary>
	/// Interaction logic for RevisionPageControl.xaml
	/// </summary> 
	public partial class RevisionPageControl : Si538xWizardPageControl
	{
		#region Constructor(s)

		/// <summary>
		/// Constructor
		/// </summary>
		public RevisionPageControl()
		{
			// Build the XAML-declared controls first, since Revision_Control must exist before
			// Show binds it.
			this.InitializeComponent();

			// ------------------------------------------------------------
			// How the controls size & how they are sized
		 
			Size_Mode_Width = WizardPageSizeMode.SizeToContents;
			// This page sizes to its content in both directions, unlike the other pages, which
			// size to their parent.
			Size_Mode_Height = WizardPageSizeMode.SizeToContents;

            #region Hook/Unhook events when Loaded/Unloaded

            // Handlers are attached on Loaded and detached on Unloaded, so a page left out of the
            // visual tree does not keep reacting to design or TimingAPI events.
            UIUtils.Run_Load_Unload(this, Loaded_Actions, Unloaded_Actions);

            #endregion
        }
		#endregion

		#region Public Overridden methods & properties

		/// <summary>
		/// This method is called by the Wizard when this page is being Shown
		/// </summary>
		/// <param name="mode"></param>
		public override void Show(WizardShowPageMode mode)
		{
			base.Show(mode);

			// The header is cleared with an empty title and no second argument; the other pages
			// leave the header as the base sets it.
			base.Wizard.Set_Header(string.Empty, null);
			base.Wizard[WizardButtonID.Previous] = WizardButtonState.Enabled;

			// Bind before Update so the revision control reflects the current design when Next is
			// evaluated.
			Revision_Control.Bind(Design);

			Update();
		}

		#endregion

		#region Event handling methods

		/// <summary>
		/// Monitor design changes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Design_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only revision and config changes can alter the outcome of Is_Next_Enabled; any other
			// property change is ignored.
			if (e.PropertyName == SingleDeviceDesign.Device_Revision_Key || e.PropertyName == SingleDeviceDesign.Config_Key)
			{
				Update();
			}
		}

		/// <summary>
		/// Event handler for when the Locking on TimingAPI locked features are enabled/disabled
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TimingAPI_LockedFeatureEnableChanged(object sender, TimingAPI.LockedFeatureEnableEventArgs e)
		{
			// Rebinding refreshes the revision control when locked features are enabled or
			// disabled.
			Revision_Control.Bind(Design);
		}

		#endregion

		#region Update methods

		/// <summary>
		/// This method will update the enable state of the Next button
		/// </summary>
		private void Update()
		{
			// Next is enabled only when a revision is chosen and, if firmware is configured, its
			// release is set.
			Wizard.Set_Button_Enable(WizardButtonID.Next, Is_Next_Enabled());
		}

		/// <summary>
		/// This method will return true if the Revision has been selected
		/// </summary>
		/// <returns></returns>
		private bool Is_Next_Enabled()
		{
			// A null revision blocks Next; a config with no firmware does not.
			if (!Design.Device_Revision.HasValue) { return false; } // ------>

			// If the Firmware is defined then require the firmware release to be defined
			if (Design.Config.FW != null && Design.Config.FW.Firmware_Release == null) { return false;} // ----->

			// Made it
			return true;
		}

		#endregion
		#region USr Events/Functions

		#region Loaded/Unloaded Control Events

		/// <summary>
		/// Hook up to the loaded events
		/// </summary>
		private void Loaded_Actions()
		{
			#region TimingAPI State Change

			// To monitor if locked features are enabled
			TimingAPI.LockedFeatureEnableChanged += new EventHandler<TimingAPI.LockedFeatureEnableEventArgs>(TimingAPI_LockedFeatureEnableChanged);

            #endregion

            #region Design

            // To monitor if the device revision is changed
            Design.PropertyChanged += Design_PropertyChanged;

            #endregion
        }

		/// <summary>
		/// Unhook the loaded events
		/// </summary>
		private void Unloaded_Actions()
		{
		 
            #region TimingAPI State Change

            // No need to monitor if locked features are enabled
            TimingAPI.LockedFeatureEnableChanged -= new EventHandler<TimingAPI.LockedFeatureEnableEventArgs>(TimingAPI_LockedFeatureEnableChanged);

            #endregion

            #region Design

            // No need to monitor if the device revision is changed
            Design.PropertyChanged -= Design_PropertyChanged;

            #endregion
        }

        #endregion

        #endregion
    }
}
