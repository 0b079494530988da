namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
	/// <summary>Picks the edge the stamper triggers on for the FGTM page; the first value is the starting selection.</summary>
	internal class FGTMEdgeSelector : Com.ValmeRix.Timing.WPF.Controls.ComboEditControl<Com.ValmeRix.Timing.Device.Common1.IO.FGTMController.Edge>
	{
		public FGTMEdgeSelector()
		{
			System.Collections.Generic.IEnumerable<Com.ValmeRix.Timing.Device.Common1.IO.FGTMController.Edge> items = System.Linq.Enumerable.Distinct(System.Linq.Enumerable.Cast<Com.ValmeRix.Timing.Device.Common1.IO.FGTMController.Edge>((System.Collections.IEnumerable)System.Enum.GetValues(typeof(Com.ValmeRix.Timing.Device.Common1.IO.FGTMController.Edge))));
			base.Init(items, false, false, (object)System.Linq.Enumerable.First(items));
		}
	}
}
