/*
 * Lists the attached generator boards with the first one preselected, and on OK stores the chosen
 * board and sets a true dialog result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Com.ValmeRix.Timing.Device.API;

namespace EVBManufacturingTestTool.Windows
{
	/// <summary>
	/// Picks one of several attached generator boards; Selected_API stays null on cancel.
	/// </summary>
	public partial class GeneratorBoardSelectionPrompt : Window
	{
		public IDUTEVBDeviceAPI Selected_API { get; private set; }

		public GeneratorBoardSelectionPrompt(IEnumerable<IDUTEVBDeviceAPI> apis)
		{
			InitializeComponent();
			List_APIs.ItemsSource = apis.ToList();
			List_APIs.SelectedIndex = 0;
		}

		void Button_OK_Click(object sender, RoutedEventArgs e)
		{
			Selected_API = List_APIs.SelectedItem as IDUTEVBDeviceAPI;
			// With nothing selected, the dialog result stays unset, so the window remains open.
			if (Selected_API == null) return;
			DialogResult = true;
		}
	}
}
