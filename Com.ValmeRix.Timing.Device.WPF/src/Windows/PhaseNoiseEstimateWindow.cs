/*
 * Runs a phase noise simulation for one chosen output of a device design and shows the chart,
 * notes and export buttons for it. The constructor creates the simulator, works out whether the
 * input phase noise CSV grid is needed, and copies the jitter band into a separate prefs object
 * for the IBW fields. It then subscribes to changes on the prefs, the design and every output, and
 * all of these lead to Schedule_Recalc, which through a delayed repeated action calls Recalc:
 * controls are refreshed first, then Update_Estimate. Update_Estimate either clears the view,
 * shows design-check errors, or runs Calculate on a background task and stores the result in
 * _result, which the CSV, PDF and clipboard buttons read. Closing the window removes the
 * subscriptions and stops the action.
 */
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Windows.Internal;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Security;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Free.Misc;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ClockEstimationPointPrefs = Com.ValmeRix.Timing.Device.Data.PhaseNoiseEstimatePrefs;
using NotifyPropertyChanged = Com.ValmeRix.Timing.Misc.NotifyPropertyChanged;

namespace Com.ValmeRix.Timing.Device.WPF.Windows
{
	public partial class PhaseNoiseEstimateWindow : Window
	{
		/// <summary>
		/// Counts how many selectable outputs need an input phase noise CSV; Update_Controls uses
		/// it to decide whether Input_PN_Grid is shown.
		/// </summary>
		private enum CsvRequirement
		{
			All,
			None,
			Some
		}

		private readonly ISingleDeviceDesignWithPlan _design;

		/// <summary>
		/// Latest simulation result; Clear_Estimate sets it to null and disables the export
		/// buttons, and they are enabled again only after Run_Estimate stores a new result.
		/// </summary>
		private PhaseNoiseSimulator.Result _result;

		private IPhaseNoiseSimulator _simulator;

		private CsvRequirement _csvRequirement;

		/// <summary>
		/// Holds clones of the jitter start and end frequencies that back the IBW fields, so edits
		/// there leave Prefs, and so the estimate, unchanged until Button_Set_IBW_Click copies them
		/// across.
		/// </summary>
		private PhaseNoiseEstimatePrefs _ibwPrefs;

		/// <summary>
		/// Built in Delayed mode with the constructor's SynchronizationContext and drives every
		/// scheduled Recalc.
		/// </summary>
		private readonly SynchronousRepeatedAction _recalcAction;

		private PhaseNoiseEstimatePrefs Prefs => _design.Phase_Noise_Estimate;

		/// <summary>
		/// Re-evaluated on each enumeration, so counts taken after a mode change reflect the
		/// current configuration.
		/// </summary>
		private IEnumerable<IDesignClockOutputConfig> Outputs => from output in _design.Meta.Assigned_Outputs()
		where output.Supports_Phase_Noise_Sim
		select output;

		/// <summary>
		/// Null when the output named by Prefs.Output is missing, excluded from the frequency plan
		/// or unable to be simulated; the update methods treat null as nothing to estimate.
		/// </summary>
		private IDesignClockOutputConfig Output
		{
			get
			{
				IDesignClockOutputConfig iDesignClockOutputConfig = _design.Config.Outputs[Prefs.Output];
				if (iDesignClockOutputConfig == null)
				{
					return null;
				}
				if (!iDesignClockOutputConfig.Include_In_Freq_Plan || !iDesignClockOutputConfig.Supports_Phase_Noise_Sim)
				{
					return null;
				}
				return iDesignClockOutputConfig;
			}
		}

		/// <summary>
		/// May be null; Update_Estimate clears the estimate when the output has candidate inputs
		/// but none of them is found here.
		/// </summary>
		private IDesignClockInputConfig Input => _design.Config.Inputs[Prefs.Input];

