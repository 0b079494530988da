using System;
using System.Windows;
using EVBManufacturingTestTool.Windows;

namespace EVBManufacturingTestTool
{
	/// <summary>
	/// The test tool's start: a WPF application showing the main window.
	/// </summary>
	public class App : Application
	{
		[STAThread]
		public static void Main()
		{
			var app = new App();
			app.Run(new MainWindow());
		}
	}
}
