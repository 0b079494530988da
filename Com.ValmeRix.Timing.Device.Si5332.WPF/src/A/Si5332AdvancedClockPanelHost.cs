using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Misc;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace A
{
  /// <summary>
  /// Creates its advanced clock panel child on the first Bind call and adds it once; later calls only
  /// reconfigure that same child.
  /// </summary>
  public class Si5332AdvancedClockPanelHost : Grid, ISi5332DesignView
  {
    ISi5332DesignView TabC;

    public Si5332AdvancedClockPanelHost()
    {
    }

    public void Bind(Si5332Design design)
    {
      if (TabC == null)
      {
        TabC = new Si5332AdvancedClockPanel();
        TabC.Bind(design);
        // The cast to Control throws if the ISi5332DesignView instance is not a Control.
        this.Children.Add((Control)TabC);
      }
      else
      {
        TabC.Bind(design);
      }
    }


  }
}
