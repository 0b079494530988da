/*
 * Lets a user view, adjust and auto-calibrate the digipot offsets stored for each regulator and
 * voltage pair on the bound board. Bind sets the spin ranges and binds both combos, then changes
 * in either combo go through Update_Selection, which reads the stored offsets into _offsets and
 * the spins. Update_Buttons compares the spins against _offsets to decide which buttons are
 * enabled. The three auto-calibration buttons hand their work to Run_Calibration, which runs it on
 * a background task, gathers failures in _errors, rereads the offsets and shows all errors in one
 * dialog.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using A;
using static Com.ValmeRix.Timing.Device.Common1.IO.CommonEEVB1;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
	public partial class CommonEEVB1DigipotCalibrationControl : CommonEEVB1UserControl
	{
		/// <summary>
		/// Offsets from the last successful EEPROM read, used as the baseline for change detection.
		/// A failed read leaves the previous value in place.
		/// </summary>
		private DigipotOffsets _offsets;

		/// <summary>
		/// Replaced at the start of each calibration run and filled by the background work.
		/// </summary>
		private MultiLineText _errors;

		private RegulatorInfo Selected_Regulator
		{
			get
			{
				RegulatorID? value = Combo_Regulator.Selection;
				if (!value.HasValue)
				{
					return null;
				}
				return EVB.Tables.Regulators[value.Value];
			}
		}

		private RegulatorVoltageInfo Selected_Voltage
		{
			get
			{
				RegulatorVoltageID? value = Combo_Voltage.Selection;
				if (!value.HasValue)
				{
					return null;
				}
				return EVB.Tables.Regulator_Voltages[value.Value];
			}
		}

		public CommonEEVB1DigipotCalibrationControl()
		{
			InitializeComponent();
		}

		public override void Bind(IEVB evb)
		{
			base.Bind(evb);
			// Offsets are whole steps from -8 to 7, which the later sbyte casts depend on.
			Spin_R1_Offset.Minimum = (Spin_R2_Offset.Minimum = -8.0);
			Spin_R1_Offset.Maximum = (Spin_R2_Offset.Maximum = 7.0);
			Combo_Regulator.Bind(EVB);
			Combo_Voltage.Bind(EVB);
			Update_Selection();
			Update_Buttons();
		}

		private void Combo_Regulator_SelectedItemChanged(object sender, EventArgs e)
		{
			Update_Selection();
		}

		private void Combo_Voltage_SelectedItemChanged(object sender, EventArgs e)
		{
			Update_Selection();
		}

		private void Button_Write_To_EEPROM_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Selection.Value throws if nothing is selected, and that exception is caught
				// below. The spin values are truncated to sbyte.
				EVB.Write_Eeprom_Digipot_Offsets(Combo_Regulator.Selection.Value, Selected_Voltage.ID, (sbyte)Spin_R1_Offset.Value.Value, (sbyte)Spin_R2_Offset.Value.Value);
			}
			catch (Exception ex)
			{
				Show_Error_Message(ex, TQZ.ZZ(6838));
			}
		}

		private void Button_Set_On_Board_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Each wiper value is the table's base value plus the spin offset. For example, a
				// base R1 of 100 with an offset of -3 writes 97 as a byte. The regulator is
				// enabled only after both wipers are set.
				EVB.Set_Voltage_Regulator_Digipot(Selected_Regulator.ID, (byte)(Selected_Voltage.R1 + Spin_R1_Offset.Value).Value, (byte)(Selected_Voltage.R2 + Spin_R2_Offset.Value).Value, 0);
				EVB.Set_Voltage_Regulator_Enable(Selected_Regulator.ID, true, false);
			}
			catch (Exception ex)
			{
				Show_Error_Message(ex, TQZ.ZZ(6879) + Selected_Regulator.ID);
			}
		}

		private void Button_Read_Click(object sender, EventArgs e)
		{
			Read_Offsets();
		}

		private void Spin_R1_Offset_ValueUpdated(object sender, DoubleValueUpdatedEventArgs e)
		{
			Update_Buttons();
		}

		private void Spin_R2_Offset_ValueUpdated(object sender, DoubleValueUpdatedEventArgs e)
		{
			Update_Buttons();
		}

		private async void Button_Auto_Call_Single_Click(object sender, RoutedEventArgs e)
		{
			IndeterminateProgressOverlay progress = Create_Progress();
			// The selections are read here on the UI thread, so the worker delegate gets fixed
			// values.
			RegulatorID regulator = Combo_Regulator.Selection.Value;
			RegulatorVoltageID voltage = Combo_Voltage.Selection.Value;
			progress.Message1 = TQZ.ZZ(16325);
			progress.Show_Cancel = true;
			progress.Show_Message2 = false;
			await Run_Calibration(progress, delegate
			{
				EVB.Calibrate_Regulator(regulator, voltage);
			});
		}

		private async void Button_Auto_Call_Regulator_Click(object sender, RoutedEventArgs e)
		{
			IndeterminateProgressOverlay progress = Create_Progress();
			RegulatorID regulator = Combo_Regulator.Selection.Value;
			await Run_Calibration(progress, delegate
			{
				Calibrate_All_Voltages(regulator, progress);
			});
		}

		private async void Button_Auto_Call_All_Click(object sender, RoutedEventArgs e)
		{
			IndeterminateProgressOverlay progress = Create_Progress();
			await Run_Calibration(progress, delegate
			{
				// Stops before the next regulator once cancel is requested. Calibrate_All_Voltages
				// also checks for cancel after each voltage.
				foreach (RegulatorID key in EVB.Tables.Regulators.Keys)
				{
					Calibrate_All_Voltages(key, progress);
					if (progress.Is_Cancel_Requested)
					{
						break;
					}
				}
			});
		}

		private void Update_Selection()
		{
			RegulatorInfo regulator = Combo_Regulator.Selection_Info;
			RegulatorVoltageInfo voltage = Combo_Voltage.Selection_Info;
			// A voltage can only be picked once a regulator is selected.
			Combo_Voltage.IsEnabled = regulator != null;
			bool valid = voltage != null && Spin_R1_Offset.Value.HasValue && Spin_R2_Offset.Value.HasValue;
			Button_Set_On_Board.IsEnabled = valid;
			Button_Write_To_EEPROM.IsEnabled = valid;
			if (voltage != null)
			{
				Text_R1.Text = Selected_Voltage.R1.ToString();
				Text_R2.Text = Selected_Voltage.R2.ToString();
				// Loads the stored offsets for the newly selected pair into _offsets and the
				// spins.
				Read_Offsets();
				Button_Auto_Call_Single.SetCaption(TQZ.ZZ(6950) + regulator.ID + TQZ.ZZ(6981) + voltage.Voltage + TQZ.ZZ(6988));
				Button_Auto_Call_Single.IsEnabled = true;
			}
			else
			{
				Text_R1.Text = (Text_R2.Text = TQZ.ZZ(934));
				Spin_R1_Offset.Value = (Spin_R2_Offset.Value = null);
				Spin_R1_Offset.IsEnabled = (Spin_R2_Offset.IsEnabled = false);
				Button_Auto_Call_Single.IsEnabled = false;
			}
			if (regulator != null)
			{
				Button_Auto_Call_Regulator.SetCaption(TQZ.ZZ(6950) + regulator.ID + TQZ.ZZ(6991));
				Button_Auto_Call_Regulator.IsEnabled = true;
			}
			else
			{
				Button_Auto_Call_Regulator.IsEnabled = false;
			}
			Update_Buttons();
		}

		private void Read_Offsets()
		{
			RegulatorID? value = Combo_Regulator.Selection;
			// Without both selections, the spins and _offsets keep their current values.
			if (!value.HasValue || !Combo_Voltage.Selection.HasValue)
			{
				return;
			}
			try
			{
				_offsets = EVB.Read_Eeprom_Digipot_Offset(Combo_Regulator.Selection.Value, Combo_Voltage.Selection.Value);
				Spin_R1_Offset.Value = _offsets.R1;
				Spin_R2_Offset.Value = _offsets.R2;
				Spin_R1_Offset.IsEnabled = (Spin_R2_Offset.IsEnabled = true);
			}
			catch (Exception ex)
			{
				Show_Error_Message(ex, TQZ.ZZ(7020));
				Spin_R1_Offset.IsEnabled = (Spin_R2_Offset.IsEnabled = false);
			}
		}

		private void Update_Buttons()
		{
			// Until some read has succeeded, there is no baseline, so Set, Write and Read all stay
			// disabled.
			if (_offsets == null)
			{
				Button_Set_On_Board.IsEnabled = (Button_Write_To_EEPROM.IsEnabled = false);
				Button_Read.IsEnabled = false;
			}
			else
			{
				// With stored R1 = 2 and R2 = -1, moving R1 to 3 makes changed true. That enables
				// Write, and Read, which reverts the spins to the stored values.
				bool changed = Spin_R1_Offset.Value != _offsets.R1 || Spin_R2_Offset.Value != _offsets.R2;
				Button_Read.IsEnabled = changed;
				Button_Write_To_EEPROM.IsEnabled = changed;
				Button_Set_On_Board.IsEnabled = true;
			}
		}

		/// <summary>
		/// Calibrates every voltage in the table for one regulator. Each voltage's failure goes
		/// into _errors so the remaining voltages still run. On cancel it returns after the current
		/// voltage and skips the final 3.3 level set and enable.
		/// </summary>
		private void Calibrate_All_Voltages(RegulatorID regulator, IndeterminateProgressOverlay progress)
		{
			progress.Message1 = TQZ.ZZ(7083) + regulator;
			foreach (RegulatorVoltageInfo value in EVB.Tables.Regulator_Voltages.Values)
			{
				progress.Message2 = value.Voltage + TQZ.ZZ(7108);
				try
				{
					EVB.Calibrate_Regulator(regulator, value.ID);
				}
				catch (Exception ex)
				{
					_errors.Add(new string[1] { ex.Message });
				}
				if (progress.Is_Cancel_Requested)
				{
					return;
				}
			}
			try
			{
				EVB.Set_Voltage_Regulator_Level(regulator, 3.3, enable_after_set: true);
			}
			catch (Exception ex2)
			{
				_errors.WA(TQZ.ZZ(7119), regulator, IBL.XZ(ex2));
			}
		}

		/// <summary>
		/// Runs the action on the thread pool behind the overlay. An exception that escapes the
		/// action becomes one more error line.
		/// </summary>
		private async Task Run_Calibration(IndeterminateProgressOverlay progress, Action action)
		{
			_errors = new MultiLineText();
			progress.Show();
			try
			{
				await Task.Run(action);
			}
			catch (Exception ex)
			{
				_errors.Add(new string[1] { ex.Message });
			}
			finally
			{
				// Hides the overlay even when the action failed.
				progress.Hide();
			}
			// Refreshes the spins and _offsets with the values as they are after calibration. The
			// dialog appears only if at least one error was gathered.
			Read_Offsets();
			if (_errors.Length > 0)
			{
				new MessageWindow
				{
					Width = 600.0,
					Picture = DialogPictureID.Critical,
					Header = TQZ.ZZ(16356),
					Markup = TQZ.ZZ(16411) + _errors.AZ(TQZ.ZZ(16520)) + TQZ.ZZ(16529)
				}.Show_Dialog();
			}
		}

		/// <summary>
		/// Every overlay made by this control is 350 wide and offers cancel.
		/// </summary>
		public override IndeterminateProgressOverlay Create_Progress()
		{
			IndeterminateProgressOverlay indeterminateProgressOverlay = base.Create_Progress();
			indeterminateProgressOverlay.Width = 350.0;
			indeterminateProgressOverlay.Show_Cancel = true;
			return indeterminateProgressOverlay;
		}
	}
}
