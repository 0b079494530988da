/*
 * Shows fixed text with buttons that copy it to the clipboard or save it through UIUtils, using
 * save settings captured in the constructor.
 */
using Com.ValmeRix.Timing.WPF.Misc;
using System.Windows;
using A;
namespace Com.ValmeRix.Timing.WPF.Windows
{
	/// <summary>
	/// Interaction logic for SimpleTextWindow.xaml
	/// </summary>
	public partial class SimpleTextWindow : Window
	{
		private string _default_filename;
		private string _dialog_filter;
		private string _default_extension;
		private System.Text.Encoding _encoding;
    public SimpleTextWindow(string title, string text, string default_filename, string dialog_filter = "", string default_extension = "", System.Text.Encoding encoding = null)
		{
			InitializeComponent();
			Icon = SiApp.Engine.Icon;
			Title = title;
			Data_TextBlock.Text = text;
			_default_filename = default_filename;
			_dialog_filter = dialog_filter;
			_default_extension = default_extension;
			_encoding = encoding;
		}
		private void Button_Copy_To_Clipboard_Click(object sender, RoutedEventArgs e)
		{
			UIUtils.Copy_Text_To_Clipboard(Data_TextBlock.Text);
		}
		private void Button_Save_Click(object sender, RoutedEventArgs e)
		{
			// Falls back to the window title when no default filename was given; filter, extension
			// and encoding are passed on as received, including empty strings or a null encoding.
			string default_filename = !string.IsNullOrEmpty(_default_filename) ? _default_filename : Title;
			UIUtils.Save_Text_File_Via_Dialog(Data_TextBlock.Text, default_filename, _dialog_filter, _default_extension, _encoding);
		}
		private void Button_Close_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
    }
}
