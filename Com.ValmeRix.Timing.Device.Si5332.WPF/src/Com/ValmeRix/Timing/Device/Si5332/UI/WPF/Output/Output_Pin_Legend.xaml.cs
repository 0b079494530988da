using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si5332.UI.WPF.Output
{
  /// <summary>
  /// Interaction logic for Output_Pin_Legend.xaml
  /// </summary>
  internal partial class Output_Pin_Legend : UserControl
  {
    /// <summary>
    /// No code beyond the XAML; the legend is static.
    /// </summary>
    internal Output_Pin_Legend ()
    {
      InitializeComponent ();
    }
  }
}
