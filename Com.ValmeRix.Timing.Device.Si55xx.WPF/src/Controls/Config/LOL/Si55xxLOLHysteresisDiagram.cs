/*
 * A user control whose content comes from its markup; the constructor only loads it.
 */
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.LOL
{
  public partial class Si55xxLOLHysteresisDiagram : UserControl
  {
    public Si55xxLOLHysteresisDiagram()
    {
      this.InitializeComponent();
    }
  }
}
