/*
 * Shows how the two spread-spectrum profiles relate to the output that uses this configuration's N
 * divider. Init fills both profile views, binds the frequency-select pin, direction and output
 * editors, then listens to the spread config and the design config. A change to the profile
 * output, control state or divider index reruns Update_Control_State and UpdateOutput. A change to
 * the outputs list reruns UpdateOutput only.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data.SpreadSpectrum;
using Com.ValmeRix.Timing.WPF;

namespace A
{
	/// <summary>
	/// Interaction logic for SpreadSpectrumFSelControl.xaml
	/// </summary>
	internal partial class SpreadSpectrumFSelControl : UserControl
	{
		Si5332SpreadSpectrumConfig _SS;

		public SpreadSpectrumFSelControl() {
			InitializeComponent();
		}

		public void Init(Si5332SpreadSpectrumConfig ss) {
			_SS = ss;

			Profile_1.Show_Profile(ss.Design, ss.Profile1);
			Profile_2.Show_Profile(ss.Design, ss.Profile2);

			// Divider index 0 selects the N0 frequency-select pin function; any other index
			// selects N1.
			Si5332PinControlledFunction function = _SS.N_Divider_Index == 0 ? Si5332PinControlledFunction.Frequency_Select_N0 : Si5332PinControlledFunction.Frequency_Select_N1;
			Pin_Function.Bind_Function(function, _SS);
			Editing_Profile.Bind(_SS.Profile1, Si5332SpreadSpectrumProfile.Direction_Key);
			Spread_Output.Bind(_SS, nameof(Si5332SpreadSpectrumConfig.Profile1_Output));

			_SS.Add_PropertyChanged_Weak_Handler(SS_Config_PropertyChanged);
			_SS.Design.Config.Add_PropertyChanged_Weak_Handler(Config_PropertyChanged);

			Update_Control_State();
			UpdateOutput();
		}

		void Config_PropertyChanged(object sender, PropertyChangedEventArgs args) {
			if (args.PropertyName == DesignConfig<Si5332Design, Si5332ClockInputConfigList, Si5332ClockOutputConfigList>.Outputs_Key)
				UpdateOutput();
		}

		void SS_Config_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (e.PropertyName == nameof(Si5332SpreadSpectrumConfig.Profile1_Output) || e.PropertyName == nameof(Si5332SpreadSpectrumConfig.Control_State) || e.PropertyName == nameof(Si5332SpreadSpectrumConfig.N_Divider_Index)) {
				Update_Control_State();
				UpdateOutput();
			}
		}

		void UpdateOutput() {
			// Uses the first output whose divider name matches the N divider; if no output
			// matches, the whole control is collapsed.
			Si5332ClockOutputConfig oc = _SS.Design.Config.Outputs.Items.FirstOrDefault(t => t.Divider.HasValue && t.Divider.Value.Name == _SS.N_Divider_Name);

			if (oc == null) {
				Visibility = Visibility.Collapsed;

				return;
			}

			Visibility = Visibility.Visible;

			if (oc.Is_FSel_Enabled) {
				Grid_FSel_Description.Visibility = Visibility.Visible;
				P_Profile_Selector.Visibility = Visibility.Collapsed;

				// Because && binds tighter than ||, the profile rows hide when the state is not
				// Combined, or when both profiles have no direction. For example, Combined with
				// only Profile2 directed still shows the spread row.
				if (_SS.Control_State != Si5332SpreadSpectrumControlState.Combined || _SS.Profile1.Direction == Si5332SpreadSpectrumDirection.None && _SS.Profile2.Direction == Si5332SpreadSpectrumDirection.None) {
					P_Profile_1_2_SS.Visibility = Visibility.Collapsed;
					P_Profile_1_2_Non_SS.Visibility = Visibility.Collapsed;
				}
				else {
					P_Profile_1_2_SS.Visibility = Visibility.Visible;
					P_Profile_1_2_Non_SS.Visibility = Visibility.Collapsed;
				}
			}
			else {
				Grid_FSel_Description.Visibility = Visibility.Collapsed;
				P_Profile_Selector.Visibility = Visibility.Visible;

				// Without frequency select only Profile1's direction matters: Combined shows the
				// spread row, Manual shows the non-spread row, and any other state shows neither.
				if (_SS.Profile1.Direction == Si5332SpreadSpectrumDirection.None) {
					P_Profile_1_2_SS.Visibility = Visibility.Collapsed;
					P_Profile_1_2_Non_SS.Visibility = Visibility.Collapsed;
				}
				else {
					P_Profile_1_2_SS.Visibility = _SS.Control_State == Si5332SpreadSpectrumControlState.Combined ? Visibility.Visible : Visibility.Collapsed;
					P_Profile_1_2_Non_SS.Visibility = _SS.Control_State == Si5332SpreadSpectrumControlState.Manual ? Visibility.Visible : Visibility.Collapsed;
				}
			}
		}

		void Update_Control_State() {
			P_Profile_1_2_SS.IsEnabled = _SS.Control_State == Si5332SpreadSpectrumControlState.Combined;
		}
	}
}
