/*
 * Wizard page that edits the advanced (protected) preferences for an OPN request and gates the
 * Next button on them. Show binds radio buttons, checks and folder pickers to Adv_Prefs, loads the
 * OPN ID and revision from Wizard2, and subscribes to preference changes. Every preference change,
 * OPN ID edit or derivative checkbox toggle reruns Set_Enable. On Next, On_Transition unsubscribes
 * and may swap Wizard2.Design for an OPN-only derivative of the chosen part. In no-server mode it
 * also validates the revision and ID and copies them back into Wizard2.
 */
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using static Com.ValmeRix.Timing.Device.WPF.Services.Common.ServicePrefs;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.Data;
using DevExpress.Xpf.Editors;

namespace Com.ValmeRix.Timing.Device.WPF.OPN.WizardPages {
    /// <summary>
    /// Interaction logic for ProtectedOptionsPageControl.xaml
    /// </summary>
    public partial class ProtectedOptionsPageControl : OPNWizardPageControl {
        /// <summary>
        /// Holds the design as it was before a derivative replaced it, so each later Next can
        /// restore it first. It stays null until a derivative has been created.
        /// </summary>
        private ISingleDeviceDesignWithPlan Saved_Design;   // Needed for OPN Only Derivative

        public ProtectedOptionsPageControl() {
            InitializeComponent();
        }

        private AdvancedPrefs Adv_Prefs {
            get { return Wizard2.Prefs.Advanced; }
        }

        public override void Show(WizardShowPageMode mode) {
            base.Show(mode);

            Wizard.Set_Header("Protected Options");
            Wizard[WizardButtonID.Previous] = WizardButtonState.Is_Default;

            // Bind
            Radio_Server_Type_SPR.Bind(Adv_Prefs, AdvancedPrefs.Server_Type_Key, ServerType.SPR);
            Radio_Server_Type_SWD.Bind(Adv_Prefs, AdvancedPrefs.Server_Type_Key, ServerType.SWD);
            Radio_Standard_Mode.Bind(Adv_Prefs, AdvancedPrefs.Mode_Key, AdvancedPrefs.ModeID.Standard);
            Radio_No_Upload_Mode.Bind(Adv_Prefs, AdvancedPrefs.Mode_Key, AdvancedPrefs.ModeID.NoUpload);
            Radio_No_Reserver_Mode.Bind(Adv_Prefs, AdvancedPrefs.Mode_Key, AdvancedPrefs.ModeID.NoServer);
            Check_Enable.Bind(Adv_Prefs, AdvancedPrefs.Enable_Key);
            Check_Archive_OPN_Files.Bind(Adv_Prefs, AdvancedPrefs.Archive_OPN_Files_Key);
            Select_Archive_Folder.Bind(Adv_Prefs, AdvancedPrefs.Archive_Folder_Key);
            // Three folder pickers share Archive_Folder_Key, so a folder chosen in one mode's
            // panel also shows in the others.
            No_Reserver_Mode_Select_Folder.Bind(Adv_Prefs, AdvancedPrefs.Archive_Folder_Key);
            No_Upload_Mode_Select_Archive_Folder.Bind(Adv_Prefs, AdvancedPrefs.Archive_Folder_Key);
            Text_OPN_ID.EditValue = Wizard2.OPN_ID;
            Spin_OPN_REV.Value = Wizard2.OPN_Revision;

            // The part list, combo fill and checkbox handler are set up only on the first showing,
            // so coming back with Previous neither adds the parts again nor attaches a second
            // handler.
            if (mode == WizardShowPageMode.FirstTime) {
                System.Collections.Generic.IEnumerable<PartID> parts = Wizard2.Design.OPN_Only_Derivative_Part_IDs();
                // Display OPN Only Derivative because OPN Only Derivative works in reverse so this must be the first page.
                Stack_OPN_Only_Derivative.SetVisible(parts.Any());
                if (parts.Any()) {
                    Combo_Part.Add_Part_IDs(Wizard2.Design);
                    // Preselects the first derivative part, so Combo_Part.Selection has a value
                    // even if the checkbox is turned on without a part being picked.
                    Combo_Part.Selection = parts.First();
                    Check_Use_OPN_Only_Derivative.EditValueChanged += Check_OPN_Only_Derivative_Enable_EditValueChanged;
                }
            }
            Set_Enable();

            // Subscribed on every Show and removed only when leaving with Next in On_Transition.
            Adv_Prefs.PropertyChanged += Adv_Prefs_PropertyChanged;
        }

