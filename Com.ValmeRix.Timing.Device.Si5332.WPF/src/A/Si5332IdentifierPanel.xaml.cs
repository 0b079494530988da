using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;


namespace A
{
  public partial class Si5332IdentifierPanel : UserControl
  {
    #region constructors

    public Si5332IdentifierPanel()
    {
      InitializeComponent();
    }

    #endregion

    #region public functions

    public async Task Refresh()
    {
      // Passes the None reason through to the embedded identifier control, which does the actual
      // device read.
      await Control.Refresh(EVBControlRefreshReason.None);
    }

    #endregion
  }
}
