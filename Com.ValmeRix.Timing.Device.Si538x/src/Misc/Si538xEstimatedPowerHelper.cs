/*
 * Supplies Si538x-specific limits and thermal resistance values to the shared power-estimate
 * helper for a design. Junction temperature limits drop when the die revision written is earlier
 * than B3 and the reference runs in crystal mode. JEDEC theta-JA comes from a per-package,
 * per-airflow table. Default preferences pick an airflow by variant and seed the custom theta-JA
 * from that table.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using System;
using System.Linq;
using Log = Com.ValmeRix.Timing.Misc.Log;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
	public class Si538xEstimatedPowerHelper : EstimatedPowerHelper<Si538xDesign>
	{
		public Si538xEstimatedPowerHelper(Si538xDesign design)
			: base(design)
		{
		}

		public override EstimatedPowerConfigurability Configurable_VDD { get { return EstimatedPowerConfigurability.Yes; } }

		public override double Max_Tj_Warn
		{
			get
			{
				// The early-revision crystal case takes precedence; otherwise a worst-case
				// estimate warns at Max_Tj itself, which in that branch is 125, leaving no margin
				// below the hard limit.
				if ((Design.Die_Revision_For_Write < Si538xDieRevision.B3) && Design.Config.XA_XB.Mode == Si538xXAXBConfig.ModeID.XTAL) { return 105; }
				if (Design.Meta.Run_Worst_Case_Power_Estimate) { return Max_Tj; }
				return 120;
			}
		}
		public override double Max_Tj
		{
			get
			{
				if ((Design.Die_Revision_For_Write < Si538xDieRevision.B3) && Design.Config.XA_XB.Mode == Si538xXAXBConfig.ModeID.XTAL) { return 110; }
				return 125;


			}
		}
		public override double Max_Ta { get { return 85; } }
		public override bool Apply_Tj_Checks { get { return true; } }
		public override bool Supports_ThetaJA_Custom { get { return true; } }

		public override double Theta_JA_EVB() { return Double.NaN; }
		public override double Theta_JA_JEDEC(EstimatedPowerAirflow airflow)
		{
			// FBM is checked before RMM, so a label holding both uses the FBM table; an airflow
			// value outside the listed cases falls through to NaN.
			if (Design.Part.Package_Label.Contains(PackageLabels.FBM))
			{
				switch (airflow)
				{
					case EstimatedPowerAirflow.None: return 22;
					case EstimatedPowerAirflow.OneMeterPerSecond: return 19.4;
					case EstimatedPowerAirflow.TwoMetersPerSecond: return 18.3;

				}
			}
			else if (Design.Part.Package_Label.Contains(PackageLabels.RMM))
			{
				switch (airflow)
				{
					case EstimatedPowerAirflow.None: return 22.3;
					case EstimatedPowerAirflow.OneMeterPerSecond: return 19.4;
					case EstimatedPowerAirflow.TwoMetersPerSecond: return 18.4;
				}
			}
			else if (Design.Variant_ID == Si538xVariantID.Si5383 && airflow == EstimatedPowerAirflow.None)
			{
				return 24;
			}

			return Double.NaN; 
		}

		public override EstimatedPowerPrefs Create_Default_Prefs()
		{
			EstimatedPowerPrefs ez = base.Create_Default_Prefs();
			ez.ThetaJA_Mode = ThetaJAMode.JEDEC;

			switch (Design.Variant_ID)
			{
				case Si538xVariantID.Si5380:
				case Si538xVariantID.Si5382:
				case Si538xVariantID.Si5383:
					ez.Airflow = EstimatedPowerAirflow.None;
					break;

				default:
					ez.Airflow = EstimatedPowerAirflow.TwoMetersPerSecond;
					break;
			}

			// Other variants default to two meters per second, so if their package label is
			// neither FBM nor RMM the lookup gives NaN, and a fixed fallback value is used with a
			// logged warning.
			ez.Custom_ThetaJA = Theta_JA_JEDEC(ez.Airflow);
			if(Double.IsNaN(ez.Custom_ThetaJA))
			{
				Log.Warning("Airflow not yet implemented for variant");
				ez.Custom_ThetaJA = 18.3;
			}

			return ez;
		}

	}
}
