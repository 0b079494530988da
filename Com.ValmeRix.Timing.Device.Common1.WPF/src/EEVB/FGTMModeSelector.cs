namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
	/// <summary>Picks the stamp mode (periods or pulses) for the FGTM page; the first value is the starting selection.</summary>
	internal class FGTMModeSelector : Com.ValmeRix.Timing.WPF.Controls.ComboEditControl<Com.ValmeRix.Timing.Device.Common1.IO.FGTMController.Mode>
	{
		public FGTMModeSelector()
		{
			System.Collections.Generic.IEnumerable<Com.ValmeRix.Timing.Device.Common1.IO.FGTMController.Mode> items = System.Linq.Enumerable.Cast<Com.ValmeRix.Timing.Device.Common1.IO.FGTMController.Mode>((System.Collections.IEnumerable)System.Enum.GetValues(typeof(Com.ValmeRix.Timing.Device.Common1.IO.FGTMController.Mode)));
			base.Init(items, false, false, (object)System.Linq.Enumerable.First(items));
		}
	}
}
