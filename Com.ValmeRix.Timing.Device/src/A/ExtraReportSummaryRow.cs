using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// An extra row of a phase-noise report's summary table (PhaseNoiseSimulator.ReportRow): a
	/// title and its lines of description. WZ and ZZ are the callers' short names for them.
	/// </summary>
	public class ExtraReportSummaryRow : Com.ValmeRix.Timing.Device.Misc.PhaseNoiseSimulator.ReportRow
	{
		public string WZ { get { return Title; } set { Title = value; } }
		public IList<string> ZZ { get { return Description; } set { Description = value; } }
	}
}
