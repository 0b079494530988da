/*
 * A WPF user control for editing field programmer interface preferences. Bind attaches each editor
 * to a preference key on the supplied Prefs object. Update_Visibility then shows or hides the mode
 * buttons and the speed, address and voltage panels, based on the selected family, the comms mode,
 * the use and the programmer's target. Prefs change notifications are attached through the
 * subscription helper and re-run the visibility rules on the UI thread. The constructor creates
 * the synced address editors and the helper, and Bind relies on both.
 */
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer
{
    public partial class FieldProgrammerConfigControl : UserControl
    {
        /// <summary>
        /// Keeps the hex and numeric secondary I2C address editors showing the same value, limited
        /// to the range 1 to 127 set in the constructor.
        /// </summary>
        SyncHexBinDecEditors secondary_address_editors = null;

        public FieldProgrammerConfigControl()
        {
            InitializeComponent();

            secondary_address_editors = new SyncHexBinDecEditors()
            {
                Minimum = 1,
                Maximum = 127,
                Hex_Editor = Secondary_I2C_Address_Hex_Editor,
                Numeric_Editor = Secondary_I2C_Address_Numeric_Editor
            };
            // Started only after both editors and the limits have been assigned.
            secondary_address_editors.Start();

            // The helper is given the wire and unwire hooks here; Bind later calls Wireup so that
            // Prefs_PropertyChanged gets attached through it.
            subscriptions = new EventSubscriptionHelper<Options>(this) { Wire = Subcriptions_Wire, Unwire = Subcriptions_Unwire };
        }

        public void Bind(Options opts)
        {
            // Detaches the handler from any previously bound Prefs, so an earlier options object
            // stops driving this control.
            Unbind();
            options = opts;


            Family.Bind(options.Prefs, nameof(FieldProgrammerInterfacePrefs.Family_ID));

            // The three mode buttons share Comms_Mode_Key, and each is bound with its own mode
            // value.
            Normal.Bind(options.Prefs, FieldProgrammerInterfacePrefs.Comms_Mode_Key, FieldProgrammerCommMode.Normal);
            Manual.Bind(options.Prefs, FieldProgrammerInterfacePrefs.Comms_Mode_Key, FieldProgrammerCommMode.Manual);
            Raw_Pages.Bind(options.Prefs, FieldProgrammerInterfacePrefs.Comms_Mode_Key, FieldProgrammerCommMode.RawPages);

            Secondary_I2C_Address_Hex_Editor.Bind(options.Prefs, FieldProgrammerInterfacePrefs.I2C_Address_Key);
            I2C_Speed_Selector.Bind(options.Prefs, FieldProgrammerInterfacePrefs.I2C_Speed_Key);

            IO_Voltage_Selector.Bind(options.Prefs, FieldProgrammerInterfacePrefs.IO_Voltage_Key);

            SPI_Speed_Selector.Bind(options.Prefs, FieldProgrammerInterfacePrefs.SPI_Speed_Key);

            // Visibility is computed once from the current prefs before change notifications are
            // wired up.
            Update_Visibility();

            subscriptions.Wireup(opts);
        }

        public void Unbind()
        {
            // The null-conditional makes a call before the first Bind, while options is still
            // null, do nothing.
            if (options?.Prefs != null)
                options.Prefs.PropertyChanged -= Prefs_PropertyChanged;
        }

        void Prefs_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs the update synchronously on the UI thread, so the panels are updated before the
            // notifying call returns.
            UIUtils.Run_On_UI_Thread_Sync(Run_Update_Visibility);
        }

        protected void On_Show_Family_Changed(DependencyPropertyChangedEventArgs e)
        {
            Update_Visibility();
        }

        protected void On_Enable_Family_Changed(DependencyPropertyChangedEventArgs e)
        {
            Update_Visibility();
        }

        void Update_Visibility()
        {
            // The I2C speed and side-address panels need the family to allow the property, and
            // also need RawPages mode.
            I2C_Speed.SetVisible(Interface_Property_Visible(FieldProgrammerInterfacePropertyID.I2C) && options.Prefs.Comms_Mode == FieldProgrammerCommMode.RawPages);
            I2C_Side_Address_Panel.SetVisible(Interface_Property_Visible(FieldProgrammerInterfacePropertyID.I2CSideAddress) && options.Prefs.Comms_Mode == FieldProgrammerCommMode.RawPages);

            // With no family selected, all three mode buttons are hidden, because the
            // null-coalescing gives false.
            Raw_Pages.SetVisible(options.Prefs.Family?.Supports_Mode(FieldProgrammerCommMode.RawPages) ?? false);
            Normal.SetVisible(options.Prefs.Family?.Supports_Mode(FieldProgrammerCommMode.Normal) ?? false);
            Manual.SetVisible(options.Prefs.Family?.Supports_Mode(FieldProgrammerCommMode.Manual) ?? false);

            SPI_Speed.SetVisible(Interface_Property_Visible(FieldProgrammerInterfacePropertyID.SPI_Bus_Speed) && options.Prefs.Is_SPI);

            IO_Voltage_Level.SetVisible(Interface_Property_Visible(FieldProgrammerInterfacePropertyID.VDD_Selection));
            Comms_Mode_Grid.SetVisible(Interface_Property_Visible(FieldProgrammerInterfacePropertyID.Family_Edit));

            Family_Grid.SetVisible(options.Show_Family);

            // The family selector can be edited only when a programmer is present and reports
            // Is_Wired.
            Family.IsEnabled = options.FP?.Is_Wired ?? false;
        }

        /// <summary>
        /// With no family selected, every interface property counts as visible. Otherwise the
        /// family decides from Use, the programmer's target (default when FP is null) and the
        /// property.
        /// </summary>
        bool Interface_Property_Visible(FieldProgrammerInterfacePropertyID property)
        {
            var family = options.Prefs?.Family;
            if (family == null)
                return true;
            return options.Prefs.Family.Show_Interface_Property(options.Use, options.FP == null ? default : options.FP.Target, property);
        }

        /// <summary>
        /// Caller-supplied settings. Prefs must be non-null, because Update_Visibility reads it
        /// without a check.
        /// </summary>
        public class Options
        {
            public Device.IO.IFieldProgrammer FP;
            public FieldProgrammerUse Use;
            public bool Show_Family;
            public FieldProgrammerInterfacePrefs Prefs;
        }

        #region Private Methods
        void Subcriptions_Wire(Options opts)
        {
            opts.Prefs.PropertyChanged += Prefs_PropertyChanged;
        }

        void Subcriptions_Unwire(Options opts)
        {
            opts.Prefs.PropertyChanged -= Prefs_PropertyChanged;
        }

        void Run_Update_Visibility()
        {
            Update_Visibility();
        }
        #endregion

        #region Private Fields
        Options options= null;
        EventSubscriptionHelper<Options> subscriptions = null;
        #endregion
    }
}
