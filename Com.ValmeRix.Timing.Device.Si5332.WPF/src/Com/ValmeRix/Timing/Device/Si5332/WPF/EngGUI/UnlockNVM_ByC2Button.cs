/*
 * A button that, once bound to a device API, unlocks the DUT's NVM on a worker thread, first
 * setting run mode and then unlocking. The button stays disabled and polling stays paused while
 * this runs. Until Bind is called, a click only shows an error dialog.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.EngGUI{
  internal class UnlockNVM_ByC2Button : Button, IDUTDeviceAPIControl{  

    public IDUTEVBDeviceAPI API{get; private set;}
    protected override async void OnClick(){
      base.OnClick();
  
      if(this.API == null){
        MessageWindow.Do_Show_Error_Dialog("No EVBGUI available.", "EVBGUI API=NULL"   );
        return;
      }
   
      Exception exc = null;
      try{
        this.IsEnabled = false;
        UIUtils.Cursor_Busy();  
        // Polling is paused for the length of the task and released in finally, so it resumes
        // whether the unlock succeeds or throws.
        this.API.Skip_Polling++;
        await Task.Run(new Action(Run_ResetPolling));
      }catch (Exception ex){
        exc = ex;
      }finally{
        UIUtils.Cursor_Normal();
        this.IsEnabled = true;
        this.API.Skip_Polling--;
        if(exc != null){
          MessageWindow.Do_Show_Ex_Messages_Dialog("Failed to unlock NVM", exc);
        }
      }



    } 


    public void Bind(IDUTEVBDeviceAPI api){
      this.API = api;
    }     
      



    private void Run_ResetPolling(){

      Si5332API si5338api = (Si5332API)this.API;

      // If EEVB is null, both steps are skipped without notice. A failed cast above is rethrown by
      // the await and shown in the failure dialog.
      si5338api.EEVB?.DUT_Helper().Set_Run_Mode();
      si5338api.EEVB?.DUT_Helper().Unlock_NVM();

    }

  }
}
