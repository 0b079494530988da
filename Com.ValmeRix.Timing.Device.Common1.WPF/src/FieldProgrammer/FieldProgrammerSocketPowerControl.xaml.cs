/*
 * Shows and drives DUT power on a field programmer through a toggle slider. Bind stores the
 * programmer, subscribes to its DUTPowerChanged event through the subscription helper and copies
 * the current power state onto the slider. User toggles are checked against the socket and device
 * state before power is switched, and power changes reported by the programmer are copied back to
 * the slider on the UI thread. A shared counter stops each path from reacting to slider changes
 * made by code.
 */
using System;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using DUTPowerChangedEventArgs = Com.ValmeRix.Timing.Device.IO.FieldProgrammer.DUTPowerChangedEventArgs;
using SocketAndDUTState = Com.ValmeRix.Timing.Device.IO.FieldProgrammer.SocketAndDUTState;
using DUTOrientation = Com.ValmeRix.Timing.Device.IO.FieldProgrammer.DUTOrientation;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer
{
    public partial class FieldProgrammerSocketPowerControl : UserControl
    {
        IFieldProgrammer FP;
        /// <summary>
        /// Re-entrancy guard: while above zero, both FP_DUTPowerChanged and
        /// Slider_Power_CheckChanged return at once, so setting IsChecked from code does not loop
        /// back into a power request.
        /// </summary>
        int No_Event_Processing_Count;
        EventSubscriptionHelper<IFieldProgrammer> SubcriptionHelper;

        public FieldProgrammerSocketPowerControl ()
        {
            InitializeComponent();
            SubcriptionHelper = new EventSubscriptionHelper<IFieldProgrammer>(this);
            // The helper is given these callbacks to attach and detach the DUTPowerChanged
            // handler.
            SubcriptionHelper.Wire = FP_Wire_Events;
            SubcriptionHelper.Unwire = FP_Unwire_Events;
        }

        public void Bind (IFieldProgrammer fp)
        {
            FP = fp;
            SubcriptionHelper.Wireup(fp);
            Update_Power_From_State();
        }

        void FP_DUTPowerChanged (object sender, DUTPowerChangedEventArgs e)
        {
            if (No_Event_Processing_Count>0)
                return;

            // The synchronous call blocks the raising thread until the slider has been updated.
            UIUtils.Run_On_UI_Thread_Sync(() => FP_DUTPowerChanged_Main_Thread());
        }

        void Slider_Power_CheckChanged (object sender, EventArgs e)
        {
            if (No_Event_Processing_Count>0)
                return;

            // Held for the whole handler, including the finally block that writes IsChecked.
            No_Event_Processing_Count++;

            try {

                SocketAndDUTState socket_and_dut_state = null;

                try {

                    socket_and_dut_state = FP.Check_Socket_And_DUT_State();

                }
                catch (Exception exx) {
                    // The state could not be read, so the slider is reverted in whichever
                    // direction the user flipped it.
                    Set_Checked(! Slider_Power.IsChecked);
                    MessageWindow.Do_Show_Ex_Messages_Dialog("Could not set power to the DUT on the field programmer.", exx);
                    return;
                }

                if (Slider_Power.IsChecked) {

                    // Checks run in order: no socket, device not seated (Not_In_Socket), then
                    // Is_Ready false; the first failure turns the slider back off and shows its
                    // own message, e.g. a socket whose Orientation is Not_In_Socket never reaches
                    // the latch check.
                    if (socket_and_dut_state.Socket==null) {
                        Set_Checked(false);

                        MessageWindow.Do_Show_Error_Dialog("No device socketed in.",
                                                           "Please plug-in a sockteted board with device to power it.");
                        return;
                    } 
                    
                    if (socket_and_dut_state.Orientation==DUTOrientation.Not_In_Socket) {
                        Set_Checked(false);
                        MessageWindow.Do_Show_Error_Dialog("Device not properly inserted in socket.",
                                                           "Please re-insert device, making sure it is aligned with the socket.");
                        return;
                    }

                    if ( ! socket_and_dut_state.Is_Ready) {
                        Set_Checked(false);
                        MessageWindow.Do_Show_Error_Dialog("Device socket not properly latched.",
                                                           "Please re-insert device, making sure device is properly inserted into socket.");
                        return;
                    }

                    try {
                        FP.Set_DUT_Power(power_on: true);
                    }
                    catch (Exception exx) {
                        Set_Checked(false);
                        MessageWindow.Do_Show_Ex_Messages_Dialog("Could not set power to the DUT on the field programmer.", exx);
                        return;
                    }

                }
                else {

                    // Turning power off needs no socket checks; if it fails the slider is set back
                    // on.
                    try {
                        FP.Set_DUT_Power(power_on: false);
                    }
                    catch (Exception exx) {
                        Set_Checked(true);
                        MessageWindow.Do_Show_Ex_Messages_Dialog("Could not turn off power to the DUT on the field programmer.", exx);
                        return;
                    }

                }

            }
            finally {
                // Whichever path was taken, the slider ends on the programmer's reported power
                // state before the guard is released.
                Slider_Power.IsChecked = FP.Is_Socket_DUT_Power_On;
                No_Event_Processing_Count--;
            }
        }

        void Update_Power_From_State ()
        {
            // Guards the programmatic IsChecked write so it is not handled as a user toggle.
            No_Event_Processing_Count++;
            Slider_Power.IsChecked = FP.Is_Socket_DUT_Power_On;
            No_Event_Processing_Count--;
        }

        void Set_Checked (bool on)
        {
            // The value is applied 300 ms later on the UI thread, after the calling handler's
            // finally block has already synced the slider.
            UIUtils.Run_On_UI_Thread_After_Delay(300, () => Slider_Power.IsChecked = on);
        }

        void FP_Wire_Events (IFieldProgrammer fp)
        {
            fp.DUTPowerChanged += FP_DUTPowerChanged;
        }

        void FP_Unwire_Events (IFieldProgrammer fp)
        {
            fp.DUTPowerChanged -= FP_DUTPowerChanged;
        }

        void FP_DUTPowerChanged_Main_Thread ()
        {
            Update_Power_From_State();
        }
    }
}
