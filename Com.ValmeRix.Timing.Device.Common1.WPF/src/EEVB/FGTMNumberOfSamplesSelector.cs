namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
	/// <summary>Picks the number of stamps taken for the FGTM page; the first value is the starting selection.</summary>
	internal class FGTMNumberOfSamplesSelector : Com.ValmeRix.Timing.WPF.Controls.ComboEditControl<Com.ValmeRix.Timing.Device.Common1.IO.FGTMController.NumberOfSamples>
	{
		public FGTMNumberOfSamplesSelector()
		{
			System.Collections.Generic.IEnumerable<Com.ValmeRix.Timing.Device.Common1.IO.FGTMController.NumberOfSamples> items = System.Linq.Enumerable.Distinct(System.Linq.Enumerable.Cast<Com.ValmeRix.Timing.Device.Common1.IO.FGTMController.NumberOfSamples>((System.Collections.IEnumerable)System.Enum.GetValues(typeof(Com.ValmeRix.Timing.Device.Common1.IO.FGTMController.NumberOfSamples))));
			base.Init(items, false, false, (object)System.Linq.Enumerable.First(items));
		}
	}
}
