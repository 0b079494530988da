using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;



namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
	/// <summary>
	/// Si538x_WPF library component for selecting output N divider.
	/// </summary>
	public partial class Si538xClockOutputNDividerSelectControl
	{
		//==================================================
		// Methods
		//==================================================

		/// <summary>
		/// Bind to an output.
		/// </summary>
		public void Bind (params Si538xClockOutputConfig [] shared_outputs) {
			// Design is read from Shared_Outputs [0], so Bind needs at least one output and must
			// store the array before any Design access below.
			this.Shared_Outputs = shared_outputs;

			this.TB_IO_Delay.Text = this.TB_IO_Delay.Text.Replace(
				A.YUF.ZZ(45583),
				this.Design.Meta.IO_Delay_Label_Long
			);

			// First enabled output of the shared outputs
			var pair = shared_outputs.FirstOrDefault (
				o => o.Mode != ClockConfigMode.None
			);

			// First enabled output that is used for JESD204
			var jesd_output = shared_outputs.FirstOrDefault (
				o => o.Mode != ClockConfigMode.None && o.JESD204.Is_JESD
			);
			bool is_jesd = jesd_output != null;

			// pair is null when every shared output has Mode None, and this line then throws;
			// callers must pass at least one enabled output.
			int? initial_n_divider = pair.N_Divider;


			// P-grade enforcement
			{
				bool fixed_n_div;
				
				if (this.Design.Meta.Enforce_P_Like_N_Divider_Restrictions && this.Design.Meta.Is_P_Like_Grade) {
					fixed_n_div = true;
				}
				else {
					fixed_n_div = false;
				}

				this.TB_P_Grade_Note.SetVisible (fixed_n_div);
			}
			

			////
			// Bind radio buttons

			var assignable_N_Dividers = this.Design.Meta.Assignable_N_Dividers (1);

			// The radio index is the divider index: N_Divider_Radios is ND_0..ND_4 in order, and
			// that position is what gets written to N_Divider.
			for (int div_index = 0; div_index < this.N_Divider_Radios.Length; div_index++) {
				var R = this.N_Divider_Radios [div_index];
				if (!assignable_N_Dividers.Contains (div_index)) {
					R.Visibility = Visibility.Collapsed;
					continue;
				}

				// Note that this type of control sequence much match the XAML
				R.IsChecked = pair.N_Divider == div_index;
				R.Visibility = Visibility.Visible;

				// True if this divider is the fixed one of a P-like grade
				bool restricted_choice = this.Design.Meta.Enforce_P_Like_N_Divider_Restrictions && this.Design.Meta.Is_P_Like_Grade && pair.Fixed_N_Divider == div_index;

				R.Bold_Text1 = restricted_choice
					? RadioButtonWithTextWrap.BoldText1.Always
					: RadioButtonWithTextWrap.BoldText1.Selected;
			}

			// Radio text changes when ZDB is enabled
			{
				// True if ZDB is enabled
				var ZDB_is_active = this.Design.Meta.Is_ZDB_Enabled;

				if (ZDB_is_active) {
					this.Width = 427.0;

					switch (this.ZDB_N_Divider_Index) {
					case 0:
						this.ND_0.Text1 = A.YUF.ZZ(45596);
						break;

					case 1:
						this.ND_1.Text1 = A.YUF.ZZ(45613);
						break;

					default:
						throw new System.NotSupportedException();
					}

					// Only one output is allowed, so we check if ZDB is already assigned
					bool assigned_to_ZDB = shared_outputs.Any (o => o.Is_Assigned_To_ZDB);

					for (int ND_x = 0; ND_x < this.Num_N_Dividers; ND_x++) {
						// Once some shared output is assigned to ZDB, only the ZDB divider's radio
						// stays enabled; otherwise all are enabled.
						this.N_Divider_Radios [ND_x].IsEnabled = (assigned_to_ZDB && (ND_x == this.ZDB_N_Divider_Index) && assigned_to_ZDB) || !assigned_to_ZDB;
					}

					// Auto is disabled while assigned to ZDB, since an automatic choice could move
					// the output off the ZDB divider.
					this.RD_Auto.IsEnabled = !assigned_to_ZDB;
				}
				else {
					// Shrink window so fixed order won't have empty space
					this.Width = 395.0;

					// Need this here to re-enable ND_0 and ND_1 buttons after ZDB is deactivated
					this.ND_0.Text1 = A.YUF.ZZ(45630);
					// The ZDB branch may have disabled radios on an earlier Bind of this same
					// control, so all are re-enabled here.
					for (int ND_x = 0; ND_x < this.Num_N_Dividers; ND_x++) {
						this.N_Divider_Radios [ND_x].IsEnabled = true;
					}

					this.RD_Auto.IsEnabled = true;
				}

				// Show/hide sections
				UIUtils.Set_Visible (ZDB_is_active,  this.TB_ZDB_Diagram_1, this.TB_ZDB_Diagram_2, this.TB_ZDB_Note);
				UIUtils.Set_Visible (!ZDB_is_active, this.TB_Diagram_1, this.TB_Diagram_2);

				// Replace Nx for diagram
				Replace_N_Divider_Index_For_Diagram (this.TB_ZDB_Diagram_1);
				Replace_N_Divider_Index_For_Diagram (this.TB_ZDB_Diagram_2);
			}

			// Update "Auto" option
			this.RD_Auto.IsChecked = !initial_n_divider.HasValue;

			// Update JESD204 sections
			{
				// JESD204 outputs need an explicit divider, so Auto is hidden for them.
				this.RD_Auto.SetVisible (!is_jesd);
				this.SP_JESD.SetVisible (is_jesd);
				this.SP_Not_JESD.SetVisible (!is_jesd);

				A.UFL.WZ (this.N_Divider_Radios, r => {
					// jesd_output is only dereferenced when is_jesd is true, which the &&
					// guarantees.
					r.Input_Needed = is_jesd && !jesd_output.JESD204.Is_N_Divider_Valid;
				});
			}
		}

		//==================================================
		// Events
		//==================================================

		/// <summary>
		/// Called by radio buttons '0' through '4'.
		/// </summary>
		void N_Divider_Radio_Checked (object sender, RoutedEventArgs e) {
			var div_index = A.QGL.AZ (this.N_Divider_Radios, (RadioButtonWithTextWrap) sender);
            Set_N_Divider_Index (div_index);
		}

		/// <summary>
		/// Called by radio button 'Auto'.
		/// </summary>
		void Radio_Auto_Checked (object sender, RoutedEventArgs e) {
			Set_N_Divider_Index (null);
		}

		//==================================================
		// Privates/internals
		//==================================================

		/// <summary>
		/// Copy index into each shared_output.
		/// Valid indexes are 0-4, or null for "auto".
		/// </summary>
		void Set_N_Divider_Index (int? div_index) {
			// All shared outputs get the same index, so outputs bound together always share one
			// divider.
			A.UFL.WZ (this.Shared_Outputs, output => output.N_Divider = div_index);
		}

		/// <summary>
		/// (Re-)Store the ZDB N divider index in the XAML diagram.
		/// </summary>
		void Replace_N_Divider_Index_For_Diagram (TextBlock text_block) {
			text_block.Text = text_block.Text.Replace (
				A.YUF.ZZ(45635),
				// Add prefix to the divider index number
				A.YUF.ZZ(40115) + ZDB_N_Divider_Index.ToString ()
			);
		}

		//==================================================
		// Data
		//==================================================
		Si538xClockOutputConfig [] Shared_Outputs;
		RadioButtonWithTextWrap [] N_Divider_Radios;

		//==================================================
		// Accessor functions
		//==================================================
		private Si538xDesign Design => Shared_Outputs [0].Design;
		private int Num_N_Dividers => Design.Meta.Max_Num_N_Dividers;
		/// <summary>
		/// -1 means no ZDB config; with ZDB enabled it falls into the default case above and throws
		/// NotSupportedException.
		/// </summary>
		private int ZDB_N_Divider_Index => Design.Config.ZDB != null
			? Design.Config.ZDB.N_Divider_Index
			: -1;

		public Si538xClockOutputNDividerSelectControl () {
			InitializeComponent ();
			N_Divider_Radios = new RadioButtonWithTextWrap [] { ND_0, ND_1, ND_2, ND_3, ND_4 };

			// Several radio events will fire upon init 
			foreach (var R in N_Divider_Radios) {
				// Handlers are attached after InitializeComponent, and setting IsChecked in Bind
				// fires them, writing the shown value back to every shared output.
				R.Checked += new RoutedEventHandler (N_Divider_Radio_Checked);
			}
			RD_Auto.Checked += new RoutedEventHandler (Radio_Auto_Checked);
		}
	}
}
