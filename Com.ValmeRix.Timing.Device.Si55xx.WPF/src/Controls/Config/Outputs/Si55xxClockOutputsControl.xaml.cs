/*
 * Builds a grid that edits the design's output groups, ordered by number. Each group gets a shaded
 * background, a header with a supply mode selector, and one row of editors for each output.
 * Placement uses a running row counter: Add puts an element on the current row, and Add_Row
 * appends a row of a given height and advances the counter, so the order of calls decides where
 * each element lands. Bind builds the grid and Reload rebuilds it. Reshow rebinds dividers and
 * power indicators, and change events from inputs or groups refresh the header help icons.
 */
using Com.ValmeRix.Timing.Device.JESD204;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using Com.ValmeRix.Timing.Device.Data.Misc;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Config;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc;
using Com.ValmeRix.Timing.Device.Common1.WPF;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Outputs
{
	public partial class Si55xxClockOutputsControl : UserControl, ISi55xxDesignBind
	{
		/// <summary>
		/// Header of one output group; Group is the model that the header edits and that Update
		/// reads.
		/// </summary>
		class Class_Row
		{
			public Si55xxOutputGroup Group;
			public TextBlock Text;
			public TextBlock Name;
			public Si55xxOutputSupplyControl Mode;
			public HelpTooltipControl Help;

			public Class_Row(Si55xxOutputGroup group)
			{
				this.Group = group;

				Text = new TextBlock();
				Text.Text = group.Name;
				Text.SetMarginTop(3);
                Text.FontWeight = FontWeights.SemiBold;
                Text.Set_Grid_Colspan(3);

				Name = new TextBlock();
				Name.VerticalAlignment = VerticalAlignment.Center;
				Name.Text = "Output Supply Mode";
				Name.Width = Double.NaN;
				Name.HorizontalAlignment = HorizontalAlignment.Right;

				Mode = new Si55xxOutputSupplyControl();
				Mode.Bind(group);

				Help = new HelpTooltipControl();
				Help.ToolTip = "When output supply voltage mode is LVPECL, the output buffer requires a termination resistor network. When output supply voltage mode is CML, the output buffer requires a single ended 50 ohm low-pass resistor termination to the mode pin. When output supply voltage mode is LVDS, the output buffer requires a traditional 100 ohm differential termination.";
				Help.HorizontalAlignment = HorizontalAlignment.Left;

				// Sets the help icon's starting visibility from the group's mode; later changes
				// arrive through Update.
				Update();
			}

			public void Update()
			{
				// The termination help is visible only while the group's mode is LVPECL.
				Help.SetVisible(Group.Mode == Si55xxOutputGroupModeID.LVPECL);
			}
		}

		/// <summary>
		/// Editors for one output, each created and bound to that output's config in the
		/// constructor.
		/// </summary>
		class Class_Output
		{
			public Si55xxOutputConfig Output;
			public int Index;
			public TextBlock Name;

			public Si55xxOutputModePopupEdit Mode;
			public Si55xxOutputDisabledStatePopupEdit DisabledState;
			public FrmtEdit Frmt;
            public JESD204ClockPopupEdit JESD204;
            public JESD204ClockPopupEdit One_PPS;
            public Si55xxOutputDividerControl Divider;
			public PowerIndicator Power;
            public ClockOutputCrosstalkIndicatorControl Crosstalk;

			public Class_Output(Si55xxOutputConfig output)
			{
				this.Output = output;

				Name = new TextBlock();
				Name.Text = output.Name;

                Mode = new Si55xxOutputModePopupEdit();
                Mode.Bind(output);

				DisabledState = new Si55xxOutputDisabledStatePopupEdit();
				// The disabled state editor is bound through the design and the output's name, not
				// through the output object.
				DisabledState.Bind((Si55xxDesign)output.Design, output.Name);

				Frmt = new FrmtEdit();
				Frmt.Show(output.Format);

				Divider = new Si55xxOutputDividerControl();
				Divider.Bind(output);

				JESD204 = new JESD204ClockPopupEdit();
				JESD204.Bind(this.Output.JESD204);

                One_PPS = new JESD204ClockPopupEdit();
                One_PPS.Bind(this.Output.One_PPS);

                Power = new PowerIndicator();
				Power.Bind((Si55xxDesign)output.Design, output);

                Crosstalk = new ClockOutputCrosstalkIndicatorControl();
                Crosstalk.Bind(output);
            }

			/// <summary>
			/// Yields the editors in the same left-to-right order as the grid columns they get in
			/// Bind.
			/// </summary>
			public IEnumerable<FrameworkElement> Items()
			{
				yield return Name;
				yield return Mode;
				yield return DisabledState;
				yield return Frmt;
				yield return Divider;
				yield return JESD204;
				yield return One_PPS;
				yield return Power;
				yield return Crosstalk;
			}

			/// <summary>
			/// Rebinds only the divider and the power indicator so they pick up changed output
			/// config; the other editors keep the binding made in the constructor.
			/// </summary>
			public void Update()
			{
				Divider.Bind(Output);
				Power.Bind((Si55xxDesign)Output.Design, Output);
			}
		}


		static string Clock_Sep_Height;
		static string Group_Sep_Height;
		static string Group_Label_Sep_Height;


		Si55xxDesign design;
		/// <summary>
		/// Index of the grid row that Add writes to; reset to zero on every Bind.
		/// </summary>
		int row;

		List<Class_Output> outputs = new List<Class_Output>();
		List<Class_Row> rows = new List<Class_Row>();

		public Si55xxClockOutputsControl()
		{
			InitializeComponent();
		}


		public void Bind(Si55xxDesign design)
		{
			Grid.Clear_Children();

			// Events are hooked only on the first Bind, so repeated binds add no handlers; later
			// calls keep the stored design and reset only the grid rows and the lists.
			if (this.design == null)
			{
				this.design = design;

				design.Config.Output_Groups.ItemPropertyChanged += Output_Groups_ItemPropertyChanged;

				design.Config.Inputs.ItemPropertyChanged += Inputs_ItemPropertyChanged;
			}
			else
			{
				Grid.RowDefinitions.Clear();
				outputs.Clear();
                rows.Clear();

			}

			row = 0;


			foreach (var group in this.design.Config.Output_Groups.Values.OrderBy(s => s.Number))
			{
				// Adds an 18-high spacer before every group except the first; the background does
				// not cover it.
				if (row != 0)
				{
					Add_Row("18");
				}

				Si55xxOutputGroupBackgroundControl background = new Si55xxOutputGroupBackgroundControl();
				Add(0, background);

				background.Set_Grid_Colspan( 19);

				// A group covers its top padding row, two 12-high rows, 12 plus 14 for each output
				// but only 12 for the last, and a closing row: 2n + 3 rows, for example 7 rows for
				// two outputs.
				background.Set_Grid_Rowspan(group.Outputs.Count() * 2 + 3);
				
				// Top padding row that starts under the background; the header controls below go
				// on the next row.
				Add_Row("18");

				Class_Row rows2 = new Class_Row(group);
				Add(1, rows2.Text);
				Add(3, rows2.Name);
				Add(5, rows2.Mode);
				Add(7, rows2.Help);

				// The first 12-high row holds the header and the second one is a gap before the
				// first output.
				Add_Row("12");
				Add_Row("12");

				this.rows.Add(rows2);

				foreach (Si55xxOutputConfig output in group.Outputs)
				{
					Class_Output o = new Class_Output(output);
					outputs.Add(o);

					Add(1, o.Name);
					Add(3, o.Mode);
					Add(5, o.DisabledState);
					Add(7, o.Frmt);
					Add(9, o.Divider);
					Add(11, o.JESD204);
					Add(13, o.One_PPS);
					Add(15, o.Power);
					Add(17, o.Crosstalk);
					

					Add_Row("12");

					// Puts a 14-high gap between outputs but not after the last one.
					if (output != group.Outputs.Last())
					{
						Add_Row("14");
					}
				}

				// Bottom padding row, still inside the background's rowspan.
				Add_Row("18");

				// Passes Reload so the wizard can rebuild the whole grid through Bind.
				CrosstalkWizardButton.Bind(this.design, UIUtils.Get_Active_Window(), Reload);
				PhaseNoiseEstimateButton.Bind(this.design);

				// The button panel is shown only when both buttons are visible after binding.
				ButtonStackPanel.SetVisible((CrosstalkWizardButton.Visibility == Visibility.Visible) && (PhaseNoiseEstimateButton.Visibility == System.Windows.Visibility.Visible));
			}

			Update();
		}

		/// <summary>
		/// Refreshes output bindings and header help icons without rebuilding the grid.
		/// </summary>
		public void Reshow()
		{
			foreach (Class_Output o in outputs)
			{
				o.Update();
			}

			Update();
		}

		/// <summary>
		/// A change to any input property only re-evaluates the help icons.
		/// </summary>
		void Inputs_ItemPropertyChanged(object sender, ItemPropertyChangedEventArgs e)
		{
			Update();
		}

		void Output_Groups_ItemPropertyChanged(object sender, ItemPropertyChangedEventArgs e)
		{
			Update();
		}

		void Reload()
		{
			Bind(design);
		}

		/// <summary>
		/// Does not advance the row, so elements share a row until Add_Row is called.
		/// </summary>
		private void Add(int col, FrameworkElement o)
		{
			Grid.Children.Add(o);
			o.Set_Grid_Row(row);
			o.Set_Grid_Col(col);
		}

		void Add_Row(string height)
		{
			Grid.Add_Row(height);

			row++;
		}

		void Update()
		{
			foreach (Class_Row row in this.rows)
			{
				row.Update();
			}
		}

	}
}
