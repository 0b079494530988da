namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
	/// <summary>Picks the counter's reference clock for the FGTM page; the first value is the starting selection.</summary>
	internal class FGTMInputReferenceSelector : Com.ValmeRix.Timing.WPF.Controls.ComboEditControl<Com.ValmeRix.Timing.Device.Common1.IO.FGTMController.InputReference>
	{
		public FGTMInputReferenceSelector()
		{
			System.Collections.Generic.IEnumerable<Com.ValmeRix.Timing.Device.Common1.IO.FGTMController.InputReference> items = System.Linq.Enumerable.Cast<Com.ValmeRix.Timing.Device.Common1.IO.FGTMController.InputReference>((System.Collections.IEnumerable)System.Enum.GetValues(typeof(Com.ValmeRix.Timing.Device.Common1.IO.FGTMController.InputReference)));
			base.Init(items, false, false, (object)System.Linq.Enumerable.First(items));
		}
	}
}
