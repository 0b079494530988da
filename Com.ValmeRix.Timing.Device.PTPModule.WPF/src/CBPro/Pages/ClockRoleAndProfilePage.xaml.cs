/*
 * Presents the role configuration in a property grid with the search box hidden and supplies a
 * four-line description whose first line carries the board type name.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PTPModule.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using DevExpress.Xpf.PropertyGrid;
using System.Windows;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro.Pages
{
  public class ClockRoleAndProfilePage : PropertyGridPageControl
  {
    public ClockRoleAndProfilePage() 
    {
      Loaded += ClockRoleAndProfilePage_Loaded;

      ((PropertyGridControl)this.Property_Grid).ShowSearchBox = false;
    }

    protected override object Property_Grid_Data
    {
      get { return Config.Role_Config; }
    }

    void ClockRoleAndProfilePage_Loaded(object sender, RoutedEventArgs e)
    {
    } // ClockRoleAndProfilePage_Loaded


    protected override string Description()
    {
      var m = new MsgLineList();

      var w = Config.Module.Board_Type.ToString();
      // The first line wraps the board type's ToString text in two resource fragments; the
      // remaining three lines are constant messages.
      m.WL(IDS.M(19575) + w + IDS.M(19654));
      m.WL(IDS.M(19757));
      m.WL(IDS.M(20515));
      m.WL(IDS.M(20945));
      return m.ToString();
    } // Description
  } // ClockRoleAndProfilePage
} // Pages
