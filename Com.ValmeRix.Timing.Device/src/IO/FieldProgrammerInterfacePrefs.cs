/*
 * Keeps one field programmer connection's settings: family, communication mode, I2C address and
 * speed, SPI speed and IO voltage. Each property's getter calls SLZ and its setter calls TLZ with
 * a string key. The constructor sets I2C mode, address 0x68, 400k speed and the V3P30 voltage,
 * then runs Post_Deserialize so SPI_Speed gets a positive value. Fix_For_Family throws unless
 * Family_ID leads to a family in TimingDeviceGlobals, so Family_ID has to be set first, for
 * example by Set_Family_If_Socketed. ToString builds a summary whose content depends on
 * Comms_Mode.
 */
using System;
using System.Windows.Threading;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;


namespace Com.ValmeRix.Timing.Device.IO {
    [Serializable]
    public class FieldProgrammerInterfacePrefs : NotifyPropertyChanged, ICloneable {
        private IFieldProgrammer FP;
        private Dispatcher Dispatcher;

        public FieldProgrammerInterfacePrefs() {
            // Start with defaults.
            Comms_Mode = FieldProgrammerCommMode.I2C;

            // 0x68 is 104 decimal; ToString passes this byte as both arguments of the I2C text.
            I2C_Address = 0x68;

            IO_Voltage = FieldProgrammerRegulatorVoltageID.V3P30;

            // Default, when none is in the XML.
            I2C_Speed = I2CSpeed.Speed400k;

            // Called last, so on a fresh instance SPI_Speed gets the 12 MHz value when it reads as
            // zero, negative or NaN.
            Post_Deserialize();
        } // FieldProgrammerInterfacePrefs()

        // ------------------------------------------------------

        public static string Family_ID_Key;
        /// <summary>
        /// Keys passed to SLZ and TLZ by the properties below; FW_Check_Disabled_Threshold keys on
        /// its own property name instead.
        /// </summary>
        public static readonly string Comms_Mode_Key = A.LN.ZZ(14340),
            I2C_Address_Key    = A.LN.ZZ(14361),
            IO_Voltage_Key     = A.LN.ZZ(14384),
            I2C_Speed_Key      = A.LN.ZZ(14405),
            SPI_Speed_Key      = A.LN.ZZ(14424);

        // ------------------------------------------------------

        /// <summary>
        /// This prefs is designed to work with this field programmer type,
        /// and must not be changed now that this is assigned.
        /// </summary>
        public FieldProgrammerDeviceFamilyID Family_ID {
            get => SLZ<FieldProgrammerDeviceFamilyID>(A.LN.ZZ(14045));
            set => TLZ(A.LN.ZZ(14045), value);
        } // Family_ID

        public FieldProgrammerDeviceFamily Family {
            // Recomputed from Family_ID on every read, so changing Family_ID changes what this
            // returns; Fix_For_Family throws when it is null.
            get => TimingDeviceGlobals.Field_Programmer_Device_Families.Find(Family_ID);
        } // Family

        public FieldProgrammerCommMode Comms_Mode {
            get => SLZ<FieldProgrammerCommMode>(Comms_Mode_Key);
            set { var busy = TLZ(Comms_Mode_Key, value); ; }
        } // Comms_Mode

        public bool Is_I2C => (Comms_Mode == FieldProgrammerCommMode.I2C);
        /// <summary>
        /// Covers both SPI3Wire and SPI4Wire, so for any other mode besides I2C, both Is_I2C and
        /// Is_SPI are false.
        /// </summary>
        public bool Is_SPI => ((Comms_Mode == FieldProgrammerCommMode.SPI3Wire) ||
                               (Comms_Mode == FieldProgrammerCommMode.SPI4Wire));

        public byte I2C_Address {
            get => SLZ<byte>(I2C_Address_Key);
            set => TLZ(I2C_Address_Key, value);
        } // I2C_Address
        
        public FieldProgrammerRegulatorVoltageID IO_Voltage {
            get => SLZ<FieldProgrammerRegulatorVoltageID>(IO_Voltage_Key);
            set { var busy = TLZ(IO_Voltage_Key, value); ; }
        } // IO_Voltage

        public I2CSpeed I2C_Speed {
            get => SLZ<I2CSpeed>(I2C_Speed_Key);
            set => TLZ(I2C_Speed_Key, value);
        } // I2C_Speed

        public double SPI_Speed {
            get => SLZ<double>(SPI_Speed_Key);
            set => TLZ(SPI_Speed_Key, value);
        } // SPI_Speed

        // The burn tools' firmware-check threshold; a change of it leaves the scan as it is.
        public int FW_Check_Disabled_Threshold {
            // Keyed by nameof, so renaming the property also changes the key its value is kept
            // under.
            get => SLZ<int>(nameof(FW_Check_Disabled_Threshold));
            set => TLZ(nameof(FW_Check_Disabled_Threshold), value);
        } // FW_Check_Disabled_Threshold

        // ------------------------------------------------------

        public override string ToString() {
            // Includes the family label and uses a separator text from A.LN.ZZ instead of the
            // overload's default "; ".
            return ToString(ToStringExtra.Family, A.LN.ZZ(14064));
        } // ToString()
        