        private void Adv_Prefs_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            Set_Enable();
        }

        private void Text_OPN_ID_EditValueChanged(object sender, EditValueChangedEventArgs e) {
            Set_Enable();
        }

        private void Check_OPN_Only_Derivative_Enable_EditValueChanged(object sender, EditValueChangedEventArgs e) {
            Set_Enable();
        }

        protected override bool On_Transition(WizardTransitionType transition_type) {
            bool bResult = base.On_Transition(transition_type);

            if (transition_type == WizardTransitionType.Next) {
                Adv_Prefs.PropertyChanged -= Adv_Prefs_PropertyChanged;
                Wizard2.OPN_Revision = 0;   // In case we hit last wizard and go back then revision was updated.  Reset so next request will have correct value.

                // Restoring first means a derivative is always built from the design the wizard
                // had before this page, so Next, Previous, Next does not derive from an already
                // derived design. It also undoes the swap if the checkbox was cleared in between.
                if (Saved_Design != null) {
                    Wizard2.Design = Saved_Design;
                }

                // Both the advanced options switch and the derivative checkbox must be on.
                // IsChecked is nullable, hence the explicit comparison with true.
                if (Check_Enable.IsChecked == true && Check_Use_OPN_Only_Derivative.IsChecked == true) {
                    Saved_Design = Wizard2.Design;
                    Wizard2.Design = (ISingleDeviceDesignWithPlan)Wizard2.Design.Create_OPN_Only_Derivative_Design(Combo_Part.Selection.Item);
                }

                // Only no-server mode takes the OPN ID and revision from this page. Other modes
                // leave OPN_Revision at the 0 set above.
                if (Adv_Prefs.Mode == AdvancedPrefs.ModeID.NoServer) {
                    try {
                        // Value is nullable, and any exception from reading it or narrowing it to
                        // a byte ends in the error dialog below.
                        Wizard2.OPN_Revision = (byte)Spin_OPN_REV.Value.Value;
                    }
                    catch {
                        MessageWindow.Do_Show_Error_Dialog("The OPN revision is not valid.", "", "");
                        // The error paths return true, unlike the false that is set when Next
                        // completes.
                        return true;
                    }

                    if (!Text_OPN_ID.Text.Is_Not_Empty()) {
                        MessageWindow.Do_Show_Error_Dialog("No OPN ID was given.", "", "");
                        return true;
                    }
                    else {
                        Wizard2.OPN_ID = Text_OPN_ID.Text;
                    }
                }
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Recomputes visibility and the Next button from the current preferences. With the
        /// advanced switch off, Next stays enabled and the mode panels are left as they are. With
        /// it on, Next is disabled when archiving is on but Archive_Folder does not exist, when
        /// no-server mode lacks an existing folder or an OPN ID, or when no-upload mode lacks an
        /// existing folder.
        /// </summary>
        private void Set_Enable() {
            Stack_Archive_Settings.SetVisible(Adv_Prefs.Enable);
            bool bEnable = true;
            if (Adv_Prefs.Enable) {
                Select_Archive_Folder.IsEnabled = Adv_Prefs.Archive_OPN_Files;
                if (Adv_Prefs.Archive_OPN_Files && !Directory.Exists(Adv_Prefs.Archive_Folder)) {
                    bEnable = false;
                }

                if (Adv_Prefs.Mode == AdvancedPrefs.ModeID.NoServer) {
                    if (!Directory.Exists(Adv_Prefs.Archive_Folder) || string.IsNullOrEmpty(Text_OPN_ID.Text)) {
                        bEnable = false;
                    }
                }

                if (Adv_Prefs.Mode == AdvancedPrefs.ModeID.NoUpload) {
                    if (!Directory.Exists(Adv_Prefs.Archive_Folder)) {
                        bEnable = false;
                    }
                }
                // Shows only the panel that belongs to the current mode.
                Stack_No_Reserver_OPN_ID.SetVisible(Adv_Prefs.Mode == AdvancedPrefs.ModeID.NoServer);
                Stack_No_Upload_Select_Folder.SetVisible(Adv_Prefs.Mode == AdvancedPrefs.ModeID.NoUpload);
                Stack_Server_Type.SetVisible(Adv_Prefs.Mode == AdvancedPrefs.ModeID.Standard);
                // OPN Only Derivative.
                Combo_Part.IsEnabled = Check_Use_OPN_Only_Derivative.IsChecked == true;
            }
            Wizard.Set_Button_Enable(WizardButtonID.Next, bEnable);
        }
    }
}
