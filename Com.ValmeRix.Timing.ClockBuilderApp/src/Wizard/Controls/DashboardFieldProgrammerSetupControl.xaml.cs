/*
 * Shows the field programmer setup on the dashboard once Bind supplies a Host that holds the
 * programmer, its preferences, the design and the dashboard. Bind runs only once. It subscribes to
 * the programmer's socket changes and to the preferences' property changes, puts a new
 * configuration control into the Field_Programmer popup and binds the socket power control. Both
 * events go through the UI thread helper and end in Refresh. Refresh sets the caption, target
 * label, enabled state and visibility by comparing the socket ID with the design part's socket ID,
 * then has the dashboard update its write button. A socket change first hides the popup and
 * reapplies the family from the socketed programmer.
 */
using System;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.Controls
{
    internal partial class DashboardFieldProgrammerSetupControl : UserControl {
        /// <summary>
        /// Everything the control works on. Bind stores it, and Refresh reads every field; only
        /// Design is null-checked.
        /// </summary>
        public class Host
    {
        public FieldProgrammerInterfacePrefs Prefs;
        public IFieldProgrammer FP;
        public ISingleDeviceDesign Design;
        public DashboardControl Dashboard;
    }
        /// <summary>
        /// Only Bind assigns the host, so once this is true it stays true.
        /// </summary>
        public bool Is_Bound { get { return _host != null; } }
        private Host _host;
        private EventSubscriptionHelper<IFieldProgrammer> _wire_up_FP;
        private EventSubscriptionHelper<FieldProgrammerInterfacePrefs> _wire_up_prefs;
        public DashboardFieldProgrammerSetupControl() {
            InitializeComponent();
            
            // The helpers only hold the subscribe and unsubscribe actions; Bind calls Wireup on
            // the host's objects.
            _wire_up_FP = new EventSubscriptionHelper<IFieldProgrammer>(this) {
                Wire = (fp) => fp.SocketChanged += FP_SocketChanged,
                Unwire = (fp) => fp.SocketChanged -= FP_SocketChanged
            };
            _wire_up_prefs = new EventSubscriptionHelper<FieldProgrammerInterfacePrefs>(this) {
                Wire = (prefs) => prefs.PropertyChanged += Prefs_PropertyChanged,
                Unwire = (prefs) => prefs.PropertyChanged -= Prefs_PropertyChanged
            };
        }
        public void Bind(Host host) {
            // A second Bind throws, so the events are never wired to two hosts.
            if (_host != null) throw new Exception("Internal error 296.");
            _host = host;
            _wire_up_FP.Wireup(_host.FP);
            _wire_up_prefs.Wireup(_host.Prefs);
            

            Field_Programmer.Manager.Control = new FieldProgrammerConfigControl();
            _host.FP.Auto_Detect_Socket_Change = true;
            // The family is taken from the socketed programmer before the config control binds to
            // these preferences.
            _host.Prefs.Set_Family_If_Socketed(_host.FP);
            Field_Programmer.Manager.Control.Bind(new FieldProgrammerConfigControl.Options() {
                FP = _host.FP,
                Show_Family = false,
                Prefs = _host.Prefs,
                Use = FieldProgrammerUse.Engineering
            });
            // Design may be null here; Refresh treats a null Design as programmable-compatible.
            if (_host.Design != null) 
                _host.Prefs?.Family?.Fix_Prefs(_host.Design, _host.Prefs);

            Socket_Power_Control.Bind(_host.FP);
            // Runs once here so the labels match the current state before any event arrives.
            Refresh();
        }
        private void Prefs_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            // The change may be raised off the UI thread, so Refresh runs through the UI thread
            // helper.
            UIUtils.Run_On_UI_Thread_Sync(() => Refresh());
        }
        private void FP_SocketChanged(object sender, FieldProgrammer.SocketChangedEventArgs e) {
            UIUtils.Run_On_UI_Thread_Sync(() => FP_SocketChanged());
        }
        private void Refresh() {
            Field_Programmer.Caption = _host.Prefs.ToString(FieldProgrammerInterfacePrefs.ToStringExtra.None, "Field Programmer: ");
            Target_Label.Text = _host.FP.Target_Label;
            // Example: a socketed programmer whose socket ID differs from the design part's
            // FP_Socket_ID gives true. That disables Field_Programmer, hides socket power and
            // shows the label. With no socket or no design the result is false.
            bool programmable = _host.FP.Is_Socketed && _host.Design != null && (_host.FP.Socket.ID != _host.Design.Part.FP_Socket_ID);
            if (programmable)
                Programmable_Label.Text = "The attached field programmer is a '" + _host.Design.Part_Name + "' programmer, which cannot be used to write configurations.";
            Field_Programmer.IsEnabled = !programmable;
            Socket_Power_Control.SetVisible(_host.FP.Is_Socketed && !programmable);
            Programmable_Label.SetVisible(programmable);

            // The dashboard re-evaluates its write button after every refresh.
            _host.Dashboard.Set_Write_To_EVB_Button_State();
        }

        private void FP_SocketChanged() {
            // Any open config popup is closed, since the socket it was showing has changed.
            Field_Programmer.Manager?.Hide();
            _host.Prefs.Set_Family_If_Socketed(_host.FP);
            Refresh();
        }
    }
}
