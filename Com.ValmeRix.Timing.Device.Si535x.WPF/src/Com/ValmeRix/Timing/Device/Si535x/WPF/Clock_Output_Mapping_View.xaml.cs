/*
 * Code-behind for a WPF user control whose layout comes entirely from its XAML; it keeps no state
 * and defines no behaviour of its own.
 */
using System.Windows;
using System.Windows.Threading;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.Misc;

using Com.ValmeRix.Timing.Device.Misc;

using Com.ValmeRix.Timing.WPF.Controls;

using Com.ValmeRix.Timing.Device.Si535x.IO;

namespace Com.ValmeRix.Timing.Device.Si535x.WPF
{
  /// <summary>
  /// Interaction logic for Clock_Output_Mapping_View.xaml
  /// </summary>
  internal partial class Clock_Output_Mapping_View: System.Windows.Controls.UserControl
  {
    #region constructor
    public Clock_Output_Mapping_View()
    {
      // InitializeComponent builds the element tree from the XAML before the control is used.
      this.InitializeComponent();
    }
    #endregion


  }
}
