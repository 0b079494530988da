/*
 * Info panel whose refresh is handed straight to the identifier-registers child control; the
 * Refresh button goes through the same path with a user-initiated reason.
 */
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.CEVB
{
 public partial class Si55xxCEVBInfoControl:Si55xxCEVBUserControl
 {
  public Si55xxCEVBInfoControl(){InitializeComponent();}

  /// <summary>
  /// Chaining to this() runs InitializeComponent before Bind, so the XAML controls already exist
  /// when the API is attached.
  /// </summary>
  public Si55xxCEVBInfoControl(ICommonEEVBAPI1 api): this() {Bind(api);}

  public override async Task Refresh(EVBControlRefreshReason reason)
   {
    await Identifier_Registers_Control.Refresh(reason);
   }

  private async void Button_Refresh_Click(object sender,RoutedEventArgs e)
   {
    await Refresh(EVBControlRefreshReason.UserInitiated);
   }
 }
}
