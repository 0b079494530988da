using PowerBase = A.SiTable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.QA;

namespace Com.ValmeRix.Timing.Device.Common1.IO {
    /// <summary>
    /// Implements an EVB1 or CEVB1 with tables derived from a software generated hardware definition.
    /// </summary>
    /// <typeparam name="TCEVB"></typeparam>
    /// <typeparam name="TDesign"></typeparam>
    /// <typeparam name="TTables"></typeparam>
    /// <typeparam name="TBoardInfo"></typeparam>
    /// <typeparam name="TI2CDeviceID"></typeparam>
    /// <typeparam name="TRegulatorID"></typeparam>
    /// <typeparam name="TRegulatorVoltageID"></typeparam>
    /// <typeparam name="TRegulatorInfo"></typeparam>
    /// <typeparam name="TRegulatorInfoDictionary"></typeparam>
    /// <typeparam name="TVoltageMuxChannelID"></typeparam>
    /// <typeparam name="TVoltageMuxInfo"></typeparam>
    /// <typeparam name="TMCUSignalID"></typeparam>
    /// <typeparam name="TDUTSignalID"></typeparam>
    /// <typeparam name="TDUTSignal"></typeparam>
    /// <typeparam name="TDUTSignalDictionary"></typeparam>
    public abstract class CommonCEVB1WithTables<TCEVB, TDesign, TTables, TBoardInfo, TI2CDeviceID, TRegulatorID, TRegulatorVoltageID, TRegulatorInfo, TRegulatorInfoDictionary, TVoltageMuxChannelID, TVoltageMuxInfo, TMCUSignalID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary>
        : CommonEVB1WithTables<TDesign, TTables, TI2CDeviceID, TRegulatorID, TRegulatorVoltageID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary>, IEVBMeasureAndComparePower

        where TDesign : ISingleDeviceDesign 

