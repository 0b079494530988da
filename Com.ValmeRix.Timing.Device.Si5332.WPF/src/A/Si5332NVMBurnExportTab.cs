/*
 * Builds a one-row WPF control with a file box, a Browse button and an Export button, and connects
 * it to an export window, a design and its NVM burn preferences through BZ. BZ must run before
 * either button is used: both handlers read Prefs, and Export_Click also reads Design, and these
 * stay null until BZ sets them. The file box, Browse_Click and Export_Click all work on the prefs'
 * Output_File, which is the one record of the target path.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Win32;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.WPF.Windows.ImportExport;
using Com.ValmeRix.Timing.Device.WPF.Windows;

namespace A
{
    /// <summary>
    /// The export window's "For NVM Burn" tab (Si5332UIService.Create_Export_Window_Custom_Tabs):
    /// writes the design's NVM burn file (Export_For_PTE) to the file named in the saved
    /// preferences.
    /// </summary>
    internal class Si5332NVMBurnExportTab : UserControl
    {
        /// <summary>
        /// Stays unbound until BZ binds its Text to the prefs' Output_File.
        /// </summary>
        private readonly TextBox File_Box = new TextBox() { MinWidth = 300 };
        private Window Owner_Window;
        private Si5332Design Design;
        private Si5332NVMBurnExportPrefs Prefs;

        public Si5332NVMBurnExportTab()
        {
            Button browse = new Button() { Content = "Browse...", Margin = new Thickness(4, 0, 0, 0) };
            browse.Click += Browse_Click;
            Button export = new Button() { Content = "Export", Margin = new Thickness(4, 0, 0, 0) };
            export.Click += Export_Click;

            StackPanel row = new StackPanel() { Orientation = Orientation.Horizontal, Margin = new Thickness(8) };
            row.Children.Add(new TextBlock() { Text = "NVM burn file:", VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 4, 0) });
            row.Children.Add(this.File_Box);
            row.Children.Add(browse);
            row.Children.Add(export);
            this.Content = row;
        }

        public void BZ(ExportWindow window, Si5332Design design, Si5332NVMBurnExportPrefs prefs)
        {
            this.Owner_Window = window;
            this.Design = design;
            this.Prefs = prefs;
            // TwoWay means text typed into the box is written back to prefs.Output_File, which
            // Export_Click then reads.
            this.File_Box.SetBinding(TextBox.TextProperty, new Binding(nameof(Si5332NVMBurnExportPrefs.Output_File)) { Source = prefs, Mode = BindingMode.TwoWay });
        }

        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            // A null Output_File becomes an empty name, so the dialog opens with a blank file
            // field.
            SaveFileDialog dialog = new SaveFileDialog() { FileName = this.Prefs.Output_File ?? "" };
            // ShowDialog returns bool?, and comparing it with true leaves Output_File unchanged
            // when the dialog is cancelled.
            if (dialog.ShowDialog(this.Owner_Window) == true)
                this.Prefs.Output_File = dialog.FileName;
        }

        private void Export_Click(object sender, RoutedEventArgs e)
        {
            // Stops before Export_For_PTE is called when no path has been chosen, whether
            // Output_File is null or empty.
            if (string.IsNullOrEmpty(this.Prefs.Output_File))
            {
                MessageBox.Show(this.Owner_Window, "Choose the file to write first.", "For NVM Burn");
                return;
            }
            // Any exception from Export_For_PTE is caught below and its message is shown in a box.
            // The success message appears only after the call returns.
            try
            {
                this.Design.Export_For_PTE(this.Prefs.Output_File);
                MessageBox.Show(this.Owner_Window, "Wrote " + this.Prefs.Output_File, "For NVM Burn");
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.Owner_Window, ex.Message, "For NVM Burn");
            }
        }
    }
}
