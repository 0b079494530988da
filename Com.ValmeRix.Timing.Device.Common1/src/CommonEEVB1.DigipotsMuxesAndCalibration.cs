using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.QA;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using System;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    public abstract partial class CommonEEVB1<
        TDesign,
        TRegulatorID,
        TDUTSignalID, TDUTSignal, TDUTSignalDictionary, 
        TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo> 
        :
        CommonEVB1WithTables<TDesign,
        CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo>.InfoTables, 
        CommonEEVB1.I2CDevice,
        CommonEEVB1.RegulatorID, CommonEEVB1.RegulatorVoltageID,
        TDUTSignalID, TDUTSignal, TDUTSignalDictionary>, ICommonEEVB1

        where TDesign : ISingleDeviceDesign
        where TRegulatorID : struct
        where TDUTSignalID : struct
        where TDUTSignal : DUTSignal<TDUTSignalID>, new()
        where TDUTSignalDictionary : DUTSignalDictionary<TDUTSignalID, TDUTSignal>, new()
        where TDUTBoardInfo : CommonEEVB1.DUTBoardInfo
        where TDUTBoardList : CommonEEVB1.DUTBoardList<TDUTBoardInfo>, new()
        where TDUTBoardActualInfo : CommonEEVB1.DUTBoardActualInfo
    {
        #region Regulators

        public override void Set_Voltage_Regulator_Level(CommonEEVB1.RegulatorID Regulator_ID, CommonEEVB1.RegulatorVoltageID Level_ID, bool Enable_Override, bool Wait_For_Settle)
        {
            if (!Tables.Regulator_Voltages.ContainsKey(Level_ID))
                throw new ArgumentException("". _(Level_ID));

            CommonEEVB1.RegulatorVoltageInfo levelInformation = Tables.Regulator_Voltages[Level_ID];

            CommonEEVB1.DigipotOffsets digipotOffsets = Read_Eeprom_Digipot_Offset(Regulator_ID, Level_ID);

            // The stored EEPROM offsets are added to the table values. Only the upper bound of 255
            // is checked, so a sum below zero still reaches the byte cast.
            int r1 = levelInformation.R1 + digipotOffsets.R1;
            int r2 = levelInformation.R2 + digipotOffsets.R2;

            if (r1 > 255)
                throw new ArgumentException("". _(digipotOffsets.R1));

            if (r2 > 255)
                throw new ArgumentException("". _(digipotOffsets.R2));

            // Zero is passed as the volatile flag. The memory mode used comes from
            // Digipot_Memory_Mode, not from this argument.
            Set_Voltage_Regulator_Digipot(Regulator_ID, (byte)r1, (byte)r2, 0);

            OnRegulatorLevelChanged(new RegulatorLevelChangedEventArgs<CommonEEVB1.RegulatorID, CommonEEVB1.RegulatorVoltageID>()
            {
                Regulator_ID = Regulator_ID,
                Voltage_ID = Level_ID,
                Voltage = levelInformation.Voltage,
            });

            // The digipots are written before the enable, so the regulator comes up at the new
            // level. Settling is waited for only when the caller asks.
            if (Enable_Override)
                Set_Voltage_Regulator_Enable(Regulator_ID, true, false);
            if (Wait_For_Settle)
                Pause(Regulator_Settle_Time(true), "");
        }

        private void Set_Voltage_Regulator_Digipot(CommonEEVB1.RegulatorID Regulator_ID, byte Reference_Resistor, byte Sense_Resistor, byte Volatile_Flag)
        {
            CommonEEVB1.RegulatorInfo regulator = Tables.Regulators[Regulator_ID];

            MemoryType memoryMode = Digipot_Memory_Mode[regulator.Digipot_Num];

            if (regulator.Digipot_Bank == 0)
            {
                if (memoryMode == MemoryType.NonVolatile)
                    I2C_Write(regulator.Digipot_I2C_Device, 0x00, Reference_Resistor, Sense_Resistor);
                else
                {
                    // Volatile mode writes each wiper separately, with a delay after each write;
                    // nonvolatile mode sends both values in one write starting at the register for
                    // the bank.
                    I2C_Write(regulator.Digipot_I2C_Device, 0x00, Reference_Resistor);
                    Digipot_Delay();
                    I2C_Write(regulator.Digipot_I2C_Device, 0x01, Sense_Resistor);
                    Digipot_Delay();
                }
            }
            else
            {
                // Bank 1 holds the sense resistor at register 0x02 and the reference at 0x03, the
                // reverse of bank 0, so the byte order of the combined write is swapped here as
                // well.
                if (memoryMode == MemoryType.NonVolatile)
                    I2C_Write(regulator.Digipot_I2C_Device, 0x02, Sense_Resistor, Reference_Resistor);
                else
                {
                    I2C_Write(regulator.Digipot_I2C_Device, 0x02, Sense_Resistor);
                    Digipot_Delay();
                    I2C_Write(regulator.Digipot_I2C_Device, 0x03, Reference_Resistor);
                    Digipot_Delay();
                }
            }
        }

        public CommonEEVB1.DigipotResistors Read_Voltage_Regulator_Digipot(CommonEEVB1.RegulatorID Regulator_ID)
        {
            CommonEEVB1.RegulatorInfo regulator = Tables.Regulators[Regulator_ID];

            // Reads nine bytes starting at register 0; bank 0 takes bytes 0 and 1 in (reference,
            // sense) order, bank 1 takes bytes 3 and 2 to keep that same order.
            var response = I2C_Read_Register(regulator.Digipot_I2C_Device, 0x00, 9);

            if (regulator.Digipot_Bank == 0)
                return new CommonEEVB1.DigipotResistors(response[0], response[1]);
            else
                return new CommonEEVB1.DigipotResistors(response[3], response[2]);
        }

        public void Refresh_Voltage_Regulator_Digipot(CommonEEVB1.RegulatorID Regulator_ID)
        {
            CommonEEVB1.RegulatorInfo regulatorInfo = Tables.Regulators[Regulator_ID];

            CommonEEVB1.DigipotResistors digipotResistors = Read_Voltage_Regulator_Digipot(Regulator_ID);
            bool enabled = Read_Voltage_Regulator_Enable(Regulator_ID);

            // The digipot is switched to volatile mode only while the values it already holds are
            // written back, and the finally block puts it back into nonvolatile mode even if a
            // write throws.
            Set_Digipot_Memory_Mode(regulatorInfo.Digipot_Num, MemoryType.Volatile);

            try
            {
                Trace.WriteLine("", Regulator_ID, digipotResistors, digipotResistors.ToVoltage(), enabled);

                Set_Voltage_Regulator_Digipot(regulatorInfo.ID, digipotResistors);

                Set_Voltage_Regulator_Enable(regulatorInfo.ID, enabled, false);
            }
            finally
            {
                Set_Digipot_Memory_Mode(regulatorInfo.Digipot_Num, MemoryType.NonVolatile);
            }
        }
        #endregion

        #region Adc

#if false // repeated: built from CommonEEVB1.MeasurementsAndRegulatorIDs.cs (the signature the families' EEVB interfaces name)
        public Int16 Read_ADC(CommonEEVB1.ADCChannel ADC_Channel)
        {
            // The unchecked cast keeps the low 16 bits of the raw reading as a signed value, so a
            // raw reading of 0xFFFF becomes -1.
            return unchecked((short)Raw_Read_ADC(ADC_Channel));
        }
#endif

        #endregion

        #region MCU
#if false // repeated: built from CommonEEVB1.MeasurementsAndRegulatorIDs.cs
        public UInt32 Read_ADC(byte Uc_Port_Index, byte MCU_Pin, byte Uc_Channel_Number)
        {
            return MCU.Read_ADC(Uc_Port_Index, MCU_Pin, Uc_Channel_Number);
        }
#endif
        #endregion

        #region Voltage Mux

        public double Measure_Internal_Voltage_With_Mux(CommonEEVB1.VoltageMuxChannel InternalMuxChannel)
        {
            // Off has no entry in the mux table, so it is rejected.
            if (InternalMuxChannel == CommonEEVB1.VoltageMuxChannel.Off)
                throw new ArgumentException("");

            return Read_Internal_Voltage
            (
                InternalMuxChannel,
                CommonEEVB1.ADCChannel.InternalVoltage,
                CommonEEVB1.ADCGainOffsetEepromLoc.InternalVoltage,
                Tables.Voltage_Muxes[InternalMuxChannel].Divider_Eeprom_Loc
            );
        }

        public double Measure_Internal_Voltage(CommonEEVB1.RegulatorID Regulator_ID)
        {
            var vdChannel = Tables.Regulators[Regulator_ID].Voltage_Sense_Channel_ID;

            return Measure_Internal_Voltage(vdChannel);
        }

        public void Set_Voltage_Mux(CommonEEVB1.VoltageMuxChannel Channel)
        {
            // All three 8-to-1 muxes are cleared first, so two sense channels are never connected
            // to the ADC at the same time. Off leaves all three open.
            I2C_Write(CommonEEVB1.I2CDevice.AnalogMux8To1_1, 0x00);
            I2C_Write(CommonEEVB1.I2CDevice.AnalogMux8To1_2, 0x00);
            I2C_Write(CommonEEVB1.I2CDevice.AnalogMux8To1_3, 0x00);

            if (Channel == CommonEEVB1.VoltageMuxChannel.Off)
                return;

            CommonEEVB1.VoltageMuxInfo info = Tables.Voltage_Muxes[Channel];

            unchecked
            {
                // Channel numbers count from 1 and map to a one-hot select bit. For example,
                // channel 3 gives 1 << 2 = 0x04.
                byte channelNumber = (byte)(1 << (info.Channel_Number - 1));

                I2C_Write(info.Device, channelNumber);
            }
        }

        #endregion

        #region Current Mux
        double Measure_Internal_Current_With_Mux(CommonEEVB1.CurrentMuxChannel Channel)
        {
            if (Channel == CommonEEVB1.CurrentMuxChannel.Off)
                throw new ArgumentException("");

            var parameters = new CurrentMuxMeasurement
            {
                Channel = Channel,
                ADC_Channel = CommonEEVB1.ADCChannel.InternalCurrent,
                Gain_Offset_Loc = CommonEEVB1.ADCGainOffsetEepromLoc.InternalCurrent
            };

            return Measure_With_Current_Mux(parameters);
        }

        public double Measure_Internal_Current(CommonEEVB1.RegulatorID Regulator_ID)
        {
            CommonEEVB1.CurrentMuxChannel? currentChannel = Tables.Regulators[Regulator_ID].Current_Sense_Channel_ID;

            // Some regulators have no current sense channel. Asking for the current of one of them
            // throws.
            if (!currentChannel.HasValue)
                throw new ArgumentException("". _(Regulator_ID));

            return Measure_Internal_Current(currentChannel.Value);
        }

#if false // repeated: built from CommonEEVB1.MeasurementsAndRegulatorIDs.cs (the families' interfaces name its default argument)
        public double Measure_External_Current(bool High_Gain)
        {
            var parameters = new CurrentMuxMeasurement
            {
                Channel = CommonEEVB1.CurrentMuxChannel.Off,
                ADC_Channel = CommonEEVB1.ADCChannel.ExternalCurrent,
                Gain_Offset_Loc = CommonEEVB1.ADCGainOffsetEepromLoc.ExternalCurrent,
                Scale = High_Gain ? 0.05 : 1.0
            };

            // External current is read with the current mux left Off. High gain scales the result
            // by 0.05.
            return Measure_With_Current_Mux(parameters);
        }
#endif

        public void Set_Current_Mux(CommonEEVB1.CurrentMuxChannel Channel)
        {
            Reset_Current_Mux();

            if (Channel == CommonEEVB1.CurrentMuxChannel.Off)
                return;

            Select_Current_Mux_Channel(Channel);
        }

        public void Set_Instrument_Amplifier_Mux(CommonEEVB1.InstrumentAmplifierMuxChannel Channel)
        {
            I2C_Write(CommonEEVB1.I2CDevice.AnalogMux2x4To1_4, (byte)Channel);
        }

        #endregion

        #region Ring Osc Regulator

        /// <summary>
        /// <para>Calibrates the digipots of the regulator at every voltage level so that the internal voltage is at the nominals.</para>
        /// </summary>
        public void Calibrate_Regulators(CommonEEVB1.RegulatorID Regulator_ID)
        {
            foreach (CommonEEVB1.RegulatorVoltageID voltage in Tables.Regulator_Voltages.Keys)
                Calibrate_Regulator(Regulator_ID, voltage);

            // After every level has been calibrated, the regulator is left enabled at V3P30.
            Set_Voltage_Regulator_Level(Regulator_ID, CommonEEVB1.RegulatorVoltageID.V3P30, true, false);
        }

        public void Calibrate_Regulator(CommonEEVB1.RegulatorID regulatorID, CommonEEVB1.RegulatorVoltageID voltageLevel)
        {
            var level = Tables.Regulator_Voltages[voltageLevel];
            var regulator = Tables.Regulators[regulatorID];


            Set_Voltage_Regulator_Level(regulatorID, voltageLevel, true, false);

            Set_Voltage_Mux(regulator.Voltage_Sense_Channel_ID);

            Int16GainOffsetCalibration gainOffset = Read_Eeprom_ADC_Gain_Offset(CommonEEVB1.ADCGainOffsetEepromLoc.InternalVoltage);

            float muxDivider = Read_Eeprom_ADC_Divide(Tables.Voltage_Muxes[regulator.Voltage_Sense_Channel_ID].Divider_Eeprom_Loc);

            Log("Gain: {0}, Offset: {1}", gainOffset.Gain, gainOffset.Offset);
            double bestMesurement, allowableError, minError, minErrorVoltage;
            int bestIndex, bestOffset;

            // The acceptance window is 0.1/40 = 2.5 mV for an immediate match and 0.2/40 = 5 mV
            // for the best fallback, both in volts at the ADC before the mux divider is applied.
            allowableError = .1 / 40;
            bestMesurement = .2 / 40;

            //create the digipot value offset as a percent of the target resistance
            minError = double.MaxValue;
            minErrorVoltage = 0;
            bestIndex = 0;
            bestOffset = 0;

            // Every reference offset is paired with every sense offset. The search stops at the
            // first pair within the window and stores that pair as signed EEPROM offsets.
            foreach (int refOffset in this._LastEepromData)
            {
                bool voltageBelowZero = false;
                bool voltageAboveZero = false;

                foreach (int senseOffset in this._LastEepromData)
                {
                    // Once one reading has come out above the target, further negative sense
                    // offsets are skipped, and once one has come out below, further positive ones
                    // are skipped. This cuts down the number of settle waits for each reference
                    // offset.
                    if (
                        (senseOffset < 0 && voltageAboveZero) ||
                        (senseOffset > 0 && voltageBelowZero) )
                        continue;

                    int rRef = level.R1 + refOffset;
                    int rSense = level.R2 + senseOffset;

                    Log("Reg Ref Digipot {0}, Reg Sense Digipot {1}, Rref {2}, Rsense {3}",
                        refOffset, senseOffset,
                        rRef, rSense);

                    // The table values are used without the stored offsets, so the search starts
                    // from the uncalibrated point. The new offsets replace whatever was stored
                    // before.
                    Set_Voltage_Regulator_Digipot(regulator.ID, (byte)rRef, (byte)rSense, 0);

                    Pause(Regulator_Settle_Time(true), "");

                    int adcInt = Read_ADC(CommonEEVB1.ADCChannel.InternalVoltage);

                    double voltage =
                        Adc_Convert(adcInt, gainOffset.Offset, gainOffset.Gain, 1.0) *
                        muxDivider;

                    double error = Math.Abs(voltage - level.Voltage);

                    if (error <= allowableError)
                    {
                        Log("Voltage: {0}, Error {1}, Ref Digipot {2}, Sense Digipot {3}",
                            voltage, error, refOffset, senseOffset);

                        //we're good, write to eeprom, quit out
                        Write_Eeprom_Digipot_Offsets(regulator.ID, level.ID, (sbyte)refOffset, (sbyte)(senseOffset));

                        return;
                    }

                    Log("Voltage: {0}, Error {1}",
                        voltage, error);

                    if (error < minError)
                    {
                        minError = error;
                        minErrorVoltage = voltage;
                        bestIndex = refOffset;
                        bestOffset = senseOffset;
                    }

                    //compare voltage to goal
                    if (voltage > level.Voltage)
                        voltageAboveZero = true;
                    if (voltage < level.Voltage)
                        voltageBelowZero = true;

                }
            }

            //ok, couldn't find the exact. did we come close?
            if (minError <= bestMesurement)
            {
                Log("Voltage: {0}, Error {1}, Ref Digipot {2}, Sense Digipot {3}",
                    minErrorVoltage, minError, bestIndex, bestOffset);

                //we're good, write to eeprom, quit out
                Write_Eeprom_Digipot_Offsets(regulator.ID, level.ID,
                    (sbyte)bestIndex, (sbyte)(bestOffset));

                return;
            }

            // This is reached only when no pair came within 5 mV of the target.
            throw new ArgumentException("VReg did not match with 0.1V @ 0 offsets. Pin:{0}, Target: {1}, Minimum Allowable: {2}, Actual:{3}"._(
                regulatorID, level.Voltage, bestMesurement, minError));
        }

        /// <summary>
        /// sets the measurement mode
        /// </summary>
        public double Set_Measure_Mode(CommonEEVB1.MeasureMode Mode)
        {
            SignalState topSelectState;
            int divider;
            switch (Mode)
            {
                case CommonEEVB1.MeasureMode.Current:
                    topSelectState = SignalState.Logic1;
                    // In current mode the DC bus sense reading is divided by 10000; in voltage
                    // mode it is returned unchanged.
                    divider = 10000;
                    break;
                case CommonEEVB1.MeasureMode.Voltage:
                    topSelectState = SignalState.Logic0;
                    divider = 1;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(Mode));
            }
            // The VI control line has to be set before the measurement, because it chooses what
            // the DC bus sense channel carries.
            Set_Expander_Signal(CommonEEVB1.ExpanderSignalID.DCTB_VI_CTRL, topSelectState);

            //sets the voltage mux to measure the ext voltage
            return Measure_Internal_Voltage(CommonEEVB1.VoltageMuxChannel.DC_BUS_SENSE) / divider;
        }

        #endregion

        #region Expander

        public void Set_Expander_Signal(int pinNumber, SignalState State)
        {
            // Pin numbers count from 1 and map onto the ExpanderSignalID values counting from 0.
            // For example, pin 1 parses as value 0. A number with no matching name or value makes
            // Enum.Parse throw.
            CommonEEVB1.ExpanderSignalID signalID = (CommonEEVB1.ExpanderSignalID)Enum.Parse(typeof(CommonEEVB1.ExpanderSignalID), "" + (pinNumber - 1).ToString());
            CommonEEVB1.ExpanderSignalConnection info = Tables.Expanders[signalID];

            // The MCU pin is set to push-pull before it is driven, so the write reaches the pin
            // even if the pin was last set up as an input.
            MCU.Configure_GPIO(info.Port, info.Pin, F32xGPIOMode.PushPullOutput);

            Set_Expander_Signal(signalID, State);
        }

        public void Configure_Expander_Signal(int pinNumber, SignalDirection Direction)
        {
            CommonEEVB1.ExpanderSignalID signalID = (CommonEEVB1.ExpanderSignalID)Enum.Parse(typeof(CommonEEVB1.ExpanderSignalID), "" + (pinNumber - 1).ToString());
            CommonEEVB1.ExpanderSignalConnection info = Tables.Expanders[signalID];

            F32xGPIOMode mode;

            if (Direction == SignalDirection.Input)
                mode = F32xGPIOMode.InputOrOpenDrainOutput;
            else if (Direction == SignalDirection.Output)
                mode = F32xGPIOMode.PushPullOutput;
            else
                throw new ArgumentException("", nameof(Direction));

            MCU.Configure_GPIO(info.Port, info.Pin, mode);
        }

        public SignalState Read_Expander_Signal(int pinNumber)
        {
            CommonEEVB1.ExpanderSignalID signalID = (CommonEEVB1.ExpanderSignalID)Enum.Parse(typeof(CommonEEVB1.ExpanderSignalID), "" + (pinNumber - 1).ToString());
            CommonEEVB1.ExpanderSignalConnection info = Tables.Expanders[signalID];

            // The pin is switched to input before it is read, so reading it always stops the pin
            // from driving.
            MCU.Configure_GPIO(info.Port, info.Pin, F32xGPIOMode.InputOrOpenDrainOutput);

            return Read_Expander_Signal(signalID);
        }

        #endregion

        #region Calibrate
        public double Calibrate_External_Current_Digipot(int Pin_Number, double Target_Voltage, SenseResistor Sense_Resistor)
        {
            Set_MAX14661_Channel(Pin_Number, true);

            bool enabled = Read_Voltage_Regulator_Enable(CommonEEVB1.RegulatorID.VDD_AUX);

            CommonEEVB1.RegulatorVoltageInfo voltageInfo = Tables.Regulator_Voltages.Find(Target_Voltage);

            // VDD_AUX is enabled only when it was off, and is always set to the target level. Its
            // earlier enable state is put back at the end, but a level set here stays in place.
            if (!enabled)
            {
                Set_Voltage_Regulator_Enable(CommonEEVB1.RegulatorID.VDD_AUX, true, false);
            }
            Set_Voltage_Regulator_Level(CommonEEVB1.RegulatorID.VDD_AUX, Target_Voltage, true, true);

            Set_Expander_Signal(CommonEEVB1.ExpanderSignalID.PUPD_CTRL, SignalState.Logic0);

            if (Sense_Resistor == SenseResistor.Ohm_1)
            {
                Set_Expander_Signal(CommonEEVB1.ExpanderSignalID.PUPD_SENSE_CTRL, SignalState.Logic0);
                Set_Expander_Signal(CommonEEVB1.ExpanderSignalID.PUPD_GAIN_SEL_0, SignalState.Logic0);
                Set_Expander_Signal(CommonEEVB1.ExpanderSignalID.PUPD_GAIN_SEL_1, SignalState.Logic0);
            }
            else if (Sense_Resistor == SenseResistor.TenOhm)
            {
                Set_Expander_Signal(CommonEEVB1.ExpanderSignalID.PUPD_SENSE_CTRL, SignalState.Logic1);
                Set_Expander_Signal(CommonEEVB1.ExpanderSignalID.PUPD_GAIN_SEL_0, SignalState.Logic1);
                Set_Expander_Signal(CommonEEVB1.ExpanderSignalID.PUPD_GAIN_SEL_1, SignalState.Logic1);
            }
            else
                throw new ArgumentOutOfRangeException(nameof(Sense_Resistor));

            // This fixed wait lets the sense path settle after the resistor and gain lines switch.
            System.Threading.Thread.Sleep(150);

            int rawValue = Read_ADC(CommonEEVB1.ADCChannel.ExternalCurrent);

            // The sense resistor enum value itself is used as the divisor in this calculation.
            double current = rawValue / Convert.ToDouble(Sense_Resistor);

            double fractionalVoltage = voltageInfo.Voltage - rawValue;

            double voltage = fractionalVoltage / current;

            Set_Voltage_Regulator_Enable(CommonEEVB1.RegulatorID.VDD_AUX, enabled, false);

            return voltage;
        }
        #endregion
        #region Load Store
        public void Load_From_Store_String(string Store_String)
        {
            foreach(var setting in TimingUtils.Parse_Legacy_NVM_File(Store_String))
                Si5338_Write_Register(setting.Address, setting.Value);

            // Field 246 is always set to 2 after the parsed settings, so it wins over any value
            // the store string gives for it.
            Si5338_Write_Register(246u, 2);
        }


        #endregion
    }
}
