using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.Hierarchy;

namespace Com.ValmeRix.Timing.WPF.Controls.Internal
{
  /// <summary>
  /// Interaction logic for LoggerControl.ActualLoggerControl.xaml
  /// </summary>
  public partial class ActualLoggerControl : UserControl
  {
    /// <summary>
    /// All columns and the table view are declared in XAML; Col_Extra1 is public so callers can
    /// reach that column.
    /// </summary>
    public ActualLoggerControl()
    {
      InitializeComponent();
    }

    /// <summary>The logger's name for the table view.</summary>
    public TableView View { get { return Table_View; } }
  }
}
