/*
 * Shows the identified DUT's status registers. It places a part-specific register layout in a
 * panel and binds a StatusRegisterFieldControlHelper to that layout; the helper reads the field
 * values and is also bound to the master control. Bind and every identification change drop the
 * old helper and rebuild the layout. Refresh re-reads the fields only while a helper exists. On
 * 1PPS parts, a firmware setting decides which group of 1PPS fields is collapsed. If any step of
 * the build throws, the panel is hidden and the fallback stack is shown.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;

using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.Generic {
  /// <summary>
  /// Interaction logic for Si538xEVBStatusRegisterControl.xaml
  /// </summary>
  public partial class Si538xEVBStatusRegisterControl : UserControl, IUnbindableControl, IRefreshableEVBControl, ISetDUTIdentificationState {
    private Com.ValmeRix.Timing.Device.API.IDUTEVBDeviceAPI _evbDeviceAPI;
    private Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc.IEVBGUIHelperWithPrefs _helperWithPrefs;
    /// <summary>
    /// Keeps the last layout so it can be disabled when identification is lost.
    /// </summary>
    private Control _partSpecificControl;

    /// <summary>
    /// Null until a layout has been built, and set back to null by Unbind; Refresh treats null as
    /// nothing to read.
    /// </summary>
    public StatusRegisterFieldControlHelper Status_Helper { get; private set; }

    public Si538xEVBStatusRegisterControl() {
      InitializeComponent();
      // At run time the XAML's children of the part panel are removed; in the designer they stay.
      if( !UIUtils.Is_Design_Time( this ) ) {
        UIUtils.Clear_Children( _partSpecificPanel );
      }
    }

    public Si538xEVBStatusRegisterControl( Com.ValmeRix.Timing.Device.API.IDUTEVBDeviceAPI api, Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc.IEVBGUIHelperWithPrefs helper ) : this() {
      Bind( api, helper );
    }

    private Device.Si538x.IO.Si538xDUT DUT { get { return (Device.Si538x.IO.Si538xDUT)_evbDeviceAPI.DUT; } }

    private StatusRegisterFieldControlHelperUserPrefs Prefs { get { return _helperWithPrefs.Prefs.Status_Registers; } }

    /// <summary>
    /// Unbind runs first, so a previous helper is released before the API and helper are replaced.
    /// </summary>
    public void Bind( Com.ValmeRix.Timing.Device.API.IDUTEVBDeviceAPI api, Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc.IEVBGUIHelperWithPrefs helper ) {
      Unbind();
      _evbDeviceAPI = api;
      if( _evbDeviceAPI.Board_Type == Com.ValmeRix.Timing.Device.IO.BoardTypeID.S5348B_BOARD ) {
        _lineConditioningHeader.Text = "Loopback And Diode-Clip Clock Slew Control Overrides:";
      }
      _helperWithPrefs = helper;
      // Not awaited: the build runs synchronously up to its first read, then Bind returns while
      // the read completes.
      var task = Fill_Out_Part_Specific_Panel();
    }

    public void Unbind() {
      if( Status_Helper != null ) {
        Status_Helper.Unbind();
        Status_Helper = null;
      }
    }
    public async Task Refresh( EVBControlRefreshReason reason ) {
      // On the S5348B board only a DUT change refreshes; && binds tighter than ||, so a null API
      // or a missing field helper (no part layout built) always returns.
      if( _evbDeviceAPI == null || Status_Helper == null || _evbDeviceAPI.Board_Type == BoardTypeID.S5348B_BOARD && reason != EVBControlRefreshReason.DUT_CHANGED ) {
        return;
      }
      // The build already performs a read, so the initial load skips a second one.
      if( reason!= EVBControlRefreshReason.InitialLoad ) {
        Update_Firmware_Defaulted_Controls();
        await Status_Helper.Read( false );
      }
    }
    /// <summary>
    /// Dropping the helper first means a Refresh arriving during the rebuild returns early.
    /// </summary>
    public async Task Set_DUT_Identification_State( DUTIdentificationState state ) {
      Unbind();
      await Fill_Out_Part_Specific_Panel();
    }
    private async Task Fill_Out_Part_Specific_Panel() {
      var enabled = _helperWithPrefs.DUT_Identification_State == DUTIdentificationState.Known;
      this._masterControl.IsEnabled = enabled;
      if( enabled ) {
        try {
          // Throws for a part not listed in the switch; the catch below then shows the fallback
          // stack.
          _partSpecificControl = Instantiate_Part_Specific_Control( _evbDeviceAPI.DUT.Part_ID );
          UIUtils.Clear_Children( _partSpecificPanel );
          _partSpecificPanel.Children.Add( _partSpecificControl );
          // The helper must be bound to the layout before the master control binds to it and
          // before the first read.
          Status_Helper = new StatusRegisterFieldControlHelper( _evbDeviceAPI.DUT, Prefs );
          Status_Helper.Bind( _partSpecificControl );
          _masterControl.Bind( _helperWithPrefs, Status_Helper );
          _partSpecificPanel.Visibility = System.Windows.Visibility.Visible;
          _stack.Visibility = System.Windows.Visibility.Hidden;
          Update_Firmware_Defaulted_Controls();
          await Status_Helper.Read( false );
        } catch( Exception e ) {
          SiTimingLog.Error( "Unhandled exception hiding device status panel: {0}", e.Format_Exception() );
          _partSpecificPanel.Visibility = System.Windows.Visibility.Hidden;
          _stack.Visibility = System.Windows.Visibility.Visible;
        }
      } else if( _partSpecificControl != null ) {
        _partSpecificControl.IsEnabled = false;
      }
    }
    private void Update_Firmware_Defaulted_Controls() {
      if( Si538xUtils.Is_1pps_Part( _evbDeviceAPI.Part_ID ) ) {
        Firmware_1PPS_Config config;
        try {
          // A value of 1 means the firmware settings apply; any other value means the register
          // settings apply. If the read throws, the config becomes UNKNOWN, and then neither
          // comparison below is true, so no field is collapsed.
          config = (DUT.Read_Firmware_Setting( "DRV_1PPS_DIS_INVERTED" ) == 1) ? Firmware_1PPS_Config.FIRMWARE_SETTINGS : Firmware_1PPS_Config.REGISTER_SETTINGS;
        } catch { config = Firmware_1PPS_Config.UNKNOWN; }
        // For example, with REGISTER_SETTINGS the firmware-setting fields collapse and the
        // DRV_1PPS1/2 fields show; with FIRMWARE_SETTINGS the reverse. Fields in neither group are
        // left untouched.
        foreach( var control in Status_Helper.Status_Controls() ) {
          if( DUT.Part.Is_Firmware_Setting( control.Setting_Name ) ) {
            control.Force_Collapsed = config == Firmware_1PPS_Config.REGISTER_SETTINGS;
          } else if( Regex.IsMatch( control.Setting_Name, "DRV_1PPS[12]" ) ) {
            control.Force_Collapsed = config == Firmware_1PPS_Config.FIRMWARE_SETTINGS;
          }
        }
      }
    }
    /// <summary>
    /// Maps each supported part ID to one of five register layouts; any other ID throws.
    /// </summary>
    private UserControl Instantiate_Part_Specific_Control( Device.Misc.PartID part ) {
      switch( part ) {
      case (Device.Misc.PartID)34:
      case (Device.Misc.PartID)35:
      case (Device.Misc.PartID)36:
      case (Device.Misc.PartID)37:
      case (Device.Misc.PartID)39:
      case (Device.Misc.PartID)52:
      case (Device.Misc.PartID)64:
      case (Device.Misc.PartID)65:
        return new Internal.Si5347EVBStatusRegisterControl();
      case (Device.Misc.PartID)54:
      case (Device.Misc.PartID)57:
      case (Device.Misc.PartID)58:
        return new Internal.Si5383EVBStatusRegisterControl();
      case (Device.Misc.PartID)55:
        return new Internal.Si5384EVBStatusRegisterControl();
      case (Device.Misc.PartID)33:
      case (Device.Misc.PartID)40:
      case (Device.Misc.PartID)53:
      case (Device.Misc.PartID)63:
      case (Device.Misc.PartID)66:
        return new Internal.Si5346EVBStatusRegisterControl();
      case (Device.Misc.PartID)24:
      case (Device.Misc.PartID)25:
      case (Device.Misc.PartID)59:
        return new Internal.Si5341EVBStatusRegisterControl();
      case (Device.Misc.PartID)26:
      case (Device.Misc.PartID)27:
      case (Device.Misc.PartID)28:
      case (Device.Misc.PartID)29:
      case (Device.Misc.PartID)30:
      case (Device.Misc.PartID)31:
      case (Device.Misc.PartID)41:
      case (Device.Misc.PartID)42:
      case (Device.Misc.PartID)50:
      case (Device.Misc.PartID)51:
      case (Device.Misc.PartID)56:
      case (Device.Misc.PartID)60:
      case (Device.Misc.PartID)61:
      case (Device.Misc.PartID)62:
        return new Internal.Si5345EVBStatusRegisterControl();
      default:
        throw new System.Exception();
      }
    }
    private enum Firmware_1PPS_Config {
      FIRMWARE_SETTINGS,
      REGISTER_SETTINGS,
      UNKNOWN
    }
  }
}
