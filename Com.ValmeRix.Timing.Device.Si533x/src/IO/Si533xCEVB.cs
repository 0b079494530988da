/*
 * Controls the evaluation board's supply rails, analog measurements and register paging of the
 * device under test, all through MCU2. Each rail is looked up in Power_Supply_Profiles to find a
 * digipot I2C address, two ports and an enable pin. Level changes write the digipot, and enable
 * changes update a flag array that is shared per address and then written out. A measurement
 * clears two analog muxes at addresses 76 and 77, selects one channel, waits, reads the ADC and
 * scales the count. Current is derived from two such voltage readings. Most hardware steps leave
 * the MCU pointed back at the device's I2C address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Si533x.IO
{
    /// <summary>
    /// Board class with its own rail and signal enums. The public Set_ and Read_ methods translate
    /// rails into digipot writes and mux selections.
    /// </summary>
    public class Si533xCEVB : CommonLegacyEVB1<Si533xDesign, Si533xCEVBMCU, Si533xCEVB.RegulatorID, Si533xCEVB.SignalID>
    {
        //This event is raised when a supply rail is enabled or disabled.
        public event EventHandler<RegulatorEnableChangedEventArgs<RegulatorID>> RegulatorEnableChanged;

        //This event is raised when a supply rail level is changed.
        public event EventHandler<RegulatorLevelChangedEventArgs<RegulatorID, VoltageType>> RegulatorLevelChanged;

        //Digipot resistence value for R1
        public static byte DIGIPOT_R1_VALUE = 128 + 64 + 1;

        //DIGIPOT_R2_VALUE registers and values
        //Increase or decrease the line voltage by selecting different levels of DIGIPOT_R2_VALUE
        //Additional levels can be added per product requirements
        public static byte DIGIPOT_R2_VALUE_3V3 = 128 + 64 + 8 + 1;//Set 3V3
        /// <summary>
        /// These R2 values come to 201 (3V3), 135 (2V5), 78 (1V8) and 54 (1V5). Read_Voltage
        /// decodes exactly those four numbers, so a value changed here reads back as None unless
        /// that switch changes with it.
        /// </summary>
        public static byte DIGIPOT_R2_VALUE_2V5 = 128 + 4 + 2 + 1; //Set 2V5
        public static byte DIGIPOT_R2_VALUE_1V8 = 64 + 8 + 4 + 2;  //Set 1V8
        public static byte DIGIPOT_R2_VALUE_1V5 = 32 + 16 + 4 + 2; //Set 1V5

        /// <summary>
        /// Every lookup takes the first profile whose Power_Supply matches, so a later duplicate
        /// for the same rail is never used.
        /// </summary>
        public PowerSupplyProfiles Power_Supply_Profiles = new PowerSupplyProfiles(); //Handle power supply configurations

        public Si533xCEVB(Si533xCEVBMCU mcu)
            : base(mcu)
        {
        }

        /// <summary>
        /// -1 matches neither page 0 nor page 1, so the first Set_DUT_Page_And_Address call always
        /// writes the page register.
        /// </summary>
        private int _DUT_Page = -1;//DUT paging

        //Digipot and power rail control.
        private DigipotPinStates DigitPot_PowerRail_Regulator_Control = new DigipotPinStates();
        /// <summary>
        /// Held by the three regulator readers so that one reader's mux selection, pause and ADC
        /// read can't interleave with another's. Read_Signal_Voltage and Select_Signal_To_Measure
        /// don't take it themselves.
        /// </summary>
        private object LockObj = new object();

        public class PowerSupplyProfiles : List<PowerSupplyProfile> 
        {
            /// <summary>
            /// Digipots 44 and 45 each carry two rails: one on Port3/Port1 with pin 1 and one on
            /// Port4/Port2 with pin 2. VDD alone uses 46, and AUXOUT gets no entry.
            /// </summary>
            public PowerSupplyProfiles() 
            {
                //Create CEVB power supply profiles
                this.Add(RegulatorID.VDD, 46, DigipotPort.Port3, DigipotPort.Port1, 1);
                this.Add(RegulatorID.VDDO0, 44, DigipotPort.Port3, DigipotPort.Port1, 1);
                this.Add(RegulatorID.VDDO1, 44, DigipotPort.Port4, DigipotPort.Port2, 2);
                this.Add(RegulatorID.VDDO2, 45, DigipotPort.Port3, DigipotPort.Port1, 1);
                this.Add(RegulatorID.VDDO3, 45, DigipotPort.Port4, DigipotPort.Port2, 2);
            }

            //Convenience method for adding power supply profiles
            public void Add(RegulatorID power_supply, byte i2c_address, DigipotPort port_r1, DigipotPort port_r2, byte pin) 
            {
                PowerSupplyProfile psp = new PowerSupplyProfile()
                {
                    Power_Supply = power_supply,
                    I2C_Address = i2c_address,
                    Port_R1 = port_r1,
                    Port_R2 = port_r2,
                    Pin = pin,
                };

                base.Add(psp);
            }
        }

        /// <summary>
        /// Pin is 1-based, and callers index the address's two-flag array with Pin - 1.
        /// </summary>
        public class PowerSupplyProfile 
        {
            public RegulatorID Power_Supply;
            public byte I2C_Address;
            public DigipotPort Port_R1;
            public DigipotPort Port_R2;
            public byte Pin;
        }

        public enum RegulatorID
        {
            VDDO0,
            VDDO1,
            VDDO2,
            VDDO3,
            VDD,
            // The supply row's default regulator (the auxiliary output's rail, a value of its own); this
            // board's Power_Supply_Profiles hold no rail for it.
            AUXOUT,
        }

        public enum DigipotPort
        {
            Port1, Port2, Port3, Port4
        }

        public enum SignalID
        {
            VDDO0,
            VDDO1,
            VDDO2,
            VDDO3,
            VDD,
            P3V3,
            P5V,
            VDDO0_pin,
            VDDO1_pin,
            VDDO2_pin,
            VDDO3_pin,
            VDD_pin,
        }

        public enum VoltageType
        {
            None,
            P1V5,
            P1V8,
            P2V5,
            P3V3,
            // The supply panel's voltage combo names VCAP, a choice of its own.
            VCAP,
        }

        /// <summary>
        /// Enable-flag cache keyed by digipot I2C address, holding two flags each that start true.
        /// Rails on the same address share one array, so every enable write also sends the other
        /// rail's current flag. Each profile's I2C_Address must be a key here or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private class DigipotPinStates : Dictionary<byte, bool[]> 
        {
            public DigipotPinStates() 
            {
                Add(44, new bool[2] { true, true });
                Add(45, new bool[2] { true, true });
                Add(46, new bool[2] { true, true });
            }
        }

        public override void Write_DUT_Byte(uint address, byte data)
        {
            // Ensure that the CEVB is communicating with the desired address
            // CEVB's address can change doing other operations
            Set_I2C_Slave_Address(DUT_I2C.Address);
            base.Write_DUT_Byte(address, data);
        }

        public override double Read_Regulator_Current(RegulatorID regulator_id)
        {
            // Any id not listed below, such as AUXOUT, keeps the VDD pair.
            Func<double> func = () =>
            {
                //To get the current 
                SignalID pin_signal = SignalID.VDD_pin;
                SignalID regulator_signal = SignalID.VDD;
                switch (regulator_id)
                {
                    case RegulatorID.VDDO0:
                        pin_signal = SignalID.VDDO0_pin;
                        regulator_signal = SignalID.VDDO0;
                        break;
                    case RegulatorID.VDDO1:
                        pin_signal = SignalID.VDDO1_pin;
                        regulator_signal = SignalID.VDDO1;
                        break;
                    case RegulatorID.VDDO2:
                        pin_signal = SignalID.VDDO2_pin;
                        regulator_signal = SignalID.VDDO2;
                        break;
                    case RegulatorID.VDDO3:
                        pin_signal = SignalID.VDDO3_pin;
                        regulator_signal = SignalID.VDDO3;
                        break;
                    case RegulatorID.VDD:
                        pin_signal = SignalID.VDD_pin;
                        regulator_signal = SignalID.VDD;
                        break;
                }

                // The regulator-side signal is read first. An exact 0 returns at once, skipping
                // the second mux switch and ADC read.
                double voltage_next = Read_Signal_Voltage(regulator_signal);
                if (voltage_next == 0)
                    return 0;//Regulator is not enabled; therefore return 0

                double voltage_first = Read_Signal_Voltage(pin_signal);

                //Using ohms law we can calculate the regulator current
                double current = (voltage_first - voltage_next)/ 10;
                // The current is the pin-side voltage minus the regulator-side voltage, divided by
                // 10. For example, 3.40 and 3.30 give 0.01. A negative difference reports 0.
                return current >= 0 ? current : 0;
            };
            lock (LockObj)
            {
                var message = base.Fast_Mode > 0 ? "" : string.Format("Reading {0} Current", regulator_id.ToString());
                return Run_And_Log_And_Return(message, func);
            }
        }

        public override double Read_Regultator_Pin_Voltage(RegulatorID regulator_id)
        {
            Func<double> func = () =>
            {
                SignalID signal_id = SignalID.VDD;
                switch (regulator_id)
                {
                    case RegulatorID.VDDO0:
                        signal_id = SignalID.VDDO0_pin;
                        break;
                    case RegulatorID.VDDO1:
                        signal_id = SignalID.VDDO1_pin;
                        break;
                    case RegulatorID.VDDO2:
                        signal_id = SignalID.VDDO2_pin;
                        break;
                    case RegulatorID.VDDO3:
                        signal_id = SignalID.VDDO3_pin;
                        break;
                    case RegulatorID.VDD:
                        signal_id = SignalID.VDD_pin;
                        break;
                    // Because of this default, any unlisted id, including AUXOUT, measures
                    // VDD_pin, and the VDD initial value is always overwritten.
                    default:
                        signal_id = SignalID.VDD_pin;
                        break;
                }

                return Read_Signal_Voltage(signal_id);            
            };
            lock (LockObj)
            {
                var message = base.Fast_Mode > 0 ? "" : string.Format("Reading {0} Pin Voltge", regulator_id.ToString());
                return Run_And_Log_And_Return(message, func);
            }
        }

        public override double Read_Regulator_Voltage(RegulatorID regulator_id)
        {
            Func<double> func = () =>
            {
                // There is no default branch, so an unlisted id such as AUXOUT measures the VDD
                // signal set by this initialiser.
                SignalID signal_id = SignalID.VDD;
                switch (regulator_id)
                {
                    case RegulatorID.VDDO0:
                        signal_id = SignalID.VDDO0;
                        break;
                    case RegulatorID.VDDO1:
                        signal_id = SignalID.VDDO1;
                        break;
                    case RegulatorID.VDDO2:
                        signal_id = SignalID.VDDO2;
                        break;
                    case RegulatorID.VDDO3:
                        signal_id = SignalID.VDDO3;
                        break;
                    case RegulatorID.VDD:
                        signal_id = SignalID.VDD;
                        break;
                }

                return Read_Signal_Voltage(signal_id);
            };
            lock (LockObj)
            {
                var message = base.Fast_Mode > 0 ? "" : string.Format("Reading {0} Voltage", regulator_id.ToString());
                return Run_And_Log_And_Return(message, func);

            }
        }

        public override double Read_Signal_Voltage(SignalID signal_id)
        {
            Func<double> func = () =>
            {
                // The 150 ms pause sits between the channel switch and the ADC query; shortening
                // it gives the newly selected channel less time before sampling.
                Select_Signal_To_Measure(signal_id);
                Thread.Sleep(150);
                byte[] result = MCU2.Query_Analog_Voltage();

                // Bytes 1 and 2 of the reply form a 16-bit big-endian count and byte 0 isn't used,
                // so the reply must hold at least three bytes.
                int value = (result[1] << 8) + result[2];
                double voltage = 0;
                // The count is scaled as count / 1024 × 2.5 and then doubled, except P5V, which
                // uses its own factor. For example, a count of 512 gives 1.25, so 2.5 for VDD or
                // about 3.005 for P5V.
                if (signal_id == SignalID.P5V)
                    voltage = ((value / 1024.0) * 2.5) * 2.403921568627451;
                else
                    voltage = ((value / 1024.0) * 2.5) * 2;

                // Mux and ADC traffic moves the MCU off the device, so it is pointed back at
                // DUT_I2C_ADDR before the value returns.
                Set_I2C_Slave_Address(DUT_I2C_ADDR);
                return voltage >= 0 ? voltage : 0;//Negative voltage can occur due to minor variations in the board's baseline read. Ignore this minor value.
            };
            var message = base.Fast_Mode > 0 ? "" : string.Format("Reading {0} Voltage", signal_id.ToString());
            return Run_And_Log_And_Return(message, func);
        }

        public override void Select_Signal_To_Measure(SignalID signal_id)
        {
            Action action = () =>
                {
                    byte mux_addr = 0;
                    byte mux_channel = 0;

                    // Mux 76 carries the regulator-side signals on channels 0–5 and 7, and mux 77
                    // carries the pin-side signals on channels 0–4. No SignalID selects channel 6.
                    switch (signal_id)
                    {
                        case SignalID.VDDO0:
                            mux_addr = 76; mux_channel = 0;
                            break;
                        case SignalID.VDDO1:
                            mux_addr = 76; mux_channel = 1;
                            break;
                        case SignalID.VDDO2:
                            mux_addr = 76; mux_channel = 2;
                            break;
                        case SignalID.VDDO3:
                            mux_addr = 76; mux_channel = 3;
                            break;
                        case SignalID.VDD:
                            mux_addr = 76; mux_channel = 4;
                            break;
                        case SignalID.P3V3:
                            mux_addr = 76; mux_channel = 5;
                            break;
                        case SignalID.P5V:
                            mux_addr = 76; mux_channel = 7;
                            break;
                        case SignalID.VDDO0_pin:
                            mux_addr = 77; mux_channel = 0;
                            break;
                        case SignalID.VDDO1_pin:
                            mux_addr = 77; mux_channel = 1;
                            break;
                        case SignalID.VDDO2_pin:
                            mux_addr = 77; mux_channel = 2;
                            break;
                        case SignalID.VDDO3_pin:
                            mux_addr = 77; mux_channel = 3;
                            break;
                        case SignalID.VDD_pin:
                            mux_addr = 77; mux_channel = 4;
                            break;
                    }

                    // Use the MUX switch channel number to get the channel select bit
                    byte which_mux_channel = (byte)Math.Pow(2, mux_channel);

                    // The channel number becomes a one-hot bit: channel 4 gives 16 and channel 7
                    // gives 128. Both muxes are cleared first so only the chosen channel drives
                    // the ADC. Without the clears, a channel left from an earlier selection on the
                    // other mux would stay connected.
                    MCU2.Communicate_With_Slave_Device(76, new byte[2] { MUX_WR_CMD, 0 }, 2);
                    MCU2.Communicate_With_Slave_Device(77, new byte[2] { MUX_WR_CMD, 0 }, 2);
                    MCU2.Communicate_With_Slave_Device(mux_addr, new byte[2] { MUX_WR_CMD, which_mux_channel }, 2);
                    // Restores the device address after the mux writes, as Read_Signal_Voltage
                    // does after its ADC query.
                    Set_I2C_Slave_Address(DUT_I2C_ADDR);   
                };
            var message = base.Fast_Mode > 0 ? "" : string.Format("Selecting Signal {0} To Measure", signal_id);
            Run_And_Log_Void(message, action);
        }

        public void Set_Voltage_Regulator_Level(RegulatorID supply, VoltageType voltage, bool enable_after_set = false)
        {
            // Configure the digipot based on power supply profiles
            // Read/Write are processed on each unique I2C line
            byte digipot_value = 0;
            // Only VDD rejects P1V5, and the check runs before any digipot write.
            if(supply == RegulatorID.VDD)
                if(voltage == VoltageType.P1V5)
                    throw new ArgumentOutOfRangeException("supply, voltage", "P1V5 is not acceptable value for VDD");
            // None and VCAP match no case, so digipot_value stays 0 and 0 is written to the R2
            // port.
            switch (voltage)
            {
                case VoltageType.P1V5:
                    digipot_value = DIGIPOT_R2_VALUE_1V5;
                    break;
                case VoltageType.P1V8:
                    digipot_value = DIGIPOT_R2_VALUE_1V8;
                    break;
                case VoltageType.P2V5:
                    digipot_value = DIGIPOT_R2_VALUE_2V5;
                    break;
                case VoltageType.P3V3:
                    digipot_value = DIGIPOT_R2_VALUE_3V3;
                    break;
            }
            // The level event fires after both digipot writes and carries the requested
            // VoltageType, not a read-back value.
            Set_Digipot(supply, digipot_value);
            RegulatorLevelChangedEventArgs<RegulatorID,VoltageType> regEvent = new RegulatorLevelChangedEventArgs<RegulatorID,VoltageType>()
            {
                Regulator_ID = supply,
                Voltage_ID = voltage
            };
            OnRegulatorLevelChanged(regEvent);

        }

        public override void Set_Output_Regulator_Enable(int output_index, bool enabled, bool pause_for_settle_time = false)
        {
            // Si533xUtils maps the output index to a rail. RegulatorEnableChanged is raised only
            // here; calling Set_Voltage_Regulator_Enable directly raises no event.
            var regulator_id = Si533xUtils.Get_CEVB_Power_Supply_From_Output_Index(output_index);
            Set_Voltage_Regulator_Enable(regulator_id, enabled);
            OnRegulatorEnableChanged(new RegulatorEnableChangedEventArgs<RegulatorID>() { Regulator_ID = regulator_id, Is_Enabled = enabled});
        }

        public override void Set_Output_Regulator_Level(int output_index, double voltage, bool enable_after_set = true, bool pause_for_settle_time = false)
        {
            var regulator_id = Si533xUtils.Get_CEVB_Power_Supply_From_Output_Index(output_index);
            VoltageType voltage_type = Si533xUtils.Get_CEVB_Voltage(voltage);
            // This call raises RegulatorLevelChanged. The optional enable step that follows goes
            // straight to Set_Voltage_Regulator_Enable, so it raises no RegulatorEnableChanged.
            Set_Voltage_Regulator_Level(regulator_id, voltage_type);
            if (enable_after_set)
                Set_Voltage_Regulator_Enable(regulator_id, true);
        }

        public void Set_Digipot(RegulatorID supply, byte digipot_R2_Value)
        {
            // A rail with no profile, such as AUXOUT, gives null here, and the next line then
            // throws NullReferenceException. The same holds in the other profile lookups.
            var profile = Power_Supply_Profiles.FirstOrDefault(p => p.Power_Supply == supply);
            var digipot_pins = DigitPot_PowerRail_Regulator_Control[profile.I2C_Address];

            // The R1 port always gets 193 and the R2 port gets the level value. Both writes pass
            // the address's pin-flag array by ref.
            MCU2.Digitpot_Write(profile.I2C_Address, profile.Port_R1, 193, ref digipot_pins);
            MCU2.Digitpot_Write(profile.I2C_Address, profile.Port_R2, digipot_R2_Value, ref digipot_pins);
        }

        public VoltageType Read_Voltage(RegulatorID supply)
        {
            var profile = Power_Supply_Profiles.FirstOrDefault(p => p.Power_Supply == supply);
            var digipot_pins = DigitPot_PowerRail_Regulator_Control[profile.I2C_Address];

            // An instruction write on the R2 port precedes the read of that same port.
            MCU2.Digipot_Write_Instruction(profile.I2C_Address, profile.Port_R2, ref digipot_pins);
            byte read_value = MCU2.Digitpot_Read(profile.I2C_Address, profile.Port_R2, ref digipot_pins);
            // These are the sums of the DIGIPOT_R2_VALUE fields; any other byte, including 0
            // written for None or VCAP, decodes as None.
            switch (read_value)
            {
                case 54:
                    return VoltageType.P1V5;
                case 78:
                    return VoltageType.P1V8;
                case 135:
                    return VoltageType.P2V5;
                case 201:
                    return VoltageType.P3V3;
            }
            return VoltageType.None;
        }

        public void Set_Voltage_Regulator_Enable(RegulatorID supply, bool enable)
        {
            var profile = Power_Supply_Profiles.FirstOrDefault(p => p.Power_Supply == supply);
            var digipot_pins = DigitPot_PowerRail_Regulator_Control[profile.I2C_Address];

            // The array is the one stored in the dictionary, so the change persists for
            // Read_Voltage_Regulator_Enable. For example, VDDO1 maps to address 44, index 1, and
            // the write sends VDDO0's flag at index 0 unchanged.
            digipot_pins[profile.Pin - 1] = enable;
            MCU2.Digipot_Write_Instruction(profile.I2C_Address, profile.Port_R1, ref digipot_pins);
        }

        public bool Read_Voltage_Regulator_Enable(RegulatorID supply)
        {
            var profile = Power_Supply_Profiles.FirstOrDefault(p => p.Power_Supply == supply);
            // Returns the cached flag without querying hardware; it stays true until
            // Set_Voltage_Regulator_Enable clears it.
            return DigitPot_PowerRail_Regulator_Control[profile.I2C_Address][profile.Pin - 1];
        }

        private void Set_Equipment_Defaults()
        {
            Set_I2C_Slave_Address(DUT_I2C.Address);
            // All five rails are enabled before any level is set, and each of the five level calls
            // raises RegulatorLevelChanged.
            Set_Voltage_Regulator_Enable(RegulatorID.VDD, true);
            Set_Voltage_Regulator_Enable(RegulatorID.VDDO0, true);
            Set_Voltage_Regulator_Enable(RegulatorID.VDDO1, true);
            Set_Voltage_Regulator_Enable(RegulatorID.VDDO2, true);
            Set_Voltage_Regulator_Enable(RegulatorID.VDDO3, true);
            Set_Voltage_Regulator_Level(RegulatorID.VDD, VoltageType.P3V3);
            Set_Voltage_Regulator_Level(RegulatorID.VDDO0, VoltageType.P3V3);
            Set_Voltage_Regulator_Level(RegulatorID.VDDO1, VoltageType.P3V3);
            Set_Voltage_Regulator_Level(RegulatorID.VDDO2, VoltageType.P3V3);
            Set_Voltage_Regulator_Level(RegulatorID.VDDO3, VoltageType.P3V3);
        }

        protected override void Set_DUT_Page_And_Address(uint address)
        {
            // Set the I2C address to be used for this transaction, even if part of a larger transaction
            uint base_address = address;
            int page = 0;
            // Addresses above 0xFF use page 1 with 256 subtracted. For example, 0x123 gives page 1
            // and register 0x23, while 0x80 stays on page 0.
            if (address > 0xFF)
            {
                page = 1;
                base_address = (uint)address - 256;
            }
            Set_I2C_Slave_Address(DUT_I2C.Address);
            // Set the page if it is different than the current DUT page
            if (_DUT_Page != page)
            {
                // The page register at 0xFF is written only when the page differs from the cache,
                // and the cache is updated after that write.
                MCU2.Communicate_With_DUT(I2C_SET_ADDR, 0xFF);
                MCU2.Communicate_With_DUT(I2C_WRITE, (byte)page);
                _DUT_Page = page;
            }
            // The register address is sent on every call, whether or not the page changed.
            MCU2.Communicate_With_DUT(I2C_SET_ADDR, (byte)base_address);
        }

        protected virtual void OnRegulatorLevelChanged(RegulatorLevelChangedEventArgs<RegulatorID,VoltageType> e)
        {
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call can't leave a null to invoke.
            var handler = RegulatorLevelChanged;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnRegulatorEnableChanged(RegulatorEnableChangedEventArgs<RegulatorID> e)
        {
            // Same local-copy pattern as OnRegulatorLevelChanged.
            var handler = RegulatorEnableChanged;
            if (handler != null)
                handler(this, e);
        }

    }
}
