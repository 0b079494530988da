/*
 * Lets the user pick one divider, or Auto, for a group of outputs through radio buttons. Init
 * hides each button whose label is not a divider the design supports and checks the one that
 * matches the first output. It also hooks a change notification that Term must later remove.
 * Checking any button writes the same divider, or null for Auto, to every output.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.WPF.Controls;

namespace A
{
	/// <summary>
	/// Interaction logic for OutputDividerSelector.xaml
	/// </summary>
	public partial class OutputDividerSelector : UserControl
	{
		Si5332ClockOutputConfig[] _OCs;
		RadioButtonWithTextWrap[] _Radios;

		public OutputDividerSelector() {
			InitializeComponent();

			_Radios = new RadioButtonWithTextWrap[] {
				Radio_P, Radio_N, Radio_R1, Radio_R1_5, Radio_R2, Radio_R2_5, Radio_R4
			};

			foreach (RadioButtonWithTextWrap radio in _Radios)
				radio.Checked += Divider_Radio_Checked;

			Radio_Auto.Checked += Radio_Auto_Checked;
		}

		Si5332Design Design => _OCs[0].Design;

		public void Init(params Si5332ClockOutputConfig[] ocs) {
			_OCs = ocs;

			Si5332ClockOutputConfig oc = ocs[0];

			foreach (RadioButtonWithTextWrap radio in _Radios) {
				DividerName divider = new DividerName(radio.Text1);
				if (!Design.Meta.Divider_Names.Contains(divider)) {
					radio.Visibility = Visibility.Collapsed;
				}
				else {
					// Setting IsChecked to true raises Checked, so opening the editor writes the
					// first output's divider back to all outputs.
					radio.IsChecked = oc.Divider.HasValue && oc.Divider.Value == divider;

					radio.Visibility = Visibility.Visible;
				}
			}

			if (!oc.Divider.HasValue)
				Radio_Auto.IsChecked = true;

			Features.RZ(ocs);

			// Each Init call adds this handler once more, and only Term removes it.
			ZRL.WZ += Lock_Features_Changed;
			UpdateState();
		}

		public void Term() {
			ZRL.WZ -= Lock_Features_Changed;
		}

		void Lock_Features_Changed(object sender, ZRL.VBL e) {
			UpdateState();
		}

		void Divider_Radio_Checked(object sender, RoutedEventArgs e) {
			RadioButtonWithTextWrap radio = (RadioButtonWithTextWrap) sender;
			Set_Divider(new DividerName(radio.Text1));
			Features.IsEnabled = true;
		}

		void Radio_Auto_Checked(object sender, RoutedEventArgs e) {
			Set_Divider(null);
			Features.IsEnabled = false;
		}

		void UpdateState() {

		}

		void Set_Divider(DividerName? divider) => UFL.WZ(_OCs, oc => { oc.Divider = divider; });
	}
}