        where TTables : CommonCEVB1WithTables<TCEVB, TDesign, TTables, TBoardInfo, TI2CDeviceID, TRegulatorID, TRegulatorVoltageID, TRegulatorInfo, TRegulatorInfoDictionary, TVoltageMuxChannelID, TVoltageMuxInfo, TMCUSignalID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary>.CEVBInfoTables
        where TBoardInfo : BoardInfoBase
        where TI2CDeviceID : struct
        where TRegulatorID : struct
        where TRegulatorVoltageID : struct
        where TRegulatorInfo : CommonCEVB1WithTables<TCEVB, TDesign, TTables, TBoardInfo, TI2CDeviceID, TRegulatorID, TRegulatorVoltageID, TRegulatorInfo, TRegulatorInfoDictionary, TVoltageMuxChannelID, TVoltageMuxInfo, TMCUSignalID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary>.RegulatorInfoBase, new()
        where TRegulatorInfoDictionary : CommonCEVB1WithTables<TCEVB, TDesign, TTables, TBoardInfo, TI2CDeviceID, TRegulatorID, TRegulatorVoltageID, TRegulatorInfo, TRegulatorInfoDictionary, TVoltageMuxChannelID, TVoltageMuxInfo, TMCUSignalID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary>.RegulatorInfoDictionaryBase
        where TVoltageMuxChannelID : struct
        where TVoltageMuxInfo : CommonCEVB1WithTables<TCEVB, TDesign, TTables, TBoardInfo, TI2CDeviceID, TRegulatorID, TRegulatorVoltageID, TRegulatorInfo, TRegulatorInfoDictionary, TVoltageMuxChannelID, TVoltageMuxInfo, TMCUSignalID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary>.VoltageMuxInfoBase, new()
        where TMCUSignalID : struct
        where TDUTSignalID : struct
        where TDUTSignal : DUTSignal<TDUTSignalID>, new()
        where TDUTSignalDictionary : DUTSignalDictionary<TDUTSignalID, TDUTSignal> {

        #region Sub Types

        public class RegulatorEnableExpanderInfo {

            public byte Number;
            public byte Pin;
            public byte Port;
            public bool Active_High;

            public byte Mask {
                get {
                    // This is the single-bit mask for Pin. For example, Pin 5 gives 32, which is
                    // 0x20. Pin must be in the range 0 to 7 to fit a byte.
                    return (byte)Math.Pow(2, Pin);
                }
            }
        }

        public class RegulatorVoltageLevelExpanderInfo {

            public byte Number;
            public byte Port;
            public byte Pin_2p5;  // Pin number for 2.5V level
            public byte Pin_3p3;
        }

        public class RegulatorVoltageLevelMultiExpanderInfo {
            public byte Number_3p3;
            public byte Number_2p5;
            public byte Number_1p8;

            public byte Port_3p3;
            public byte Port_2p5;
            public byte Port_1p8;

            public byte Pin_3p3;
            public byte Pin_2p5;
            public byte Pin_1p8;
        }

        protected enum RegulatorArchitecture {
            Expander_2Pin,
            Expander_3Pin,
            MCU_GPIO,
            Custom
        }

        public abstract class RegulatorInfoBase {

            protected internal RegulatorInfoBase() {
            }

            public TRegulatorID ID { get; internal set; }
            public TCEVB CEVB { get; internal set; }

            public System.Nullable<TRegulatorVoltageID> Fixed_Voltage_Level { get; internal set; }

            /// <summary>The regulator this entry describes, as the Si538x regulators panel names it (its Name is the entry's).</summary>
            public RegulatorInfoBase Regulator {
                get {
                    return this;
                }
            }

            public virtual bool Allow_Edit(RegulatorEditType edit_type) {
                // Only voltage edits are blocked, and only on fixed-voltage regulators. All other
                // edit types are always allowed.
                return edit_type != RegulatorEditType.Voltage || !this.Is_Fixed_Voltage;
            }

            public virtual string Name {
                get {
                    return this.ID.ToString();
                }
            }

            public abstract System.Collections.Generic.IEnumerable<TRegulatorVoltageID> Levels();
            
            public virtual bool Is_Fixed_Voltage {
                get {
                    return this.Fixed_Voltage_Level.HasValue;
                }
            }

            public virtual bool Has_Enable_Control {
                get {
                    return true;
                }
            }
        }

        /// <summary>
        /// A Regulator architecture based on the device enabling via a chain of two separe expander IC
        /// </summary>
        public abstract class Expander2PinBasedRegulatorInfoBase : RegulatorInfoBase {

            protected internal Expander2PinBasedRegulatorInfoBase() {
            }

            public TVoltageMuxChannelID Voltage_Pin_Channel_ID { get; internal set; }
            public TVoltageMuxChannelID Voltage_Reg_Channel_ID { get; internal set; }

            public RegulatorEnableExpanderInfo Enable_Expander { get; internal set; }
            public RegulatorVoltageLevelExpanderInfo Level_Expander { get; internal set; }

            /// <summary>
            /// For this architecture, a regulator counts as fixed voltage when it has no level
            /// expander, whatever Fixed_Voltage_Level holds.
            /// </summary>
            public override bool Is_Fixed_Voltage {
                get {
                    return this.Level_Expander == null;
                }
            }

            /// <summary>
            /// A null Enable_Expander means the regulator cannot be switched.
            /// Validate_Has_Regulator_Enable rejects it before the enable code would dereference
            /// null.
            /// </summary>
            public override bool Has_Enable_Control {
                get {
                    return this.Enable_Expander != null;
                }
            }
        }

        public abstract class Expander3PinBasedRegulatorInfoBase : RegulatorInfoBase {

            protected internal Expander3PinBasedRegulatorInfoBase() {
            }

            public TVoltageMuxChannelID Voltage_Pin_Channel_ID { get; internal set; }
            public TVoltageMuxChannelID Voltage_Reg_Channel_ID { get; internal set; }

            public RegulatorEnableExpanderInfo Enable_Expander { get; internal set; }
            public RegulatorVoltageLevelMultiExpanderInfo Level_Expander { get; internal set; }

            public override bool Is_Fixed_Voltage {
                get {
                    return this.Level_Expander == null;
                }
            }
        }

        public class MCUGPIOBasedRegulatorVoltageLevelInfo {
            public byte Port_2p5;
            public byte Pin_2p5;  // Pin number for 2.5V level
            public byte Port_3p3;
            public byte Pin_3p3;
        }

        public class MCUGPIOBasedRegulatorEnableInfo {
            public byte Port;
            public byte Pin;
            public bool Active_High;
        }

        /// <summary>
        /// A voltage regulator package that has the enable/level programming pins wired directly to MCU GPIOs
        /// </summary>
        public abstract class MCUGPIOBasedRegulatorInfo : RegulatorInfoBase {

            public MCUGPIOBasedRegulatorVoltageLevelInfo Level_GPIOs { get; internal set; }
            public MCUGPIOBasedRegulatorEnableInfo Enable_GPIO { get; internal set; }
        }

        /// <summary>
        /// The part of the hardware definition related to the voltage regulators
        /// </summary>
        public abstract class RegulatorInfoDictionaryBase : Dictionary<TRegulatorID, TRegulatorInfo> {

            protected readonly TCEVB CEVB;

            protected RegulatorInfoDictionaryBase(TCEVB cevb) {
                this.CEVB = cevb;
            }

            public virtual System.Nullable<TRegulatorID> ID_VDDA {
                get {
                    return null;
                }
            }

            public virtual System.Nullable<TRegulatorID> ID_VDD {
                get {
                    return null;
                }
            }

        }

        /// <summary>
        /// A voltage regulators part of a hardware definition that are based on a two chained-expander structure where the enable and level setting is performed through the expander 
        /// chain
        /// </summary>
        public abstract class Expander2PinBasedRegulatorInfoDictionaryBase : RegulatorInfoDictionaryBase {
            
            protected Expander2PinBasedRegulatorInfoDictionaryBase(TCEVB cevb) : base(cevb) { }

            protected void Add(
                TRegulatorID id,
                TVoltageMuxChannelID reg_pin_mux_channel,  // Mux channel for final input to the regulator
                TVoltageMuxChannelID reg_mux_channel,  // Mux channel for regulator output (if valid)
                RegulatorEnableExpanderInfo enable,
                RegulatorVoltageLevelExpanderInfo levels,
                System.Nullable<TRegulatorVoltageID> fixed_voltage_level = default(System.Nullable<TRegulatorVoltageID>)

            ) {
                // TRegulatorInfo must derive from the architecture's info class, or this cast
                // throws InvalidCastException. The same holds for the other two Add methods.
                RegulatorInfoBase info = new TRegulatorInfo();
                Expander2PinBasedRegulatorInfoBase dev = (Expander2PinBasedRegulatorInfoBase)info;
                dev.ID = id;
                dev.CEVB = this.CEVB;
                dev.Voltage_Pin_Channel_ID = reg_pin_mux_channel;
                dev.Voltage_Reg_Channel_ID = reg_mux_channel;
                dev.Level_Expander = levels;
                dev.Enable_Expander = enable;
                dev.Fixed_Voltage_Level = fixed_voltage_level;
                // The indexer overwrites the entry, so adding an ID a second time replaces the
                // earlier definition instead of throwing.
                this[id] = (TRegulatorInfo)info;
            }
        }

        /// <summary>
        /// A voltage regulators part of a hardware definition that are based on a three-chained-expander structure where the enable and level setting is performed through the expander 
        /// chain
        /// </summary>
        public abstract class Expander3PinBasedRegulatorInfoDictionaryBase : RegulatorInfoDictionaryBase {

            protected Expander3PinBasedRegulatorInfoDictionaryBase(TCEVB cevb) : base(cevb) { }

            protected void Add(
                TRegulatorID id,
                TVoltageMuxChannelID reg_pin_mux_channel,  // Mux channel for final input to the regulator
                TVoltageMuxChannelID reg_mux_channel,  // Mux channel for regulator output (if valid)
                RegulatorEnableExpanderInfo enable,
                RegulatorVoltageLevelMultiExpanderInfo levels,
                System.Nullable<TRegulatorVoltageID> fixed_voltage_level = default(System.Nullable<TRegulatorVoltageID>)

            ) {
                RegulatorInfoBase info = new TRegulatorInfo();
                Expander3PinBasedRegulatorInfoBase dev = (Expander3PinBasedRegulatorInfoBase)info;
                dev.ID = id;
                dev.CEVB = this.CEVB;
                dev.Voltage_Pin_Channel_ID = reg_pin_mux_channel;
                dev.Voltage_Reg_Channel_ID = reg_mux_channel;
                dev.Level_Expander = levels;
                dev.Enable_Expander = enable;
                dev.Fixed_Voltage_Level = fixed_voltage_level;
                this[id] = (TRegulatorInfo)info;
            }
        }

        /// <summary>
        /// A voltage regulator part of a hardware definition that is base on the MCU driving the enable/level pins on the regulator
        /// </summary>
        public abstract class MCUGPIOBasedRegulatorInfoDictionaryBase : RegulatorInfoDictionaryBase {
            
            protected MCUGPIOBasedRegulatorInfoDictionaryBase(TCEVB cevb) : base(cevb) { }

            protected void Add(                
                TRegulatorID id,
                MCUGPIOBasedRegulatorEnableInfo enable,
                MCUGPIOBasedRegulatorVoltageLevelInfo levels,
                System.Nullable<TRegulatorVoltageID> fixed_voltage_level = default(System.Nullable<TRegulatorVoltageID>)

            ) {
                RegulatorInfoBase info = new TRegulatorInfo();
                MCUGPIOBasedRegulatorInfo dev = (MCUGPIOBasedRegulatorInfo)info;
                dev.ID = id;
                dev.CEVB = this.CEVB;
                dev.Enable_GPIO = enable;
                dev.Level_GPIOs = levels;
                dev.Fixed_Voltage_Level = fixed_voltage_level;
                this[id] = (TRegulatorInfo)info;
            }
        }

        /// <summary>
        /// Expands a .NET Generic List to implement a list of boards with the appropriate ID codes
        /// </summary>
        public abstract class BoardInfoListBase : List<TBoardInfo> {

            public BoardInfoListBase() : base() { }

            protected void Do_Add(TBoardInfo board) {
                // ID_Code must be unique within the list, because Determine_Board looks up a board
                // by that code alone.
                if (this.Count(x => x.ID_Code == board.ID_Code) > 0) {
                    throw new TimingException("This board is already in the table.");
                }
                this.Add(board);
            }

        }

        /// <summary>
        /// A class that maps voltage regulator levels defined in the generalized hardware definition to absolute voltage values
        /// </summary>
        public class RegulatorVoltageInfo {

            public TRegulatorVoltageID ID { get; internal set; }
            public double Voltage { get; internal set; }
            public string Description { get; internal set; }
        }

        /// <summary>
        /// A generalized dictionary that maps voltage regulator levels defined in the generalized hardware definition to absolute voltage values
        /// </summary>
        public abstract class RegulatorVoltageDictionaryBase : Dictionary<TRegulatorVoltageID, RegulatorVoltageInfo>
        {
            public RegulatorVoltageDictionaryBase() : base() { }

            protected void Add(TRegulatorVoltageID id, double voltage, string description) {
                this[id] = new RegulatorVoltageInfo()
                    {
                        ID = id,
                        Voltage = voltage,
                        Description = description
                    };
            }

            public RegulatorVoltageInfo Find(double voltage) {
                // This uses an exact floating-point match, so the requested voltage must equal a
                // table entry bit for bit. For example, 3.3 matches only a 3.3 entry and not
                // 3.2999. It returns null when nothing matches.
                return this.Values.FirstOrDefault(x => x.Voltage == voltage);
            }

        }

        public abstract class VoltageMuxInfoBase {

            public TI2CDeviceID Device { get; internal set; }
            public TVoltageMuxChannelID ID { get; internal set; }
            public byte Channel_Number { get; internal set; }

            protected VoltageMuxInfoBase() {
            }

            public virtual string Name {
                get {
                    return this.ID.ToString();
                }
            }
        }

        public class VoltageMuxInfoDictionary : Dictionary<TVoltageMuxChannelID, TVoltageMuxInfo> {

            public VoltageMuxInfoDictionary() : base() { }

            /// <summary>
            /// Adds a voltage mux channel to the collection in the hardware definition
            /// </summary>
            /// <param name="id">Mux channel ID</param>
            /// <param name="device">I2C device connected to the mux</param>
            /// <param name="channel_number">The channel number at the mux</param>
            public void Add(TVoltageMuxChannelID id, TI2CDeviceID device, byte channel_number) {
                TVoltageMuxInfo dev = new TVoltageMuxInfo();
                dev.ID = id;
                dev.Device = device;
                dev.Channel_Number = channel_number;
                this[id] = dev;
            }
        }

        /// <summary>
        /// Models an MCU signal defined in the hardware definition
        /// </summary>
        public class MCUSignal {
            
            public TMCUSignalID ID { get; internal set; }
            public byte Port { get; internal set; }
            public byte Pin { get; internal set; }
        }

        /// <summary>
        /// Organizes a set of MCU signals defined in the hardware definition into a table
        /// </summary>
        public abstract class MCUSignalDictionaryBase : Dictionary<TMCUSignalID, MCUSignal> {

            protected MCUSignalDictionaryBase() : base() {
            }

            protected void Add(TMCUSignalID id, byte mcuPort, byte mcuBit) {
                this[id] = new MCUSignal() { ID = id, Port = mcuPort, Pin = mcuBit };
            }
        }

        /// <summary>
        /// Models all of the hardware definition information for a given CEVB.
        /// This includes things like: The regulator devices, their properties
        /// </summary>
        public abstract class CEVBInfoTables
            : EVBInfoTables {


            /// <summary>
            /// Provides access to information about the EVB's voltage regulators
            /// </summary>
            public TRegulatorInfoDictionary Regulators;
                        

            public RegulatorVoltageDictionaryBase Regulator_Voltages;

            /// <summary>
            /// Provides access to toard-specific capabilities of the EVB
            /// </summary>
            public BoardInfoListBase Boards;

            /// <summary>
            /// Provides access to the voltage measuremnet channels of the EVB
            /// </summary>
            public VoltageMuxInfoDictionary Voltage_Muxes;

            /// <summary>
            /// Provides access to the general collection of MCU pins and/or signals of interest to this EVB
            /// </summary>
            public MCUSignalDictionaryBase MCU_Signals;

            public bool Has_Regulator(TRegulatorID regulator_id) {
                return this.Regulators.ContainsKey(regulator_id);
            }

            public bool Has_Voltage_Channel(TVoltageMuxChannelID voltage_mux_channel) {
                return this.Voltage_Muxes.ContainsKey(voltage_mux_channel);
            }
        }

        /// <summary>
        /// The components needed for calculating the current through a regulator
        /// </summary>
        public class CurrentCalcComponents {
            public double Ibias;
            public double Divide;
        }

        #endregion

        // Public State Variables

        public byte Measure_Voltage_Num_ADC_Samples = 10;
        
        public bool Always_Open_Voltage_Mux_After_Reading_Completed;

        // Protected State Variables

        /// <summary>
        /// Keeps track of total device power (VDD+VDDA+VDDOa+VDDOb...) during a measure and compare operation
        /// </summary>
        protected double Total_Measured_Power;

        /// <summary>
        /// Keeps track of total device current (VDD+VDDA+IDDOa+IDDOb...) during a measure and compare operation
        /// </summary>
        protected double Total_Measured_Current;
        
        // Private State Variables

        /// <summary>
        /// Indicates whether voltage gnd current measurements over ADC have been enabled in priror readings
        /// </summary>
        private bool Voltage_Current_Measurement_Enabled;
        protected System.Nullable<TVoltageMuxChannelID> Last_Voltage_Mux_Channel;

        private static int manual_start_count;

        public CommonCEVB1WithTables(CommonMCU1 mcu) : base(mcu) { }
        public CommonCEVB1WithTables(CommonMCU1 mcu, PartID part_id) : base(mcu, part_id) { }
        public CommonCEVB1WithTables(PartID part_id) : base(part_id) { }

        /// <summary>
        /// Provides access to information about the attached hardware (including things like board revision, etc...)
        /// </summary>
        public TBoardInfo Board { get; private set; }


        public override PartID Board_ID {
            get {
                return this.Board != null ? this.Board.Part_ID : PartID.Custom;
            }
        }
        
        /// <summary>
        /// Gets the set of DUT voltage keys for the VDDO voltage regulators
        /// </summary>
        public override IEnumerable<TRegulatorID> VDDO_Regulators {
            get {
                return
                    from k in this.Tables.Regulators.Keys
                    where Regex.IsMatch(k.ToString(), "VDDO")
                    select k;
            }
        }

        /// <summary>
        /// Returns the regulator arch of this EVB
        /// </summary>
        protected RegulatorArchitecture Regulator_Arch {
            // The architecture is inferred from the runtime type of the regulator table, checked
            // in this order. A table that matches none of these is treated as Custom, which must
            // override the enable methods.
            get {
                if (this.Tables.Regulators is Expander2PinBasedRegulatorInfoDictionaryBase) {
                    return RegulatorArchitecture.Expander_2Pin;
                }
                else if (this.Tables.Regulators is MCUGPIOBasedRegulatorInfoDictionaryBase) {
                    return RegulatorArchitecture.MCU_GPIO;
                }
                else if (this.Tables.Regulators is Expander3PinBasedRegulatorInfoDictionaryBase) {
                    return RegulatorArchitecture.Expander_3Pin;
                }
                else {
                    return RegulatorArchitecture.Custom;
                }
            }
        }

        #region Sub-classes may override these Main Functions

        /// <summary>
        /// Returns the amount of time in ms to pause after changing the value of the expanders.
        /// This is dependant on the number of time constants associated with the change.
        /// </summary>
        protected virtual int Measure_Voltage_Mux_Settle_Time {
            get {
                return 70;
            }
        }

        /// <summary>
        /// Gets a muxed channel that points to an unused (but presumably low impedance) channel. This is used to 
        /// prevent situations when measurements may need to be repeated or take long enough that the CEVB should disable the
        /// voltage mux of an arbitrary channel.
        /// </summary>
        protected virtual TVoltageMuxChannelID Voltage_Mux_Off_Channel_ID {
            get {
                throw new NotSupportedException();
            }
        }

        public override void Set_Voltage_Regulator_Enable(TRegulatorID regulator, bool enabled, bool pause_for_settle_time = false) {
            // In fast mode an empty log message is passed, which avoids formatting on every
            // hardware call. The other wrappers follow the same pattern.
            Run_And_Log_Void(this.Fast_Mode > 0 ? "" : string.Format("Set_Voltage_Regulator_Enable: {0} {1}", regulator, enabled),

                () => {
                    TRegulatorInfo reg = this.Tables.Regulators[regulator];
                    Validate_Has_Regulator_Enable(reg);
                    // The event is raised right after the hardware write and before any settle
                    // pause. Handlers can therefore see the new state before the rail has settled.
                    this.Do_Set_Voltage_Regulator_Enable(reg, enabled);
                    this.OnRegulatorEnableChanged(new RegulatorEnableChangedEventArgs<TRegulatorID>() { Regulator_ID = regulator, Is_Enabled = enabled });
                    if (pause_for_settle_time) {
                        Pause(this.Regulator_Settle_Time(enabled));
                    }
                });
        }

        /// <summary>
        /// Gets whether a voltage regulator is enabled
        /// </summary>
        /// <param name="regulator"></param>
        /// <returns></returns>
        public override bool Read_Voltage_Regulator_Enable(TRegulatorID regulator) {
            return Run_And_Log_And_Return(this.Fast_Mode > 0 ? "" : string.Format("Read_Voltage_Regulator_Enable: {0}", regulator),

                () => {
                    TRegulatorInfo reg = this.Tables.Regulators[regulator];

                    Validate_Has_Regulator_Enable(reg);
                    return this.Do_Read_Voltage_Regulator_Enable(reg);
                });
        }

        /// <summary>
        /// Sets a specified voltage regulator's voltage level
        /// </summary>
        /// <param name="regulator"></param>
        /// <param name="voltage"></param>
        public override void Set_Voltage_Regulator_Level(TRegulatorID regulator, double voltage, bool enable_after_set = true, bool pause_for_settle_time = false) {
            var info = this.Tables.Regulator_Voltages.Find(voltage);

            if (info == null) {
                // Only levels listed in Regulator_Voltages can be requested. The level is then set
                // through its ID by the overload.
                throw new TimingException("The attempted voltage level {0} is not available in the CEVB Hardware specification", voltage);
            }

            this.Set_Voltage_Regulator_Level(regulator, info.ID, enable_after_set, pause_for_settle_time);
        }

        /// <summary>
        /// Reads the EVB ID code from the EVB
        /// </summary>
        /// <returns></returns>
        public virtual byte Read_Board_ID() {
            return Run_And_Log_And_Return("Read_Board_ID",

                () => {
                    byte v = 0x00;
                    // Bits 0 to 6 come from signals named EVB_ID_0 to EVB_ID_6. A signal missing
                    // from the enum leaves its bit 0, so the code ranges from 0 to 127. For
                    // example, with EVB_ID_0 and EVB_ID_2 high the code is 5.
                    for (int i = 0; i < 7; i++) {
                        TMCUSignalID signal;

                        if (Enum.TryParse("EVB_ID_" + i.ToString(), out signal)) {
                            if (this.Read_MCU_Signal(signal) == SignalState.Logic1) {
                                v += (byte)Math.Pow(2d, i);
                            }
                        }
                    }
                    return v;
                });
        }

        /// <summary>
        /// Gets the state of a specific signal on the device's MCU
        /// </summary>
        /// <param name="signal_id"></param>
        /// <returns></returns>
        public SignalState Read_MCU_Signal(TMCUSignalID signal_id) {
            return Run_And_Log_And_Return(this.Fast_Mode > 0 ? "" : string.Format("Read_MCU_Signal: {0}", signal_id),

                () => {
                    var info = this.Tables.MCU_Signals[signal_id];
                    return this.MCU.Read_GPI(info.Port, info.Pin);
                });
        }

        /// <summary>
        /// Sets the state of a specific signal on the device's MCU
        /// </summary>
        /// <param name="signal_id"></param>
        /// <returns></returns>
        public void Set_MCU_Signal(TMCUSignalID signal_id, bool state) {
            this.Set_MCU_Signal(signal_id, state ? SignalState.Logic1 : SignalState.Logic0);
        }

        /// <summary>
        /// Sets the state of a specific signal on the device's MCU
        /// </summary>
        /// <param name="signal_id"></param>
        /// <returns></returns>
        public void Set_MCU_Signal(TMCUSignalID signal_id, SignalState state) {
            Run_And_Log_Void(this.Fast_Mode > 0 ? "" : string.Format("Set_MCU_Signal: {0} {1}", signal_id, state),

                () => {
                    var info = this.Tables.MCU_Signals[signal_id];
                    this.MCU.Set_GPO(info.Port, info.Pin, state);
                });
        }

        /// <summary>
        /// Sets the state of a specific pin on the indicated IO expander
        /// </summary>
        /// <param name="expander_num"></param>
        /// <param name="port"></param>
        /// <param name="pin"></param>
        public void Set_Expander_Signal(byte expander_num, byte port, byte pin, bool state) {
            Set_Expander_Signal(expander_num, port, pin, state ? SignalState.Logic1 : SignalState.Logic0);
        }

        /// <summary>
        /// Sets the state of a specific pin on the indicated IO expander
        /// </summary>
        /// <param name="expander_num"></param>
        /// <param name="port"></param>
        /// <param name="pin"></param>
        public void Set_Expander_Signal(byte expander_num, byte port, byte pin, SignalState state) {
            Run_And_Log_Void(this.Fast_Mode > 0 ? "" : string.Format("Set_Expander_Signal: {0} {1} {2} {3}", expander_num, port, pin, state),

                () => {
                    // This is a read-modify-write of the whole port byte, so the other pins on the
                    // port keep their state. Each call costs one I2C read and one I2C write.
                    byte value = this.Read_Expander_Signals_Raw(expander_num, port);
                    byte new_val = Bits.Set(pin, value, state);
                    this.Write_Expander_Signals_Raw(expander_num, port, new_val);
                });
        }

        /// <summary>
        /// Reads the value of an IO pin that is expanded from the MCU via an IO expander
        /// </summary>
        /// <param name="expander_num"></param>
        /// <param name="port"></param>
        /// <param name="pin"></param>
        /// <returns></returns>
        public SignalState Read_Expander_Signal(byte expander_num, byte port, byte pin) {
            if (Bits.Test(this.Read_Expander_Signals_Raw(expander_num, port), pin)) {
                return SignalState.Logic1;
            }
            else {
                return SignalState.Logic0;
            }
        }

        /// <summary>
        /// Gets analog voltage measurements attached to I/O pins of the target MCU on the EVB.
        /// </summary>
        /// <param name="signal_id"></param>
        /// <param name="num_samples"></param>
        /// <returns></returns>
        public double Read_ADC(TMCUSignalID signal_id, byte num_samples) {
            return this.Run_And_Log_And_Return(this.Fast_Mode > 0 ? "" : string.Format("Read_ADC: {0} Num_Samples: {1}", signal_id, num_samples),

                () => {
                    var info = this.Tables.MCU_Signals[signal_id];
                    // The first ADC read after start-up is discarded and followed by a 250 ms
                    // pause. This lets the measurement path come up before a value is kept. The
                    // flag is per instance and is never reset here.
                    if (!this.Voltage_Current_Measurement_Enabled) {
                        this.MCU.Read_ADC(info.Port, info.Pin, num_samples);
                        this.Voltage_Current_Measurement_Enabled = true;
                        this.Pause(250);
                    }
                    // The MCU returns the sum over num_samples, so dividing gives the mean. For
                    // example, a sum of 12340 over 10 samples gives 1234.0. A num_samples of zero
                    // yields NaN or infinity instead of throwing, because the division is in
                    // double.
                    return (double)this.MCU.Read_ADC(info.Port, info.Pin, num_samples) / (double)num_samples;
                });
        }

        /// <summary>
        /// Gets a voltage measurement on a specified CEVB voltage channel.
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public virtual double Measure_Voltage(TVoltageMuxChannelID channel) {
            return this.Run_And_Log_And_Return(this.Fast_Mode > 0 ? "" : string.Format("Measure_Voltage: {0}", channel),

                () => {
                    // The off channel is reserved for parking the mux and is never measured. This
                    // property throws NotSupportedException unless it is overridden, so every
                    // measurement depends on that override.
                    if (channel.Equals(this.Voltage_Mux_Off_Channel_ID)) {
                        throw new System.ArgumentException("Cannot request a voltage measurement on the mux 'off' channel");
                    }
                    // Last_Voltage_Mux_Channel is a nullable, so after it is cleared this
                    // comparison is never equal and the mux is always re-routed. Skipping the
                    // switch and the settle pause is only valid while the previous reading left
                    // the mux on the same channel.
                    if (!channel.Equals(this.Last_Voltage_Mux_Channel)) {
                        this.Set_Voltage_Mux(channel);
                        this.Pause(this.Measure_Voltage_Mux_Settle_Time);
                    }
                    double meas = this.Read_ADC(this.Measure_Voltage_ADC_Channel, this.Measure_Voltage_Num_ADC_Samples);
                    // When this flag is set, the mux is parked after each reading and the cached
                    // channel is cleared. The next reading then always re-routes and waits the
                    // settle time.
                    if (Always_Open_Voltage_Mux_After_Reading_Completed) {
                        this.Set_Voltage_Mux(this.Voltage_Mux_Off_Channel_ID);
                        this.Last_Voltage_Mux_Channel = null;
                    } else {
                        this.Last_Voltage_Mux_Channel = channel;
                    }
                    double scaler = this.Measure_Voltage_Scaler(channel);  // This factor maps the measurement voltage to the actual regulator voltage
                    // The scaler is applied after averaging, and the result is rounded to three
                    // decimals.
                    return (meas * scaler).FormatLine(3);
                });
        }

        /// <summary>
        /// Returns the MCU signal that is responsible for measuring Voltage
        /// </summary>
        protected virtual TMCUSignalID Measure_Voltage_ADC_Channel {
            get {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Takes a measurement of the input voltage current supply for a specified regulator
        /// </summary>
        /// <param name="regulator_id"></param>
        /// <returns></returns>
        public virtual RegulatorMeasurement Measure_Regulator(TRegulatorID regulator_id) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Takes a measurement of the input voltage current supply for a specified power supply index
        /// </summary>
        /// <param name="supply_index"></param>
        /// <returns></returns>
        public RegulatorMeasurement Measure_Output_Regulator(int supply_index) {
            return this.Measure_Regulator(this.Supply_Regulator(supply_index));
        }

        /// <summary>
        /// Runs a power measurement of the EVB and returns power for VDD, VDDA and all of the VDDO regulators
        /// according to the specified design
        /// </summary>
        /// <param name="design"></param>
        /// <returns></returns>
        public PowerBase Measure_Power(ISingleDeviceDesign design) {

            PowerBase pow = new PowerBase();

            pow.Add_Headers("REGULATOR", "V-REG (V)", "I (A)", "P (W)", "FREQUENCY", "MODE", "VDDO (V)");

            if (this.Tables.Regulators.ID_VDD != null) {
                var m = this.Measure_Regulator(this.Tables.Regulators.ID_VDD.Value);
                Measure_Power_Add("VDD", m, pow);
            }

            if (this.Tables.Regulators.ID_VDDA != null) {
                var m = this.Measure_Regulator(this.Tables.Regulators.ID_VDDA.Value);
                Measure_Power_Add("VDDA", m, pow);
            }

            foreach (var supply_index in design.Meta.Supply_Indexes()) {

                // Every output supply is labelled as VDDOa together with its index. Outputs that
                // share one supply index share one row and one measurement.
                string reg_name = "VDDOa_" + supply_index.ToString();   // We only know VDDOa is used + the supply index. Better info can be obtained from device designer

                var outputs = from o in design.Config.Outputs where o.Supply_Index == supply_index select o;
                bool is_output_in_use = false;
                var freqs = new StringList();
                var modes = new StringList();
                double vddo = double.NaN;

                foreach (var o in outputs) {
                    if (o.Mode != ClockConfigMode.Disabled) {
                        is_output_in_use = true;
                        freqs.Add(o.Frequency.ToFreqString());
                        modes.Add(o.Format.Mode_String_Short);
                        // When several enabled outputs share a supply, the last enabled output
                        // decides the VDDO shown.
                        vddo = o.Format.IO_Voltage;
                    }
                }

                // Supplies with no enabled output are not measured at all, so a disabled regulator
                // is never read.
                if (!is_output_in_use) {
                    pow.Add_Row(reg_name, "Unused");
                }
                else {
                    var m = this.Measure_Output_Regulator(supply_index);
                    Measure_Power_Add(reg_name, freqs.ToCommaList("/"), modes.ToCommaList("/"), vddo.ToString("0.00"), m, pow);
                }
            }

            return pow;
        }

        /// <summary>
        /// Runs a regulator measurement of a given design and compares the results to a design plan
        /// </summary>
        /// <param name="design"></param>
        /// <returns></returns>
        public virtual string Measure_And_Compare_Power(ISingleDeviceDesignWithPlan design, MeasureAndComparePowerOptions opts) {
            if (design == null) {
                throw new System.ArgumentNullException("design");
            }
            else if (design.Plan == null) {
                throw new Exception("The device design object does not have a complete design plan");
            }
            else if (design.Plan.Power == null) {
                throw new Exception("The device design plan does not have a power estimate calculated");
            }

            EstimatedPower p = design.Plan.Power.Estimate_For_EVB_Compare();

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<FlowDocument FontFamily='{0}' FontSize='{1}'>\r\n", opts.Font_Family, opts.Font_Size);

            sb.AppendFormat("<Paragraph>\r\n");
            sb.AppendFormat("<Bold>Power Measurements</Bold>\r\n");
            sb.AppendFormat("<LineBreak/>VDD: {0} V\r\n", p.VDD);
            sb.AppendFormat("<LineBreak/>Ta: {0}\r\n", p.Ta);
            sb.AppendFormat("<LineBreak/>Theta JA: {0}\r\n", p.Theta_JA_String(true));
            sb.AppendFormat("<Table BorderThickness='0' BorderBrush='White' CellSpacing='0'>\r\n");

            sb.AppendFormat("<Table.Resources>");
            sb.AppendFormat("<Style TargetType='{{x:Type TableCell}}' x:Key='headerStyle'>");
            sb.AppendFormat("<Setter Property='FontWeight' Value='Bold' />");
            sb.AppendFormat("<Setter Property='TextAlignment' Value='Center' />");
            sb.AppendFormat("</Style>");
            sb.AppendFormat("</Table.Resources>");

            sb.AppendFormat("<Table.Columns>\r\n");
            sb.AppendFormat("\t<TableColumn/>\r\n");
            sb.AppendFormat("\t<TableColumn Width='135'/>\r\n");
            sb.AppendFormat("\t<TableColumn/>\r\n");
            sb.AppendFormat("\t<TableColumn/>\r\n");
            sb.AppendFormat("\t<TableColumn/>\r\n");
            sb.AppendFormat("\t<TableColumn/>\r\n");
            sb.AppendFormat("\t<TableColumn/>\r\n");
            sb.AppendFormat("\t<TableColumn/>\r\n");
            sb.AppendFormat("\t<TableColumn/>\r\n");
            sb.AppendFormat("\t<TableColumn/>\r\n");
            sb.AppendFormat("</Table.Columns>\r\n");

            sb.AppendFormat("<TableRowGroup>\r\n");
            sb.AppendFormat("<TableRow FontSize='9.0' BorderThickness='.5 .5 .5 .5' BorderBrush='Black'>\r\n");
            sb.AppendFormat("\t<TableCell ColumnSpan='2' Style='{{StaticResource ResourceKey=headerStyle}}'>\r\n");
            sb.AppendFormat("\t\t<Paragraph>Regulator Name</Paragraph>\r\n");
            sb.AppendFormat("\t</TableCell>\r\n");
            sb.AppendFormat("\t<TableCell ColumnSpan='6' Style='{{StaticResource ResourceKey=headerStyle}}'>\r\n");
            sb.AppendFormat("\t\t<Paragraph>Est</Paragraph>\r\n");
            sb.AppendFormat("\t</TableCell>\r\n");
            sb.AppendFormat("\t<TableCell ColumnSpan='2' Style='{{StaticResource ResourceKey=headerStyle}}'>\r\n");
            sb.AppendFormat("\t\t<Paragraph>Measured</Paragraph>\r\n");
            sb.AppendFormat("\t</TableCell>\r\n");
            sb.AppendFormat("</TableRow>\r\n");
            sb.AppendFormat("<TableRow FontSize='7.0' BorderThickness='.5 .5 .5 .5' BorderBrush='Black'>\r\n");
            sb.AppendFormat("\t<TableCell/>\r\n");
            sb.AppendFormat("\t<TableCell/>\r\n");
            sb.AppendFormat("\t<TableCell/>\r\n");
            sb.AppendFormat("\t<TableCell/>\r\n");
            sb.AppendFormat("\t<TableCell TextAlignment='Right'><Paragraph>Voltage</Paragraph></TableCell>\r\n");
            sb.AppendFormat("\t<TableCell TextAlignment='Right'><Paragraph>Current</Paragraph></TableCell>\r\n");
            sb.AppendFormat("\t<TableCell TextAlignment='Right'><Paragraph>Current</Paragraph></TableCell>\r\n");
            sb.AppendFormat("\t<TableCell TextAlignment='Right'><Paragraph>Power</Paragraph></TableCell>\r\n");
            sb.AppendFormat("\t<TableCell TextAlignment='Right'><Paragraph>Current</Paragraph></TableCell>\r\n");
            sb.AppendFormat("\t<TableCell TextAlignment='Right'><Paragraph>Power</Paragraph></TableCell>\r\n");
            sb.AppendFormat("</TableRow>\r\n");
            sb.AppendFormat("</TableRowGroup>\r\n");
            sb.AppendFormat("<TableRowGroup>\r\n");

            // Add rows
            Total_Measured_Power = 0;
            Total_Measured_Current = 0;
            if (this.Tables.Regulators.ID_VDD != null) {
                Measure_Power_Add(sb, "VDD", "", "", p.VDD, p.IDD_VDD, this.Measure_Regulator(this.Tables.Regulators.ID_VDD.Value));
            }
            if (this.Tables.Regulators.ID_VDDA != null) {
                Measure_Power_Add(sb, "VDDA", "", "", p.VDDA, p.IDD_VDDA, this.Measure_Regulator(this.Tables.Regulators.ID_VDDA.Value));
            }
             
            foreach (var supply_index in design.Meta.Supply_Indexes()) {
                string reg_name = "VDDOa_" + supply_index.ToString();   // We only know VDDOa is used + the supply index. Better info can be obtained from device designer
                var outputs = from o in design.Config.Outputs where o.Supply_Index == supply_index select o;
                bool is_output_in_use = false;
                double estimate_statc_current = 0d;
                var freqs = new StringList();
                var modes = new StringList();
                double vddo = double.NaN;

                foreach (var o in outputs) {
                    if (o.Mode != ClockConfigMode.Disabled) {
                        is_output_in_use = true;
                        // The estimate for a supply is the sum of the IDDO values of its enabled
                        // outputs, looked up by output index.
                        estimate_statc_current += p.Outputs[o.Index].IDDO;
                        freqs.Add(o.Frequency.ToFreqString(RationalFraction.FormatMode.Normal, RationalFraction.Prefix.Mega, 6));
                        modes.Add(o.Format.Mode_String_Short);
                        vddo = o.Format.IO_Voltage;
                    }
                }

                if (!is_output_in_use) {
                    sb.AppendFormat("<TableRow> \r\n");
                    sb.AppendFormat("<TableCell ColumnSpan='2'> \r\n");
                    sb.AppendFormat("<Paragraph>{0}</Paragraph>\r\n", reg_name);
                    sb.AppendFormat("</TableCell>\r\n");
                    sb.AppendFormat("<TableCell ColumnSpan='10'> \r\n");
                    sb.AppendFormat("<Paragraph>Unused</Paragraph>\r\n");
                    sb.AppendFormat("</TableCell>\r\n");
                    sb.AppendFormat("</TableRow>\r\n");
                }
                else {
                    Measure_Power_Add(
                        sb,
                        reg_name,
                        freqs.ToCommaList("/"),
                        modes.ToCommaList("/"),
                        vddo,
                        estimate_statc_current,
                        this.Measure_Output_Regulator(supply_index));
                }
            }

            // The overall delta is not guarded like the per-row one. A zero estimated total
            // current makes this infinity or NaN, and it is printed as is.
            double d_current = 100d * (Total_Measured_Current - p.Total_Current) / p.Total_Current;

            // Total
            sb.AppendFormat("<TableRow FontSize='9.0' BorderThickness='.5 .5 .5 .5' BorderBrush='Black'>\r\n");
            sb.AppendFormat("<TableCell ColumnSpan='2' Style='{{StaticResource ResourceKey=headerStyle}}'>\r\n");
            sb.AppendFormat("<Paragraph>Total</Paragraph>");
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("<TableCell ColumnSpan='4'> \r\n");
            sb.AppendFormat("<Paragraph Style='{{StaticResource ResourceKey=headerStyle}}'>Current (mA)</Paragraph>\r\n");
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("<TableCell> \r\n");
            sb.AppendFormat("<Paragraph Style='{{StaticResource ResourceKey=headerStyle}}'>Power (mW)</Paragraph>\r\n");
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("<TableCell> \r\n");
            sb.AppendFormat("<Paragraph Style='{{StaticResource ResourceKey=headerStyle}}'>Current (mA)</Paragraph>\r\n");
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("<TableCell> \r\n");
            sb.AppendFormat("<Paragraph Style='{{StaticResource ResourceKey=headerStyle}}'>Power (mW)</Paragraph>\r\n");
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("<TableCell> \r\n");
            sb.AppendFormat("<Paragraph Style='{{StaticResource ResourceKey=headerStyle}}'>Delta %</Paragraph>\r\n");
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("</TableRow>\r\n");

            // Total Expected
            sb.AppendFormat("<TableRow> \r\n");
            sb.AppendFormat("<TableCell ColumnSpan='2'> \r\n");
            sb.AppendFormat("<Paragraph></Paragraph>\r\n");
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("<TableCell ColumnSpan='4'> \r\n");
            sb.AppendFormat("<Paragraph>{0}</Paragraph>\r\n", (p.Total_Current * 1000d).ToString("0.000"));
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("<TableCell> \r\n");
            sb.AppendFormat("<Paragraph>{0}</Paragraph>\r\n", (p.Total_Power * 1000d).ToString("0.000"));
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("<TableCell ColumnSpan='2'> \r\n");
            sb.AppendFormat("<Paragraph></Paragraph>\r\n");
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("</TableRow>\r\n");

            // Total Measured
            sb.AppendFormat("<TableRow> \r\n");
            sb.AppendFormat("<TableCell ColumnSpan='2'> \r\n");
            sb.AppendFormat("<Paragraph></Paragraph>\r\n");
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("<TableCell ColumnSpan='6'> \r\n");
            sb.AppendFormat("<Paragraph>{0}</Paragraph>\r\n", (Total_Measured_Current * 1000d).ToString("0.000"));
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("<TableCell> \r\n");
            sb.AppendFormat("<Paragraph>{0}</Paragraph>\r\n", (Total_Measured_Power * 1000d).ToString("0.000"));
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("<TableCell> \r\n");
            sb.AppendFormat("<Paragraph>{0}</Paragraph>\r\n", d_current);
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("</TableRow>\r\n");

            sb.AppendFormat("</TableRowGroup>\r\n");
            sb.AppendFormat("</Table>\r\n");
            sb.AppendFormat("</Paragraph>\r\n");
            sb.AppendFormat("</FlowDocument>\r\n");

            return sb.ToString();

        }
        
        public string Measure_And_Compare_Power(ISingleDeviceDesignWithPlan design) {
            return Measure_And_Compare_Power(design, new MeasureAndComparePowerOptions());
        }

        #region Static Add/Write Functions for Measure_Power

        /// <summary>
        /// Adds a row to the power table for a regulator that is not tied to any outputs
        /// </summary>
        /// <param name="name"></param>
        /// <param name="m"></param>
        /// <param name="pow"></param>
        private static void Measure_Power_Add(string name, RegulatorMeasurement m, PowerBase pow) {
            Measure_Power_Add(name, "", "", "", m, pow);
        }

        /// <summary>
        /// Adds a row to the power table reporting the result of a power measurement
        /// </summary>
        /// <param name="name"></param>
        /// <param name="freqs"></param>
        /// <param name="modes"></param>
        /// <param name="vddo"></param>
        /// <param name="m"></param>
        /// <param name="pow"></param>
        private static void Measure_Power_Add(string name, string freqs, string modes, string vddo, RegulatorMeasurement m, PowerBase pow) {
            // Power here is the regulator voltage times the current. It is recomputed from the
            // measurement instead of using m.Power. The cells follow the header's column order.
            pow.Add_Row(name, m.Voltage_Reg, m.Current, m.Voltage_Reg * m.Current, freqs, modes, vddo);
        }

        #endregion

        #endregion

        // Protected Methods

        #region Protected General Utility Methods

        /// <summary>
        /// Sets the mux signals for routing a specified voltage measurement signal into the MCU's ADC
        /// </summary>
        /// <param name="channel"></param>
        public void Set_Voltage_Mux(TVoltageMuxChannelID channel) {
            Run_And_Log_Void(this.Fast_Mode > 0 ? "" : string.Format("Set_Voltage_Mux: {0}", channel),

                () => {
                    // EVB_V1 contains multiple mux devices expanding from the MCU's small array of signals.
                    // To change these muxes, we need to issue I2C commands with the appropriate slave addresses for each device.

                    // Reset all muxes
                    foreach (TI2CDeviceID device_id in this.Tables.Voltage_Muxes.Values.Select(x => x.Device).Distinct()) {
                        this.I2C_Write(device_id, new byte[1]);
                    }

                    // The channel named "Open" only resets the muxes and selects nothing. That
                    // name is matched by text, so a channel enum must use exactly that spelling to
                    // mean "all off".
                    if (channel.ToString() == "Open") {
                        return;
                    }

                    // Set new mux
                    var voltageInfo = this.Tables.Voltage_Muxes[channel];
                    // Channel_Number is 1-based, and the written byte has a single bit set at
                    // position Channel_Number - 1. For example, channel 3 gives 0x04. A
                    // Channel_Number of 0 would give a negative bit index.
                    byte pin = Bits.Mask(voltageInfo.Channel_Number - 1);
                    this.I2C_Write(voltageInfo.Device, pin);
                });
        }

        /// <summary>
        /// Writes data to a named I2C device on the EVB
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="data"></param>
        public void I2C_Write(TI2CDeviceID deviceId, params byte[] data) {
            var info = this.Tables.Devices[deviceId];
            base.I2C_Write(info.Bus, info.Address, data);
        }

        /// <summary>
        /// Reads data from a named I2C device on the EVB
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="number_bytes_to_read"></param>
        /// <returns></returns>
        public byte[] I2C_Read(TI2CDeviceID deviceId, byte number_bytes_to_read) {
            var info = this.Tables.Devices[deviceId];
            return this.I2C_Read(info.Bus, info.Address, number_bytes_to_read);
        }

        /// <summary>
        /// Reads a register from a named I2C device on the EVB
        /// </summary>
        /// <param name="device_id"></param>
        /// <param name="command_or_register"></param>
        /// <param name="number_bytes_to_read"></param>
        /// <returns></returns>
        public byte[] I2C_Read_Register(TI2CDeviceID device_id, byte command_or_register, byte number_bytes_to_read) {
            var info = this.Tables.Devices[device_id];
            return this.MCU.I2C_Read_Register(info.Bus, info.Address, command_or_register, number_bytes_to_read);
        }

        /// <summary>
        /// Gets the display name of a regulator
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string Regulator_Name(TRegulatorID id) {
            return this.Tables.Regulators[id].Name;
        }

        /// <summary>
        /// Gets the display name of a voltage measurement channel
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public string Voltage_Channel_Name(TVoltageMuxChannelID channel) {
            return this.Tables.Voltage_Muxes[channel].Name;
        }

        /// <summary>
        /// Gets the time in ms that a regulator needs to settle after being turned on or off
        /// </summary>
        /// <param name="turned_on"></param>
        /// <returns></returns>
        public override int Regulator_Settle_Time(bool turned_on) {
            // Turning off waits 2500 ms and turning on waits 500 ms.
            if (!turned_on) {
                return 2500;
            }
            return 500;
        }

        #endregion

        #region Hardware-specific Methods

        /// <summary>
        /// Gets the board to use when the attached board cannot be identified.
        /// Child classes to implement behavior in the event this is not possible.
        /// </summary>
        protected virtual TBoardInfo Fallback_Board() {
            return Tables.Boards.First();
        }

        /// <summary>
        /// Attempts to read the device's board_id based on the hardware bits on the MCU.
        /// Child classes to implement behavior in the event this is not possible.
        /// </summary>
        /// <param name="board_id_code">The fallback board id code, if null will use hardware or always use attached board if only one defined.</param>
        protected virtual void Determine_Board(byte? board_id_code) {
            // The fallback board is taken before reading the ID, so it is available both when the
            // read throws and when the code matches no board. The default Fallback_Board uses
            // First(), which throws if Boards is empty rather than returning null.
            TBoardInfo default_board = this.Fallback_Board();
            try {
                if (!board_id_code.HasValue) {
                    board_id_code = this.Read_Board_ID();
                }
            }
            catch (Exception ex) {
                if (default_board != null) {
                    board_id_code = default_board.ID_Code;
                    Logger.HandleNonFatalException(ex, "The attached board could not be identified using MCU signals. Using default {0}", board_id_code);
                }
                else {
                    throw new TimingException("Unable to identify the attached board using MCU signals.  {0}", ex.XGetFullMessage());
                }
            }
            // When the ID read fails and there is no default board, an exception is thrown above.
            // This means board_id_code always has a value at this point.
            Board = this.Tables.Boards.Find(x => x.ID_Code == board_id_code.Value);
            if (Board == null) {
                if (default_board != null) {
                    Board = default_board;
                    Logger.Inform("Unrecognized board id code {0}. Using default {1}", board_id_code, Board.ID_Code);
                } else {
                    throw new TimingException("Unrecognized board id code {0}", board_id_code);
                }
            }
        }

        /// <summary>
        /// Configures IO expander devices to their on power-up settings
        /// </summary>
        protected void Configure_Expanders() {

            // Look for all IO expanders in the table of I2C devices
            foreach (TI2CDeviceID deviceId in this.Tables.Devices.Keys) {

                // Check if this I2C device is an IO expander
                if (Regex.IsMatch(deviceId.ToString(), "IO_Expander_")) {   // A port expander device should always be named IO_Expander_x

                    // Configure the I/O expander to output
                    Config_Output_Expander(deviceId);
                }
            }
        }

        /// <summary>
        /// Configures an IO expander to set all pins to be outputs.
        /// </summary>
        /// <param name="Dev"></param>
        private void Config_Output_Expander(TI2CDeviceID Dev) {
            if (this.Tables.Devices.ContainsKey(Dev)) {
                // Select Configuration Register for Port 0 and write all pins to be configured as
                // output for Port 0
                this.I2C_Write(Dev, 0x06, 0x00);

                // Select Configuration Register for Port 1 and write all pins to be configured as
                // output for Port 1
                this.I2C_Write(Dev, 0x07, 0x00);
            }
        }

        /// <summary>
        /// Reads the I/O signals for a given expander on a given port
        /// </summary>
        /// <param name="expander_num"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        protected byte Read_Expander_Signals_Raw(byte expander_num, byte port) {
            var expanderId = this.Expander_Device(expander_num);
            // 0x02-0x03 selects either port 0 or port 1
            // Reading the byte here is analogous to reading a port of GPIO
            return this.I2C_Read_Register(expanderId, (byte)(port + 0x02), 1)[0];
        }

        /// <summary>
        /// Writes the I/O signal for a given expander on a given port
        /// </summary>
        /// <param name="expander_num"></param>
        /// <param name="port"></param>
        /// <param name="mask"></param>
        public void Write_Expander_Signals_Raw(byte expander_num, byte port, byte mask) {
            var expanderId = this.Expander_Device(expander_num);
            // 0x02-0x03 selects either port 0 or port 1
            // Writing the byte here is analogous to writing to a port of GPIO
            this.I2C_Write(expanderId, (byte)(0x02 + port), mask);
        }

        /// <summary>
        /// Finds the I2C device ID for a named IO expander
        /// </summary>
        /// <param name="expander_num"></param>
        protected TI2CDeviceID Expander_Device(byte expander_num) {
            try {
                // The expander number is turned into an enum name such as IO_Expander_2. A number
                // with no matching member raises the "doesn't exist" exception, and the original
                // error is discarded.
                return MiscExtensions.ToEnum<TI2CDeviceID>("IO_Expander_" + expander_num.ToString());
            }
            catch {
                throw new Exception("IO expander doesn't exist on custom hardware");
            }
        }

        /// <summary>
        /// Adds a row to the flow document table for reporting the result of a power measurement
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="name"></param>
        /// <param name="freqs"></param>
        /// <param name="modes"></param>
        /// <param name="vddo"></param>
        /// <param name="expected_static_current"></param>
        /// <param name="m"></param>
        private void Measure_Power_Add(StringBuilder sb, string name, string freqs, string modes, double vddo, double expected_static_current, RegulatorMeasurement m) {
            Measure_Power_Add(sb, name, freqs, modes, vddo, expected_static_current, m.Voltage_Reg, m.Current);
        }

        private void Measure_Power_Add(StringBuilder sb, string name, string freqs, string modes, double vddo, double expected_static_current, double vreg, double current) {

            Logger.Debug("Measure_Power_Add: VDDO {0} Expected current {1}", UnitFormat.To_Voltage_String(vddo), UnitFormat.To_Current_String(expected_static_current));
            // The values are rounded to three decimals before power and delta are computed, so the
            // printed cells and the running totals agree with each other.
            expected_static_current = expected_static_current.FormatLine(3);
            current = current.FormatLine(3);
            vreg = vreg.FormatLine(3);
            Logger.Debug("Measure_Power_Add (rounded): VDDO {0} Expected current {1}", UnitFormat.To_Voltage_String(vddo), UnitFormat.To_Current_String(expected_static_current));

            double expected_power = expected_static_current * vddo;
            double measured_power = current * vreg;
            // When the estimate is zero this divides by zero and gives infinity or NaN. That case
            // is shown as "N/A" below.
            double percent_difference = 100d * (current - expected_static_current) / expected_static_current;

            // These totals accumulate across every row of a single Measure_And_Compare_Power call.
            // The caller must zero them first, otherwise earlier runs leak into the Total row.
            this.Total_Measured_Power += measured_power;
            this.Total_Measured_Current += current;

            // A zero estimate would otherwise print "Infinity%" or "NaN%".
            var d_current = double.IsInfinity(percent_difference) || double.IsNaN(percent_difference) ? "N/A" : string.Format("{0}%", percent_difference);  // Division by zero if the estimate is zero

            sb.AppendFormat("<TableRow> \r\n");
            sb.AppendFormat("<TableCell ColumnSpan='2'> \r\n");
            sb.AppendFormat("<Paragraph>{0}</Paragraph>\r\n", name);
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("<TableCell ColumnSpan='2'> \r\n");
            sb.AppendFormat("<Paragraph>{0}</Paragraph>\r\n", freqs);
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("<TableCell> \r\n");
            sb.AppendFormat("<Paragraph>{0}</Paragraph>\r\n", modes);
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("<TableCell> \r\n");
            sb.AppendFormat("<Paragraph>{0}</Paragraph>\r\n", vddo.ToString("0.00"));
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("<TableCell> \r\n");
            sb.AppendFormat("<Paragraph>{0}</Paragraph>\r\n", (expected_static_current * 1000d).ToString("0.000"));
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("<TableCell> \r\n");
            sb.AppendFormat("<Paragraph>{0}</Paragraph>\r\n", (expected_power * 1000d).ToString("0.000"));
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("<TableCell> \r\n");
            sb.AppendFormat("<Paragraph>{0}</Paragraph>\r\n", vreg.ToString("0.000"));
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("<TableCell> \r\n");
            sb.AppendFormat("<Paragraph>{0}</Paragraph>\r\n", (current * 1000d).ToString("0.000"));
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("<TableCell> \r\n");
            sb.AppendFormat("<Paragraph>{0}</Paragraph>\r\n", (measured_power * 1000d).ToString("0.000"));
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("<TableCell> \r\n");
            sb.AppendFormat("<Paragraph>{0}</Paragraph>\r\n", d_current);
            sb.AppendFormat("</TableCell>\r\n");
            sb.AppendFormat("</TableRow> \r\n");
        }

        /// <summary>
        /// Enables or disables a regulator according to the regulator architecture of the EVB
        /// </summary>
        /// <param name="reg"></param>
        /// <param name="enabled"></param>
        protected virtual void Do_Set_Voltage_Regulator_Enable(TRegulatorInfo reg, bool enabled) {
            switch (this.Regulator_Arch) {
                case RegulatorArchitecture.Expander_2Pin: {
                        // A regulator entry of another info type makes this cast return null, and
                        // the next line then throws NullReferenceException.
                        var enable = (reg as Expander2PinBasedRegulatorInfoBase).Enable_Expander;
                        bool state = enable.Active_High ? enabled : !enabled;
                        this.Set_Expander_Signal(enable.Number, enable.Port, enable.Pin, state);
                        return;
                    }
                case RegulatorArchitecture.Expander_3Pin: {
                        var enable = (reg as Expander3PinBasedRegulatorInfoBase).Enable_Expander;
                        bool state = enable.Active_High ? enabled : !enabled;
                        this.Set_Expander_Signal(enable.Number, enable.Port, enable.Pin, state);
                        return;
                    }
                case RegulatorArchitecture.MCU_GPIO: {
                        var enable = (reg as MCUGPIOBasedRegulatorInfo).Enable_GPIO;
                        bool state = enable.Active_High ? enabled : !enabled;
                        // Unlike the expander path, MCU pins are driven directly with no
                        // read-modify-write.
                        this.MCU.Set_GPO(enable.Port, enable.Pin, state);
                        return;
                    }
                case RegulatorArchitecture.Custom:
                    throw new Exception("Custom regulator architectures must override this method");
                default:
                    throw new Exception("Unsupported regulator architecture");
            }
        }

        /// <summary>
        /// Reads whether a regulator is enabled according to the regulator architecture of the EVB
        /// </summary>
        /// <param name="reg"></param>
        /// <returns></returns>
        protected virtual bool Do_Read_Voltage_Regulator_Enable(TRegulatorInfo reg) {
            switch (this.Regulator_Arch) {
                case RegulatorArchitecture.Expander_2Pin: {
                        var enable = (reg as Expander2PinBasedRegulatorInfoBase).Enable_Expander;
                        SignalState state = this.Read_Expander_Signal(enable.Number, enable.Port, enable.Pin);
                        if (!enable.Active_High) {
                            return state == SignalState.Logic0;
                        }
                        return state == SignalState.Logic1;
                    }
                case RegulatorArchitecture.Expander_3Pin: {
                        var enable = (reg as Expander3PinBasedRegulatorInfoBase).Enable_Expander;
                        SignalState state = this.Read_Expander_Signal(enable.Number, enable.Port, enable.Pin);
                        if (!enable.Active_High) {
                            return state == SignalState.Logic0;
                        }
                        return state == SignalState.Logic1;
                    }
                case RegulatorArchitecture.MCU_GPIO: {
                        var enable = (reg as MCUGPIOBasedRegulatorInfo).Enable_GPIO;
                        SignalState state = this.MCU.Read_GPI(enable.Port, enable.Pin);
                        if (!enable.Active_High) {
                            return state == SignalState.Logic0;
                        }
                        return state == SignalState.Logic1;
                    }
                case RegulatorArchitecture.Custom:
                    throw new Exception("Custom regulator architectures must override this method");
                default:
                    throw new Exception("Unsupported regulator architecture");
            }
        }

        /// <summary>
        /// Reutrns true if the measurement channel is supported
        /// </summary>
        /// <param name="channel_id"></param>
        /// <returns></returns>
        protected virtual bool Voltage_Channel_Is_Supported(TVoltageMuxChannelID channel_id) {
            // Channels whose enum name contains "N_A" mark wiring that is absent. These channels
            // are reported as NaN instead of being measured.
            return !channel_id.ToString().Contains("N_A");
        }

        /// <summary>
        /// The scheme for measuring regulator output current and power when the EVB2 hardware clamps the regulator output using its 2 chained IO expanders
        /// </summary>
        /// <param name="regulator_id"></param>
        /// <param name="pin_channel_id"></param>
        /// <param name="reg_channel_id"></param>
        /// <param name="divide"></param>
        /// <param name="ibias"></param>
        /// <returns></returns>
        protected virtual RegulatorMeasurement Measure_Regulator_2pin_Scheme(TRegulatorID regulator_id, TVoltageMuxChannelID pin_channel_id, TVoltageMuxChannelID reg_channel_id, double divide, double ibias) {
            double vreg = this.Voltage_Channel_Is_Supported(reg_channel_id) ? this.Measure_Voltage(reg_channel_id) : double.NaN;
            double vpin = this.Voltage_Channel_Is_Supported(pin_channel_id) ? this.Measure_Voltage(pin_channel_id) : double.NaN;

            RegulatorMeasurement meas = new RegulatorMeasurement();
            meas.Voltage_Reg = vreg;
            meas.Voltage_Pin = vpin;
            // Current is the drop across the sense element divided by Divide, minus the Ibias
            // offset. For example, with vpin 3.35, vreg 3.30, Divide 0.5 and Ibias 0.002, the
            // result is 0.05 / 0.5 - 0.002 = 0.098 A. If either channel is unsupported its voltage
            // is NaN, so Current and Power become NaN.
            meas.Current = (((vpin - vreg) / divide) - ibias).FormatLine(3);
            meas.Power = (meas.Voltage_Reg * meas.Current).FormatLine(3);

            this.OnMeasuredRegulator(regulator_id, meas);

            return meas;
        }


        /// <summary>
        /// The scheme for measuring regulator output current and power when the EVB2 hardware clamps the regulator output using its two chained IO expanders
        /// </summary>
        /// <param name="regulator"></param>
        /// <param name="calc_components"></param>
        /// <returns></returns>
        protected virtual RegulatorMeasurement Measure_Regulator_2pin_Scheme(Expander2PinBasedRegulatorInfoBase regulator, CurrentCalcComponents calc_components) {
            return this.Measure_Regulator_2pin_Scheme(regulator.ID, regulator.Voltage_Pin_Channel_ID, regulator.Voltage_Reg_Channel_ID, calc_components.Divide, calc_components.Ibias);
        }

        /// <summary>
        /// The IBias/Divide/Resistors needed for calculating the current through a specific regulator
        /// </summary>
        /// <param name="reg_id"></param>
        /// <param name="voltage"></param>
        /// <returns></returns>
        /// <remarks>
        /// This needs to be an optional override in case certain regulators are not supported for current calculation.
        /// </remarks>
        protected virtual CurrentCalcComponents Current_Calc_Components(TRegulatorID reg_id, TRegulatorVoltageID? voltage) {
            // This throws by default, so boards that use current calculation must override it.
            // Leaving it unoverridden makes an unsupported regulator fail loudly.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the scaling factor for the level of divider between the regulator and the adc for the measured voltage 
        /// </summary>
        /// <param name="channel_id"></param>
        /// <returns></returns>
        protected virtual double Measure_Voltage_Scaler(TVoltageMuxChannelID channel_id) {
            throw new NotSupportedException();
        }

        #endregion

        #region Protected Hardware Specific Methods
        
        // This must run before the architecture-specific enable code, which dereferences the
        // enable info without checking it.
        protected void Validate_Has_Regulator_Enable(TRegulatorInfo reg) {
            if (!reg.Has_Enable_Control) {
                throw new ArgumentException("The '" + reg.Name + "' has no enable control");
            }
        }

        #endregion

    }
}
