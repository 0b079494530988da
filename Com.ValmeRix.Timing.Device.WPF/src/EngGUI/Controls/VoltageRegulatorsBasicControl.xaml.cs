/*
 * Builds one DVRegulatorControl per regulator into Regulators_Panel and then works through those
 * child controls. It can read them all and total their power, or switch the regulators on or off
 * one at a time behind a progress overlay that can be cancelled. Bind must run first, because it
 * creates the _controls list that Read_All and the refresh pass depend on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
	/// <summary>
	/// Interaction logic for VoltageRegulatorsBasicControl
	/// Display a list of DVRegulatorControls
	/// </summary>
	public partial class VoltageRegulatorsBasicControl : EVBUserControl
	{
		private IEnumerable<IVoltageRegulator> _regulators;
		/// <summary>
		/// Holds the child controls in the same order as the sequence given to Bind; it stays null
		/// until Bind runs.
		/// </summary>
		private List<DVRegulatorControl> _controls;
public VoltageRegulatorsBasicControl ()
		{
			InitializeComponent ();
		} 
		public void Bind (IEnumerable<IVoltageRegulator> regulators)
		{
			_regulators = regulators;
			// Clearing first means a second Bind replaces the old children instead of adding to
			// them.
			UIUtils.Clear_Children (Regulators_Panel);
			_controls = new List<DVRegulatorControl> ();
			foreach (IVoltageRegulator r in regulators)
			{
				DVRegulatorControl ctl = new DVRegulatorControl ();
				ctl.Bind (r);
				_controls.Add (ctl);
				Regulators_Panel.Children.Add (ctl);
			}
		}
		/// <summary>
		/// Returns the sum of voltage times current over all controls, skipping any control that
		/// lacks either value; for example, 3.3 × 0.5 plus 1.8 × 0.2 gives 1.65 + 0.36 = 2.01.
		/// </summary>
		public async Task<double> Read_All ()
		{
			double v = 0;
			foreach (DVRegulatorControl ctl in _controls)
			{
				// Each control is read and awaited in turn, so reads never overlap.
				await ctl.Read_Values (false);
				if (ctl.Voltage_Label.Value_Double.HasValue && ctl.Current_Label.Value_Double.HasValue)
				{
					v += ctl.Voltage_Label.Value_Double.Value * ctl.Current_Label.Value_Double.Value;
				}
			}
			return v;
		}

		public async Task Set_Enable_All (IEnumerable<IVoltageRegulator> regulator_order, bool enabled,
			bool refresh_readings = false)
		{
			using (IndeterminateProgressOverlay win = Create_Progress ())
			{
				string on_or_off = enabled ? "ON" : "OFF";
				win.Message1 = "Turning " + on_or_off + " Devices one at a time";
				win.Show_Cancel = true;
				// The overlay is shown only when a readback follows; otherwise the regulators are
				// switched without visible progress.
				if (refresh_readings) win.Show ();
				foreach (IVoltageRegulator rr in regulator_order)
				{
					IVoltageRegulator r = rr;
					win.Message2 = r.Label;
					Exception ex = await AsyncTaskUtils.Run_With_Catch ("Set Regulator Enable", (() => r.Set_Enable (enabled, false)));
					// Cancel is checked only after the current regulator finishes. Returning here
					// leaves the using block, which disposes the overlay and skips the readback.
					if (win.Is_Cancel_Requested) return;
				}
				if (refresh_readings)
				{ // need to delay before reading
					// Only the first regulator's settle time is used, and First throws on an empty
					// order when refresh_readings is true; Thread.Sleep blocks the calling thread
					// for that time.
					System.Threading.Thread.Sleep (regulator_order.First ().Regulator_Settle_Time (enabled));
					win.Message1 = "Reading Regulators";
					// The readback follows Bind order, not regulator_order.
					foreach (DVRegulatorControl ctl in _controls)
					{
						DVRegulatorControl ctl1 = ctl;
						win.Message2 = ctl1.Regulator.Label;
						await ctl1.Read_Values (false);
						if (win.Is_Cancel_Requested) break;
					}
				}
			}
		}
		public async Task Set_Enable_All (bool enabled, bool refresh_readings = false)
		{
			await Set_Enable_All (_regulators, enabled, refresh_readings);
		}

	}
}
