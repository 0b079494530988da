using System.IO;
using System.Windows;
using Com.ValmeRix.Timing.Device.PTPModule.Data;
using Microsoft.Win32;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.Windows {
  /// <summary>
  /// Shows the start-up commands that a PTPModuleConfigWriter has written for the design, to save.
  /// </summary>
  public partial class AccuTimeStartupExportWindow : Window {

	private readonly PTPModuleConfigWriter m_writer;

	public AccuTimeStartupExportWindow(PTPModuleConfigWriter writer) {
	  InitializeComponent();
	  m_writer = writer;
	  CommandsBox.Text = m_writer.Commands;
	}

	private void SaveButton_Click(object sender, RoutedEventArgs e) {
	  var dlg = new SaveFileDialog();
	  dlg.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
	  if (dlg.ShowDialog(this) == true) {
		File.WriteAllText(dlg.FileName, m_writer.Commands);
	  }
	}
  }
}
