/*
 * Fills a combo box with the output-format modes a clock output can use, then binds its selection
 * to that format's mode key. Bind stores the format, clears the list, adds a "none" entry, and
 * then offers either one speed-limited bypass mode or the full set of formats. Each Add goes
 * through Is_Mode_Allowed, so Bind must store the format before adding anything.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Controls;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Misc;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
	/// <summary>
	/// Si538x_WPF library component for selecting output format.
	/// </summary>
	public class Si538xClockOutputFormatModeComboBoxEdit : EnumComboEditControl<OutputModeID> {
		//==================================================
		// Methods
		//==================================================

		/// <summary>
		/// Bind to clock output.
		/// </summary>
		public void Bind (Si538xClockOutputFormat config) {
			// Must be set before any Add, because Is_Mode_Allowed reads Format.
			this.Format = config;
			var arch_id = config.Output.Design.Arch_ID;

			Clear_Items ();


			Add_None (OutputModeID.NA, A.YUF.ZZ(17529));


			bool speed_limited = false;

			// The speed check only applies to an enabled output whose frequency passes the LA
			// test.
			if (config.Output.Mode != ClockConfigMode.None && RationalFraction.LA (config.Output.Frequency, null)) {
				if (config.Output.Frequency_Requiring_High_Speed_Diff.HasValue) {
					if (RationalFraction.AA (config.Output.Frequency, RationalFraction.OA (config.Output.Frequency_Requiring_High_Speed_Diff))) {
						Add (OutputModeID.Bypass_With_Pre_Divider_In_Speed_Limited, A.YUF.ZZ(45868));

						speed_limited = true;
					}
				}
			}


			// A speed-limited output gets no other modes besides "none".
			if (!speed_limited) {
				Add (OutputModeID.Bypass);
				Add (OutputModeID.Bypass_With_Pre_Divider);
				Add (OutputModeID.HCSL_2_90V);
				Add (OutputModeID.LVPECL_3_30V, A.YUF.ZZ(45915));
				Add (OutputModeID.LVCMOS_3_30V, A.YUF.ZZ(45950));
				Add (OutputModeID.LVDS_2_50V, A.YUF.ZZ (45995));
			}

			// Binding comes last so the current mode can match an item already in the list.
			Bind (config, ClockOutputFormat.Mode_Key);
		}

		public override void Add (OutputModeID value) {
			if (Is_Mode_Allowed (value)) {
				base.Add (value);
			}
		}

		public override void Add (OutputModeID value, string label) {
			if (Is_Mode_Allowed (value)) {
				base.Add (value, label);
			}
		}


		/// <summary>
		/// With restrictions off, every mode passes. Otherwise HCSL depends on the frequency and
		/// any other mode must be in the grade's list.
		/// </summary>
		private bool Is_Mode_Allowed (OutputModeID mode) {
			if (Format.Enforce_P_Like_Output_Format_Restrictions == false) {
				return true;
			}

			if (mode == OutputModeID.HCSL_2_90V) {
				return Format.Is_HCSL_Supported_For_Frequency_In_P_Like_Grade;
			}
			else {
				return Format.P_Like_Grade_Supported_Modes.Contains (mode);
			}
		}

		//==================================================
		// Data
		//==================================================
		Si538xClockOutputFormat Format;

		public Si538xClockOutputFormatModeComboBoxEdit () {}
	}
}
