using Com.ValmeRix.Timing.WPF.Misc;
using System.Windows;
using A;
namespace Com.ValmeRix.Timing.WPF.Windows
{
	/// <summary>
	/// this is the base for every normal window in Si software
	/// </summary>
	public class SiWindow : Window
	{
		/// <summary>
		/// Adds nothing beyond the base Window constructor.
		/// </summary>
		public SiWindow() : base()
		{
		}
	}
}
