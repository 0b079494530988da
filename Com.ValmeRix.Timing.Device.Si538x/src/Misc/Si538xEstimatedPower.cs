/*
 * Holds the assumptions behind one Si538x power estimate and renders them for display. The
 * constructor takes VDD from the design and ambient temperature from the options, then picks the
 * junction-to-ambient thermal resistance and airflow according to the chosen mode. The other
 * methods format these values as plain text, HTML, a one-line summary and an optional worst-case
 * footnote. The nested class carries per-output current and termination figures.
 */
using MultiLineStringBuilder = A.TextBuilder;
using System;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
	public class Si538xEstimatedPower : EstimatedPower
	{
		public readonly Si538xDesign Design;
		public readonly Si538xEstimatedPowerCalculator.Constants Constants;
		public ThetaJAMode Theta_JA_Mode;
		
		public Si538xEstimatedPower(Si538xDesign design, Si538xEstimatedPowerCalculator.Constants constants, 
			EstimatedPowerOpts opts)
			: base(design)
		{
			Constants = constants;
			Design = design;


			VDD = design.Power_Est_Assumptions.VDD;
			VDDA = 3.3; // True for all. But if anything other than a Si5381 or Si5382 device is selected, this isn't used.
			Ta = opts.Ta;
			Theta_JA_Mode = opts.Theta_JA_Mode;
			// Only JEDEC mode keeps the requested airflow; custom and EVB values fix theta JA
			// directly, so airflow is recorded as none. Any other mode throws
			// NotSupportedException, so no instance exists without theta JA set.
			switch (Theta_JA_Mode)
			{
				case ThetaJAMode.Custom:
					Theta_JA = opts.Custom_ThetaJA; Airflow = EstimatedPowerAirflow.None;
					break;
				case ThetaJAMode.JEDEC:
					Theta_JA = design.Power_Helper.Theta_JA_JEDEC(airflow: opts.Airflow); Airflow = opts.Airflow;
					break;
				case ThetaJAMode.EVB:
					Theta_JA = design.Power_Helper.Theta_JA_EVB(); Airflow = EstimatedPowerAirflow.None;
					break;
				default:
					throw new NotSupportedException();
			}
			
		}

		//
		// Methods...
		//
		[Obsolete]
		public override string Assumptions_Text()
		{
			MultiLineStringBuilder builder = new MultiLineStringBuilder();

			builder.AppendLine("ASSUMPTIONS");
			builder.AppendLine();
			builder.AppendLine("Device Revision: {0}", Design.Device_Revision_For_Write);
			builder.AppendLine("VDD: {0}V", VDD);
			builder.AppendLine("Ta: {0}C", Ta);
            builder.AppendLine("Theta JA: {0}", Theta_JA);
			builder.AppendLine("Airflow: {0}", Airflow_String);
			builder.AppendLine();
			return builder.ToString();
		}
		
		[Obsolete]
		public override string Assumptions_Html()
		{
			MultiLineStringBuilder builder = new MultiLineStringBuilder();

			// Unlike the plain-text version, this lists only VDD, Ta and airflow, without device
			// revision or theta JA.
			builder.AppendLine("<strong>ASSUMPTIONS</strong><br /><br />");
			builder.AppendLine("<br />");
			builder.AppendLine("VDD: {0}V<br />", VDD);
			builder.AppendLine("Ta: {0}C<br />", Ta);
			builder.AppendLine("Airflow: {0}<br />", Airflow_String);
			builder.AppendLine("<br />");
			
			return builder.ToString();
		}

		public override string ToCompactString()
		{
			// The estimate at Index 0 gets a leading asterisk and every other one a space.
			string prefix = (Index == 0) ? "*" : " ";
			return prefix + "VDD=" + Watt(Total_Power, 2) + ", Tj=" + Celcius(Tjunction);
		}
		
		protected override StringsVB Extra_Footnotes(EstimatedPower.FootnoteFormat format)
		{
			// In a worst-case run, one footnote gives the 85 °C ambient, with HTML formatting
			// requested only for the HTML bullet format; otherwise an empty collection adds no
			// footnotes.
			if (Design.Meta.Run_Worst_Case_Power_Estimate)
			{
				return new StringsVB("All general assumptions are same as worst-case as above and ambient temperature is " + Celcius(85.0, format == EstimatedPower.FootnoteFormat.HTMLBullets) + ".");
			}
			else
			{
				return new StringsVB();
			}
		}

		//
		// Classes...
		//
		public class Si538xOutputClockEstimate : OutputClockEstimate
		{
			public double IDD18_R;
			public double IDDOpre;
			public double IDDOBuf;
			public double Vdiffload;
			public double PDDOterm;
		}
	}
}
