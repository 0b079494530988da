/*
 * Switches board voltage regulators between 1.8, 2.5 and 3.3 V by driving select pins, on top of
 * the table-driven board base class. Each public call looks up the regulator's entry in
 * Tables.Regulators and handles fixed-voltage regulators itself. All other regulators go to the
 * virtual Do_ methods, which branch on Regulator_Arch to read or write pins on I/O expanders or
 * MCU GPIOs. The V overloads convert between voltage-ID enum members, their names and their
 * voltages in Tables.Regulator_Voltages, so pin patterns are chosen by voltage while callers work
 * in IDs. Measurement reads the current level first and feeds it into the current calculation for
 * two-pin expander boards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.QA;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    /// <summary>
    /// Abstract base that forwards every generic parameter unchanged to CommonCEVB1WithTables. The
    /// constraints tie the tables, regulator info and voltage-mux types to nested types of that
    /// same base instantiation.
    /// </summary>
    public abstract class CommonCEVB1WithTablesAndFourStateRegulators
        <TCEVB, TDesign, TTables,
        TBoardInfo,
        TI2CDeviceID, TRegulatorID, TRegulatorVoltageID, TRegulatorInfo, TRegulatorInfoDictionary, TVoltageMuxChannelID, TVoltageMuxInfo,
        TMCUSignalID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary>
        : CommonCEVB1WithTables<
            TCEVB, TDesign, TTables,
            TBoardInfo,
            TI2CDeviceID, TRegulatorID, TRegulatorVoltageID, TRegulatorInfo, TRegulatorInfoDictionary, TVoltageMuxChannelID, TVoltageMuxInfo,
            TMCUSignalID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary>
        where TDesign : ISingleDeviceDesign
        where TTables : CommonCEVB1WithTables
            <TCEVB, TDesign, TTables,
            TBoardInfo,
            TI2CDeviceID, TRegulatorID, TRegulatorVoltageID, TRegulatorInfo, TRegulatorInfoDictionary, TVoltageMuxChannelID, TVoltageMuxInfo,
            TMCUSignalID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary>.CEVBInfoTables

        where TBoardInfo : BoardInfoBase
        where TI2CDeviceID : struct
        where TRegulatorID : struct
        where TRegulatorVoltageID : struct
        where TRegulatorInfo : CommonCEVB1WithTables
            <TCEVB, TDesign, TTables,
            TBoardInfo,
            TI2CDeviceID, TRegulatorID, TRegulatorVoltageID, TRegulatorInfo, TRegulatorInfoDictionary, TVoltageMuxChannelID, TVoltageMuxInfo,
            TMCUSignalID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary>.RegulatorInfoBase, new()
        where TRegulatorInfoDictionary : CommonCEVB1WithTables
            <TCEVB, TDesign, TTables,
            TBoardInfo,
            TI2CDeviceID, TRegulatorID, TRegulatorVoltageID, TRegulatorInfo, TRegulatorInfoDictionary, TVoltageMuxChannelID, TVoltageMuxInfo,
            TMCUSignalID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary>.RegulatorInfoDictionaryBase

        where TVoltageMuxChannelID : struct
        where TVoltageMuxInfo : CommonCEVB1WithTables
            <TCEVB, TDesign, TTables,
            TBoardInfo,
            TI2CDeviceID, TRegulatorID, TRegulatorVoltageID, TRegulatorInfo, TRegulatorInfoDictionary, TVoltageMuxChannelID, TVoltageMuxInfo,
            TMCUSignalID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary>.VoltageMuxInfoBase, new()
        where TMCUSignalID : struct
        where TDUTSignalID : struct
        where TDUTSignal : DUTSignal<TDUTSignalID>, new()
        where TDUTSignalDictionary : DUTSignalDictionary<TDUTSignalID, TDUTSignal>
    {
        // The constructors add no state; each passes its MCU and/or part ID straight to the base
        // class.
        public CommonCEVB1WithTablesAndFourStateRegulators(CommonMCU1 mcu) : base(mcu)
        {
        }

        public CommonCEVB1WithTablesAndFourStateRegulators(CommonMCU1 mcu, Com.ValmeRix.Timing.Device.Misc.PartID part_id) : base(mcu, part_id)
        {
        }

        public CommonCEVB1WithTablesAndFourStateRegulators(Com.ValmeRix.Timing.Device.Misc.PartID part_id) : base(part_id)
        {
        }

        // Returns the regulator's current level as a voltage ID, or null when the select pins hold
        // a combination that maps to no level. Fixed-voltage regulators answer from their table
        // entry without any pin read; all others are decoded by Do_Read_Voltage_Level.
        public TRegulatorVoltageID? Read_Voltage_Level(TRegulatorID regulator_id)
        {
            // The call description is formatted only when Fast_Mode is zero or below; in fast mode
            // an empty string is passed, so the reflection lookup and the interpolation are
            // skipped.
            string message = (Fast_Mode <= 0) ? $"{MethodBase.GetCurrentMethod().Name}(regulator_id = {regulator_id})" : "";
            return Run_And_Log_And_Return(message, () =>
            {
                TRegulatorInfo reg = Tables.Regulators[regulator_id];
                if (reg.Is_Fixed_Voltage == true)
                {
                    if (reg.Fixed_Voltage_Level.HasValue == true)
                        return reg.Fixed_Voltage_Level;

                    // A regulator flagged as fixed but with no Fixed_Voltage_Level is a table
                    // configuration error, reported as an ArgumentException that names the
                    // regulator.
                    throw new System.ArgumentException(regulator_id.ToString() + " is specified as a fixed voltage, but no fixed voltage was specified.");
                }

                return Do_Read_Voltage_Level(reg);
            });
        }

        // Writes the select pins for the requested level and raises the change event. It then
        // optionally enables the regulator and waits for it to settle. Fixed-voltage regulators
        // are rejected before any pin is written.
        public override void Set_Voltage_Regulator_Level(TRegulatorID regulator_id, TRegulatorVoltageID voltage, bool enable_after_set = true, bool pause_for_settle_time = false)
        {
            string message = (Fast_Mode <= 0) ? $"{MethodBase.GetCurrentMethod().Name}(regulator_id = {regulator_id}, voltage = {voltage})" : "";
            Run_And_Log_Void(message, () =>
            {
                TRegulatorInfo reg = Tables.Regulators[regulator_id];
                if (reg.Is_Fixed_Voltage == true)
                {
                    throw new System.ArgumentException(regulator_id.ToString() + " is fixed voltage only.");
                }

                Do_Set_Voltage_Regulator_Level(reg, voltage);

                // The event is raised only after Do_Set_Voltage_Regulator_Level returns, and
                // before enable. If the pin write throws, no event is raised. The voltage it
                // carries is looked up in Tables.Regulator_Voltages from the same ID.
                this.OnRegulatorLevelChanged(new RegulatorLevelChangedEventArgs<TRegulatorID, TRegulatorVoltageID>
                {
                    Regulator_ID = regulator_id,
                    Voltage_ID = voltage,
                    Voltage = Tables.Regulator_Voltages[voltage].Voltage
                });

                // Enable follows the level write, so with enable_after_set the regulator is
                // switched on with its select pins already at the new level.
                if (enable_after_set == true)
                    Set_Voltage_Regulator_Enable(regulator_id, true, false);

                // The pause length comes from Regulator_Settle_Time(true); with both flags false
                // the method returns right after the event.
                if (pause_for_settle_time == true)
                    Pause(this.Regulator_Settle_Time(true));
            });
        }

        // Measurement is implemented only when the regulator table is an
        // Expander2PinBasedRegulatorInfoDictionaryBase; any other table type gets
        // NotSupportedException.
        public override RegulatorMeasurement Measure_Regulator(TRegulatorID regulator_id)
        {
            string message = (Fast_Mode <= 0) ? $"{MethodBase.GetCurrentMethod().Name}(regulator_id = {regulator_id})" : "";
            return Run_And_Log_And_Return(message, () =>
            {
                if (Tables.Regulators is Expander2PinBasedRegulatorInfoDictionaryBase)
                    return Measure_Regulator_2pin_Scheme(regulator_id);

                throw new System.NotSupportedException();
            });
        }

        // Converts the ID to volts with V(TRegulatorVoltageID), so the branches compare the exact
        // doubles stored in Tables.Regulator_Voltages, such as the 1.8, 2.5 and 3.3 added by
        // RegulatorVoltageDictionary. Any other voltage throws before a pin is written. reg must
        // be of the info type matching Regulator_Arch; otherwise the as cast yields null and the
        // field access throws.
        protected virtual void Do_Set_Voltage_Regulator_Level(TRegulatorInfo reg, TRegulatorVoltageID voltage_id)
        {
            double voltage = V(voltage_id);

            switch (this.Regulator_Arch)
            {
                case RegulatorArchitecture.Expander_2Pin:
                    {
                        RegulatorVoltageLevelExpanderInfo level_info = (reg as Expander2PinBasedRegulatorInfoBase).Level_Expander;

                        // The port is read first, so the byte written back is derived from the
                        // port's current contents and carries both select-pin updates in a single
                        // write.
                        byte raw = Read_Expander_Signals_Raw(level_info.Number, level_info.Port);

                        bool enable_2p5, enable_3p3;
                        // The flag for the target level's pin is false and the other is true: 2.5
                        // V gives 2p5 false and 3p3 true, 3.3 V gives the reverse. Both true means
                        // 1.8 V, and both false is never produced.
                        if (voltage == 2.5)
                        {
                            enable_2p5 = false;
                            enable_3p3 = true;
                        }
                        else if (voltage == 3.3)
                        {
                            enable_2p5 = true;
                            enable_3p3 = false;
                        }
                        else if (voltage == 1.8)
                        {
                            enable_2p5 = true;
                            enable_3p3 = true;
                        }
                        else
                            throw new Exception("Unrecognized voltage level.");

                        raw = raw.SB(level_info.Pin_2p5, enable_2p5);
                        raw = raw.SB(level_info.Pin_3p3, enable_3p3);

                        Write_Expander_Signals_Raw(level_info.Number, level_info.Port, raw);
                        break;
                    }
                // Each level has its own select pin, possibly on different expanders and ports.
                // The four ports of expanders 1 and 2 are read up front into raw. Numbers must
                // therefore be 1 or 2 and ports 0 or 1, or the dictionary lookups throw
                // KeyNotFoundException.
                case RegulatorArchitecture.Expander_3Pin:
                    {
                        RegulatorVoltageLevelMultiExpanderInfo level_info = (reg as Expander3PinBasedRegulatorInfoBase).Level_Expander;

                        bool enable_3p3, enable_2p5, enable_1p8;
                        // Updated bytes are stored back into raw before each write. When two
                        // select pins share a port, the second update therefore starts from the
                        // byte that already holds the first.
                        Dictionary<int, Dictionary<int, byte>> raw =  new Dictionary<int, Dictionary<int, byte>>(); //Indexed by expander address/number. Then port.
                        raw[1] = new Dictionary<int, byte>();
                        raw[2] = new Dictionary<int, byte>();
                        raw[1].Add(0, Read_Expander_Signals_Raw(1, 0));
                        raw[1].Add(1, Read_Expander_Signals_Raw(1, 1));
                        raw[2].Add(0, Read_Expander_Signals_Raw(2, 0));
                        raw[2].Add(1, Read_Expander_Signals_Raw(2, 1));

                        // Only the target level's flag is false and the other two are true; for
                        // example, 1.8 V gives 3p3 true, 2p5 true and 1p8 false.
                        if (voltage == 3.3)
                        {
                            enable_3p3 = false;
                            enable_2p5 = true;
                            enable_1p8 = true;
                        }
                        else if (voltage == 2.5)
                        {
                            enable_3p3 = true;
                            enable_2p5 = false;
                            enable_1p8 = true;
                        }
                        else if (voltage == 1.8)
                        {
                            enable_3p3 = true;
                            enable_2p5 = true;
                            enable_1p8 = false;
                        }
                        else
                            throw new Exception("Unrecognized voltage level.");

                        // The three pins are written one after another in 3.3, 2.5, 1.8 order,
                        // with one expander write per pin even when pins share a port.
                        raw[level_info.Number_3p3][level_info.Port_3p3] = raw[level_info.Number_3p3][level_info.Port_3p3].SB(level_info.Pin_3p3, enable_3p3);
                        Write_Expander_Signals_Raw(level_info.Number_3p3, level_info.Port_3p3, raw[level_info.Number_3p3][level_info.Port_3p3]);

                        raw[level_info.Number_2p5][level_info.Port_2p5] = raw[level_info.Number_2p5][level_info.Port_2p5].SB(level_info.Pin_2p5, enable_2p5);
                        Write_Expander_Signals_Raw(level_info.Number_2p5, level_info.Port_2p5, raw[level_info.Number_2p5][level_info.Port_2p5]);

                        raw[level_info.Number_1p8][level_info.Port_1p8] = raw[level_info.Number_1p8][level_info.Port_1p8].SB(level_info.Pin_1p8, enable_1p8);
                        Write_Expander_Signals_Raw(level_info.Number_1p8, level_info.Port_1p8, raw[level_info.Number_1p8][level_info.Port_1p8]);
                        break;
                    }
                // Uses the same flag pattern as the two-pin expander case, written as two separate
                // Set_GPO calls whose ports may differ.
                case RegulatorArchitecture.MCU_GPIO:
                    {
                        MCUGPIOBasedRegulatorVoltageLevelInfo level_info = (reg as MCUGPIOBasedRegulatorInfo).Level_GPIOs;

                        bool enable_2p5, enable_3p3;
                        if (voltage == 3.3)
                        {
                            enable_2p5 = true;
                            enable_3p3 = false;
                        }
                        else if (voltage == 2.5)
                        {
                            enable_2p5 = false;
                            enable_3p3 = true;
                        }
                        else if (voltage == 1.8)
                        {
                            enable_2p5 = true;
                            enable_3p3 = true;
                        }
                        else
                            throw new Exception("Unrecognized voltage level.");

                        MCU.Set_GPO(level_info.Port_2p5, level_info.Pin_2p5, enable_2p5);
                        MCU.Set_GPO(level_info.Port_3p3, level_info.Pin_3p3, enable_3p3);
                        break;
                    }
                // Boards with custom regulator control must override this method, because the base
                // throws for them.
                case RegulatorArchitecture.Custom:
                    throw new Exception("Abstract method should be overridden for custom regulator level setting.");
                default:
                    throw new Exception("Unhandled regulator architecture");
            }
        }

        // Decodes the select pins back to a voltage and maps it to an ID through V(double), which
        // throws if that voltage has no entry in Tables.Regulator_Voltages. Pin combinations that
        // no write produces return null.
        protected virtual TRegulatorVoltageID? Do_Read_Voltage_Level(TRegulatorInfo reg)
        {
            switch (Regulator_Arch)
            {
                case RegulatorArchitecture.Expander_2Pin:
                    {
                        RegulatorVoltageLevelExpanderInfo level_info = (reg as Expander2PinBasedRegulatorInfoBase).Level_Expander;

                        // Both select pins are taken from this single port read.
                        byte raw = Read_Expander_Signals_Raw(level_info.Number, level_info.Port);

                        bool enable_2p5 = raw.TB(level_info.Pin_2p5);
                        bool enable_3p3 = raw.TB(level_info.Pin_3p3);

                        // Decoding inverts the write pattern: 2p5 false with 3p3 true is 2.5 V,
                        // the reverse is 3.3 V, both true is 1.8 V and both false is null.
                        if ((enable_2p5 == false) && (enable_3p3 == true))
                            return V(2.5);
                        else if ((enable_2p5 == true) && (enable_3p3 == false))
                            return V(3.3);
                        else if ((enable_2p5 == true) && (enable_3p3 == true))
                            return V(1.8);
                        else
                            return null;
                    }
                case RegulatorArchitecture.Expander_3Pin:
                    {
                        RegulatorVoltageLevelMultiExpanderInfo level_info = (reg as Expander3PinBasedRegulatorInfoBase).Level_Expander;

                        // Unlike the write path, each pin's port is read on its own here, so
                        // expander numbers are not limited to 1 and 2.
                        byte raw_3p3 = Read_Expander_Signals_Raw(level_info.Number_3p3, level_info.Port_3p3);
                        byte raw_2p5 = Read_Expander_Signals_Raw(level_info.Number_2p5, level_info.Port_2p5);
                        byte raw_1p8 = Read_Expander_Signals_Raw(level_info.Number_1p8, level_info.Port_1p8);

                        bool enable_3p3 = raw_3p3.TB(level_info.Pin_3p3);
                        bool enable_2p5 = raw_2p5.TB(level_info.Pin_2p5);
                        bool enable_1p8 = raw_1p8.TB(level_info.Pin_1p8);

                        // Pins are checked in 3.3, 2.5, 1.8 order and the first false one wins, so
                        // if 3p3 and 2p5 both read false the result is 3.3 V. All true gives null.
                        if (enable_3p3 == false)
                            return V(3.3);
                        else if (enable_2p5 == false)
                            return V(2.5);
                        else if (enable_1p8 == false)
                            return V(1.8);
                        else
                            return null;
                    }
                case RegulatorArchitecture.MCU_GPIO:
                    {
                        MCUGPIOBasedRegulatorVoltageLevelInfo level_info = (reg as MCUGPIOBasedRegulatorInfo).Level_GPIOs;

                        // Any SignalState other than Logic0 or Logic1 on either pin falls through
                        // every branch below to null.
                        SignalState enable_2p5 = MCU.Read_GPI(level_info.Port_2p5, level_info.Pin_2p5);
                        SignalState enable_3p3 = MCU.Read_GPI(level_info.Port_3p3, level_info.Pin_3p3);

                        // Decoding mirrors the MCU GPIO write: the low pin selects the level, both
                        // high select 1.8 V.
                        if ((enable_3p3 == SignalState.Logic1) && (enable_2p5 == SignalState.Logic0))
                            return V(2.5);
                        else if ((enable_3p3 == SignalState.Logic0) && (enable_2p5 == SignalState.Logic1))
                            return V(3.3);
                        else if ((enable_3p3 == SignalState.Logic1) && (enable_2p5 == SignalState.Logic1))
                            return V(1.8);
                        else
                            return null;
                    }
                // Custom architectures must override this reader, because the base throws for
                // them.
                case RegulatorArchitecture.Custom:
                    throw new Exception("Abstract method should be overridden for custom regulator level reading.");
                default:
                    throw new Exception("Unhandled regulator architecture");
            }
        }

        // Resolves a TRegulatorVoltageID member by name. Any parse failure, whatever its type, is
        // replaced by a SiUsbXp.ArgumentException naming the enum type and the text. Being static,
        // it can be called from the nested RegulatorVoltageDictionary constructor without a board
        // instance.
        private static TRegulatorVoltageID V(string id)
        {
            try
            {
                return ParserUtilities.Parse_Enum<TRegulatorVoltageID>(id);
            }
            catch
            {
                throw new SiUsbXp.ArgumentException($"'{typeof(TRegulatorVoltageID).Name}' doesn't support {id}.");
            }
        }

        // Looks up a voltage through Tables.Regulator_Voltages.Find. A null result, for example
        // when asking for 5.0 V on a board without that entry, becomes an ArgumentException.
        private TRegulatorVoltageID V(double voltage)
        {
            CommonCEVB1WithTables<TCEVB, TDesign, TTables, TBoardInfo, TI2CDeviceID, TRegulatorID, TRegulatorVoltageID, TRegulatorInfo, TRegulatorInfoDictionary, TVoltageMuxChannelID, TVoltageMuxInfo, TMCUSignalID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary>.RegulatorVoltageInfo v = Tables.Regulator_Voltages.Find(voltage);
            if (v == null)
                throw new SiUsbXp.ArgumentException($"{voltage} V isn't a known regulator voltage configurable for this device.");

            return v.ID;
        }

        // Reverse lookup by a linear scan over the table values, returning the voltage of the
        // first entry whose ID matches. Equals is used because TRegulatorVoltageID is an
        // unconstrained struct, which has no == operator.
        private double V(TRegulatorVoltageID id)
        {
            var regulator_info = Tables.Regulator_Voltages.Values.FirstOrDefault(v => v.ID.Equals(id));
            if (regulator_info == null)
                throw new SiUsbXp.ArgumentException($"No regulator information exists for {id}.");

            return regulator_info.Voltage;
        }

        // Default voltage table holding the three levels the Do_ methods recognize.
        // TRegulatorVoltageID must define FIXED_1p8_V, FIXED_2p5_V and FIXED_3p3_V, or
        // construction throws through V(string).
        public class RegulatorVoltageDictionary : RegulatorVoltageDictionaryBase 
        {
            public RegulatorVoltageDictionary()
            {
                Add(V("FIXED_1p8_V"), 1.8, "Regulators set to 1.8 V");
                Add(V("FIXED_2p5_V"), 2.5, "Regulators set to 2.5 V");
                Add(V("FIXED_3p3_V"), 3.3, "Regulators set to 3.3 V");
            }
        }

        #region Expander and MCU GPIO based control

        // Fixed-voltage regulators skip the pin read and pass a null voltage ID to
        // Current_Calc_Components; others read their level first, which may also be null for an
        // undecodable pin state. The entry is then cast for the overload taking expander info; the
        // cast yields null if the entry is not an Expander2PinBasedRegulatorInfoBase.
        protected virtual RegulatorMeasurement Measure_Regulator_2pin_Scheme(TRegulatorID regulator_id)
        {
            var reg = this.Tables.Regulators[regulator_id];

            TRegulatorVoltageID? reg_voltage_id = null;
            if (false == reg.Is_Fixed_Voltage)
            {
                // This goes through the public Read_Voltage_Level, so its own
                // Run_And_Log_And_Return call runs nested inside the one in Measure_Regulator.
                reg_voltage_id = Read_Voltage_Level(regulator_id);
            }

            var components = Current_Calc_Components(regulator_id, reg_voltage_id);

            return Measure_Regulator_2pin_Scheme(reg as Expander2PinBasedRegulatorInfoBase, components);
        }
        #endregion
    }
}
