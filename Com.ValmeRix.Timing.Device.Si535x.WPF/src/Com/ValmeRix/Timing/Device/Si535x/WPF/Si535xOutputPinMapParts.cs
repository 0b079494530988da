using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Data;

namespace Com.ValmeRix.Timing.Device.Si535x.WPF
{
	/// <summary>
	/// One output's enable slot of the output pin map (OutputPinMapView): SetConfig keeps the configuration, the
	/// name of the output-enable setting and the slot index (0 to 4); the code states nothing that it shows.
	/// </summary>
	internal class OutputEnableView : UserControl
	{
		public Si535xConfig Config { get; private set; }
		public string Property_Name { get; private set; }
		public int Slot { get; private set; }

		public void SetConfig(Si535xConfig config, string property_name, int slot)
		{
			this.Config = config;
			this.Property_Name = property_name;
			this.Slot = slot;
		}
	}

	/// <summary>
	/// The part table that the output pin map's link opens, for one part; its rows are chip data the code does not
	/// hold, so the table is blank.
	/// </summary>
	internal class PartTableWindow : Window
	{
		public PartTableWindow(PartID part_id)
		{
			this.Title = part_id.ToString();
			this.Width = 480;
			this.Height = 320;
			this.Content = new DataGrid { IsReadOnly = true };
		}
	}
}