		public PhaseNoiseEstimateWindow(ISingleDeviceDesignWithPlan design)
		{
			InitializeComponent();
			base.Icon = SiApp.Engine.Icon;
			base.UseLayoutRounding = true;
			_design = design;
			// The simulator can ask for a recalculation through the registered callback, which
			// takes the same delayed path as any prefs change.
			_simulator = _design.Meta.Create_Phase_Noise_Simulator();
			_simulator.Register_Recalc_Callback(On_Recalc_Requested);
			// The multi-PLL panel is only shown when the device has more than one PLL available.
			Multi_PLL_Panel.SetVisible(design.Meta.Num_PLLs_Avail > 1);
			IBW_Help.ToolTip = StringTable.Get(8820);
			// Computed at construction and again when an output's mode changes. Some means only part of the outputs need an input
			// phase noise CSV, so the CSV grid is shown per selected output in Update_Controls.
			int num = Outputs.Count((IDesignClockOutputConfig output) => _simulator.Requires_Input_Phase_Noise_CSV(output));
			if (num == 0)
			{
				_csvRequirement = CsvRequirement.None;
			}
			else if (num == Outputs.Count())
			{
				_csvRequirement = CsvRequirement.All;
			}
			else
			{
				_csvRequirement = CsvRequirement.Some;
			}
			Bind_Outputs();
			Input_PN_Control.Init(_simulator, Prefs);
			// Clones rather than shared objects, so typing into the IBW fields only changes this
			// copy.
			_ibwPrefs = new PhaseNoiseEstimatePrefs
			{
				RMS_Jitter_Start_Freq = ((ClockEstimationPointPrefs)Prefs).RMS_Jitter_Start_Freq.Clone(),
				RMS_Jitter_End_Freq = ((ClockEstimationPointPrefs)Prefs).RMS_Jitter_End_Freq.Clone()
			};
			IBW_Start_Freq.Bind(_ibwPrefs.RMS_Jitter_Start_Freq);
			IBW_End_Freq.Bind(_ibwPrefs.RMS_Jitter_End_Freq);
			base.Title = _design.Part_Name + StringTable.Get(9390) + _design.Device_Revision_For_Write + StringTable.Get(9401);
			// Starts with the export buttons disabled and the chart empty; the first estimate runs
			// from the Loaded handler.
			Clear_Estimate();
			Update_Controls();
			base.Loaded += PhaseNoiseEstimateWindow_Loaded;
			base.Closed += PhaseNoiseEstimateWindow_Closed;
			((NotifyPropertyChanged)(object)Prefs).PropertyChanged += Prefs_PropertyChanged;
			((INotifyPropertyChanged)_design).PropertyChanged += Design_PropertyChanged;
			// Every output in the configuration is watched, not only those in Outputs, because a
			// mode change can move an output into or out of that filtered list.
			IEnumerator<IDesignClockOutputConfig> enumerator = ((IEnumerable<IDesignClockOutputConfig>)_design.Config.Outputs).GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					enumerator.Current.PropertyChanged += Output_PropertyChanged;
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
			_recalcAction = new SynchronousRepeatedAction(typeof(PhaseNoiseEstimateWindow).ToString() + StringTable.Get(9444), SynchronousRepeatedAction.RepeatMode.Delayed, should_catch_up: false, SynchronizationContext.Current);
		}

		private async void PhaseNoiseEstimateWindow_Loaded(object sender, RoutedEventArgs e)
		{
			await Update_Estimate();
		}

		private void PhaseNoiseEstimateWindow_Closed(object sender, EventArgs e)
		{
			((NotifyPropertyChanged)(object)Prefs).PropertyChanged -= Prefs_PropertyChanged;
			((INotifyPropertyChanged)_design).PropertyChanged -= Design_PropertyChanged;
			IEnumerator<IDesignClockOutputConfig> enumerator = ((IEnumerable<IDesignClockOutputConfig>)_design.Config.Outputs).GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					enumerator.Current.PropertyChanged -= Output_PropertyChanged;
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
			// Stopped after the handlers are detached, once no further change can schedule a
			// recalculation.
			_recalcAction.Stop(true, false);
		}

		private async void Design_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only this one design property leads to a recalculation; other design changes are
			// ignored here.
			if (e.PropertyName == StringTable.Get(55424))
			{
				On_Recalc_Requested();
			}
		}

