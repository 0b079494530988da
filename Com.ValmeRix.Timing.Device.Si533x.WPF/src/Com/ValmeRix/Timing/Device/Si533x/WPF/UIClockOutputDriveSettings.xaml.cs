/*
 * Code-behind for a panel that shows a design's output current and slew rate, both edited on
 * profile 0. Bind also puts the design's part ID into the heading text.
 */
using System.Windows.Controls;
using System.Windows;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Controls;
using System;

namespace Com.ValmeRix.Timing.Device.Si533x.WPF
{
	public class ClockOutputDriveSettingsPair
	{
		public ClockOutputDriveSettingsPair()
		{
		}
	}

	/// <summary>
	/// Interaction logic for UIClockOutputDriveSettings.xaml
	/// </summary>
	internal partial class UIClockOutputDriveSettings : UserControl
	{
		public UIClockOutputDriveSettings ()
		{
			InitializeComponent();
		}

		public void Bind (Si533xDesign design)
		{
			string text = NameBlock.Text;

			// The replacement changes the text in place, so a second Bind finds no placeholder and
			// keeps the first part ID.
			text = text.Replace("PART_ID", design.Part_ID.ToString());

			NameBlock.Text = text;

			OutputCurrentEdit.Bind(
				design.Config.Misc.Profiles[0],
				"Output_Current"
				);

			// The slew rate editor is bound to the "Slew_Rate" property of profile 0.
			SlewRateEdit.Bind(
				design.Config.Misc.Profiles[0],
				"Slew_Rate"
				);
		}

	}
}
