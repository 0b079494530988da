using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;

namespace Com.ValmeRix.Timing.Device.Si5332.UI.WPF.Output
{
  /// <summary>
  /// One row of the input pins panel: the input pin's name and the functions it controls; a pin
  /// index the design's package does not have hides the row.
  /// </summary>
  public class Input_Pin_Row : DockPanel
  {
    readonly TextBlock Pin_Name_Text = new TextBlock () { MinWidth = 80, Margin = new Thickness (0, 0, 8, 0) };
    readonly TextBlock Pin_Functions_Text = new TextBlock ();

    public Input_Pin_Row ()
    {
      Children.Add (Pin_Name_Text);
      Children.Add (Pin_Functions_Text);
    }

    public void Init_UI (Si5332Design design, int index)
    {
      Si5332PinConfig pin = design.Config.Misc.Input_Pins.FirstOrDefault (p => p.Index == index);
      if (pin == null)
      {
        Visibility = Visibility.Collapsed;
        return;
      }
      Visibility = Visibility.Visible;
      Pin_Name_Text.Text = pin.Name;
      Pin_Functions_Text.SetBinding (TextBlock.TextProperty, new Binding (nameof (Si5332PinConfig.Control_Functions)) { Source = pin });
    }
  }
}