		private void Output_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A mode change can alter which outputs can be simulated and which need a CSV, so the
			// selector is rebound and the requirement recomputed with the same rule as the
			// constructor.
			if (e.PropertyName == ClockConfig.Mode_Key)
			{
				Bind_Outputs();
				int num = Outputs.Count((IDesignClockOutputConfig output) => _simulator.Requires_Input_Phase_Noise_CSV(output));
				_csvRequirement = ((num == 0) ? CsvRequirement.None : ((num == Outputs.Count()) ? CsvRequirement.All : CsvRequirement.Some));
				Schedule_Recalc();
			}
		}

		private void On_Recalc_Requested()
		{
			Schedule_Recalc();
		}

		private async void Prefs_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Schedule_Recalc();
		}

		private void Button_CSV_Click(object sender, RoutedEventArgs e)
		{
			// Default_Filename reads _result, which is non-null whenever this button is enabled.
			SaveFileDialog val = new SaveFileDialog();
			val.Title = StringTable.Get(8027);
			val.Filter = StringTable.Get(8080);
			val.FileName = Default_Filename() + StringTable.Get(8115);
			if (!val.ShowDialog().GetValueOrDefault(defaultValue: false))
			{
				return;
			}
			try
			{
				UIUtils.Cursor_Busy();
				_result.Save_Points(val.FileName);
				UIUtils.Cursor_Normal();
				Ask_Open_File(StringTable.Get(8124) + val.FileName, StringTable.Get(8177), val.FileName);
			}
			catch (Exception e2)
			{
				// The busy cursor is restored on both the success and the failure path.
				UIUtils.Cursor_Normal();
				MessageWindow.Do_Show_Ex_Messages_Dialog(e2, StringTable.Get(8204), "");
			}
		}

		private void Button_PDF_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				SaveFileDialog val = new SaveFileDialog();
				val.Title = StringTable.Get(8237);
				val.Filter = StringTable.Get(8284);
				val.AddExtension = true;
				val.DefaultExt = StringTable.Get(8329);
				// The save dialog opens in the folder of the design file.
				val.InitialDirectory = Path.GetDirectoryName(_design.Filename);
				val.FileName = Path.GetFileName(Default_Filename() + StringTable.Get(8336));
				if (!val.ShowDialog().GetValueOrDefault(defaultValue: false))
				{
					return;
				}
				UIUtils.Cursor_Busy();
				PhaseNoiseSimulationReportGenerator.Create(_result, val.FileName);
				UIUtils.Cursor_Normal();
				Ask_Open_File(StringTable.Get(8345) + val.FileName, StringTable.Get(8402), val.FileName);
			}
			catch (Exception e2)
			{
				UIUtils.Cursor_Normal();
				MessageWindow.Do_Show_Ex_Messages_Dialog(e2, StringTable.Get(8425), "");
			}
		}

		private void Button_Copy_To_Clipboard_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				UIUtils.Cursor_Busy();
				// A separate chart with a white background is rendered into a temporary PNG using
				// the values 7.5, 6.0 and 300, loaded onto the clipboard as an image, then the
				// temporary file is deleted, leaving the on-screen chart untouched.
				string text = Path.GetTempFileName();
				PhaseNoiseChartControl obj = new PhaseNoiseChartControl
				{
					Background = new SolidColorBrush(Colors.White)
				};
				obj.Update_Data(_result, Prefs.Plot_Input);
				obj.Render_To_PNG(7.5, 6.0, 300, text);
				Clipboard.SetImage(new BitmapImage(new Uri(text)));
				FileUtils.Delete_File(text, should_quarantine: true);
				UIUtils.Cursor_Normal();
			}
			catch (Exception e2)
			{
				UIUtils.Cursor_Normal();
				MessageWindow.Do_Show_Ex_Messages_Dialog(e2, StringTable.Get(8476), "");
			}
		}

		private void Button_Set_IBW_Click(object sender, RoutedEventArgs e)
		{
			((ClockFrequency)((ClockEstimationPointPrefs)Prefs).RMS_Jitter_Start_Freq).Frequency_User = ((ClockFrequency)_ibwPrefs.RMS_Jitter_Start_Freq).Frequency_User = ((ClockFrequency)_ibwPrefs.RMS_Jitter_Start_Freq).Frequency.ToFreqString();
			((ClockFrequency)((ClockEstimationPointPrefs)Prefs).RMS_Jitter_End_Freq).Frequency_User = ((ClockFrequency)_ibwPrefs.RMS_Jitter_End_Freq).Frequency_User = ((ClockFrequency)_ibwPrefs.RMS_Jitter_End_Freq).Frequency.ToFreqString();
		}

		private void Freq_IBW_KeyDown(object sender, KeyEventArgs e)
		{
			// Focus moves to the button before the click, so the text field loses focus before its
			// values are copied.
			if (e.IsDown && e.Key == Key.Return)
			{
				Set_IBW_Button.Focus();
				Set_IBW_Button.PerformClick();
			}
		}

		private void Schedule_Recalc()
		{
			// Every change path ends here, so this 50 ms delay is the one place that sets how soon
			// an estimate follows an edit.
			_recalcAction.Do(TimeSpan.FromMilliseconds(50.0), delegate
			{
			}, delegate
			{
				Recalc();
			});
		}

		private async void Recalc()
		{
			// Controls are updated first because Update_Controls may pick the only available input
			// into Prefs.Input, which Update_Estimate then reads through Input.
			Update_Controls();
			await Update_Estimate();
		}

		private void Update_Controls()
		{
			switch (_csvRequirement)
			{
			case CsvRequirement.None:
				Input_PN_Grid.Visibility = Visibility.Collapsed;
				break;
			case CsvRequirement.All:
				Input_PN_Grid.Visibility = Visibility.Visible;
				break;
			case CsvRequirement.Some:
				// With a mixed requirement the grid follows the selected output: hidden when there
				// is no valid output or it needs no CSV.
				Input_PN_Grid.SetVisible(Output != null && _simulator.Requires_Input_Phase_Noise_CSV(Output));
				break;
			}
			// Hidden by default and shown only when the selected output has at least one candidate
			// input.
			Input_Panel.Visibility = Visibility.Collapsed;
			if (Output != null)
			{
				IEnumerable<IDesignClockInputConfig> enumerable = _simulator.Inputs_For_Output(Output);
				if (enumerable != null && enumerable.Any())
				{
					Input_Select.Bind(enumerable, Prefs, StringTable.Get(8565));
					// With exactly one candidate input it is selected automatically; the write to
					// Prefs may schedule another recalculation through Prefs_PropertyChanged.
					if (enumerable.Count() == 1)
					{
						Prefs.Input = enumerable.First().Name;
					}
					Input_Panel.Visibility = Visibility.Visible;
				}
			}
			Output_Freq_Text.Text = ((Output == null) ? "" : _simulator.Format_Output_Frequency(Output));
			Input_Freq_Text.Text = ((Input == null) ? "" : _simulator.Format_Input_Frequency(Input));
		}

		private async Task Update_Estimate()
		{
			// Clears without an error message when there is no valid output, or when the output
			// needs a CSV, the mode is File and no filename is set.
			if (Output == null || (_simulator.Requires_Input_Phase_Noise_CSV(Output) && string.IsNullOrEmpty(Prefs.Input_Phase_Noise_CSV_Filename) && Prefs.Input_Phase_Noise_Mode == PhaseNoiseSimulator.InputPNMode.File))
			{
				Clear_Estimate();
				return;
			}
			IEnumerable<IDesignClockInputConfig> enumerable = _simulator.Inputs_For_Output(Output);
			// An output whose input list is null or empty goes on to simulate with Input possibly
			// null; only an output with candidates but no selected input is cleared.
			if (enumerable != null && enumerable.Any() && Input == null)
			{
				Clear_Estimate();
				return;
			}
			// Any design-check error stops the simulation; one error is shown on its own, several
			// are joined into a single message.
			DesignCheckResult designCheckResult = _design.Check(DeviceTarget.ClockEstimation);
			if (designCheckResult.Num_Errors > 0)
			{
				string text = ((designCheckResult.Num_Errors > 1) ? (StringTable.Get(84009) + Environment.NewLine + Environment.NewLine + StringTable.Get(75124) + StringUtils.Join(designCheckResult.Errors(), StringTable.Get(75124))) : (StringTable.Get(84046) + Environment.NewLine + Environment.NewLine + designCheckResult.Errors().First()));
				Show_Error(text);
			}
			else
			{
				await Run_Estimate();
			}
		}

		private async Task Run_Estimate()
		{
			try
			{
				// Calculate runs on a background task; the chart and notes are updated after the
				// await.
				_result = await TaskUtils.Run(() => Calculate());
				Chart.Update_Data(_result, Prefs.Plot_Input);
				Error_Border.Visibility = Visibility.Collapsed;
				UIUtils.Clear_Children(Notes_Panel);
				// Only notes aimed at the GUI are listed, each as a wrapping text block with a
				// 5-unit bottom margin.
				PhaseNoiseSimulator.Note[] array = _result.Notes.Filter(PhaseNoiseSimulator.NoteTarget.GUI);
				foreach (PhaseNoiseSimulator.Note phaseNoiseSimulator_Note in array)
				{
					TextBlock val = new TextBlock
					{
						Text = phaseNoiseSimulator_Note.Text
					};
					val.TextWrapping = TextWrapping.Wrap;
					val.SetMarginBottom(5.0);
					Notes_Panel.Children.Add(val);
				}
				Copy_Button.IsEnabled = (CSV_Button.IsEnabled = (PDF_Button.IsEnabled = true));
			}
			catch (Exception ex)
			{
				// A failure in Calculate or in the chart update is shown in the error border,
				// which also clears the result.
				Show_Error(ex);
			}
		}

		private void Show_Error(Exception ex)
		{
			Show_Error(GeneralUtils.Exception_Text(ex));
		}

		private void Show_Error(string message)
		{
			// Clear_Estimate collapses the error border, so it is made visible only after
			// clearing.
			Clear_Estimate();
			Error_Border.Visibility = Visibility.Visible;
			Error_Text.Text = message;
		}

		private PhaseNoiseSimulator.Result Calculate()
		{
			try
			{
				PhaseNoiseSimulator.SimConfig simConfig = new PhaseNoiseSimulator.SimConfig
				{
					Input_PN_Mode = Prefs.Input_Phase_Noise_Mode,
					Input_PN_CSV_Filename = Prefs.Input_Phase_Noise_CSV_Filename,
					Design = _design,
					Input = Input,
					Output = Output,
					IBW_Start_Freq = ((ClockFrequency)((ClockEstimationPointPrefs)Prefs).RMS_Jitter_Start_Freq).Frequency_Double,
					IBW_End_Freq = ((ClockFrequency)((ClockEstimationPointPrefs)Prefs).RMS_Jitter_End_Freq).Frequency_Double
				};
				return _simulator.Calc(simConfig);
			}
			catch (Exception exception)
			{
				// The exception is logged here and rethrown for Run_Estimate to display.
				Logger.Log_Exception(exception, StringTable.Get(8576));
				throw exception;
			}
		}

		private void Clear_Estimate()
		{
			Error_Border.Visibility = Visibility.Collapsed;
			Copy_Button.IsEnabled = (CSV_Button.IsEnabled = (PDF_Button.IsEnabled = false));
			UIUtils.Clear_Children(Notes_Panel);
			_result = null;
			Chart.Clear_Data();
		}

		private void Ask_Open_File(string message, string open_caption, string filename)
		{
			// Choosing Yes opens the saved file; a failure to open it is reported in a dialog and
			// not passed on.
			if (new MessageWindow
			{
				Buttons = MessageWindow.MessageButtons.YesNo,
				Custom1_Caption = open_caption,
				Picture = Com.ValmeRix.Timing.WPF.Controls.DialogPictureID.Help,
				Owner = this,
				Markup_Mode = Com.ValmeRix.Timing.WPF.Controls.DynamicFlowDocument.ContentMode.XAML,
				Markup = message,
				Header = StringTable.Get(8609)
			}.Show_Dialog() == MessageWindow.ResultID.Yes)
			{
				try
				{
					GeneralUtils.Open_File(filename);
				}
				catch (Exception ex)
				{
					MessageWindow.Do_Show_Ex_Messages_Dialog(StringTable.Get(1716) + filename + StringTable.Get(1745), ex, "", StringTable.Get(286), "");
				}
			}
		}

		private string Default_Filename()
		{
			// Builds the name from the design's other file name and a fixed suffix, adds the input
			// name only when the result uses an input, and ends with the output name; _result must
			// be non-null.
			string text = Path.GetFileName(_design.Other_Filename) + StringTable.Get(8626);
			if (_result.Uses_Input)
			{
				text = text + StringTable.Get(160) + _result.Config.Input.Name;
			}
			return text + StringTable.Get(160) + _result.Config.Output.Name;
		}

		private void Bind_Outputs()
		{
			// The selector lists only the filtered Outputs and writes the selection into Prefs.
			Output_Select.Bind(Outputs, Prefs, StringTable.Get(8651));
		}
	}
}
