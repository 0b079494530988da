/*
 * Window whose only code-behind behaviour is a close button that closes the window.
 */
using System.Windows;

namespace Com.ValmeRix.Timing.WPF.Windows
{
	public partial class PopupManagerWindow : Window
	{
		public PopupManagerWindow()
		{
			InitializeComponent();
		}

		//--------------------
		private void Button_Close_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
