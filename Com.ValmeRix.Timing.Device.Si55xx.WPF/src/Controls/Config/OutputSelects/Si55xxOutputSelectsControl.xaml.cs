/*
 * Builds and refreshes an editable grid that maps each clock output of an Si55xx design to its OE
 * groups and, where the part supports them, its PHC groups. The first Bind creates a label column,
 * one column per OE group and, when supported, one per inner PHC group. It then adds one RowInfo
 * per configured output, whose cells follow that same column order. Ticking a box writes straight
 * into that output's config arrays. Later Bind calls rebuild nothing and only have each row
 * refresh its label and enabled state.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Style;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Misc;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Editors;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.OutputSelects
{
	/// <summary>
	/// Interaction logic for Si55xxOutputSelectsControl.xaml
	/// </summary>
	public partial class Si55xxOutputSelectsControl : UserControl, ISi55xxDesignBind
	{

		public Si55xxOutputSelectsControl()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Stays null until the first Bind and serves as the flag that the grid's columns and rows
		/// have already been built.
		/// </summary>
		private Si55xxDesign Design;
		public void Bind(Si55xxDesign design)
		{
			if (this.Design == null)
			{
				this.Design = design;
				this.TBPHCNote.SetVisible(this.Design.Meta.Supports_PHC_Selects);

				this.GFDC.Init<RowInfo> (GridFullyDynamicControl.GridMode.ReadWrite);
				IGridFullyDynamicControlHelper HELP = this.GFDC.Helper;

				// Tooltip for the output column, which tells the user when this part has no PHC
				// selects.
				string tt_outs = this.Design.Meta.Supports_PHC_Selects ?
					"Clock Output" :
					"Not currently supported for this part";

				GridDynamicColumnDefinition tt_col = HELP.Add_Col("Output", tt_outs, "");
				for (int gi = 0; gi < this.Design.Meta.Num_OE_Groups; gi++)
				{
					HELP.Add_Col("OE " + gi, "OE " + gi, "").Vertical_Header = true;
				}
				// PHC columns run from index 1 to Num_PHC_Groups - 2, skipping the first and last
				// group; with 4 groups the columns are PHC 1 and PHC 2. This range must match the
				// PHC loop in RowInfo.
				if (this.Design.Meta.Supports_PHC_Selects)
					for (int gi = 1; gi < this.Design.Meta.Num_PHC_Groups - 1; gi++)
					{
						HELP.Add_Col("PHC " + gi, "PHC " + gi, "").Vertical_Header = true;
					}
				foreach (Si55xxOutputConfig output_config in this.Design.Config.Outputs)
				{
					RowInfo info = new RowInfo(output_config);
					List<FrameworkElement> cells = new List<FrameworkElement>();
					// Cells are added in the column order: the output text, then the OE boxes,
					// then the PHC boxes when supported.
					cells.Add(info.TBOutIf);
					cells.AddRange(info.OEs.Values);
					if (this.Design.Meta.Supports_PHC_Selects)
					{
						cells.AddRange(info.PHCs.Values);
					}
					HELP.Add_Cells(cells.ToArray());
					HELP.Add_Row(info);
				}

			}
			else
			{
				// On repeat binds the existing rows are only refreshed from their output configs.
				foreach (RowInfo row in this.GFDC.Helper.Rows)
				{
					row.Update();
				}
			}
		}


		/// <summary>
		/// One grid row per output config, whose check boxes read from that config and write
		/// changes back into it.
		/// </summary>
		private class RowInfo : GridFullyDynamicControl.RowInfo
		{
			private Si55xxDesign Design { get { return this.Cfg_Out.Design; } }
			public Si55xxOutputConfig Cfg_Out;
			public TextBlock TBOutIf { get; private set; }
			public Dictionary<int, SiCheckEdit> OEs { get; private set; }
			public Dictionary<int, SiCheckEdit> PHCs { get; private set; }

			public RowInfo(Si55xxOutputConfig cfg_out)
			{
				this.Cfg_Out = cfg_out;
				this.TBOutIf = new TextBlock();
				this.TBOutIf.VerticalAlignment = System.Windows.VerticalAlignment.Center;
				this.OEs = new Dictionary<int, SiCheckEdit>();
				for (int gi = 0; gi < this.Design.Meta.Num_OE_Groups; gi++)
				{
					this.OEs[gi] = this.CreateCheckEdit();
					this.OEs[gi].IsChecked = this.Cfg_Out.OEs[gi];
                    // A per-iteration copy of the index, so each handler writes its own OE slot
                    // and not the loop's final value.
                    int gicopy = gi;
					this.OEs[gi].EditValueChanged += delegate(object sender, EditValueChangedEventArgs e) { this.Cfg_Out.OEs[gicopy] = (this.OEs[gicopy].IsChecked == true); };
				}
				this.PHCs = new Dictionary<int, SiCheckEdit>();
				// The PHC boxes are created even for parts without PHC selects, but Bind leaves
				// them out of the grid in that case.
				for (int gi = 1; gi < this.Design.Meta.Num_PHC_Groups - 1; gi++)
				{
					this.PHCs[gi] = this.CreateCheckEdit();
					this.PHCs[gi].IsChecked = this.Cfg_Out.PHCs[gi];
					int gicopy = gi;
					this.PHCs[gi].EditValueChanged += delegate(object sender, EditValueChangedEventArgs e) { this.Cfg_Out.PHCs[gicopy] = (this.PHCs[gicopy].IsChecked == true); };
				}
				this.Update();
			}
			public void Update()
			{
				// Update contents.
				this.TBOutIf.Text = this.Cfg_Out.ToStringWithLabel(RationalFraction.FormatMode.DECIMAL, RationalFraction.HOL.ONES, 4);

				// Change gui properties.
				this.OEs.Values.ForEveryItem(delegate(SiCheckEdit CB) { CB.IsEnabled = this.Cfg_Out.Include_In_Freq_Plan; });
				// The OE and PHC boxes are editable only while the output is included in the
				// frequency plan.
				this.PHCs.Values.ForEveryItem(delegate(SiCheckEdit CB) { CB.IsEnabled = this.Cfg_Out.Include_In_Freq_Plan; });
			}
			private SiCheckEdit CreateCheckEdit()
			{
				SiCheckEdit result = new SiCheckEdit() { Show_Unchecked_When_Disabled = true };
				result.SetMarginLeft(2);
				return result;
			}
		}
	}
}
