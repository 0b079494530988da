/*
 * Models the control-function choice for one Si5332 input pin: the single selection a user picks,
 * and the flag set of functions that is written to the pin register. Setting
 * Control_Function_Selection records the old value, then Update_Control_Functions swaps the old
 * selection's flag for the new one. On a master design, the setter also copies the selections into
 * each created profile's pins. A misc-config change handler resets LOS and Reset selections to
 * None on non-automotive designs. The member constructor or Post_Deserialize must run before
 * GPIO_Index, Name or Write are used, because they all dereference Design.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data.Multiprofile;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Misc;

using A;

namespace Com.ValmeRix.Timing.Device.Si5332.Data {

    /// <summary>
    /// UI class to model pin selector config
    /// </summary>
    public class Si5332PinConfig : NotifyPropertyChanged {

        #region SETTINGS

        /// <summary>
        /// Public key fields; the Index, Control_Functions and Control_Function_Selection accessors
        /// pass the same GFA.ZZ arguments as the first three of these.
        /// </summary>
        public static string
            Index_Key = GFA.ZZ(83768),
            Control_Functions_Key = GFA.ZZ(83779),
            Control_Function_Selection_Key = GFA.ZZ(83814),
            Name_Key = GFA.ZZ(83873);

        #endregion

        /// <summary>
        /// Set only by the member constructor and Post_Deserialize, so it stays null after the
        /// empty constructor.
        /// </summary>
        private Si5332Design _design;

        /// <summary>
        /// Holds the selection as it was just before the latest assignment;
        /// Update_Control_Functions reads it to clear the old flag.
        /// </summary>
        private Si5332PinControlledSelection _previous_selection;

        /// <summary>
        /// Empty constructor for serialization
        /// </summary>
        public Si5332PinConfig () { }

        /// <summary>
        /// Member constructor
        /// </summary>
        public Si5332PinConfig (Si5332Design design, Si5332MiscConfig misc_config) {
            Design = design;
            // Subscribes On_Misc_Config_Changed to the misc config's property changes.
            misc_config.Add_PropertyChanged_Weak_Handler(On_Misc_Config_Changed); } // END Constructor

        /// <summary>
        /// True only for GPIO indices 0 through 9; Supports_Reset uses the same threshold.
        /// </summary>
        [XmlIgnore]
        public bool Supports_LOS { get { return GPIO_Index < 10u; } }

        [XmlIgnore]
        public bool Supports_Reset { get { return GPIO_Index < 10u; } }

        [XmlIgnore]
        public bool Is_Function_Multiprofile { get { return Si5332Utils.Function_Multiprofile(this); } }

        [XmlIgnore]
        public Si5332Design Design { get { return _design; } private set { _design = value; } }

        public int Index { get { return SLZ<int>(GFA.ZZ(83768)); } set { TLZ(GFA.ZZ(83768), value); } }

        /// <summary>
        /// <para>
        /// semantic -
        /// return raw value of '1PPS_x' register, where x is virtual package type,
        /// corresponding index 'n' assigned to the pin in master design instance.
        /// </para>
        /// <para>
        /// note -
        /// <see cref="Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332Globals.Pin_Map"/> as array linear sequence has no numerical significance
        /// only defines dependency between following three items -
        /// pin register address, package_type to be supported and
        /// 'n' term that apparently uniquly assigned to each package_type.
        /// </para>
        /// </summary>
        [XmlIgnore]
        public uint GPIO_Index { get {
            // Searches the pin map entries for the current package type; First throws
            // InvalidOperationException if no entry's Pin_Index equals Index. For example, Index 3
            // picks the entry with Pin_Index 3 and returns that entry's GPIO_Index as uint.
            return (uint)Si5332Globals.Pin_Map[Design.Config.Misc.Package_Type].First(
                Matches_Pin).GPIO_Index; } }

        public Si5332PinControlledFunction Control_Functions { get { return SLZ<Si5332PinControlledFunction>(GFA.ZZ(83779)); } set { TLZ(GFA.ZZ(83779), value); } }

        /// <summary>
        /// Selects a single control function to be written to '1PPS_x' pin register.
        /// </summary>
        public Si5332PinControlledSelection Control_Function_Selection {
            get { return SLZ<Si5332PinControlledSelection>(GFA.ZZ(83814)); }
            set {
                // Captured before the new value is applied, and even when the value is unchanged,
                // so Update_Control_Functions can compare old and new.
                _previous_selection = Control_Function_Selection;
                // Profile pins are updated only when TLZ returns true; each assignment there runs
                // that pin's own setter.
                if (TLZ(GFA.ZZ(83814), value)) {
                    // dispatch functions selections to the created profiles
                    if (Design?.Is_Master ?? false) {
                        foreach (var f in Design.Config.Profiles.Created())
                            foreach (var p in f.Design.Config.Misc.Input_Pins) {
                                // Finds the master pin with the same pin index as the profile pin.
                                var m = Design.Config.Misc.Input_Pins.Find_By_Pin_Index(p.Index);
                                p.Control_Function_Selection = m.Control_Function_Selection; } } }
                // Runs whether or not TLZ returned true; it returns early when old and new
                // selections are equal.
                Update_Control_Functions(); } }

        [XmlIgnore]
        public string Name {
            get { return Si5332UIStrings.Get_Pin_Name(Design.Config.Misc.Package_Type, Index); } }

        /// <summary>
        /// <semantic>
        /// Return global pin index for this function.
        /// </semantic>
        /// </summary>
        public int Profile_Sel_Index { get { return Si5332Utils.Global_Profile_Pin_Index(Control_Functions); } }

        /// <summary>
        /// Does for a deserialized instance what the member constructor does: binds Design and
        /// subscribes to misc config changes.
        /// </summary>
        public void Post_Deserialize (Si5332Design design, Si5332MiscConfig misc_config) {
            Design = design;
            misc_config.Add_PropertyChanged_Weak_Handler(On_Misc_Config_Changed); }

        public void Write (Si5332EasyDUT edut) {
            // The full flag set goes to the pin at GPIO_Index, not just the current selection.
            edut.Set_Pin_Function(GPIO_Index, Control_Functions);
            // Only In_Sel_0 on the Si5332D and Si5332C part IDs gets the extra GPIO options and
            // sets IMUX_DIS to 0.
            if (Control_Function_Selection == Si5332PinControlledSelection.In_Sel_0) {
                if (Design.Part_ID ==
                    Com.ValmeRix.Timing.Device.Misc.PartID.Si5332D_Device ||
                    Design.Part_ID ==
                    Com.ValmeRix.Timing.Device.Misc.PartID.Si5332C_Device) {
                    edut.Set_Gpio_Options();
                    edut.Set(Si5332Field.IMUX_DIS, 0); } } } // END Function (Write)

        #region PRIVATE IMPLEMENTATION

        private void On_Misc_Config_Changed (object sender, PropertyChangedEventArgs e) {
            // Reacts to one specific property name only; other misc config changes are ignored.
            if (e.PropertyName == A.GFA.ZZ(75139)) {
                // LOS and RESET able only in Automotive grade designs
                if (Design != null && !Design.Meta.Is_Automotive) {
                    if (Control_Function_Selection == Si5332PinControlledSelection.LOS ||
                        Control_Function_Selection == Si5332PinControlledSelection.Reset) {
                        // Goes through the property setter, so the flags are updated and, on a
                        // master, the change is copied to the profiles.
                        Control_Function_Selection = Si5332PinControlledSelection.None; } } } }

        private void Update_Control_Functions () {
            if (_previous_selection == Control_Function_Selection) return;
            // Example: previous LOS, new In_Sel_0. The LOS flag is cleared and the Input_Select_0
            // flag is set, and other flags are kept.
            if (Has_Control_Function(_previous_selection))
                Control_Functions &= ~To_Control_Function(_previous_selection);
            if (Has_Control_Function(Control_Function_Selection))
                Control_Functions |= To_Control_Function(Control_Function_Selection);
            // Choosing None clears every flag, including any not tied to the previous selection.
            if (Control_Function_Selection == Si5332PinControlledSelection.None)
                Control_Functions = Si5332PinControlledFunction.None; }

        /// <summary>
        /// Guards To_Control_Function, which throws for any selection not listed here, such as
        /// None.
        /// </summary>
        private bool Has_Control_Function (Si5332PinControlledSelection selection) {
            switch (selection) {
                case Si5332PinControlledSelection.I2C_Address:
                case Si5332PinControlledSelection.In_Sel_0:
                case Si5332PinControlledSelection.In_Sel_1:
                case Si5332PinControlledSelection.Reset:
                case Si5332PinControlledSelection.LOS:
                case Si5332PinControlledSelection.Multiprofile_Sel_0:
                case Si5332PinControlledSelection.Multiprofile_Sel_1:
                case Si5332PinControlledSelection.Multiprofile_Sel_2:
                case Si5332PinControlledSelection.Multiprofile_Sel_3:
                case Si5332PinControlledSelection.Multiprofile_Sel_4:
                case Si5332PinControlledSelection.Multiprofile_Sel_5:
                    return true;
                default:
                    return false; } }

        /// <summary>
        /// Maps each selection accepted by Has_Control_Function to its flag one to one, and throws
        /// for any other selection.
        /// </summary>
        private Si5332PinControlledFunction
        To_Control_Function (Si5332PinControlledSelection selection) {
            switch (selection) {
                case Si5332PinControlledSelection.I2C_Address:
                    return Si5332PinControlledFunction.I2C_Address_Select;
                case Si5332PinControlledSelection.In_Sel_0:
                    return Si5332PinControlledFunction.Input_Select_0;
                case Si5332PinControlledSelection.In_Sel_1:
                    return Si5332PinControlledFunction.Input_Select_1;
                case Si5332PinControlledSelection.Reset:
                    return Si5332PinControlledFunction.Reset;
                case Si5332PinControlledSelection.LOS:
                    return Si5332PinControlledFunction.LOS;
                case Si5332PinControlledSelection.Multiprofile_Sel_0:
                    return Si5332PinControlledFunction.Multiprofile_Sel_0;
                case Si5332PinControlledSelection.Multiprofile_Sel_1:
                    return Si5332PinControlledFunction.Multiprofile_Sel_1;
                case Si5332PinControlledSelection.Multiprofile_Sel_2:
                    return Si5332PinControlledFunction.Multiprofile_Sel_2;
                case Si5332PinControlledSelection.Multiprofile_Sel_3:
                    return Si5332PinControlledFunction.Multiprofile_Sel_3;
                case Si5332PinControlledSelection.Multiprofile_Sel_4:
                    return Si5332PinControlledFunction.Multiprofile_Sel_4;
                case Si5332PinControlledSelection.Multiprofile_Sel_5:
                    return Si5332PinControlledFunction.Multiprofile_Sel_5;
                default:
                    throw new InvalidOperationException(); } }

        /// <summary>
        /// Predicate GPIO_Index uses to pick the map entry for this pin's Index.
        /// </summary>
        private bool Matches_Pin (Si5332Globals.PinRegisterMapItem item) => item.Pin_Index == Index;

        #endregion

    } // END Class (Si5332PinConfig)

} // END Namespace
