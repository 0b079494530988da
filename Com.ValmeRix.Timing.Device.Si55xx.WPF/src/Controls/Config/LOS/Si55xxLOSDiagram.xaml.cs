/*
 * Code-behind that only loads the XAML layout and adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Controls;
namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.LOS
{
  public partial class Si55xxLOSDiagram : UserControl
  {
    public Si55xxLOSDiagram()
    {
      this.InitializeComponent();
    }
  }
}
