/*
 * Shows a table as HTML in an embedded browser and offers copy and save commands that regenerate
 * it as HTML, text or CSV. Bind must be called before any button is used, because every handler
 * reads the Table and Default_File_Basename values set there.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// Interaction logic for SimpleTableControl.xaml
    /// </summary>
    public partial class SimpleTableControl : UserControl
    {
        #region Properties
        public TableUtils.TableWriter2 Table { get; private set; }
        public string Default_File_Basename { get; private set; }
        #endregion

        public SimpleTableControl()
        {
            InitializeComponent();
        }
        public void Bind(TableUtils.TableWriter2 table, string default_file_basename)
        {
            Table = table;
            // The basename is passed through SanitizeFilename with '-' as the replacement
            // argument. Each save button then suggests it plus an extension, for example
            // basename.csv.
            Default_File_Basename = MISC.SanitizeFilename(default_file_basename, '-');
            
            // The HTML is generated once here for display. Each button generates its own format
            // again from the same table.
            WebBrowser.Browser.NavigateToString(table.GenerateOutput(TableUtils.TableWriter2.OutputFormat.HTML));
        }
        #region Event Handlers
        /// <summary>
        /// Hands both the HTML and the plain-text renderings to the clipboard helper in a single
        /// call.
        /// </summary>
        private void Button_Copy_To_Clipboard_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Put the TEXT and HTML onto the clipboard
            UIUtils.Copy_HTML_To_Clipboard(Table.GenerateOutput(TableUtils.TableWriter2.OutputFormat.HTML), 
                                           Table.GenerateOutput(TableUtils.TableWriter2.OutputFormat.Text));
        }
        private void Button_Save_To_CSV_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            UIUtils.Save_CSV_Via_Dialog(Table.GenerateOutput(TableUtils.TableWriter2.OutputFormat.CSV), Default_File_Basename + ".csv");
        }
        private void Button_Save_To_HTML_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            UIUtils.Save_HTML_Via_Dialog(Table.GenerateOutput(TableUtils.TableWriter2.OutputFormat.HTML), Default_File_Basename + ".html");
        }
        private void Button_Save_To_Text_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            UIUtils.Save_Txt_Via_Dialog(Table.GenerateOutput(TableUtils.TableWriter2.OutputFormat.Text), Default_File_Basename + ".txt");
        }
        #endregion
    }
}
