/*
 * Defines the main window as a SiWindow; the constructor only attaches MainForm_Loaded to Loaded,
 * and that handler has an empty body.
 */
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.WPF.Windows;
using System.Windows.Media.Animation;

namespace Com.ValmeRix.Timing.ClockBuilderApp
{
	public class MainWindow : SiWindow
	{

		#region Initialization

		public MainWindow(MainControl starting_control)
		{
			this.Loaded += MainForm_Loaded;
		}

		#endregion

		#region Form Event handlers

		private void MainForm_Loaded(object sender, RoutedEventArgs e)
		{
		}
		#endregion

	}
}
