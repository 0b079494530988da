/*
 * Combines several Si538x power estimates into one report that shows the worst-case core and
 * stages. Combined HTML reports are forced to include the assumptions block. That block lists core
 * VDD and ambient temperature from the design and the theta-JA text of the first estimate, in HTML
 * or plain-text form.
 */
using A;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Misc;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
	public class Si538xEstimatedPowerSet : EstimatedPowerSet<Si538xEstimatedPower>
	{
		public Si538xEstimatedPowerSet(params Si538xEstimatedPower[] estimates)
			:base(estimates)
		{ }

		public override EstimatedPowerSetReportScheme Report_Scheme { get { return EstimatedPowerSetReportScheme.Worst_Case_Core_And_Stages; } }
		protected override string Html_Reports_Combo(EstimatedPower.HtmlReportOptions opts)
		{
			opts.Include_Assumptions = true;
			return base.Html_Reports_Combo(opts);
		}

		public override string Assumptions_Html()
		{
			LineBuilder mg = new LineBuilder();
			mg.Add_Line("Power Estimate Assumptions: ");
			mg.Add_Line("Core V<sub>DD</sub> = {0} V", Design.Power_Est_Assumptions.VDD);
			mg.Add_Line("T<sub>A</sub> = {0} °C", Design.Power_Est_Assumptions.Ta);
			// Theta-JA text comes from the first estimate alone, whatever the other estimates
			// hold.
			mg.Add_Line("Θ<sub>JA</sub> = {0}", Estimates.First().Theta_JA_String(true));
			mg.Add_Line("Synchronous Mode - All other assumptions are user configurable.");
			return mg.ToString();
		}
		public override string Assumptions_Text()
		{
			LineBuilder mg = new LineBuilder();
			mg.Add_Line("Core VDD = {0} V", Design.Power_Est_Assumptions.VDD);
			mg.Add_Line("TA = {0} °C", Design.Power_Est_Assumptions.Ta);
			mg.Add_Line("Θ<sub>JA</sub> = {0}", Estimates.First().Theta_JA_String(false));
			return mg.ToString();
		}
	}
}
