/*
 * Edits the outputs configuration in a property grid flagged as having jumper settings, with a
 * one-line description; on load it composes a board summary plus a note given to one board type
 * only.
 */
using System.Windows;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PTPModule.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using DevExpress.Xpf.PropertyGrid;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro.Pages
{
  public class OutputsPageControl : PropertyGridPageControl
  {
    public OutputsPageControl()
      : base()
    {
      Loaded += OutputsPageControl_Loaded;

      ((PropertyGridControl)this.Property_Grid).ShowSearchBox = false;

      this.Has_Jumper_Settings = true;
    }

    protected override object Property_Grid_Data => Config.Outputs_Config;
 

    void OutputsPageControl_Loaded(object sender, RoutedEventArgs e)
    {
      var m = new MsgLineList();
      var iRevDesignation = Config.Module.Board_Type.ToString();

      var iExceptionMsg = string.Empty;
      // For every other board type the note stays empty, so WL is handed an empty string.
      if(Config.Module.Board_Type == MxxBoardType.Low_Cost_Busybee)
        iExceptionMsg = IDS.M(14566);

      // Argument 0 is the board type name and argument 1 the input count, as on the inputs page.
      m.WL( string.Format(IDS.M(14633), iRevDesignation, Config.Module.Num_Inputs) );
      m.WL(iExceptionMsg);
    } // OutputsPageControl_Loaded


    protected override string Description()
    {
      var m = new MsgLineList();
      m.WL(IDS.M(14771));
      return m.ToString();
    } // Description
  } // OutputsPageControl
} // Pages