	    [Flags]
		public enum ToStringExtra {
			None   = 0x0,
			Family = 0x1,
			/// <summary>
			/// The member after All counts on from All = 1 and so has the value 2, a separate bit;
			/// ToString(extra, sep) tests only the Family bit.
			/// </summary>
			All    = Family,
			// Members that callers name, with values of their own.
			Comms_Plus_Part_Number_Note

		} // ToStringExtra

        /// <summary>
        /// Collects the parts in order, family label first, then the comms text, then the IO
        /// voltage text, and joins them with sep.
        /// </summary>
        public string ToString(ToStringExtra extra, string sep = "; ") {
            var list = new A.MultiLineText();
            if ((extra & ToStringExtra.Family) != 0) {
                // Leaves the label out when Family_ID is not in the family table, instead of
                // throwing as Fix_For_Family does.
                if (TimingDeviceGlobals.Field_Programmer_Device_Families.ContainsKey(Family_ID)) {
                    ((PelsaRel<string>)list).Add(TimingDeviceGlobals.Field_Programmer_Device_Families[Family_ID].Label);
                } // if
            } // if

            switch (Comms_Mode) {
            case FieldProgrammerCommMode.I2C: {
                list.WA(A.LN.ZZ(14069), new object[] { I2C_Address, I2C_Address });
                ((PelsaRel<string>)list).Add((I2C_Speed == I2CSpeed.Speed100k) ? A.LN.ZZ(14135) : A.LN.ZZ(14120));
                break;
            } // case

            case FieldProgrammerCommMode.SPI3Wire: {
                list.WA(A.LN.ZZ(14150), new object[] { Units.CZ(SPI_Speed) });
                break;
            } // case

            case FieldProgrammerCommMode.SPI4Wire: {
                list.WA(A.LN.ZZ(14179), new object[] { Units.CZ(SPI_Speed) });
                break;
            } // case

            // Any Comms_Mode besides I2C, SPI3Wire and SPI4Wire makes ToString throw, the
            // parameterless ToString included.
            default:
                throw new Exception(A.LN.ZZ(14208));
            } // switch

            // V1P80 and V2P50 get their own texts; any other IO_Voltage, V3P30 included, falls to
            // the last one.
            list.WA(A.LN.ZZ(14271), new object[] {
                IO_Voltage == FieldProgrammerRegulatorVoltageID.V1P80 ? A.LN.ZZ(14292) :
                IO_Voltage == FieldProgrammerRegulatorVoltageID.V2P50 ? A.LN.ZZ(14285) : A.LN.ZZ(14278) });

            var list_out = A.QGL.LZ(list, sep);
            return list_out;
        } // ToString()

        // ------------------------------------------------------

        object ICloneable.Clone() {
            return Clone(); // Shallow copy.
        } // Clone()
        
        public FieldProgrammerInterfacePrefs Clone() {
            // The object initializer runs after the constructor, so the copied values replace the
            // defaults and the SPI_Speed repair.
            return new FieldProgrammerInterfacePrefs() { // Shallow copy.
                Comms_Mode  = Comms_Mode,
                I2C_Address = I2C_Address,
                I2C_Speed   = I2C_Speed,
                IO_Voltage  = IO_Voltage,
                SPI_Speed   = SPI_Speed,
            };
        } // Clone()

        public void Post_Deserialize() {
            // Example: 0, -5 or NaN becomes 12000000, while 400000 is kept. NaN needs its own test
            // because every comparison with NaN is false.
            if ((SPI_Speed <= 0.0) || double.IsNaN(SPI_Speed)) {
                SPI_Speed = 12000000.0; // Hz
            } // if
        } // Post_Deserialize()

        public void Set_Family_If_Socketed(IFieldProgrammer fp) {
            // Leaves Family_ID unchanged when nothing is socketed; fp is read with no null check,
            // so a null fp throws NullReferenceException.
            if (fp.Is_Socketed) {
                Family_ID = fp.Socket.Family_ID;
            } // if
        } // Set_Family_If_Socketed()

        // ------------------------------------------------------

        public void Fix_For_Family(FieldProgrammerUse use) {
            // Checks before delegating, so Fix_Prefs is never reached without a family.
            if (Family == null) {
                throw new Exception(A.LN.ZZ(14299));
            } // if

            // Passes this instance itself, not a clone, to the family's Fix_Prefs together with
            // the use.
            Family.Fix_Prefs(use, this);
        } // Fix_For_Family()

        // ------------------------------------------------------

        public bool Swap_SPI_Mode() {
            // Toggles between the two SPI modes and returns true; for I2C or any other mode it
            // changes nothing and returns false. Example: SPI3Wire becomes SPI4Wire, and a second
            // call restores SPI3Wire.
            switch (Comms_Mode) {
            case FieldProgrammerCommMode.SPI3Wire: {
                Comms_Mode = FieldProgrammerCommMode.SPI4Wire;
                return true;
            } // case

            case FieldProgrammerCommMode.SPI4Wire: {
                Comms_Mode = FieldProgrammerCommMode.SPI3Wire;
                return true;
            } // case
            } // switch

            return false;
        } // Swap_SPI_Mode()
    } // FieldProgrammerInterfacePrefs
} // Com.ValmeRix.Timing.Device.IO
