/*
 * Hosts a part-family-specific NVM burn panel for one field programmer and keeps it in step with
 * the socketed device and with the device being removed and re-added. On load, socket detection
 * may set Prefs.Family_ID, the family combo is bound to it, and handlers for preference, socket
 * and device-change events are attached. Each of those events can lead to Load_NVM_Burn_Control,
 * which builds a new panel through the family's GUI helper and swaps it in. Closing unloads the
 * panel and detaches every handler that loading attached.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.FieldProgrammer;
using SocketChangedEventArgs = Com.ValmeRix.Timing.Device.IO.FieldProgrammer.SocketChangedEventArgs;
using Common1Engine = A.WindowedAppEngine;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer
{
    public partial class FieldProgrammerNVMBurnWindow : Window
    {
        /// <summary>
        /// Replaced in API_Factory_DeviceChange when a device with the same Unique_ID is added
        /// again, so members read this field each time rather than holding their own reference.
        /// </summary>
        FieldProgrammerDeviceAPI API;
        readonly FieldProgrammerNVMBurnPrefs Prefs;
        /// <summary>
        /// The panel currently shown; Load_NVM_Burn_Control replaces it and compares references to
        /// tell whether its own load is still the latest.
        /// </summary>
        IFieldProgrammerNVMBurnControl Control;

        [Serializable]
        public class FieldProgrammerNVMBurnPrefs : NotifyPropertyChanged
        {
            public static string Family_ID_Key;

            public FieldProgrammerDeviceFamilyID Family_ID {
                get => Get<FieldProgrammerDeviceFamilyID>(nameof(Family_ID));
                set { var ignore = Set(nameof(Family_ID), value); }
            }

            /// <summary>
            /// Looked up in the global family list on every read, so it always follows the current
            /// Family_ID.
            /// </summary>
            public FieldProgrammerDeviceFamily Family => TimingDeviceGlobals.Field_Programmer_Device_Families.Find(Family_ID); 

            public FieldProgrammerNVMBurnPrefs () {
                Family_ID = default;
            }
        }

        public FieldProgrammerNVMBurnWindow (FieldProgrammerDeviceAPI api, FieldProgrammerNVMBurnPrefs prefs) {
            InitializeComponent();
            Title = "Field Programmer NVM Burn - " + ((Common1Engine)SiApp.Engine).Model_Number;
            API = api;
            Prefs = prefs;
            Mode_Status_Control.Bind(API);
            Icon = SiApp.Engine.Icon;
            Loaded += This_Loaded;
            Closed += This_Closed;
        }

        async void This_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs before the Prefs handler is attached, so a family picked up from the socket
            // here does not start a load; the explicit load below covers it.
            var ignore1 = Detect_Socketed_Family_ID_Changed();

            Family_Combo.Bind(Prefs, nameof(FieldProgrammerNVMBurnPrefs.Family_ID), FieldProgrammerUse.NVM_Burn);

            Prefs.PropertyChanged += Prefs_PropertyChanged;

            API.FP.SocketChanged += FP_SocketChanged;
            FieldProgrammerDeviceAPI.Factory.DeviceChange += API_Factory_DeviceChange;

            await Load_NVM_Burn_Control();

            Update_Family_Combo_Access();
        }

        void API_Factory_DeviceChange (object sender, DeviceChangeEventArgs args)
        {
            // Work that touches the window is posted through Run_On_UI_Thread_Async, so it runs
            // only on the UI thread.
            if (args.Removed.Contains(API)) {
                UIUtils.Run_On_UI_Thread_Async(() => This_Device_Unplugged());
            }

            // A new API object with the old Unique_ID is treated as the same device coming back,
            // e.g. removal of ID X followed by an add of ID X swaps in the new object and moves
            // the socket handler to it.
            var new_api = args.Added.FirstOrDefault(a => a.Unique_ID == API.Unique_ID);

            if (new_api != null) {

                // new API from plugging device back in, need to unwire old and wire up with new.

                API.FP.SocketChanged -= FP_SocketChanged;

                API = (FieldProgrammerDeviceAPI) new_api;

                API.FP.SocketChanged += FP_SocketChanged;

                UIUtils.Run_On_UI_Thread_Async(() => This_Device_Pluged_Back_In());           
            }
        }

        void This_Closed (object sender, EventArgs e)
        {
            Control?.Unloaded();
            Prefs.PropertyChanged -= Prefs_PropertyChanged;
            if (API?.FP != null) {
                API.FP.SocketChanged -= FP_SocketChanged;
            }
            // The factory event is reached through the type, so leaving this handler attached
            // would keep the closed window referenced.
            FieldProgrammerDeviceAPI.Factory.DeviceChange -= API_Factory_DeviceChange;
        }

        /// <summary>
        /// Reloads on any property change, whichever property is named.
        /// </summary>
        async void Prefs_PropertyChanged (object sender, PropertyChangedEventArgs e) => await Load_NVM_Burn_Control();

        void FP_SocketChanged (object sender, SocketChangedEventArgs e)
        {
            UIUtils.Run_On_UI_Thread_Async(() => FP_SocketChanged_Main_Thread(e));
        }

        void FP_SocketChanged_Main_Thread (SocketChangedEventArgs e)
        {
            // When New_Socket is null only the combo's enabled state is refreshed.
            if (e.New_Socket != null)
                Detect_Socketed_Family_ID_Changed();

            Update_Family_Combo_Access();
        }

        bool Detect_Socketed_Family_ID_Changed()
        {
            // if a device is socketed, change preferences to match it

            if (API.FP.Is_Socketed) {
                if (API.FP.Socket.Family_ID != Prefs.Family_ID)  {

                    Prefs.Family_ID = API.FP.Socket.Family_ID;

                    return true;

                }
            }
            return false;

        }

        async Task Load_NVM_Burn_Control()
        {
            // The default family ID means none is chosen, so the placeholder view is shown and the
            // cursor reset instead of building a panel.
            if (Prefs.Family_ID == default(FieldProgrammerDeviceFamilyID)) {
                // no family selected so show the 'no devices' view
                Part_Specific_Holder.Visibility = Visibility.Visible;
                NVM_Burn_Control_Holder.Visibility = Visibility.Collapsed;
                UIUtils.Cursor_Normal();
                return;
            }

            UIUtils.Cursor_Busy();

            Part_Specific_Holder.Visibility = Visibility.Hidden;

            // The outgoing panel is told it is unloaded before it is replaced.
            Control?.Unloaded();

            var part_helper = new FieldProgrammerEVBGUIHelper(API).Create_FP_EVB_GUI_Helper(Prefs.Family.Part_Family_ID);

            Control = part_helper.Create_NVM_Burn_Control(this, API, Prefs.Family);

            UIUtils.Clear_Children(NVM_Burn_Control_Holder);
            
            NVM_Burn_Control_Holder.Children.Add((FrameworkElement) Control);

            // Captured locally because another load may replace Control while Loaded is awaited;
            // the panel stays disabled until its own Loaded completes.
            var control = Control;
            control.IsEnabled = false;

            await control.Loaded();

            // A newer load has replaced this panel; it finishes the view itself.
            if (control != Control) return;

            Control.IsEnabled = true;

            Part_Specific_Holder.Visibility = Visibility.Collapsed;
            NVM_Burn_Control_Holder.Visibility = Visibility.Visible;
            UIUtils.Cursor_Normal();
        }

        void This_Device_Unplugged ()
        {
            IsEnabled = false;
        }

        async void This_Device_Pluged_Back_In ()
        {
            // Detached while the socket family is re-detected, so a PropertyChanged from a
            // Family_ID change here does not start a second load alongside the explicit one below.
            Prefs.PropertyChanged -= Prefs_PropertyChanged;

            IsEnabled = true;

            Mode_Status_Control.Bind(API);

            Detect_Socketed_Family_ID_Changed();

            await Load_NVM_Burn_Control();

            Update_Family_Combo_Access();

            Prefs.PropertyChanged += Prefs_PropertyChanged;
        }

        /// <summary>
        /// Family selection is allowed only while the programmer reports Is_Wired.
        /// </summary>
        void Update_Family_Combo_Access () => Family_Combo.IsEnabled = API.FP.Is_Wired;
    }
}
