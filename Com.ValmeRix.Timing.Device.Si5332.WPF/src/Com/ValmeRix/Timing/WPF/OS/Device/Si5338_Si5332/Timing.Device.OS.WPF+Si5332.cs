/*
 * A debugging panel for a DUT on an evaluation board. Once bound, it binds its child device
 * controls, offers a switch between plain I2C and C2 over I2C, and writes a debugging dump into a
 * chosen folder. Child binding happens only when the DUT is identified; otherwise the whole panel
 * is disabled. The hack panel's visibility follows the locked-features flag whenever that flag
 * changes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Ookii.Dialogs.Wpf;

namespace Com.ValmeRix.Timing.WPF.OS.Device.Si5338_Si5332{
  #region Debugging_and_Forensics_Control
  /// <summary>
  /// Interaction logic for Debugging_and_Forensics_Control.xaml
  /// </summary>
  [SuppressMessage("ReSharper", "UnusedMember.Local")]
  [SuppressMessage("ReSharper", "InconsistentNaming")]
  public partial class Debugging_and_Forensics_Control{

    private IDUTEVBDeviceAPI API;
    private IEVBGUIHelper Helper;
    /// <summary>
    /// These strings are both shown in the combo and compared on selection, so they also act as the
    /// mode identifiers.
    /// </summary>
    private const string C2_OVER_I2C_STRING = "C2 over I2C";
    private const string I2C_STRING = "I2C";


    public Debugging_and_Forensics_Control(){
      this.InitializeComponent();
      // This subscription lets the hack panel track later changes of the locked-features setting.
      UIUtils.Run_On_TimingAPI_LockedFeatureEnableChanged(this, changed => this.API_LocKedFeatureEnable_OnChanged());
    }

    public Debugging_and_Forensics_Control(IEVBGUIHelper helper, IDUTEVBDeviceAPI evb, bool show_unlock_button = false) : this(){
      // The unlock button is hidden unless the caller asks for it, and its binding is still
      // filtered by board type.
      this.UnlockNVM_ByC2Button.Visibility = show_unlock_button ? Visibility.Visible : Visibility.Collapsed;
      this.IEVBGUIHelper_IDUTEVBDeviceAPI_Binding(helper, evb);
    }

    public void API_LocKedFeatureEnable_OnChanged(){
      this.Hack_Panel.Visibility = this.Locked_API_Features_Enable ? Visibility.Visible : Visibility.Collapsed;
    }

    public void IEVBGUIHelper_IDUTEVBDeviceAPI_Binding(IEVBGUIHelper helper, IDUTEVBDeviceAPI evb){
      this.Helper = helper;
      this.API = evb;
      this.Bind_Signal_Control();
      this.Create_N1_N2_Ctrl();
      // This runs last so the hack panel's visibility matches the current flag right after
      // binding.
      this.API_LocKedFeatureEnable_OnChanged();
    }

    private void Create_N1_N2_Ctrl(){
      if(!this.Locked_API_Features_Enable){
        return;
      }
      ICommonEVB1 cevb = this.API.EVB as ICommonEVB1;
      if(cevb == null){
        return;
      }
      string comm = this.Get_Current_Communication_Mode_String(cevb);
      // The handler is attached after Init, so preselecting the current mode does not send a mode
      // switch to the board.
      this.Communication_Mode_Combo.Init(new string[]{I2C_STRING, C2_OVER_I2C_STRING}, false, false, comm);
      this.Communication_Mode_Combo.SelectedItemChanged += this.Comm_ItemChanged;
    }

    private void Comm_ItemChanged(object sender, EventArgs e){
      ICommonEVB1 cevb = this.API.EVB as ICommonEVB1;
      if(cevb == null){
        return;
      }
      // A selection that matches neither string leaves the board mode unchanged.
      if(this.Communication_Mode_Combo.Selection.Item == I2C_STRING){
        cevb.Set_DUT_To_I2C_Mode();
      }else if(this.Communication_Mode_Combo.Selection.Item == C2_OVER_I2C_STRING){
        cevb.Set_DUT_To_C2OverI2C_Mode();
      }

    }

    private string Get_Current_Communication_Mode_String(ICommonEVB1 cevb){
      var mode = cevb.DUT_Communication_Mode;
      // Every mode other than C2OverI2C is shown as plain I2C.
      if(mode == DUTCommunicationMode.C2OverI2C){
        return C2_OVER_I2C_STRING;        
      }
      return I2C_STRING;
    }


    private void Bind_Signal_Control(){
      if(this.Helper.DUT_Identification_State == DUTIdentificationState.Known){
        foreach(IDUTDeviceAPIControl control in UIUtils.Find_Logical_Children<IDUTDeviceAPIControl>(this)){
          // On boards other than Si5332 the unlock button stays unbound, and a click shows its
          // no-API error.
          if(object.Equals(control, this.UnlockNVM_ByC2Button) && ((IDeviceAPI)this.API).Board_Type != BoardTypeID.Si5332 ){
            continue;
          }
          control.Bind(this.API);
        }
      }
      this.IsEnabled = this.Helper.DUT_Identification_State == DUTIdentificationState.Known;
    }

    private void Run_Debug_OnClick(object sender, EventArgs e){
      VistaFolderBrowserDialog dialog = new VistaFolderBrowserDialog{Description = "Please select a folder.",UseDescriptionForTitle = true};
      // ShowDialog returns a nullable bool, so a cancel or close gives false and nothing runs.
      if(dialog.ShowDialog(this.Parent_Window())==true){
        string dir = dialog.SelectedPath;
        ICommonEVB1 cevb = this.API.EVB as ICommonEVB1;
        if(cevb == null){
          return;
        }
        try{
          TimingLogger.OnStartBatchProcess(LogSource.DUTMisc, ((IDeviceAPI)this.API).USB, true, "Debugging");
          this.Debugging_Button.IsEnabled = false;
          UIUtils.Cursor_Busy();  
          // With no forced I2C address, Value throws here inside the try and is reported by the
          // error dialog. The dump runs synchronously on the UI thread.
          Si5332DUTHelper dh = new Si5332DUTHelper(cevb , cevb.Forced_DUT_I2C_Address.Value , I2CBus.Extended);
          dh.Run_Debugging(dir);
        }catch (Exception ex){
          TimingLogger.OnMiscMessage(LogSource.DUTMisc, ((IDeviceAPI)this.API).USB, "Failed to run debugger");
          MessageWindow.Do_Show_Error_Dialog(ex.XtoString(), "", "");
        }finally{
          // This ends the batch log and restores the button and cursor whether or not the run
          // failed.
          TimingLogger.OnEndBatchProcess(((IDeviceAPI)this.API).USB);
          this.Debugging_Button.IsEnabled = true;
          UIUtils.Cursor_Normal();
        }

      }
    }




  }
  #endregion


}
