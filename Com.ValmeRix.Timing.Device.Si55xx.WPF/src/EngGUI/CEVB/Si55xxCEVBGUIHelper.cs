/*
 * Supplies the engineering GUI for this evaluation board: it fixes register address widths, builds
 * the control panel through a shared helper, and yields the main panels in a fixed tab order.
 * Because Create_Main_Panels is an iterator, each panel and its control is built only as the
 * caller enumerates the sequence. The settings and register panels are limited to INTERNAL lock
 * level.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.Generic;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using System.Collections.Generic;
using EVBGUIPanelLockLevel = A.ZRL.UBL;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.CEVB
{
 public class Si55xxCEVBGUIHelper:CEVBGUIHelper<Si55xxAPI,IBoard>
 {
  internal Si55xxCEVBGUIHelper(Si55xxAPI api,IBoard board): base(api,board){}
  /// <summary>
  /// Factory-mode register addresses use one byte more than normal mode (3 versus 2).
  /// </summary>
  public override int Num_Register_Address_Bytes_Factory {get {return 3;}}

  public override int Num_Register_Address_Bytes_Normal {get {return 2;}}

  public override EVBGUIPanel Create_Control_Panel()
   {
    return Si55xxEVBGUI.Create_Control_Panel(this,API);
   }

  public override IEnumerable<EVBGUIPanel> Create_Main_Panels()
   {
    yield return new EVBGUIPanel { Control=new Si55xxCEVBInfoControl(API),Allow_DUT_Polling_When_Active=true,Caption="Info" };

    var settings_panel=Create_Settings_Editor_Panel();
    // The lock level is set here because the base class builds the settings panel without it.
    settings_panel.Lock_Level=EVBGUIPanelLockLevel.INTERNAL;
    yield return settings_panel;

    // Only this panel turns DUT polling off while active, so polling does not run while registers
    // are being edited.
    yield return new EVBGUIPanel { Control=new SimpleRegistorEditor(this,API.RP),Allow_DUT_Polling_When_Active=false,Caption="Registers",Lock_Level=EVBGUIPanelLockLevel.INTERNAL };

    yield return Si55xxEVBGUI.Create_Generic_API_Panel(API,this);

    yield return new EVBGUIPanel { Control=new Si55xxCEVBRegulatorsControl(API),Allow_DUT_Polling_When_Active=true,Caption="Regulators" };

    yield return new EVBGUIPanel { Control=new Si55xxCEVBVoltageMeasurementControl(API.CEVB),Allow_DUT_Polling_When_Active=true,Caption="Adc" };

    var gpio_control=new Common1.WPF.EngGUI.Generic.CommonEVB1MCUGPIOControl
     {
      Direction_Explain_Scheme=Common1.WPF.EngGUI.Generic.CommonEVB1MCUGPIOControl.DirectionExplainScheme.PROGRAMMABLE_IO_EXPANDER,
      Supports_GPIO_Configure_On_Project_Write=true,
     };
    // The control is configured first and then bound to the board's DUT_Signals2 pin table before
    // it is wrapped in a panel.
    gpio_control.Bind(API.CEVB,API.CEVB.Tables.DUT_Signals2.Pins);

    yield return new EVBGUIPanel { Control=gpio_control,Allow_DUT_Polling_When_Active=true,Caption="MCU GPIO" };

    yield return Si55xxEVBGUI.Create_Status_Register_Panel(API,this);
   }

  public override bool Show_Status_Bar_Panel(StatusBarPanelID panel_id)
   {
    // Only the MCU_VELOCITY panel on a USBiO_1a board is hidden; every other panel on any board is
    // shown.
    if (panel_id==StatusBarPanelID.MCU_VELOCITY) {if (API.Board_Type==BoardTypeID.USBiO_1a) return false;}
    return true;
   }
 }
}
