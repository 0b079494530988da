/*
 * Configures an output that follows a master Si5332ClockOutputConfig. It subscribes weakly to the
 * master's property changes and, on each one, recomputes its own Mode as Fixed or Free_Run from
 * the master's divider and frequency-select method. Frequency_Ranges narrows to 10 Hz–170 MHz
 * while the master's format is LVCMOS. The master link comes from the four-argument constructor or
 * from Post_Deserialize.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Misc;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using RangeDoubleList = A.FrequencyRangeList;

namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
	public class Si5332FSelClockOutputConfig : DesignCrosstalkativeClockOutputConfig<Si5332Design, ClockOutputFormat, FixedPLLID>
	{
		/// <summary>
		/// Not serialized, so it stays null after XML loading until Post_Deserialize sets it.
		/// </summary>
		[XmlIgnore]
		public Si5332ClockOutputConfig Master_Clock;

		public override bool Is_Freq_Valid
		{
			get
			{
				return Check_Frequency(false).Num_Errors == 0;
			}
		}

		/// <summary>
		/// Passes nulls, so no master is linked and no handler is attached.
		/// </summary>
		public Si5332FSelClockOutputConfig()
			: this((Si5332ClockOutputConfig)null, (Si5332Design)null, 0, (string)null)
		{
		}

		public Si5332FSelClockOutputConfig(Si5332ClockOutputConfig master_clock, Si5332Design design, int index, string name)
			: base(design, index, name)
		{
			// Both master and design must be non-null for the link, the handler and the first
			// Update_Mode.
			if (master_clock != null && design != null)
			{
				Master_Clock = master_clock;
				Master_Clock.Add_PropertyChanged_Weak_Handler(Master_Clock_PropertyChanged);
				Update_Mode();
			}
		}

		public override RangeDoubleList Frequency_Ranges()
		{
			// Uses the base ranges when the design, planner config or master is missing, or when
			// the master is not LVCMOS.
			if (base.Design == null || base.Design.Planner_Config == null || Master_Clock == null)
			{
				return base.Frequency_Ranges();
			}
			if (Master_Clock.Format.Is_LVCMOS)
			{
				RangeDoubleList range_list = new RangeDoubleList();
				range_list.Add(new HertzRangeDouble(10.0, 170000000.0));
				return range_list;
			}
			return base.Frequency_Ranges();
		}

		public override bool ShouldSerializePLL()
		{
			if (base.Design == null)
			{
				return false;
			}
			return base.ShouldSerializePLL();
		}

		private void Master_Clock_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Update_Mode dereferences Master_Clock, so it is skipped while the master is null.
			if (!(Master_Clock == null))
			{
				Update_Mode();
			}
		}

		/// <summary>
		/// master_clock must not be null. The base Post_Deserialize receives the master's design
		/// before the link is made.
		/// </summary>
		protected internal void Post_Deserialize(Si5332ClockOutputConfig master_clock)
		{
			Post_Deserialize(master_clock.Design);
			Master_Clock = master_clock;
			Master_Clock.Add_PropertyChanged_Weak_Handler(Master_Clock_PropertyChanged);
			Update_Mode();
		}

		private void Update_Mode()
		{
			DividerName? divider = Master_Clock.Divider;
			string text;
			if (!divider.HasValue)
			{
				text = null;
			}
			else
			{
				DividerName valueOrDefault = divider.GetValueOrDefault();
				text = valueOrDefault.Name;
			}
			// Fixed when the divider is absent, its name is empty, or frequency select is
			// Disabled. For example, a named divider with an enabled method gives Free_Run.
			if (string.IsNullOrEmpty(text) || Master_Clock.Frequency_Select_Control_Method == Si5332FunctionControlMethod.Disabled)
			{
				base.Mode = ClockConfigMode.Fixed;
			}
			else
			{
				base.Mode = ClockConfigMode.Free_Run;
			}
		}

		protected override bool Is_LVCMOS_For_Crosstalk_Check()
		{
			// Always false, whatever the master's format is.
			return false;
		}
	}
}
