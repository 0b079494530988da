/*
 * Code-behind for a UserControl whose content comes entirely from its XAML; the constructor only
 * loads that markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
  /// <summary>
  /// Interaction logic for Si538xINTRSinglePLLSPIOnlyDiagram.xaml
  /// </summary>
  public partial class Si538xINTRSinglePLLSPIOnlyDiagram : UserControl
  {
    public Si538xINTRSinglePLLSPIOnlyDiagram()
    {
      InitializeComponent();
    }
    //===============================================
  }// Si538xINTRSinglePLLSPIOnlyDiagram
}
