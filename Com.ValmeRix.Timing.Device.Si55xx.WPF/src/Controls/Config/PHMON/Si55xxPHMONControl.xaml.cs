/*
 * Builds a settings grid with one row per configured clock input for phase-monitor options: a name
 * label, a checkbox bound to the input's PHMON Enable, a seconds entry bound to its Phase_Offset,
 * and a checkbox bound to its Filter_Enable. Each row listens for property changes on its input
 * and on that input's PHMON object, and reruns Update to refresh the label, the threshold limits
 * and which controls are enabled.
 */
namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.PHMON
{
	using Com.ValmeRix.Timing.Device.Si55xx.Data;
	using Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc;
	using Com.ValmeRix.Timing.Misc;
	using Com.ValmeRix.Timing.WPF.Controls;
	using Com.ValmeRix.Timing.WPF.Misc;
	using System.ComponentModel;
	using System.Windows.Controls;
	
	public partial class Si55xxPHMONControl : UserControl, ISi55xxDesignBind
	{
		public Si55xxPHMONControl()
		{
			InitializeComponent();
		}

		Si55xxDesign design;
		public void Bind(Si55xxDesign design)
		{
			// Only the first call stores the design and builds the grid. Later calls ignore their
			// argument and only rebind each row's threshold entry to the clock the row already
			// holds.
			if (this.design == null)
			{
				this.design = design;

				GridFullyDynamicControl.Init<RowInfo>(GridFullyDynamicControl.GridMode.FitSpace);

				var helper = GridFullyDynamicControl.Helper;
				// Column headers come in groups of three strings, one group for each of the four
				// cells Add_Cells adds per row.
				helper.Add_Sized_Cols(
					"Clock Input:", "Reset PLLs", "width",
					"Alarm", "Enable", "width",
					"Threshold", "(sec)", "width",
					"Filter", "Enable", "width"
					);

				foreach(var inp in design.Config.Inputs)
				{
					var row = new RowInfo(inp);
					helper.Add_Cells(row.TB_Clock, row.Chk_Reset_PLLs, row.PHMON_Threshold, row.Chk_PHMON_Filter_Enable);
					helper.Add_Row(row);
				}
			}
			else
			{
				foreach (RowInfo row in GridFullyDynamicControl.Helper.Rows)
				{
					row.Bind_Threshold_TextEntryControl();
				}
			}
		}

		class RowInfo : GridFullyDynamicControl.RowInfo
		{
			public Si55xxInputConfig Clock;
			public TextBlock TB_Clock;
			public SiCheckEdit Chk_Reset_PLLs;
			public SecondsTextEntryControl PHMON_Threshold;
			public SiCheckEdit Chk_PHMON_Filter_Enable;

			public RowInfo(Si55xxInputConfig clock)
			{
				this.Clock = clock;
				this.TB_Clock = new TextBlock() { VerticalAlignment = System.Windows.VerticalAlignment.Center };

				this.Chk_Reset_PLLs = new SiCheckEdit() { Content = "" };
				this.Chk_Reset_PLLs.Show_Unchecked_When_Disabled = true;
				this.Chk_Reset_PLLs.Bind(clock.PHMON, nameof(clock.PHMON.Enable));

				this.PHMON_Threshold = new SecondsTextEntryControl() { Width = double.NaN };
				Bind_Threshold_TextEntryControl();

				this.Chk_PHMON_Filter_Enable = new SiCheckEdit() { Content = "Enable" };
				this.Chk_PHMON_Filter_Enable.Bind(clock.PHMON, nameof(clock.PHMON.Filter_Enable));

				// Update runs before the handlers are attached, so the row shows the current state
				// from the start.
				Update();
				clock.PropertyChanged += new PropertyChangedEventHandler(Device_PropertyChanged);
				clock.PHMON.PropertyChanged += new PropertyChangedEventHandler(PLD_PropertyChanged);
			}

			public void Bind_Threshold_TextEntryControl()
			{
				this.PHMON_Threshold.Bind(this.Clock.PHMON, nameof(this.Clock.PHMON.Phase_Offset));
			}

			void Update()
			{
				TB_Clock.Text = Clock.Label(Si55xxInputConfig.LabelComponent.Name, 4, RationalFraction.HOL.Frequency);
				StringResources.Format(nameof(Si55xxStrings.Short_PHMON_Desc), this.Clock.Name);

				// Limits

				this.PHMON_Threshold.Min_Value = Clock.PHMON.Threshold_Range.Min;
				this.PHMON_Threshold.Max_Value = Clock.PHMON.Threshold_Range.Max;

				// Access

				bool is_available = Clock.Supports_PHMON;
				// Every control is first enabled or disabled by PHMON support, and then refined
				// below. For example, with Enable true and Auto_Set true, the filter checkbox
				// stays enabled but the threshold entry is disabled.
				this.Controls().For_Each(elem => elem.IsEnabled = is_available);

				if (is_available)
				{
					this.Chk_PHMON_Filter_Enable.IsEnabled = Clock.PHMON.Enable;
					this.PHMON_Threshold.IsEnabled = Clock.PHMON.Enable && !Clock.PHMON.Auto_Set;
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

	public partial class Si55xxPHMONDiagram : UserControl
	{
		public Si55xxPHMONDiagram()
		{
			InitializeComponent();
		}
	}
}
