/*
 * Builds Si55xx power estimates along with the thermal limits and report text they use.
 * Si55xxEstimatedPower takes VDD from the design and picks theta JA by mode, asking the design's
 * Power_Helper in the JEDEC and EVB cases. Si55xxEstimatedPowerHelper supplies the fixed limits,
 * the JEDEC theta JA table and the default preferences. Si55xxEstimatedPowerSet writes one shared
 * assumptions block for several estimates.
 */
namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
	using System;
	using System.Linq;
	using System.Xml.Serialization;
	using Com.ValmeRix.Timing.Device.Si55xx.Data;
	using Com.ValmeRix.Timing.Device.Data;
	using Com.ValmeRix.Timing.Device.IO;
	using Com.ValmeRix.Timing.Device.Misc;
	using Com.ValmeRix.Timing.Device.PyDesign;
	using Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan;
	using Com.ValmeRix.Timing.Device.Si55xx.IO;
	using Com.ValmeRix.Timing.Misc;
	using A;
	using YYL = Com.ValmeRix.Timing.Device.Misc.StringsVB;

	public class Si55xxEstimatedPower : EstimatedPower
	{
		public readonly Si55xxDesign			Design;
		public ThetaJAMode						Theta_JA_Mode;

		public Si55xxEstimatedPower
		(
			Si55xxDesign						design,
			EstimatedPowerOpts					opts
		) : base(design)
		{
			this.Design								= design;

			// VDD comes from the design-wide assumptions rather than opts, while VDDA is fixed at
			// 3.3 whatever the design says; Ta and the theta JA mode come from opts.
			this.VDD								= design.Power_Est_Assumptions.VDD;
			this.VDDA								= 3.3;
			this.Ta									= opts.Ta;
			this.Theta_JA_Mode						= opts.Theta_JA_Mode;

			// Theta JA and airflow are set together: Custom takes the user value and reports no
			// airflow, JEDEC looks the airflow up in the helper's table (Option_2 gives 19.4), and
			// EVB asks the helper and reports Option_1. Any other mode throws, so a new
			// ThetaJAMode needs its own case here.
			switch (this.Theta_JA_Mode)
			{
				case ThetaJAMode.Custom:
					this.Theta_JA					= opts.Custom_ThetaJA;

					this.Airflow					= EstimatedPowerAirflow.None;

					break;

				case ThetaJAMode.JEDEC:
					this.Theta_JA					= design.Power_Helper.Theta_JA_JEDEC(opts.Airflow);

					this.Airflow					= opts.Airflow;

					break;

				case ThetaJAMode.EVB:
					this.Theta_JA					= design.Power_Helper.Theta_JA_EVB();

					this.Airflow					= EstimatedPowerAirflow.Option_1;

					break;

				default:
					throw new NotImplementedException();
			}
		}

		[Obsolete]
		public override String Assumptions_Text()
		{
			var sb									= new MGL();

			sb.GZ(EstimatedPower_Strings.Design);
			sb.GZ();
			sb.GZ(EstimatedPower_Strings.Device_Revision,		this.Design.Device_Revision_For_Write);
			sb.GZ(EstimatedPower_Strings.VDD,					this.VDD);
			sb.GZ(EstimatedPower_Strings.Ta,					this.Ta);
			sb.GZ(EstimatedPower_Strings.ThetaJA,				this.Theta_JA);
			sb.GZ(EstimatedPower_Strings.Airflow,				this.Airflow_String);
			sb.GZ();

			return sb.ToString();
		}

		[Obsolete]
		public override String Assumptions_Html()
		{
			var sb									= new MGL();

			sb.GZ(EstimatedPower_Strings.Assumptions);
			sb.GZ(EstimatedPower_Strings.Method_1b);
			sb.GZ(EstimatedPower_Strings.Est_VDD_value,		this.VDD);
			sb.GZ(EstimatedPower_Strings.Est_Ta_value,			this.Ta);
			sb.GZ(EstimatedPower_Strings.Airflow_value,		this.Airflow_String);
			sb.GZ(EstimatedPower_Strings.End_assum_tab);

			return sb.ToString();
		}

		public override String ToCompactString()
		{
			// The first estimate (Index 0) gets a different leading label from the rest; the text
			// then joins total power, formatted by Watt with 2, and the junction temperature.
			var index								= this.Index == 0 ? OtherText.OtherText_4 : OtherText.OtherText_3;
			return index + OtherText.OtherText_2 + EstimatedPower.Watt(Total_Power, 2) + OtherText.OtherText_1 + EstimatedPower.Celcius(Tjunction, false);
		}

		protected override YYL Extra_Footnotes(FootnoteFormat format)
		{
			// Only worst-case runs get a footnote, built around 85 °C, the same figure as Max_Ta,
			// passing whether the format is HTMLBullets; otherwise an empty collection is
			// returned, not null.
			if (this.Design.Meta.Run_Worst_Case_Power_Estimate)
			{
				return new YYL(new String[]
				{
					OtherText.OtherText_18 + EstimatedPower.Celcius(85, format == FootnoteFormat.HTMLBullets) + OtherText.OtherText_17,
				});
			}

			return new YYL();
		}

		// ==========================================================================================================

		public class Si55xxOutputClockEstimate : OutputClockEstimate
		{
			public double IDD18_R;
			public double IDDOpre;
			public double IDDOBuf;

			public double Vdiffload;
			public double PDDOterm;
		}
	}

	// ==========================================================================================================

	public class Si55xxEstimatedPowerHelper : EstimatedPowerHelper<Si55xxDesign>
	{
		public Si55xxEstimatedPowerHelper(Si55xxDesign design) : base(design)
		{
		}

		public override EstimatedPowerConfigurability Configurable_VDD
		{
			get
			{
				return EstimatedPowerConfigurability.Conditional;
			}
		}

		public override Double Max_Tj_Warn
		{
			get
			{
				// Worst-case runs warn only at the hard limit of 125; otherwise the warning comes
				// 5 degrees earlier, at 120.
				if (this.Design.Meta.Run_Worst_Case_Power_Estimate)
				{
					return this.Max_Tj;
				}

				return 120;
			}
		}

		public override Double Max_Tj
		{
			get
			{
				return 125;
			}
		}

		public override Double Max_Ta
		{
			get
			{
				return 85;
			}
		}

		public override Boolean Apply_Tj_Checks
		{
			get
			{
				return true;
			}
		}
		
		public override Boolean Supports_ThetaJA_Custom
		{
			get
			{
				return true;
			}
		}

		public override Double Theta_JA_EVB()
		{
			return Double.NaN;
		}

		public override Double Theta_JA_JEDEC(EstimatedPowerAirflow airflow)
		{
			// Maps the three airflow options to 22.0, 19.4 and 18.3; None or any other value
			// yields NaN, which callers must test with Double.IsNaN because NaN never equals
			// itself.
			switch (airflow)
			{
				case EstimatedPowerAirflow.Option_1:
					return 22.0;

				case EstimatedPowerAirflow.Option_2:
					return 19.4;

				case EstimatedPowerAirflow.Option_3:
					return 18.3;

				default:
					return Double.NaN;
			}
		}

		public override EstimatedPowerPrefs Create_Default_Prefs()
		{
			// Defaults are JEDEC with Option_1, and the custom theta JA is seeded from that same
			// table entry (22.0); if the lookup yields NaN, EPK.IZ is called and 18.3 is used
			// instead.
			var prefs							= base.Create_Default_Prefs();

			prefs.ThetaJA_Mode					= ThetaJAMode.JEDEC;
			prefs.Airflow						= EstimatedPowerAirflow.Option_1;
			prefs.Custom_ThetaJA				= Theta_JA_JEDEC(prefs.Airflow);

			if (Double.IsNaN(prefs.Custom_ThetaJA))
			{
				EPK.IZ(Theta_JA_Text.Theta_JA_Text_1);

				prefs.Custom_ThetaJA			= 18.3;
			}

			return prefs;
		}
	}

	// ==========================================================================================================

	public class Si55xxEstimatedPowerSet : EstimatedPowerSet<Si55xxEstimatedPower>
	{
		public Si55xxEstimatedPowerSet(params Si55xxEstimatedPower[] estimates) : base(estimates)
		{
		}

		public override EstimatedPowerSetReportScheme Report_Scheme
		{
			get
			{
				return EstimatedPowerSetReportScheme.Partial_HTML;
			}
		}

		protected override String Html_Reports_Combo(EstimatedPower.HtmlReportOptions opts)
		{
			// Sets the flag on the caller's own options object, so that object keeps
			// Include_Assumptions set after the base call returns.
			opts.Include_Assumptions				= true;
			return base.Html_Reports_Combo(opts);
		}

		public override String Assumptions_Html()
		{
			var sb									= new MGL();

			sb.GZ(EstimatedPower_Strings.Method_1b);
			sb.GZ(EstimatedPower_Strings.Est_VDD_value,		this.Design.Power_Est_Assumptions.VDD);
			sb.GZ(EstimatedPower_Strings.Est_Ta_value,			this.Design.Power_Est_Assumptions.Ta);
			// VDD and Ta come from the design, not from any estimate, while theta JA is read from
			// the first estimate only; First() throws InvalidOperationException on an empty set,
			// and the same holds in Assumptions_Text.
			sb.GZ(EstimatedPower_Strings.ThetaJA_Common,		this.Estimates.First().Theta_JA_String(true));
			sb.GZ(EstimatedPower_Strings.End_assum_tab);

			return sb.ToString();
		}

		public override String Assumptions_Text()
		{
			var sb									= new MGL();

			sb.GZ(EstimatedPower_Strings.VDD,					this.Design.Power_Est_Assumptions.VDD);
			sb.GZ(EstimatedPower_Strings.Ta,					this.Design.Power_Est_Assumptions.Ta);
			sb.GZ(EstimatedPower_Strings.ThetaJA_Common_Text,	this.Estimates.First().Theta_JA_String(false));

			return sb.ToString();
		}
	}
}
