using System.Windows.Controls;

namespace Com.ValmeRix.Timing.ClockBuilderApp
{
	/// <summary>
	/// The control a MainWindow starts with.
	/// </summary>
	public class MainControl : UserControl
	{
	}
}
