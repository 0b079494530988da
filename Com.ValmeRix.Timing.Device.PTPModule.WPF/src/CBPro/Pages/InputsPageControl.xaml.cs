/*
 * Edits the configuration's input pins in a property grid flagged as having jumper settings, with
 * a one-line description. On load it composes a board summary plus, for one board type, a range
 * from the lowest to the highest fixed input frequency.
 */
using System.Linq;
using System.Windows;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PTPModule.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using DevExpress.Xpf.PropertyGrid;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro.Pages
{
  public class InputsPageControl : PropertyGridPageControl
  {
    public InputsPageControl()
      : base()
    {
      Loaded += InputsPageControl_Loaded;

      ((PropertyGridControl)this.Property_Grid).ShowSearchBox = false;

      Has_Jumper_Settings = true;
    }

    protected override object Property_Grid_Data => Config.Input_Pins;
 

    void InputsPageControl_Loaded(object sender, RoutedEventArgs e)
    {
      var m = new MsgLineList();
      var iBrd = Config.Module;
      var iRevDesignation = iBrd.Board_Type.ToString();
      var iFreqRange = "";
      var f = iBrd.Fixed_Input_Frequencies(1);
      var iMin = f.Min().ToFreqString(RationalFraction.FormatMode.Only_Exact, RationalFraction.HOL.High, 16);
      var iMax = f.Max().ToFreqString(RationalFraction.FormatMode.Only_Exact, RationalFraction.HOL.High, 16); 
      // Only the Low_Cost_Busybee board gets a range line; for any other board iFreqRange stays
      // empty and an empty string is written.
      if(Config.Module.Board_Type == MxxBoardType.Low_Cost_Busybee)
        iFreqRange = IDS.M(15477) + iMin + IDS.M(15653) + iMax + IDS.M(15662);

      // The format message takes the board type name as argument 0 and the input count as argument
      // 1.
      m.WL(string.Format(IDS.M(14633), iRevDesignation, Config.Module.Num_Inputs));
      m.WL(iFreqRange);
    } // InputsPageControl_Loaded


    protected override string Description()
    {
      var m = new MsgLineList();
      m.WL(IDS.M(15789));
      return m.ToString();
    } // Description
  } // InputsPageControl
} // Pages
