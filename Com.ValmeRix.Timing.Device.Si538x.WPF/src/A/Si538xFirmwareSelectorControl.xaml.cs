/*
 * Lets the user pick what the field programmer will download to an Si538x device, in one of three
 * modes: a project file built into custom firmware, a ready-made firmware file, or a boot record
 * file. Load binds the mode radio buttons to the shared prefs object, runs a first refresh, and
 * then listens for pref changes. Each relevant change reruns Update_Selection. Update_Selection
 * shows the panel for the current mode, builds a new FirmwareSelection from the chosen file, and
 * reports status text. It raises BusyStateChanged around the work and FirmwareSelectionChanged
 * once the new Selection is in place. The button handlers only write file names into the prefs,
 * and the refresh follows from the resulting property change.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.FieldProgrammer;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.WPF.Misc;

namespace A {
    internal partial class Si538xFirmwareSelectorControl : UserControl {

        //
        // Selection classes, interfaces
        //

        
        public class FirmwareSelection {
            //
            //  public properties
            //

            public FirmwareImage Script;
            /// <summary>
            /// Raw bytes of a boot record; set only in BootRecord mode.
            /// </summary>
            public byte[] BootRecord;
            /// <summary>
            /// Set only in Project mode, once the project file has been restored, even if no
            /// firmware is produced from it afterwards.
            /// </summary>
            public Si538xDesign Design;
            /// <summary>
            /// In BootRecord mode this comes from an MD5 of BootRecord; in the other modes it is
            /// derived from Script after the switch.
            /// </summary>
            public string Hash;

            /// <summary>
            /// True if something has been selected
            /// </summary>
            public bool IsSelected { get { return (Script != null) || (BootRecord != null); } }

            // The field programmer's firmware download panel's names for the same selection.
            public FirmwareImage Firmware_Data { get { return Script; } }
            /// <summary>
            /// These aliases return the same fields, so they always agree with Script, BootRecord,
            /// IsSelected and Hash.
            /// </summary>
            public byte[] Boot_Record_Data { get { return BootRecord; } }
            public bool Has_File { get { return IsSelected; } }
            public string Checksum { get { return Hash; } }
        }

        /// <summary>
        /// Busy state event arg
        /// </summary>
        public class BusyStateEventArgs: EventArgs {
            //
            // Public (get/set) property accessors
            //
            public bool Busy;

            /// <summary>The field programmer's firmware download panel's name for Busy.</summary>
            public bool Is_Busy { get { return Busy; } }

        }

        //
        // init
        //

        public Si538xFirmwareSelectorControl() {
            InitializeComponent();
            // Selection is never null, even before Load, so listeners can read IsSelected at any
            // time.
            Selection = new FirmwareSelection();
        }

        //
        // events
        //

        public event EventHandler FirmwareSelectionChanged;

        /// <summary>
        /// Raised true at the start of each refresh and false at its end.
        /// </summary>
        public event EventHandler<BusyStateEventArgs> BusyStateChanged;

        //
        // public properties
        //

        public FirmwareSelection Selection { get; private set; }

        //
        // public methods
        //

        public async Task Load(Si538xFieldProgrammerFirmwareDownloadPrefs NewPrefs) {

            // Unhooks any previous prefs first, so that calling Load again never leaves two
            // subscriptions active.
            Unload();

            Prefs = NewPrefs;

            // All three buttons bind to the same property key that Prefs_PropertyChanged watches
            // first, so checking a button changes the mode and triggers a refresh.
            RB_Project.Bind(Prefs, YUF.ZZ(24263), Si538xFieldProgrammerFirmwareDownloadPrefs.ModeID.Project);
            RB_Firmware.Bind(Prefs, YUF.ZZ(24263), Si538xFieldProgrammerFirmwareDownloadPrefs.ModeID.Firmware);
            RB_BootRecord.Bind(Prefs, YUF.ZZ(24263), Si538xFieldProgrammerFirmwareDownloadPrefs.ModeID.BootRecord);

            // The first refresh is awaited before subscribing, so Load itself produces exactly one
            // refresh, and later pref changes produce the rest.
            await Update_Selection();

            Prefs.PropertyChanged += Prefs_PropertyChanged;
        }

        public void Unload() {
            // Prefs keeps its reference after Unload, so calling Unload twice is harmless.
            if (Prefs != null) { Prefs.PropertyChanged -= Prefs_PropertyChanged; }
        }

        //
        // protected, private methods
        //
        private async void Prefs_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Only these four property keys cause a refresh; other pref changes leave the
            // selection as it is.
            if (e.PropertyName == YUF.ZZ(24263) || 
                e.PropertyName == YUF.ZZ(33640) ||
                e.PropertyName == YUF.ZZ(33615) ||
                e.PropertyName == YUF.ZZ(33667)) {
                await Update_Selection();
            }
        }
        
        private async void Button_Project_Select_Click(object sender, RoutedEventArgs e) {

            OpenDesignResult R = await TimingUIUtils.Open_Project(false);
            switch (R.Result) {
                // An Error result clears the project file instead of keeping the previous one, so
                // a failed open leaves nothing selected.
                case OpenFileResultID.Opened: Prefs.Project_File = R.Filename; break;
                case OpenFileResultID.Cancelled: break;
                case OpenFileResultID.Error: Prefs.Project_File = ""; break;
                // Any result value outside the three handled ones throws.
                default: throw new Exception(YUF.ZZ(143444));
            }
        }

        private void Button_Project_Clear_Click(object sender, RoutedEventArgs e) {
            Prefs.Project_File = "";
        }

        private void Button_Firmware_Select_Click(object sender, RoutedEventArgs e) {
            // A null or empty result is treated as a cancel, and the current file is kept.
            string R = Si538xUIUtils.Prompt_For_Firmware_File();
            if (!string.IsNullOrEmpty(R)) {
                Prefs.Firmware_File = R;
            }
        }

        private void Button_Firmware_Clear_Click(object sender, RoutedEventArgs e) { 
            Prefs.Firmware_File = ""; 
        }

        private void Button_Bootloader_Select_Click(object sender, RoutedEventArgs e) {
            // The boot record uses the same file prompt as firmware; the file's ending decides how
            // it is read in Update_Selection.
            string R = Si538xUIUtils.Prompt_For_Firmware_File();
            if (!string.IsNullOrEmpty(R)) {
                Prefs.Bootrecord_File = R;
            }
        }

        private void Button_Bootloader_Clear_Click(object sender, RoutedEventArgs e) { Prefs.Bootrecord_File = ""; }

        private async Task Update_Selection() {
            
            UIUtils.Cursor_Busy();

            OnBusyStateChanged(true);

            // Exactly one panel is visible, the one matching Prefs.Mode.
            PS_Project.SetVisible(Prefs.Mode == Si538xFieldProgrammerFirmwareDownloadPrefs.ModeID.Project);
            PS_Firmware.SetVisible(Prefs.Mode == Si538xFieldProgrammerFirmwareDownloadPrefs.ModeID.Firmware);
            PS_Bootloader.SetVisible(Prefs.Mode == Si538xFieldProgrammerFirmwareDownloadPrefs.ModeID.BootRecord);

            // A new object is built on each refresh, so nothing from an earlier mode carries over.
            // A listener holding the old reference keeps the old values.
            Selection = new FirmwareSelection();

            switch (Prefs.Mode) {
                case Si538xFieldProgrammerFirmwareDownloadPrefs.ModeID.Project:
                    Clear_Status_Text(TB_DesignID);
                    Clear_Status_Text(TB_FW_Version);
                    PartNumber.Clear();
                    DRC.Clear();
                    DesignID.Clear();

                    {
                        bool NotStarted = string.IsNullOrEmpty(Prefs.Project_File);
                        UIElementDepProps.SetInput_Needed(Button_Project_Select, NotStarted);
                        Button_Project_Clear.IsEnabled = !NotStarted;
                        if (NotStarted) {
                            Clear_Status_Text(TB_Project_File);
                            // This break leaves the switch with an empty Selection, but the cursor
                            // reset and the events below still run.
                            break;
                        }
                        Set_Status_Text(TB_Project_File, Prefs.Project_File, true);
                    }

                    try {
                        // Restoring the project runs on a worker thread. Restore_Project reads
                        // Prefs.Project_File at that moment.
                        Si538xDesign D = await Task.Run<Si538xDesign>(Restore_Project);
                        Selection.Design = D;
                        Set_Status_Text(TB_DesignID, D.CBPro_Version == null ? $"" : $"Ver {D.CBPro_Version}", true);
                        PartNumber.Set(D); 
                        DesignID.Set(D);
                        // Each early break here leaves Script null, so IsSelected stays false, and
                        // the reason appears in the DRC display.
                        if (D.FW == null) {
                            DRC.Update_With_Error("No firmware options selected.");
                            break;
                        }
                        if (D.Config.FW == null || D.Config.FW.Firmware_Release == null) {
                            DRC.Update_With_Error("No firmware selected; (none target specific)");
                            break;
                        }
                        Set_Status_Text(TB_FW_Version, D.Config.FW.Firmware_Release.ToString(), true);

                        // A failed design rule check stops before firmware generation, and Script
                        // stays null.
                        if (!await DRC.Update_With_DRC(D, true)) { break; }
                        // Generation also runs off the UI thread, and its result becomes the
                        // selected script.
                        Selection.Script = await Task.Run<FirmwareImage>(() => D.FW.Gen_Custom_Firmware(FlashContents.Both));
                    } catch (Exception ex) { DRC.Update_With_Error(IBL.XZ(ex)); }
                    break;

                case Si538xFieldProgrammerFirmwareDownloadPrefs.ModeID.Firmware:
                    Clear_Status_Text(TB_Firmware);

                    {
                        // OK is true when no firmware file is chosen, and it marks the select
                        // button as needing input.
                        bool OK = string.IsNullOrEmpty(Prefs.Firmware_File);
                        UIElementDepProps.SetInput_Needed(Button_Firmware_Select, OK);
                        Button_Firmware_Clear.IsEnabled = !OK;
                        if (OK) {
                            Clear_Status_Text(TB_Firmware_File);
                            break; 
                        }
                        Set_Status_Text(TB_Firmware_File, Prefs.Firmware_File, true);
                    }
                        
                    try {
                        FirmwareImage Script = new FirmwareImage(Prefs.Firmware_File);
                        Si538xFirmwareSpecification Spec = new Si538xFirmwareSpecification((Prefs.Interface.Family.Sample_Part as Si538xPart).Processor, Script);
                        // Script is assigned only after the specification is built, so a file that
                        // fails here is not selected.
                        Selection.Script = Script;
                        Set_Status_Text(TB_Firmware, Spec.ToString(), true);
                    } catch (Exception ex) { Set_Status_Text(TB_Firmware, IBL.XZ(ex), false); }
                    break;

                case Si538xFieldProgrammerFirmwareDownloadPrefs.ModeID.BootRecord:
                    Clear_Status_Text(TB_BootRecord);

                    {
                        // As in Firmware mode, OK means no file has been chosen yet.
                        bool OK = string.IsNullOrEmpty(Prefs.Bootrecord_File);
                        UIElementDepProps.SetInput_Needed(Button_Bootrecord_Select, OK);
                        Button_Bootrecord_Clear.IsEnabled = !OK; 
                        if (OK) {
                            Clear_Status_Text(TB_BootRecord_File);
                            break; 
                        }
                        Set_Status_Text(TB_BootRecord_File, Prefs.Bootrecord_File, true);
                    }

                    try {
                        Selection.BootRecord = null;
                        // The lowercased file name's ending picks the loader: one ending is read
                        // directly, another is first converted into a temporary file and then
                        // read, and any other ending throws into the catch below.
                        if (Prefs.Bootrecord_File.ToLower().EndsWith(YUF.ZZ(67697))) {
                            Selection.BootRecord = File.ReadAllBytes(Prefs.Bootrecord_File);
                        } else if (Prefs.Bootrecord_File.ToLower().EndsWith(YUF.ZZ(67671))) {
                            string S = Path.GetTempFileName();
                            GFL.ZZ(FirmwareImage.Format.Hex, Prefs.Bootrecord_File, FirmwareImage.Format.Binary, S);
                            Selection.BootRecord = File.ReadAllBytes(S);
                        }
                        else { throw new Exception(YUF.ZZ(144675)); }
                        MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();
                        // Hashing sits inside the try, so a failure shows as red status text
                        // instead of escaping.
                        Selection.Hash = VXK.KZ(MD5.ComputeHash(Selection.BootRecord));

                        Set_Status_Text(TB_BootRecord, YUF.ZZ(144730), true);
                    }
                    catch (Exception ex) { Set_Status_Text(TB_BootRecord, IBL.XZ(ex), false); }
                    break;
                default:
                    // A mode value outside the three cases throws and leaves the busy state
                    // raised.
                    throw new InvalidOperationException();
            }

            // This only applies to Project and Firmware modes, because BootRecord mode never sets
            // Script.
            if (Selection.Script != null) {
                byte[] SelectionByteArrayObject = Selection.Script.UZ();
                Selection.Hash = VXK.KZ(SelectionByteArrayObject);
            }

            // The order matters: the cursor is restored, listeners then see the new Selection, and
            // only then is busy cleared.
            UIUtils.Cursor_Normal(); 

            OnFirmwareSelectionChanged();

            OnBusyStateChanged(false);
        }
        
        /// <summary>
        /// The bool picks success or error styling in the shared helper.
        /// </summary>
        private void Set_Status_Text(TextBlock Target, string Text, bool OK) { FieldProgrammerUIUtils.Set_Status_Text(Target, Text, OK); }
        private void Clear_Status_Text(TextBlock Target) { FieldProgrammerUIUtils.Clear_Status_Text(Target); }

        protected virtual void OnFirmwareSelectionChanged() { FirmwareSelectionChanged?.Invoke(this, new EventArgs()); }

        protected virtual void OnBusyStateChanged(bool Busy) { BusyStateChanged?.Invoke(this, new BusyStateEventArgs { Busy = Busy }); }

        /// <summary>
        /// Runs on a thread-pool thread through Task.Run in Update_Selection.
        /// </summary>
        private Si538xDesign Restore_Project() { return Si538xDesign.Restore(Prefs.Project_File); }

        //
        // private, protected data
        //

        private Si538xFieldProgrammerFirmwareDownloadPrefs Prefs;

    }
}
