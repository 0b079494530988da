/*
 * Code-behind for a WPF user control whose layout comes entirely from its XAML; it keeps no state
 * and defines no behaviour of its own.
 */
using System.Windows;


using Com.ValmeRix.Timing.Misc;

using Com.ValmeRix.Timing.WPF.Misc;

using DevExpress.Xpf.Core;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Misc;

using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si535x.WPF
{
  /// <summary>
  /// Interaction logic for Clock_Output_Mapping_Matrix.xaml
  /// </summary>
  internal partial class Clock_Output_Mapping_Matrix : UserControl
  {
    #region constructor
    public Clock_Output_Mapping_Matrix()
    {
      // InitializeComponent builds the control's element tree from the XAML and must run before
      // any named element is touched.
      this.InitializeComponent();
    }
    #endregion


  }
}
