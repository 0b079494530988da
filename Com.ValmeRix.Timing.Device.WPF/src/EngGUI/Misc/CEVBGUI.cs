using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;


using DevExpress.Xpf.Docking;

using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.FieldProgrammer;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;



namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc {
	/// <summary> Contains registry of evaluation board-based UI implementation.
    /// </summary>
    public static class EVBGUIs {

        // Fields

		/// <summary> Dictionary of UI for each support device API
        /// </summary>
        static private Dictionary<IDeviceAPI, IEVBGUI> dict = new Dictionary<IDeviceAPI, IEVBGUI>();

        // Properties

        /// <summary> All support device APIs.
        /// </summary>
        static public IEnumerable<IEVBGUI> All {
            get {
                return dict.Values;
            }
        }
        
        // Methods

        /// <summary> Register evaluation-board-based UI implementation for a support device API.
        /// </summary>
        /// <param name="evb_gui"> UI implementation. </param>
        static public void Register(IEVBGUI evb_gui) {
            // One implementation per API. A second registration for the same API throws rather
            // than replacing the first.
            if(dict.ContainsKey(evb_gui.API)) {
                throw new A.AGL("Evaluation board GUI implementation already registered", new object[] { evb_gui });
            }

            dict[ evb_gui.API ] = evb_gui;
        }

        /// <summary> Deregister evaluation-board-based UI implementation for a support device API.
        /// </summary>
        /// <param name="evb_gui"> UI implementation. </param>
        static public void Unregister(IEVBGUI evb_gui) {
            // Removal goes by API alone, so it removes whatever implementation is registered for
            // that API, not necessarily this instance.
            if(dict.ContainsKey(evb_gui.API)) {
                bool removed = dict.Remove(evb_gui.API);
            }
        }

        /// <summary> Check if evaluation-board-based UI implementation exists for a device API.
        /// </summary>
        /// <param name="api"> Support device API. </param>
        /// <returns>true if implementation exists. </returns>
        static public bool Has(IDUTEVBDeviceAPI api) {
            return dict.ContainsKey(api);
        }

        /// <summary> Find evaluation-board-based UI implementation of a device API.
        /// </summary>
        /// <param name="api"> Support device API. </param>
        /// <returns> UI implementation or null if none found. </returns>
        static public IEVBGUI Find(IDUTEVBDeviceAPI api) {
            // Lookup is guarded so an unknown API gives null instead of a KeyNotFoundException.
            if(!Has(api)) {
                return null;
            }

            return dict[api];
        }
    }

    /// <summary>
    /// Per-part hooks for a field programmer. The defaults give no panels, an empty scan report and
    /// no labels, so subclasses override only what they support.
    /// </summary>
    public class EVBGUIHelperForFieldProgrammerPart {
        
        // Fields

        /// <summary> Device API. May be different from parent helper API.
        /// </summary>
        public readonly FieldProgrammerDeviceAPI API;

        /// <summary> Helper.
        /// </summary>
        public readonly IEVBGUIHelperWithPrefs EVB_GUI_Helper;

        // Constructors

        /// <summary> Instantiate.
        /// </summary>
        /// <param name="api"> Field programmer device API. </param>
        /// <param name="evb_gui_helper"> Main EVB GUI helper. </param>
        public EVBGUIHelperForFieldProgrammerPart(FieldProgrammerDeviceAPI api, IEVBGUIHelperWithPrefs evb_gui_helper) {
            this.API = api;
            this.EVB_GUI_Helper = evb_gui_helper;
        }

        // Methods

        /// <summary> Create main control panel.
        /// </summary>
        /// <returns>control panel control </returns>
        public virtual Control Create_Control_Panel_Control() {
            return null;
        }

        /// <summary> Create status registers panel.
        /// </summary>
        /// <returns>status registers panel control </returns>
        public virtual Control Create_Status_Registers_Panel_Control() {
            return null;
        }

        /// <summary> Create info panel.
        /// </summary>
        /// <returns>info panel control </returns>
        public virtual Control Create_Info_Panel_Control() {
            return null;
        }

        /// <summary> Device scan report used to populate device info devexpress group.
        /// </summary>
        /// <returns>scan report </returns>
        public virtual ScanReport Scan_Report() {
            // The default report counts as detected, with no summary rows.
            return new ScanReport();
        }

        /// <summary> Labels displayed in the scan when 'no scan' mode check box is checked.
        /// </summary>
        /// <returns>row labels </returns>
        public virtual IEnumerable<string> No_Scan_Labels() {
            return Enumerable.Empty<string>();
        }

        /// <summary> Create NVM burning control.
        /// </summary>
        /// <param name="owner"> Owner window. </param>
        /// <param name="api"> Device implementation, may be different from parent helper's API.</param>
        /// <param name="fp_device_family"> Current device family, null if none.</param>
        /// <returns>New control. </returns>
        public virtual IFieldProgrammerNVMBurnControl Create_NVM_Burn_Control(System.Windows.Window owner, FieldProgrammerDeviceAPI api, FieldProgrammerDeviceFamily fp_device_family) {
            // Unlike the panel hooks, this default builds a real control using the API passed in,
            // not this.API.
            return new Com.ValmeRix.Timing.Device.WPF.FieldProgrammer.Control_FP_NVM_Burn(owner, api, fp_device_family);
        }

        /// <summary> Device status summary line.</summary>
        public class ScanSummaryRow {
            
            // Fields

            /// <summary> Label.
            /// </summary>
            public string Label;

            /// <summary> Value.
            /// </summary>
            public string Value;

            /// <summary> Do errors exist?
            /// </summary>
            public bool Is_Error;

            /// <summary> Standard string for 'error' status.
            /// </summary>
            static public string Std_Error_Label;

            // Constructors

            /// <summary> Instantiation.
            /// </summary>
            public ScanSummaryRow() {
            }

            /// <summary> Instantiation with label.
            /// </summary>
            public ScanSummaryRow(string label) {
                this.Label = label;
            }

            /// <summary> Instantiation with label and value.
            /// </summary>
            /// <param name="label"> Label. </param>
            /// <param name="value"> Value. </param>
            /// <param name="is_error"> Error? </param>
            public ScanSummaryRow(string label, string value, bool is_error) {
                this.Label = label;
                this.Value = value;
                this.Is_Error = is_error;
            }
        }

        /// <summary> Summary of scan operation.
        /// </summary>
        public class ScanReport {

            // Fields

            /// <summary> Is device detected.
            /// </summary>
            public bool Detected = true;

            /// <summary> Device status summary - lines in panel.
            /// </summary>
            public IList<ScanSummaryRow> Summary = new ScanSummaryRow[] { };

            // Constructors

            /// <summary> Instantiation.
            /// </summary>
            public ScanReport() {
            }

            /// <summary> Instantiation with array of labels.
            /// </summary>
            /// <param name="row_labels"> Labels. </param>
            public ScanReport(params string[] row_labels) {
                // One row per label, with no value and no error until Set_OK or Set_Error fills it
                // in.
                this.Summary = new ScanSummaryRow[row_labels.Length];
                for(int i = 0; i < row_labels.Length; ++i) {
                    this.Summary[i] = new ScanSummaryRow(row_labels[i]);
                }
            }

            // Methods

            /// <summary> Set device error status. Assumed un-detected, and error marked.
            /// </summary>
            /// <param name="summary_row_i"> Which row. </param>
            /// <param name="summary_row_value"> Value text for that row. </param>
            public void Set_Error(int summary_row_i, string summary_row_value = "-ERR-") {
                // The index must be within Summary, which is fixed-size, because it is backed by
                // an array. Any error marks the whole device as not detected.
                this.Summary[summary_row_i].Value = summary_row_value;
                this.Summary[summary_row_i].Is_Error = true;
                this.Detected = false;
            }

            /// <summary> Set device OK status. No error, just a value.
            /// </summary>
            /// <param name="summary_row_i"> Which row. </param>
            /// <param name="summary_row_value"> Value text for that row. </param>
            public void Set_OK(int summary_row_i, string summary_row_value) {
                // Clears the row's error but never sets Detected back to true. Once any row has
                // failed, the device stays undetected.
                this.Summary[summary_row_i].Value = summary_row_value;
                this.Summary[summary_row_i].Is_Error = false;
            }
        }
    }

    public abstract class EVBGUIHelperWithPrefs<TDeviceAPI> : EVBGUIHelper<TDeviceAPI>, IEVBGUIHelperWithPrefs
        where TDeviceAPI : IDUTEVBDeviceAPI {
        
        // Fields

        IEVBGUIPrefs prefs;

        // Constructors

        /// <summary> Instantiate.
        /// </summary>
        /// <param name="api"> Device API. </param>
        public EVBGUIHelperWithPrefs(TDeviceAPI api) 
            : base(api) {
        }

        // Properties

        /// <summary> Object giving access to preferences.
        /// </summary>
        public IEVBGUIPrefs Prefs {
            get {
                return this.prefs;
            }
            set {
                this.prefs = value;
            }
        }

        // Methods

        /// <summary> Create control panel for settings editor.
        /// </summary>
        /// <returns>New panel.</returns>
        protected EVBGUIPanel Create_Settings_Editor_Panel() {
            // Prefs must be assigned before this call; the editor reads Prefs.Settings_Editor. DUT
            // polling stays off while this panel is active.
            return new EVBGUIPanel() {
                Control = new SettingsEditor(this, this.Prefs.Settings_Editor),
                Allow_DUT_Polling_When_Active = false,
                HAlignment = System.Windows.HorizontalAlignment.Stretch,
                Caption = "Application Settings"
            };
        }
    }

    /// <summary> Utilities for use in evaluation-board-based GUI.
    /// </summary>
    public static class EVBGUIUtils {

        /// <summary> Wrap control in a document panel.
        /// </summary>
        /// <param name="control"> Control. </param>
        /// <param name="place_in_scrollviewer"> Place in a scrollviewer? </param>
        /// <returns> Document panel. </returns>
        static public DocumentPanel Wrap_In_Document_Panel(Control control, bool place_in_scrollviewer) {
            // Every docking action is turned off, so the user cannot move, float, rename or close
            // the panel.
            DocumentPanel retval = new DocumentPanel() { AllowMove = false, AllowRename = false, AllowFloat = false, AllowDrag = false, AllowDock = false, AllowClose = false };
            if(place_in_scrollviewer) {
                // Only vertical scrolling is automatic. Horizontal scrolling keeps the
                // ScrollViewer default.
                System.Windows.Controls.ScrollViewer sv = new System.Windows.Controls.ScrollViewer() { VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto };
                sv.Content = control;
                retval.Content = sv;
            } else {
                retval.Content = control;
            }
            return retval;
        }
    }

    /// <summary> Represents a virtual control panel for EVB GUI.
    /// </summary>
    public class EVBGUIPanel {
        
        // Fields

        /// <summary> Inner control.
        /// </summary>
        public Control Control;

        /// <summary> Control vertical alignment within panel.
        /// </summary>
        public System.Windows.VerticalAlignment VAlignment;

        /// <summary> Control horizontal alignment within panel.
        /// </summary>
        public System.Windows.HorizontalAlignment HAlignment;

        /// <summary> Control margin.
        /// </summary>
        public System.Windows.Thickness Margin = new System.Windows.Thickness(10);

        /// <summary> Put_In_Scrollviewer.
        /// </summary>
        public bool Put_In_Scrollviewer = true;

        /// <summary> Refresh_Control_On_Initial_Load.
        /// </summary>
        public bool Refresh_Control_On_Initial_Load = true;

        /// <summary> Allow_DUT_Polling_When_Active.
        /// </summary>
        public bool Allow_DUT_Polling_When_Active;

        /// <summary> Caption.
        /// </summary>
        public string Caption;

        /// <summary> Lock_Level.
        /// </summary>
        public A.ZRL.UBL Lock_Level;

        // The chained form the Si535x WPF library builds its panels with
        public EVBGUIPanel() { }

        public EVBGUIPanel(IEVBGUIHelper helper) { }

        public EVBGUIPanel Panel_Interface(Control control) {
            this.Control = control;
            return this;
        }

        public EVBGUIPanel Panel_Display(PanelDisplay display) {
            this.Caption = display.Caption;
            this.Put_In_Scrollviewer = display.Put_In_Scrollviewer;
            return this;
        }
    }

    /// <summary> How a panel is shown: its caption, and whether it scrolls instead of clipping.
    /// </summary>
    public class PanelDisplay {
        public string Caption;
        public bool Put_In_Scrollviewer;

        public PanelDisplay Title(string caption) {
            this.Caption = caption;
            return this;
        }

        public PanelDisplay Prevent_Clipping(System.Windows.Controls.ScrollBarVisibility horizontal, System.Windows.Controls.ScrollBarVisibility vertical) {
            this.Put_In_Scrollviewer = true;
            return this;
        }
    }

    /// <summary> Helper implementation for evalution boards based on CEVB.
    /// </summary>
    /// <typeparam name="TDeviceAPI"> Compatible device APIs. </typeparam>
    /// <typeparam name="TDeviceCEVB"> Compatible device CEVBs. </typeparam>
    public abstract class CEVBGUIHelper<TDeviceAPI, TDeviceCEVB> : EVBGUIHelperWithPrefs<TDeviceAPI>, ICEVBGUIHelper
        where TDeviceAPI : IDUTEVBDeviceAPI
        where TDeviceCEVB : IBoard {

        // Fields

        /// <summary> CEVB instance.
        /// </summary>
        public readonly TDeviceCEVB CEVB;

        // Constructors

        /// <summary> Instantiate with a CEVB and an API.
        /// </summary>
        /// <param name="device_api"> Device API. </param>
        /// <param name="cevb"> CEVB. </param>
        protected CEVBGUIHelper(TDeviceAPI device_api, TDeviceCEVB cevb)
            : base(device_api) {
            // Kept alongside the API. It is also exposed through ICEVBGUIHelper as an IBoard.
            this.CEVB = cevb;
        }

        // Properties

        /// <summary> CEVB instance.
        /// </summary>
        IBoard ICEVBGUIHelper.CEVB {
            get {
                return this.CEVB;
            }
        }
    }
}
