/*
 * Edits the input phase-noise settings in the estimate preferences. Radio buttons and a checkbox
 * bind straight to the preferences, and the CSV file name is kept in both a text field and the
 * preferences. The file panel is enabled only in File mode, and the select button is flagged as
 * needing input while File mode has no file chosen. Init must run before use; Deinit removes the
 * preference subscription.
 */
using System.Windows.Controls;
using System.ComponentModel;
using Com.ValmeRix.Timing.Misc;
using System.Windows;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Windows.Internal
{
	/// <summary>
	/// Interaction logic for PhaseNoiseInputControl.xaml
	/// </summary>
	internal partial class PhaseNoiseInputControl : UserControl
	{
		/// <summary>
		/// Set by Init; every handler here reads or writes it.
		/// </summary>
		private PhaseNoiseEstimatePrefs m_prefs;

		public PhaseNoiseInputControl()
		{
			InitializeComponent();
		}

		public void Init(Device.Misc.IPhaseNoiseSimulator sim, PhaseNoiseEstimatePrefs prefs)
		{
			this.m_prefs = prefs;
			this.RadioButton_Input_PN_Mode_None.Text1 = "No input PN";
			// All three radio buttons bind the same key, each to a different mode value.
			this.RadioButton_Input_PN_Mode_None.Bind(prefs, PhaseNoiseEstimatePrefs.Input_Phase_Noise_Mode_Key, PhaseNoiseSimulator.InputPNMode.None);
			this.RadioButton_Input_PN_Mode_Output_Config.Bind(prefs, PhaseNoiseEstimatePrefs.Input_Phase_Noise_Mode_Key, PhaseNoiseSimulator.InputPNMode.Use_Output_Config);
			this.RadioButton_Input_PN_Mode_CSV.Bind(prefs, PhaseNoiseEstimatePrefs.Input_Phase_Noise_Mode_Key, PhaseNoiseSimulator.InputPNMode.File);
			this.CheckBox_Add_Good_Secs.Bind(this.m_prefs, PhaseNoiseEstimatePrefs.Add_Good_Secs_Key);

			// Writes the stored name back to the preferences as well as to the text field.
			Set_Input_Phase_Noise_CSV_Display_Field(prefs.Input_Phase_Noise_CSV_Filename);
			Update_Input_PN_File_Control();

			// Refreshes the file controls on every preference change, including a mode switch from
			// the radio buttons.
			this.m_prefs.PropertyChanged += Prefs_PropertyChanged;
		}

		public void Deinit()
		{
			this.m_prefs.PropertyChanged -= Prefs_PropertyChanged;
		}

		private void Prefs_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Update_Input_PN_File_Control();
		}

		private void Button_Select_CSV_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
			dialog.Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*";
			dialog.Title = "Select CSV File";
			// ShowDialog returns a nullable bool, so cancelling or closing the dialog counts as no
			// selection and leaves the name unchanged.
			bool success = dialog.ShowDialog() == true;
			if (success)
			{
				this.Set_Input_Phase_Noise_CSV_Display_Field(dialog.FileName);
			}
		}

		private void Button_Clear_CSV_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// An empty name means no file. In File mode the select button is then flagged as
			// needing input.
			Set_Input_Phase_Noise_CSV_Display_Field("");
		}

		private void Set_Input_Phase_Noise_CSV_Display_Field(string filename)
		{
			this.TextEdit_Input_Phase_Noise_CSV.Text = filename;
			this.m_prefs.Input_Phase_Noise_CSV_Filename = filename;
		}

		private void Update_Input_PN_File_Control()
		{
			// The button is flagged only when File mode is selected and the name is null or empty.
			UIUtils.Set_Input_Needed(this.Button_Select_CSV, this.m_prefs.Input_Phase_Noise_Mode == PhaseNoiseSimulator.InputPNMode.File && string.IsNullOrEmpty(this.m_prefs.Input_Phase_Noise_CSV_Filename));
			this.Grid_Input_PN_File.IsEnabled = this.m_prefs.Input_Phase_Noise_Mode == PhaseNoiseSimulator.InputPNMode.File;
		}
	}
}
