/*
 * Edits the firmware 1 PPS loss-of-lock thresholds of a design and shows the actual trigger and
 * clear thresholds beside them. Bind binds four editors to named properties of
 * design.Config.FW1pps and fills in the actual values once. It then listens for changes to those
 * two actual properties and refreshes their text when they change.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using System.ComponentModel;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;

namespace A
{
	partial class Firmware1ppsLOLControl : UserControl
	{
		private Si538xFirmware1ppsMCUConfig fw_Config;

		public Firmware1ppsLOLControl()
		{
			InitializeComponent();
		}

		public void Bind(Si538xDesign design)
		{
			// Detaching from the previous config first means a rebind leaves no handler on an old
			// config and adds no second handler to the same one.
			if (this.fw_Config != null)
				this.fw_Config.PropertyChanged -= Config_PropertyChanged;
			this.fw_Config = design.Config.FW1pps;
			Trigger_Threshold_Edit.Bind(this.fw_Config, "LOLTT");
			Clear_Threshold_Edit.Bind(this.fw_Config, "LOLCT");
			Sticky_Trigger_Edit.Bind(this.fw_Config, "LOLSKT");
			Sticky_Clear_Edit.Bind(this.fw_Config, "LOLSKCT");
			Update_Actual_Thresholds();
			this.fw_Config.PropertyChanged += Config_PropertyChanged;

		}

		private void Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the two actual-threshold properties trigger a refresh, and the text is updated
			// synchronously on the UI thread, so a change raised from another thread can still set
			// the TextBlocks.
			if (e.PropertyName == "LOL_Trigger_Threshold_Actual" || e.PropertyName == "LOL_Clear_Threshold_Actual")
				UIUtils.Run_On_UI_Thread_Sync(delegate
				{
					Update_Actual_Thresholds();
				});
		}

		private void Update_Actual_Thresholds()
		{
			Show_Actual(Trigger_Actual_Text, fw_Config.LOL_Trigger_Threshold_Actual);
			Show_Actual(Clear_Actual_Text, fw_Config.LOL_Clear_Threshold_Actual);
		}

		private void Show_Actual(TextBlock text, double value)
		{
			text.Text = "→" + Units.OA(value, 3) + " [kHz]";
		}
	}
}
