using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Common1;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    public abstract partial class CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo>
                        : CommonEVB1WithTables<TDesign, CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo>.InfoTables, CommonEEVB1.I2CDevice, CommonEEVB1.RegulatorID, CommonEEVB1.RegulatorVoltageID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary>, ICommonEEVB1
        where TDesign : ISingleDeviceDesign
        where TRegulatorID : struct 
        where TDUTSignalID : struct
        where TDUTSignal : DUTSignal<TDUTSignalID>, new()
        where TDUTSignalDictionary : DUTSignalDictionary<TDUTSignalID, TDUTSignal>, new ()
        where TDUTBoardInfo : CommonEEVB1.DUTBoardInfo
        where TDUTBoardList : CommonEEVB1.DUTBoardList<TDUTBoardInfo>, new()
        where TDUTBoardActualInfo : CommonEEVB1.DUTBoardActualInfo

    {
        #region helper methods

        /// <summary>
        /// Searches every pair of digipot codes for a divider whose output is within 5 mV of
        /// requested_vout. The output is 0.8 V times (1 + R1/R2), so equal codes give 1.6 V. If no
        /// pair qualifies, an exception is thrown rather than returning an approximate pair.
        /// </summary>
        public static CommonEEVB1.DigipotSolution Calculate_Nominal_Digipot_Resistors(double requested_vout) 
        {

            // The sweep stays between these codes at both ends. The byte loop counters below rely
            // on the upper bound staying below 255: at 255, r1++ would wrap to 0 and the loop
            // would never end.
            byte MIN_DIGIPOT = (byte)25;
            byte MAX_DIGIPOT_MEASURED = (byte)230;

            List<CommonEEVB1.DigipotSolution> sols = new List<CommonEEVB1.DigipotSolution>();
            // assume 10k digipot for computational simplicity, for I2C we will ignore temp coefs anyway.
            for (byte r1 = MIN_DIGIPOT; r1 <= MAX_DIGIPOT_MEASURED; r1++)
            {
                // This uses integer arithmetic before the result is converted to double, so the
                // resistance is truncated to whole ohms. For example, code 25 gives 250000 / 256 =
                // 976, not 976.56, and code 128 gives exactly 5000.
                double r1_res = r1 * 10000 / 256;

                for (byte r2 = MIN_DIGIPOT; r2 <= MAX_DIGIPOT_MEASURED; r2++)
                {
                    double r2_res = r2 * 10000 / 256;
                    // The reference voltage is 0.8 V. With r1 = 100 (3906) and r2 = 50 (1953), the
                    // ratio is 2, so v = 0.8 × 3 = 2.4 V.
                    double v = 0.8 * (1d + r1_res / r2_res);
                    CommonEEVB1.DigipotSolution sol = new CommonEEVB1.DigipotSolution(requested_vout, v, r1, r2);
    
                    // Pairs whose Error is above 0.005 are dropped. Only pairs within tolerance
                    // reach the sort below.
                    if (sol.Error > 0.005)
                        continue;
                    sols.Add(sol);
                }
            }
            // An empty list means no pair in the sweep came within tolerance of the request, so
            // the caller gets an exception instead of a setting.
            if (sols.Count == 0)
                throw new Exception("Unable to calculate digipot resistor using a sweep of " + MIN_DIGIPOT.ToString() + " to " + MAX_DIGIPOT_MEASURED.ToString() + " at " + (0.005*1000).ToString() + "mv step and +/-" + (0.005*1000).ToString() );

        

            // Solutions are ranked by Normalized_Dif, highest first, and ties go to the smaller
            // Error. First() is safe here because the empty case has already thrown.
            var sol_sorted = sols.OrderByDescending(x => x.Normalized_Dif).ThenBy(x => x.Error);

            return sol_sorted.First();
        }

        #endregion

        #region ADC 

        public int Read_ADC(CommonEEVB1.ADCChannel channel)
        {
            // When Fast_Mode is above zero, the log text is left empty so that no string is built
            // on the fast path. The same pattern is used throughout this class.
            string info = Fast_Mode > 0 ? "" : "channel=" + channel.ToString();
            return Run_And_Log_And_Return<short>(info, () => unchecked((short)Raw_Read_ADC(channel)));
        }
        #endregion

        #region Analog Pin Sense


        /// <summary>
        /// Read one analog DUT pin back to the host.
        /// The analog DUT pin can come from two possible signal mapping tables.
        /// A pin can be attached to two possible signal pairs (+/-) each 
        /// of which can be read using ADC channel +, ADC channel -
        /// And the voltages of the two channels can be subtracted to increase
        /// measurement accuracy.  
        /// This function does not directly support the mode that reads the pin
        /// at the SOURCE terminal.
        /// port_index and pin_index must be specified instead of just pin
        /// because some pins belong to two ports.
        /// </summary>
        /// <param name="port_index"></param>
        /// <param name="pin_index"></param>
        /// <param name="num_samples"></param>
        /// <returns></returns>
        public uint Read_ADC(byte port_index, byte pin_index, byte num_samples)
        {
            string info = Fast_Mode > 0 ? "" : "port=" + port_index.ToString() + " pin=" + pin_index.ToString() + " num_samples=" + num_samples.ToString();

            // A pin that appears in the DUT signal table must be read through its signal and not
            // by raw port and pin. Finding any mapping here is treated as a table conflict.
            TDUTSignal signal_mapping = Tables.DUT_Signals.Values.FirstOrDefault(x => x.MCU_Port_Index == port_index && x.MCU_Bit_Index == pin_index);
            if (signal_mapping != null)
                throw new A.GeneralException("port={0}, pin={1}, is declared to be {2}, so you cannot read it with this method. Table error. Conflict.", port_index, pin_index, signal_mapping.ID);

            return Run_And_Log_And_Return<uint>(info, () =>  
            {
                     return MCU.Read_ADC(port_index, pin_index, num_samples);
            });
        }


        #endregion

        #region measurements

        /// <summary>
        /// Measures internal voltage of EVB via simulated VSENSE path
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public double Measure_Internal_Voltage(CommonEEVB1.VoltageMuxChannel channel)
        {
            // This rejects channels that the board's voltage mux table does not list, before
            // anything is sent to the device.
            if (!Tables.Voltage_Muxes.ContainsKey(channel))
                throw new NotSupportedException("Specified Voltage Mux = " + channel.ToString() + " is not supported on this platform.");

            string info = Fast_Mode > 0 ? "" : "channel=" + channel.ToString();
            return Run_And_Log_And_Return<double>(info, () =>
                {
                    return Measure_Internal_Voltage_With_Mux(channel);
                });
        }

#if false // repeated: built from CommonEEVB1.DigipotsMuxesAndCalibration.cs (its sense channel; this one went round through Measure_Regulator_Voltage back to itself)
        /// <summary>
        /// Measures internal voltage of EVB
        /// </summary>
        /// <param name="regulator_id"></param>
        /// <returns></returns>
        public double Measure_Internal_Voltage(CommonEEVB1.RegulatorID regulator_id)
        {
            // This simply forwards to Measure_Regulator_Voltage, so both names log and measure
            // identically.
            return Measure_Regulator_Voltage(regulator_id);
        }
#endif

        /// <summary>
        /// Measures voltage of specified regulator
        /// </summary>
        /// <param name="regulator"></param>
        /// <returns></returns>
        public double Measure_Regulator_Voltage(CommonEEVB1.RegulatorID regulator)
        {
            string info = "reg = " + Regulator_Label(regulator);
            return Run_And_Log_And_Return<double>(info, () =>
            {
                // Calling Value on the mapped ID throws InvalidOperationException when the board
                // does not map this regulator. Unmapped regulators therefore fail here instead of
                // reading some other channel.
                var ch = Map_Regulator_ID(regulator);
                return Measure_Internal_Voltage(ch.Value);
            });
        }

        /// <summary>
        /// Measure Regulator external voltage
        /// Loop0 = JTAG OUT SDO 5V
        /// Loop3 = VRF OUT VOUT
        /// </summary>
        /// <returns></returns>
        public double Measure_External_Voltage()
        {
            return Run_And_Log_And_Return<double>("voltage_mux=External", () =>
            {
                return Read_External_Voltage();
            });
        }


        /// <summary>
        /// Measure Regulator current
        /// Loop1 = V33  output of 3v3a loop1
        /// Loop2 = VRF  output of PIC32 loop2
        /// Loop4 = VIO  output of USBXpress loop4
        /// Loop5 = VIO  output of OTG loop5
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public double Measure_Internal_Current(CommonEEVB1.CurrentMuxChannel channel)
        {
            string info = Fast_Mode > 0 ? "" : "channel=" + channel.ToString();

            return Run_And_Log_And_Return<double>(info, () =>
            {
                return Measure_Internal_Current_With_Mux(channel);
            });
        }

#if false // repeated: built from CommonEEVB1.DigipotsMuxesAndCalibration.cs (its sense channel; this one went round through Measure_Regulator_Current back to itself)
        public double Measure_Internal_Current(CommonEEVB1.RegulatorID regulator_id)
        {
            return Measure_Regulator_Current(regulator_id);
        }
#endif

        /// <summary>
        /// Measures current of specified regulator
        /// </summary>
        /// <param name="regulator"></param>
        /// <returns></returns>
        public double Measure_Regulator_Current(CommonEEVB1.RegulatorID regulator)
        {
            string info = "reg = " + Regulator_Label(regulator);
            return Run_And_Log_And_Return<double>(info, () =>
            {
                var ch = Map_Regulator_ID(regulator);
                return Measure_Internal_Current(ch.Value);
            });
        }

        /// <summary>
        /// Measure USB External current.
        /// Use Loop3 VRF OUT IOUT
        /// USB current measure is difficult because EVB has mostly diodes.
        /// Therefore you must provide a jumper that connects the USB 5V power
        /// to VRF, a 'sense' path that allows ADC20 to measure whole board current.
        /// 
        /// usb_sense_jumper_on - if not set, then return the bogus current that normally reads back on IOUT.
        /// The bogus current is every close to zero, but it's just noise, and floating so it's useless as of now.
        /// </summary>
        /// <returns></returns>
        public double Measure_External_Current(bool usb_sense_jumper_on = false)
        {

            return Run_And_Log_And_Return<double>("voltage_mux=External", () =>
            {
                // External current is read with the current mux left Off.
                return Measure_With_Current_Mux(new CurrentMuxMeasurement { Channel = CommonEEVB1.CurrentMuxChannel.Off, ADC_Channel = CommonEEVB1.ADCChannel.ExternalCurrent, Gain_Offset_Loc = CommonEEVB1.ADCGainOffsetEepromLoc.ExternalCurrent });
            });
        }

        #endregion

        #region setup

#if false // repeated: built from CommonEEVB1.DigipotsMuxesAndCalibration.cs (over the board's I2C muxes; the MCU command this one sends is not in the code)
        public void Set_Voltage_Mux(CommonEEVB1.VoltageMuxChannel channel)
        {
            string info = Fast_Mode > 0 ? "" : "channel=" + channel.ToString();
            Run_And_Log_Void(info, () => Device.Talk(new CommonEEVB1.M_Set_Voltage_Mux(channel)));

        }
#endif
#if false // repeated: built from CommonEEVB1.DigipotsMuxesAndCalibration.cs (over the board's I2C muxes; the MCU command this one sends is not in the code)
        public void Set_Current_Mux(CommonEEVB1.CurrentMuxChannel channel)
        {
            string info = Fast_Mode > 0 ? "" : "channel=" + channel.ToString();
            Run_And_Log_Void(info, () => Device.Talk(new CommonEEVB1.M_Set_Current_Mux(channel)));
        }
#endif
#if false // repeated: built from CommonEEVB1.DigipotsMuxesAndCalibration.cs (over the board's I2C muxes; the MCU command this one sends is not in the code)
        public void Set_Instrument_Amplifier_Mux(CommonEEVB1.InstrumentAmplifierMuxChannel channel)
        {
            string info = Fast_Mode > 0 ? "" : "channel=" + channel.ToString();
            Run_And_Log_Void(info, () => Device.Talk(new CommonEEVB1.M_Set_Instrument_Amplifier_Mux(channel)));
        }
#endif

        public CommonEEVB1.RegulatorVoltageID? Read_Voltage_Level(CommonEEVB1.RegulatorID regulator_id)
        {
            // The digipot is read back once and then compared against every voltage entry in the
            // table.
            CommonEEVB1.DigipotResistors digipot_reg = Read_Voltage_Regulator_Digipot(regulator_id);

            foreach (CommonEEVB1.RegulatorVoltageInfo v in Tables.Regulator_Voltages.Values)
            {
                // adjusting for offsets
                CommonEEVB1.DigipotOffsets digipot_offsets = Read_Eeprom_Digipot_Offset(regulator_id, v.ID);
                // Table codes are shifted by the per-regulator offsets stored in EEPROM before
                // comparing. A raw match without the offsets would not identify the level. The
                // EEPROM is read once per table entry.
                int r1 = v.R1 + digipot_offsets.R1;
                int r2 = v.R2 + digipot_offsets.R2;
                // The first entry whose adjusted pair matches exactly is returned, in the
                // dictionary's enumeration order. If nothing matches, the result is null rather
                // than an exception.
                if (r1 == digipot_reg.R1 && r2 == digipot_reg.R2)
                    return v.ID;
            }
            return null;
        }

        public void Calibrate_Regulators()
        {
            string info = "";
            Run_And_Log_Void(info, () =>
            {
                // Every regulator listed in the table is calibrated, whether or not
                // Map_Regulator_ID maps it.
                foreach (CommonEEVB1.RegulatorID id in Tables.Regulators.Keys)
                {
                    Calibrate_Regulator(id);
                }
            });
        }
        /// <summary>
        /// This calibration procedure may not be appropriate, and this method
        /// will eventually be removed in favor of a more refined approach.
        /// </summary>
        /// <param name="regulator_id"></param>
        public void Calibrate_Regulator(CommonEEVB1.RegulatorID regulator_id)
        {
            string info = Fast_Mode > 0 ? "" : "regulator_id=" + regulator_id.ToString();
            Run_And_Log_Void(info, () =>
            {
                // Each tabled level is calibrated and its digipot offsets written to the EEPROM.
                Calibrate_Regulators(regulator_id);
            });
        }

#if false // repeated: built from CommonEEVB1.DigipotsMuxesAndCalibration.cs (its body; this one is empty)
        public void Calibrate_Regulator(CommonEEVB1.RegulatorID regulator_id, CommonEEVB1.RegulatorVoltageID voltage_id)
        {
            CommonEEVB1.RegulatorInfo r = Tables.Regulators[regulator_id];
            CommonEEVB1.RegulatorVoltageInfo v = Tables.Regulator_Voltages[voltage_id];
            string info = Fast_Mode > 0 ? "" : "regulator_id=" + regulator_id.ToString() + " voltage=" + v.Voltage.ToString();
            Run_And_Log_Void(info, () =>
            {
            });
        }
#endif

        #endregion

        #region I2C
        public void I2C_Write(CommonEEVB1.I2CDevice deviceId, params byte[] data)
        {
            // An unknown deviceId throws KeyNotFoundException from the device table before any bus
            // traffic.
            var device = Tables.Devices[deviceId];
            base.I2C_Write(device.Bus, device.Address, data);
        }

        public byte[] I2C_Read(CommonEEVB1.I2CDevice deviceId, byte number_bytes_to_read)
        {
            var device = Tables.Devices[deviceId];
            // This resolves the logical device to its bus and address and then uses the
            // address-based overload.
            return I2C_Read(device.Bus, device.Address, number_bytes_to_read);
        }

        public byte[] I2C_Read_Register(CommonEEVB1.I2CDevice device_id, byte command_or_register, byte number_bytes_to_read)
        {
            var i = Tables.Devices[device_id];
            // The register read goes straight to MCU with the bus and address looked up from the
            // device table.
            return MCU.I2C_Read_Register(i.Bus, i.Address, command_or_register, number_bytes_to_read);
        }
        #endregion

        #region Generic Regulator IDs 

        /// <summary>
        /// Regulator map from board's custom type to the 'well-known'  CommonEVB1
        /// RegulatorID enumerator.
        /// This virtual method will return a 
        /// null nullable if your board does not map this regulator.
        /// </summary>
        /// <param name="custom_id"></param>
        /// <returns></returns>
        public virtual CommonEEVB1.RegulatorID? Map_Regulator_ID(TRegulatorID custom_id)
        {
            // Mapping works by enum name. A custom ID maps only if a RegulatorID member has the
            // same name; otherwise the result is null.
            return A.GeneralUtils.TryParseEnum<CommonEEVB1.RegulatorID>(custom_id.ToString());
        }


        public virtual TRegulatorID? Map_Regulator_ID(CommonEEVB1.RegulatorID common_id)
        {

            // This is the reverse name-based mapping. It returns null when the board enum has no
            // member named like the common ID.
            return A.GeneralUtils.TryParseEnum<TRegulatorID>(common_id.ToString());
        }

        /// <summary>
        /// Related ID label to the given CommonEVB1.RegulatorID in the board-specific
        /// enum 
        /// Uses the complementary Map_Regulator_ID mehod above.
        /// Override this method as well if your board does not have regulators.
        /// </summary>
        /// <param name="regulator_id"></param>
        /// <returns></returns>
        public virtual string Regulator_Label(CommonEEVB1.RegulatorID regulator_id)
        {
            // When the board enum has a matching member, its name is used as the label. Otherwise
            // the common ID's name is used, so this method never returns null.
            TRegulatorID? trid = Map_Regulator_ID(regulator_id);
            if (trid != null)
                return trid.ToString();
            return regulator_id.ToString();
        }

        /// <summary>
        /// Use by loop indep objects. If the regulator ID is valid according
        /// to the specific board's definition then true is returned.
        /// Override in board-specific driver class if you do not want this
        /// virtual function to do this.
        /// device to program and 
        /// </summary>
        /// <param name="regulator_id"></param>
        /// <returns></returns>
        public virtual bool Is_Regulator_Used(CommonEEVB1.RegulatorID regulator_id)
        {
            // A regulator counts as used exactly when its name exists in the board enum.
            return Map_Regulator_ID(regulator_id).HasValue;

        }

        /// <summary>
        /// Use by loop specific objects. If the regulator ID is valid according
        /// to the specific board's definition then true is returned.
        /// Override in board-specific driver class if you do not want this
        /// virtual function to do this.
        /// device to program and 
        /// </summary>
        /// <param name="regulator_id"></param>
        /// <returns></returns>

        public virtual bool Is_Regulator_Used(TRegulatorID regulator_id)
        {
            return Map_Regulator_ID(regulator_id).HasValue;
        }

        /// <summary>
        /// Virtual Regulator_ID mapping version of Set_Voltage_Regulator_Level.
        /// The specifict regulator_id must be defined on the board or an exception is thrown.
        /// Note that some boards may not have any regulators in which case this method will throw
        /// an exception unless overridden.
        /// </summary>
        /// <param name="regulator_id"></param>
        /// <param name="voltage"></param>
        /// <param name="enable_after_set"></param>
        /// <param name="pause_for_settle_time"></param>
        public virtual void Set_Voltage_Regulator_Level(TRegulatorID regulator_id, CommonEEVB1.RegulatorVoltageID voltage, bool enable_after_set = true, bool pause_for_settle_time = false)
        {
            // Do_Map_Regulator_ID converts the board ID to the common ID. All of the wrappers
            // below depend on it for the unmapped-ID exception described in their summaries.
            Set_Voltage_Regulator_Level(Do_Map_Regulator_ID(regulator_id), voltage, enable_after_set, pause_for_settle_time);
        }

        /// <summary>
        /// Virtual Regulator_ID mapping version of Set_Voltage_Regulator_Level.
        /// The specifict regulator_id must be defined on the board or an exception is thrown.
        /// Note that some boards may not have any regulators in which case this method will throw
        /// an exception unless overridden.
        /// </summary>
        /// <param name="regulator_id"></param>
        /// <param name="voltage"></param>
        /// <param name="enable_after_set"></param>
        /// <param name="pause_for_settle_time"></param>
        public virtual void Set_Voltage_Regulator_Level(TRegulatorID regulator_id, double voltage, bool enable_after_set = true, bool pause_for_settle_time = false)
        {
            Set_Voltage_Regulator_Level(Do_Map_Regulator_ID(regulator_id), voltage, enable_after_set, pause_for_settle_time);
        }

        /// <summary>
        /// Virtual Regulator_ID mapping version of Set_Voltage_Regulator_Digipot.
        /// The specifict regulator_id must be defined on the board or an exception is thrown.
        /// Note that some boards may not have any regulators in which case this method will throw
        /// an exception unless overridden.
        /// </summary>

        /// <param name="regulator_id"></param>
        /// <param name="r"></param>
        public virtual void Set_Voltage_Regulator_Digipot(TRegulatorID regulator_id, CommonEEVB1.DigipotResistors r)
        {
            Set_Voltage_Regulator_Digipot(Do_Map_Regulator_ID(regulator_id), r);
        }

        /// <summary>
        /// Virtual Regulator_ID mapping version of Set_Voltage_Regulator_Digipot.
        /// The specifict regulator_id must be defined on the board or an exception is thrown.
        /// Note that some boards may not have any regulators in which case this method will throw
        /// an exception unless overridden.
        /// </summary>
        /// <param name="regulator_id"></param>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        public virtual void Set_Voltage_Regulator_Digipot(TRegulatorID regulator_id, byte r1, byte r2, int delay_after_write = 0)
        {
            Set_Voltage_Regulator_Digipot(Do_Map_Regulator_ID(regulator_id), r1, r2, delay_after_write);
        }

        /// <summary>
        /// Virtual Regulator_ID mapping version of Read_Voltage_Regulator_Digipot.
        /// The specifict regulator_id must be defined on the board or an exception is thrown.
        /// Note that some boards may not have any regulators in which case this method will throw
        /// an exception unless overridden.
        /// </summary>
        /// <param name="regulator_id"></param>
        /// <returns></returns>
        public virtual CommonEEVB1.DigipotResistors Read_Voltage_Regulator_Digipot(TRegulatorID regulator_id)
        {
            return Read_Voltage_Regulator_Digipot(Do_Map_Regulator_ID(regulator_id));
        }

        /// <summary>
        /// Virtual Regulator_ID mapping version of Write_Regulator_Level_And_Enable_To_Non_Volatile_Memory
        /// The specifict regulator_id must be defined on the board or an exception is thrown.
        /// Note that some boards may not have any regulators in which case this method will throw
        /// an exception unless overridden.
        /// </summary>
        /// <param name="regulator_id"></param>
        public virtual void Write_Regulator_Level_And_Enable_To_Non_Volatile_Memory(TRegulatorID regulator_id)
        {
            Write_Regulator_Level_And_Enable_To_Non_Volatile_Memory(Do_Map_Regulator_ID(regulator_id));
        }
        /// <summary>
        /// Virtual Regulator_ID mapping version of Measure_Internal_Voltage
        /// The specifict regulator_id must be defined on the board or an exception is thrown.
        /// Note that some boards may not have any regulators in which case this method will throw
        /// an exception unless overridden.
        /// </summary>
        /// <param name="regulator_id"></param>
        /// <returns></returns>
        public virtual double Measure_Internal_Voltage(TRegulatorID regulator_id)
        {
            return Measure_Internal_Voltage(Do_Map_Regulator_ID(regulator_id));
        }

        /// <summary>
        /// Virtual Regulator_ID mapping version of Measure_Internal_Current
        /// The specifict regulator_id must be defined on the board or an exception is thrown.
        /// Note that some boards may not have any regulators in which case this method will throw
        /// an exception unless overridden.
        /// </summary>
        /// <param name="regulator_id"></param>
        /// <returns></returns>
        public virtual double Measure_Internal_Current(TRegulatorID regulator_id)
        {
            return Measure_Internal_Current(Do_Map_Regulator_ID(regulator_id));
        }

        /// <summary>
        /// Virtual Regulator_ID mapping version of Measure_Regulator_Voltage
        /// The specifict regulator_id must be defined on the board or an exception is thrown.
        /// Note that some boards may not have any regulators in which case this method will throw
        /// an exception unless overridden.
        /// </summary>
        /// <param name="regulator_id"></param>
        /// <returns></returns>
        public virtual double Measure_Regulator_Voltage(TRegulatorID regulator_id)
        {
            return Measure_Regulator_Voltage(Do_Map_Regulator_ID(regulator_id));
        }

        /// <summary>
        /// Virtual Regulator_ID mapping version of Measure_Regulator_Current
        /// The specifict regulator_id must be defined on the board or an exception is thrown.
        /// Note that some boards may not have any regulators in which case this method will throw
        /// an exception unless overridden.
        /// </summary>
        /// <param name="regulator_id"></param>
        /// <returns></returns>
        public virtual double Measure_Regulator_Current(TRegulatorID regulator_id)
        {
            return Measure_Regulator_Current(Do_Map_Regulator_ID(regulator_id));
        }

        /// <summary>
        /// Virtual Regulator_ID mapping version of Set_Voltage_Regulator_Enable
        /// The specifict regulator_id must be defined on the board or an exception is thrown.
        /// Note that some boards may not have any regulators in which case this method will throw
        /// an exception unless overridden.
        /// </summary>
        /// <param name="regulator_id"></param>
        /// <param name="enabled"></param>
        /// <param name="pause_for_settle_time"></param>
        public virtual void Set_Voltage_Regulator_Enable(TRegulatorID regulator_id, bool enabled, bool pause_for_settle_time = false)
        {
            Set_Voltage_Regulator_Enable(Do_Map_Regulator_ID(regulator_id), enabled, pause_for_settle_time);
        }

        /// <summary>
        /// Virtual Regulator_ID mapping version of Read_Voltage_Regulator_Enable
        /// The specifict regulator_id must be defined on the board or an exception is thrown.
        /// Note that some boards may not have any regulators in which case this method will throw
        /// an exception unless overridden.
        /// </summary>
        /// <param name="regulator_id"></param>
        /// <returns></returns>
        public virtual bool Read_Voltage_Regulator_Enable(TRegulatorID regulator_id)
        {
            return Read_Voltage_Regulator_Enable(Do_Map_Regulator_ID(regulator_id));
        }


        public virtual CommonEEVB1.RegulatorVoltageID? Read_Voltage_Level(TRegulatorID regulator_id)
        {
            // This resolves the board ID and then runs the EEPROM-offset comparison in the common
            // overload.
            return Read_Voltage_Level(Do_Map_Regulator_ID(regulator_id));
        }

        #endregion

        #region obsolete voltage and current
        /// <summary>
        /// Reads the maximum-range voltage DC test bus and returns it as a double
        /// after converting from mv to volts.
        /// </summary>
        /// <returns></returns>
        public double Measure_DC_TestBus(CommonEEVB1.MeasureMode mode)
        {
            // The device is initialised and checked before talking to it. The same step comes
            // first in every method below.
            Init_Device_And_Check_Build_And_Revision();
            string info = Fast_Mode > 0 ? "" : "DC_Test_Bus_Current";

            return Run_And_Log_And_Return<double>(info, () =>
            {
                // The VI select line picks voltage or current on the DC bus sense channel.
                return Set_Measure_Mode(mode);
            });
        }

        #endregion

        #region digital experimental

        /// <summary>
        /// Sets the specified digital spare signal high or low.
        /// </summary>
        /// <param name="channel">Value Range 1...8</param>
        /// <param name="state">low or high</param>
        public void Set_Spare_GPIO(int channel, SignalState state)
        {
            Init_Device_And_Check_Build_And_Revision();

            // Spare GPIO channels are numbered from 1 through 8. Anything else throws before any
            // message is sent.
            if (channel < 1 || channel > 8)
                throw new ArgumentOutOfRangeException("channel must range 1, 8");

            string info = Fast_Mode > 0 ? "" : "channel=" + channel.ToString() + " state=" + state.ToString(); ;
            // Spare channels 1 to 8 are the expander's SPARE_IO_0 to SPARE_IO_7.
            Run_And_Log_Void(info, () => Set_Expander_Signal(CommonEEVB1.ExpanderSignalID.SPARE_IO_0 + (channel - 1), state));
        }

        public void Configure_Spare_GPIO(int channel, SignalDirection direction)
        {
            Init_Device_And_Check_Build_And_Revision();

            if (channel < 1 || channel > 8)
                throw new ArgumentOutOfRangeException("channel must range 1, 8");

            string info = Fast_Mode > 0 ? "" : "channel=" + channel.ToString() + " state=" + direction.ToString(); ;
            Run_And_Log_Void(info, () => Configure_Expander_Signal(CommonEEVB1.ExpanderSignalID.SPARE_IO_0 + (channel - 1), direction));
        }

        public SignalState Read_Spare_GPIO(int channel)
        {
            Init_Device_And_Check_Build_And_Revision();

            if (channel < 1 || channel > 8)
                throw new ArgumentOutOfRangeException("channel must range 1, 8");

            string info = Fast_Mode > 0 ? "" : "channel=" + channel.ToString(); ;
            return Run_And_Log_And_Return<SignalState>(info, () => Read_Expander_Input(CommonEEVB1.ExpanderSignalID.SPARE_IO_0 + (channel - 1)));
        }

        #endregion

        #region digital pulldown

        /// <summary>
        /// The specified channel number (1...16).
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="sense_resistor"></param>
        /// <param name="pulldown_voltage"></param>
        public double Measure_PullDown_Internal(int channel, SenseResistor sense_resistor, double pulldown_voltage)
        {
        
            Init_Device_And_Check_Build_And_Revision();

            // Pull-down channels are numbered from 1 through 16, twice the spare GPIO range.
            if (channel < 1 || channel > 16)
                throw new ArgumentOutOfRangeException("channel must range 1, 16");

            string info = Fast_Mode > 0 ? "" : "channel=" + channel.ToString() + " resistor=" + sense_resistor + " voltage=" + pulldown_voltage;
            // The MCU command this measurement was sent as is not in the code, and the board's own
            // I2C path for it (pull-down/up and sense path selection) is not stated.
            return Run_And_Log_And_Return<double>(info, () => { throw new NotSupportedException("Measure_PullDown_Internal"); });
        }

        /// <summary>
        /// The pull-up counterpart of Measure_PullDown_Internal, on the same channels (1...16).
        /// </summary>
        public double Measure_PullUp_Internal(int channel, SenseResistor sense_resistor, double pulldown_voltage)
        {
            Init_Device_And_Check_Build_And_Revision();

            if (channel < 1 || channel > 16)
                throw new ArgumentOutOfRangeException("channel must range 1, 16");

            string info = Fast_Mode > 0 ? "" : "channel=" + channel.ToString() + " resistor=" + sense_resistor + " voltage=" + pulldown_voltage;
            return Run_And_Log_And_Return<double>(info, () => { throw new NotSupportedException("Measure_PullUp_Internal"); }); // as Measure_PullDown_Internal
        }

        /// <summary>
        /// The pull-up measured through the external sense path, which has no sense resistor choice.
        /// </summary>
        public double Measure_PullUp_External(int channel, double pulldown_voltage)
        {
            Init_Device_And_Check_Build_And_Revision();

            if (channel < 1 || channel > 16)
                throw new ArgumentOutOfRangeException("channel must range 1, 16");

            string info = Fast_Mode > 0 ? "" : "channel=" + channel.ToString() + " voltage=" + pulldown_voltage;
            return Run_And_Log_And_Return<double>(info, () => { throw new NotSupportedException("Measure_PullUp_External"); }); // as Measure_PullDown_Internal
        }

        /// <summary>
        /// The pull-down measured through the external sense path, which has no sense resistor choice.
        /// </summary>
        public double Measure_PullDown_External(int channel, double pulldown_voltage)
        {
            Init_Device_And_Check_Build_And_Revision();

            if (channel < 1 || channel > 16)
                throw new ArgumentOutOfRangeException("channel must range 1, 16");

            string info = Fast_Mode > 0 ? "" : "channel=" + channel.ToString() + " voltage=" + pulldown_voltage;
            return Run_And_Log_And_Return<double>(info, () => { throw new NotSupportedException("Measure_PullDown_External"); }); // as Measure_PullDown_Internal
        }

        #endregion

        public void Program_Ref_Clock_5338(string nvmfile_path)
        {
            Init_Device_And_Check_Build_And_Revision();

            string info = Fast_Mode > 0 ? "" : "nvmfile=" + nvmfile_path;
            Run_And_Log_Void(info, () =>
             {
                 Load_From_Store_String(nvmfile_path);
             });
        }

        public void Program_Ref_Clock_5338_Project(string project_path)
        {
            Init_Device_And_Check_Build_And_Revision();

            string info = Fast_Mode > 0 ? "" : "project=" + project_path;
            Run_And_Log_Void(info, () =>
            {
                Write_Si5338_Project(project_path);
            });
        }

        public void Program_Ref_Clock_5338_Design (Com.ValmeRix.Timing.Device.Data.ISingleDeviceDesign design)
        {
            Init_Device_And_Check_Build_And_Revision();

            string info = ""; 
            Run_And_Log_Void(info, () =>
            {
                Write_Si5338_Design(design);
            });
        }

    }
}
