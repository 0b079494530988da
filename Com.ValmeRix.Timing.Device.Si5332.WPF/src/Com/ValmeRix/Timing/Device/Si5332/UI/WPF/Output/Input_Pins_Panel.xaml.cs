/*
 * Fills the panel's seven input-pin rows from one design, giving each row its pin number.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si5332.Data;

namespace Com.ValmeRix.Timing.Device.Si5332.UI.WPF.Output
{
  /// <summary>
  /// Interaction logic for Input_Pins_Panel.xaml
  /// </summary>
  public partial class Input_Pins_Panel : UserControl
  {
    public Input_Pins_Panel ()
    {
      InitializeComponent ();
    }

    /// <summary>
    /// Pins are numbered 1 to 7, not from 0.
    /// </summary>
    public void Init_UI (Si5332Design design)
    {
      Pin_1_Row.Init_UI (design, 1);
      Pin_2_Row.Init_UI (design, 2);
      Pin_3_Row.Init_UI (design, 3);
      Pin_4_Row.Init_UI (design, 4);
      Pin_5_Row.Init_UI (design, 5);
      Pin_6_Row.Init_UI (design, 6);
      Pin_7_Row.Init_UI (design, 7);
    }
  }
}
