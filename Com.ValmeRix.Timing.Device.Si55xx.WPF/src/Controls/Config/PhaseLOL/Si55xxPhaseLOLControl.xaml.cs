/*
 * Builds a phase loss-of-lock settings grid with one row per PLL, skipping the anti-PTP PLL B.
 * Each row binds checkboxes to the PLL's Phase_LOL Enable, Auto_Set_Thresholds and
 * Assert_From_Startup flags, and seconds entries to its Clear_Threshold and Set_Threshold.
 * Subscriptions to the PLL and to its Phase_LOL object rerun Update on any property change. Update
 * refreshes the name, the threshold limits, which controls are visible and which are editable.
 * Bind builds the grid only on its first call; later calls do nothing.
 */
namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.PhaseLOL
{
	using Com.ValmeRix.Timing.Device.Si55xx.Data;
	using Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc;
	using Com.ValmeRix.Timing.WPF.Controls;
	using Com.ValmeRix.Timing.WPF.Misc;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows.Controls;
	
	public partial class Si55xxPhaseLOLControl : UserControl, ISi55xxDesignBind
	{
		public Si55xxPhaseLOLControl()
		{
			InitializeComponent();
		}

		Si55xxDesign design;
		public void Bind(Si55xxDesign design)
		{
			if (this.design == null)
			{
				this.design = design;

				GridFullyDynamicControl.Init<RowInfo>(GridFullyDynamicControl.GridMode.FitSpace);

				var helper = GridFullyDynamicControl.Helper;
				string sec = "(sec)";
				helper.Add_Sized_Cols(
					"Alarm", "Enable", "width",
					"Threshold", "Clear", "width",
					"Clear", sec, "width",
					"Set", sec, "width",
					"Include", "Clear", "width",
					"Comment", "Reset PLLs", "width"
					);

				// The PLL dictionary's values are walked with an explicit enumerator. The finally
				// block disposes it even if building a row throws.
				System.Collections.Generic.IEnumerator<Si55xxPLLConfig> inputs = design.Config.PLLs.Values.GetEnumerator();
				try
				{
					while (inputs.MoveNext())
					{
						var input = inputs.Current;
						if (!input.Is_Anti_PTP_PLLB)
						{
							var row = new RowInfo(input);
							// Six cells are added, matching the six header groups above.
							helper.Add_Cells(row.TB_PLL, row.Chk_PLL_Phase_LOL_Enable, row.PLL_Phase_Auto_Clear_Time, row.PLL_Phase_Auto_Set_Time, row.PLL_Phase_Clear_Check, row.PLL_Phase_Set_Check);

							helper.Add_Row(row);
							// After the row is added, the comment text is placed into the cell
							// that holds the enable checkbox, so the two can share one grid cell.
							helper.Add_To_Cell(row.TB_PLL_Comment, row.Chk_PLL_Phase_LOL_Enable, 2);
						}
					}
				}
				finally
				{
					if (inputs != null) inputs.Dispose();
				}
			}
		}

		class RowInfo : GridFullyDynamicControl.RowInfo
		{
			public Si55xxPLLConfig PLL;
			public TextBlock TB_PLL;
			public SiCheckEdit Chk_PLL_Phase_LOL_Enable;
			public SecondsTextEntryControl PLL_Phase_Auto_Clear_Time;
			public SecondsTextEntryControl PLL_Phase_Auto_Set_Time;
			public SiCheckEdit PLL_Phase_Clear_Check;
			public SiCheckEdit PLL_Phase_Set_Check;
			public TextBlock TB_PLL_Comment;

			public RowInfo(Si55xxPLLConfig pll)
			{
				this.PLL = pll;
				this.TB_PLL = new TextBlock() { VerticalAlignment = System.Windows.VerticalAlignment.Center };

				this.Chk_PLL_Phase_LOL_Enable = new SiCheckEdit() { Content = "Enable" };
				this.Chk_PLL_Phase_LOL_Enable.Show_Unchecked_When_Disabled = true;
				this.Chk_PLL_Phase_LOL_Enable.Bind(pll.Phase_LOL, nameof(pll.Phase_LOL.Enable));

				this.PLL_Phase_Auto_Clear_Time = new SecondsTextEntryControl() { Width = double.NaN };
				this.PLL_Phase_Auto_Clear_Time.Bind(pll.Phase_LOL, nameof(pll.Phase_LOL.Clear_Threshold));

				this.PLL_Phase_Auto_Set_Time = new SecondsTextEntryControl() { Width = double.NaN };
				this.PLL_Phase_Auto_Set_Time.Bind(pll.Phase_LOL, nameof(pll.Phase_LOL.Set_Threshold));

				this.PLL_Phase_Clear_Check = new SiCheckEdit() { Content = "Enable" };
				this.PLL_Phase_Clear_Check.Bind(pll.Phase_LOL, nameof(pll.Phase_LOL.Auto_Set_Thresholds));

				this.PLL_Phase_Set_Check = new SiCheckEdit() { Content = "Include" };
				this.PLL_Phase_Set_Check.Show_Unchecked_When_Disabled = true;
				this.PLL_Phase_Set_Check.Bind(pll.Phase_LOL, nameof(pll.Phase_LOL.Assert_From_Startup));

				// The comment text is only visible when the PLL lacks the Phase LOL feature.
				// Update toggles it opposite to the other controls.
				this.TB_PLL_Comment = new TextBlock() { Text = "Alarm Enabled at Startup" };

				// Update runs before subscribing, so limits, visibility and enabled state are
				// correct as soon as the row is shown.
				Update();
				pll.PropertyChanged += new PropertyChangedEventHandler(Device_PropertyChanged);
				pll.Phase_LOL.PropertyChanged += new PropertyChangedEventHandler(PLD_PropertyChanged);
			}

			private void Update()
			{
				// An anti-PTP PLL A is shown under its fixed resource name instead of its own
				// Name.
				TB_PLL.Text = PLL.Is_Anti_PTP_PLLA ? Si55xxStrings.Anti_PTP_PLLA_Name : PLL.Name;

				// Limits

				this.PLL_Phase_Auto_Clear_Time.Min_Value = PLL.Phase_LOL.Clear_Threshold_Range.Min;
				this.PLL_Phase_Auto_Clear_Time.Max_Value = PLL.Phase_LOL.Clear_Threshold_Range.Max;

				this.PLL_Phase_Auto_Set_Time.Min_Value = PLL.Phase_LOL.Set_Threshold_Range.Min;
				this.PLL_Phase_Auto_Set_Time.Max_Value = PLL.Phase_LOL.Set_Threshold_Range.Max;

				// Access

				bool is_available_in_device = PLL.Is_Feature_Available(Si55xxPLLFeature.PhaseLOL);
				// The name label and the comment are left out here, so the label stays visible in
				// every case. An unsupported PLL shows only its name and the comment.
				this.Controls().
					Where(ctrl => ctrl != this.TB_PLL_Comment && ctrl != this.TB_PLL).
					For_Each(ctrl => ctrl.SetVisible(is_available_in_device));
				this.TB_PLL_Comment.SetVisible(!is_available_in_device);
				if (is_available_in_device)
				{
					// Both threshold entries are editable only while the alarm is enabled and
					// automatic thresholds are off. For example, with Enable true and
					// Auto_Set_Thresholds true, both are disabled while the two checkboxes stay
					// enabled.
					this.PLL_Phase_Auto_Clear_Time.IsEnabled = this.PLL_Phase_Auto_Set_Time.IsEnabled = PLL.Phase_LOL.Enable && !PLL.Phase_LOL.Auto_Set_Thresholds;
					this.PLL_Phase_Set_Check.IsEnabled = this.PLL_Phase_Clear_Check.IsEnabled = PLL.Phase_LOL.Enable;
				}
			}

			private void Device_PropertyChanged(object sender, PropertyChangedEventArgs e)
			{
				Update();
			}

			void PLD_PropertyChanged(object sender, PropertyChangedEventArgs e)
			{
				Update();
			}
		}
	}
}
