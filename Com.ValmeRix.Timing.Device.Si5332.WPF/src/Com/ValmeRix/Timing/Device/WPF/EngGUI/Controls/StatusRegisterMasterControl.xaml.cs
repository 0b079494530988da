/*
 * Code-behind for a panel that shows the DUT's LOL and HIST_LOL status fields. The two-argument
 * constructor stores the API and UI helper, then builds a StatusRegisterFieldControlHelper over
 * the DUT. It binds each field to its own control and passes the helper to the master control. The
 * parameterless constructor only loads the XAML and binds nothing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Com.ValmeRix.Timing.ApplicationSettings;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Logging;
using Si5332Field = C_API.Si5332_Field;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls{

  /// <summary>
  /// Interaction logic for LOLMasterControl.xaml
  /// </summary>
  internal partial class LOLMasterControl{


    public StatusRegisterFieldControlHelper         Status_Helper{ get; private set; }
    private IDUTEVBDeviceAPI                        EVBGUI;
    private IEVBGUIHelper                           Engineering_UI_Helper;
 



    public LOLMasterControl(){
      this.InitializeComponent();
    }

    public LOLMasterControl(IEVBGUIHelper helper, IDUTEVBDeviceAPI api) : this(){
      this.EVBGUI           = api;
      this.Engineering_UI_Helper = helper;
      Init();

    }

  
   
    private void Init(){
      try{
        this.Status_Helper = new StatusRegisterFieldControlHelper(this.EVBGUI.DUT, (StatusRegisterFieldControlHelperUserPrefs)null);
        this.Status_Helper.Single_Bind(this.HistLOL_Control, (Si5332Field.HIST_LOL).ToString(), false);
        this.Status_Helper.Single_Bind(this.LOL_Control    , (Si5332Field.LOL).ToString()     , false);     
        this.Status_Master_Control.Bind(this.Engineering_UI_Helper, this.Status_Helper);
      }catch(Exception ex){
          this.LogEx("Failed to initialize control", ex );  
      } 

    }


  }

}
