using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal;
using System.ComponentModel;

namespace A
{
	/// <summary>
	/// A clock input row's state tracker (ClockInputRowControl): the config state editor edits the
	/// input's mode; while started (Start, on Loaded) the gapped clock editor is enabled only for
	/// an input in use; Stop (on Unloaded) stops following the input.
	/// </summary>
	internal class ClockInputRowStateTracker
	{
		private readonly Si538xClockInputConfig clock_Config;
		private readonly Si538xGappedClockCheckEdit gapped_Clock_Edit;

		public ClockInputRowStateTracker(Si538xClockInputConfig clock_config, Si538xInputClockConfigStatePopupEdit config_state_edit, Si538xGappedClockCheckEdit gapped_clock_edit)
		{
			this.clock_Config = clock_config;
			this.gapped_Clock_Edit = gapped_clock_edit;
			config_state_edit.Bind(clock_config);
		}

		internal void Start()
		{
			this.clock_Config.PropertyChanged += this.Clock_Config_PropertyChanged;
			this.Update_State();
		}

		internal void Stop()
		{
			this.clock_Config.PropertyChanged -= this.Clock_Config_PropertyChanged;
		}

		private void Clock_Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.Update_State();
		}

		private void Update_State()
		{
			this.gapped_Clock_Edit.IsEnabled = this.clock_Config.Mode != ClockConfigMode.Disabled;
		}
	}
}
