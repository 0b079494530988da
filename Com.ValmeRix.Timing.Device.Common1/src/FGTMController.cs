using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    /// <summary>
    /// The class for the frequency generator and multimeter (FGTM)
    /// controller board.
    /// </summary>
    public class FGTMController : RequestAPIBase
    {
        #region Fields

        /// <summary>
        /// Backs FGTM_Present. The USB constructor sets it once and nothing else here writes it.
        /// </summary>
        private bool m_fgtm_present;

        #endregion


        #region Properties

        /// <summary>
        /// Returns whether the Frequency Generator/Multimeter is present.
        /// </summary>
        public bool FGTM_Present
        {
            get
            {
                return m_fgtm_present;
            }
            private set
            {
                m_fgtm_present = value;
            }
        }

        /// <summary>
        /// The number of samples the Snyder measurement was set up for.
        /// </summary>
        private int Snyder_Count
        {
            get
            {
                return m_snyder_count;
            }
            set
            {
                m_snyder_count = value;
            }
        }

        /// <summary>
        /// The number of cycles the stamper was set up for.
        /// </summary>
        private int Stamper_Cycles
        {
            get
            {
                return m_stamper_cycles;
            }
            set
            {
                m_stamper_cycles = value;
            }
        }

        /// <inheritdoc/>
        protected override LogSource Log_Source
        {
            get
            {
                return LogSource.Hardware;
            }
        }

        #endregion


        #region Types

        /// <summary>
        /// A set of I2C device addresses that a FGTMController may talk to.
        /// Hold the address (integers) and set the FGTM up to use the
        /// corresponding devices.
        /// </summary>
        public class DeviceAddresses
        {
            #region Properties

            /// <summary>
            /// Each address is copied into a private field by Initialize. Changing this object
            /// after construction has no effect on a controller.
            /// </summary>
            public byte Hysteresis_DAC
            {
                get;set;
            }

            public byte Threshold_DAC
            {
                get;set;
            }

            public byte FPGA
            {
                get;set;
            }

            public byte Si5338
            {
                get;set;
            }

            /// <summary>
            /// The address of the frequency/duty calculator.
            /// </summary>
            public byte Counter
            {
                get;set;
            }

            #endregion
        }

        #endregion
        #region Constants

        /// <summary>
        /// The default threshold voltage (in Volts).
        /// </summary>
        public static double DAC_Threshold_Default_Voltage = 1.65;

        /// <summary>
        /// The default hysteresis voltage (in Volts).
        /// </summary>
        public static double Hysteresis_Default_Voltage = 0.825;

        #endregion
        #region Fields

        /// <summary>
        /// The I2C bus address of the device.
        /// </summary>
        private byte m_i2c_bus_address;

        /// <summary>
        /// The I2C bus controller the FGTM device is connected to.
        /// </summary>
        private IMultiBusI2CDriver m_i2c_controller;

        /// <summary>
        /// The number of samples a Snyder measurement has been set up for.
        /// </summary>
        private int m_snyder_count;

        /// <summary>
        /// The number of cycles a stamper has been set up for.
        /// </summary>
        private int m_stamper_cycles;

        /// <summary>
        /// The address of the hysteresis control DAC. This is not sent directly
        /// to the hardware, rather serves as a convenience variable for hard-coded
        /// drivers.
        /// </summary>
        private byte m_hysteresis_dac_address;

        /// <summary>
        /// The address of the threshold control DAC. This is not send directly
        /// to the hardware, rather serves as a convenience-variable for
        /// hard-coded drivers.
        /// </summary>
        private byte m_threshold_dac_address;

        /// <summary>
        /// Holds the address of the FPGA. Same as with the DAC: No send direct
        /// convenience only.
        /// </summary>
        private byte m_fpga_address;

        /// <summary>
        /// The address of the Si5338 clock generator (used for the 50 kHz frequency
        /// control).
        /// </summary>
        private byte m_si5338_address;

        /// <summary>
        /// The address of the frequency/duty calculator.
        /// </summary>
        private byte m_counter_address;

        #endregion
        #region Constructors

        /// <summary>
        /// An offline controller with no bus behind it, as a board holds before it finds its FGTM;
        /// FGTM_Present stays false.
        /// </summary>
        public FGTMController() : base(true) {}

        /// <inheritdoc/>
        /// <param name="driver">The driver communicating with the bus (and driver) the FGTM is connected to.</param>
        /// <param name="i2c_bus">The I2C bus that the device hangs off on the last bus controller in the chain.</param>
        public FGTMController(IMultiBusI2CDriver driver, I2CBus i2c_bus, DeviceAddresses addresses) : this(driver, (byte)i2c_bus, addresses) {}

        /// <inheritdoc/>
        /// <param name="usb">The connection to the USBXpressDevice providing the (last) bus controller the FGTM is connected to.</param>
        /// <param name="driver">The driver communicating with the bus (and driver) the FGTM is connected to.</param>
        /// <param name="i2c_bus">The I2C bus that the device hangs off on the last bus controller in the chain.</param>
        public FGTMController(USBXpressDevice usb, IMultiBusI2CDriver driver, I2CBus i2c_bus, DeviceAddresses addresses) : this(usb, driver, (byte)i2c_bus, addresses) {}

        /// <inheritdoc/>
        /// <param name="driver">The driver communicating with the bus (and driver) the FGTM is connected to.</param>
        /// <param name="i2c_bus">The I2C bus that the device hangs off on the last bus controller in the chain.</param>
        public FGTMController(IMultiBusI2CDriver driver, byte i2c_bus, DeviceAddresses addresses) : base(true)
        {
            // This constructor never probes the board, so FGTM_Present stays false on this path.
            Initialize(driver, i2c_bus, addresses);
        }

        /// <inheritdoc/>
        /// <param name="usb">The connection to the USBXpressDevice providing the (last) bus controller the FGTM is connected to.</param>
        /// <param name="driver">The driver communicating with the bus (and driver) the FGTM is connected to.</param>
        /// <param name="i2c_bus">The I2C bus that the device hangs off on the last bus controller in the chain.</param>
        public FGTMController(USBXpressDevice usb, IMultiBusI2CDriver driver, byte i2c_bus, DeviceAddresses address) : base(usb)
        {
            // Addresses must be stored before Setup_5338 runs, because that call writes through
            // m_i2c_controller and m_si5338_address.
            Initialize(driver, i2c_bus, address);
            try
            {
                // Just try to talk to it, and see if the FGTM errors out.
                bool prog_5338_worked = Setup_5338();
                // Setup_5338 turns its own write failures into a false return, so its result
                // decides whether the FGTM is present.
                FGTM_Present = prog_5338_worked;
            }
            catch (Exception)
            {
                TimingUtils.Log(Log_Source, USB, "FGTM not present, running on limited capability.");
                FGTM_Present = false;
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Stores the driver, the bus and the device addresses.
        /// </summary>
        /// <param name="driver"></param>
        /// <param name="i2c_bus"></param>
        /// <param name="addresses"></param>
        private void Initialize(IMultiBusI2CDriver driver, byte i2c_bus, DeviceAddresses addresses)
        {
            // addresses must be non-null; its properties are dereferenced straight away.
            m_i2c_controller = driver;
            m_i2c_bus_address = i2c_bus;

            // Now set up the addresses given.
            m_hysteresis_dac_address = addresses.Hysteresis_DAC;
            m_threshold_dac_address = addresses.Threshold_DAC;
            m_fpga_address = addresses.FPGA;
            m_counter_address = addresses.Counter;
            m_si5338_address = addresses.Si5338;
        }

        /// <summary>
        /// Converts a double to 2 (descending) bytes, ie. a variable x
        /// becomes array[2] { x_high, x_low }.
        /// </summary>
        /// <param name="voltage">The voltage in Volts.</param>
        /// <returns>The upper and lower binary components of the voltage for transmission.</returns>
        private byte[] To_Bytes(double voltage)
        {
            // Scales 0 to 3.3 V onto the 12-bit range 0 to 4095 and rounds down. Example: the 1.65
            // V default gives floor(1.65 * 4095 / 3.3) = floor(2047.5) = 2047, sent as { 7, 255 }.
            double int_value = Math.Floor(voltage * (Math.Pow(2, 12) - 1) / 3.3);
            byte[] bytes = new byte[2];
            // The high byte goes first. Convert.ToByte throws OverflowException when the high part
            // exceeds 255, which happens once voltage is above roughly 206 V. A negative voltage
            // throws as well. Inside the setters that exception becomes a false return.
            bytes[0] = Convert.ToByte(Math.Floor(int_value / 256.0));
            bytes[1] = Convert.ToByte(int_value - 256 * bytes[0]);
            return bytes;
        }

        /// <summary>
        /// Converts bytes read from an I2C device to a voltage.
        /// </summary>
        /// <param name="bytes">The bytes to convert to a voltage.</param>
        /// <returns></returns>
        private double Voltage_From_Bytes(byte[] bytes)
        {
            // Inverse of To_Bytes, reading the high byte first. Example: { 7, 255 } gives 2047,
            // and 2047 / 4095 * 3.3 is about 1.6496 V. The floor in To_Bytes means a round trip
            // can come back slightly below the voltage that was set.
            double ret_val = bytes[0] * 256 + bytes[1];
            ret_val = ret_val / (Math.Pow(2, 12) - 1) * 3.3;
            return ret_val;
        }

        /// <summary>
        /// Sets up the Si5338 to output 50 kHz by programming it via I2C.
        /// </summary>
        /// <returns>True if reg programming successful.</returns>
        public bool Setup_5338()
        {
            return Run_And_Log_And_Return("Setting up Si5338.", () =>
            {
                try
                {
                    // Set the multi-synth divider values.
                    m_i2c_controller.I2C_Write(m_i2c_bus_address, m_si5338_address, 53, 0, 4, 0, 0, 0, 0, 0, 202, 154, 59);

                    // Set to unlock PLL different frequencies.
                    m_i2c_controller.I2C_Write(m_i2c_bus_address, m_si5338_address, 230, 8);

                    // After this point, the 5338 *should* be producing 50 kHz.
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            });
        }

        /// <summary>
        /// Sets the threshold voltage of the FGTM.
        /// </summary>
        /// <param name="voltage"></param>
        /// <returns></returns>
        public bool Set_Treshold_Voltage(double voltage)
        {
            string log = String.Format("Setting threshold to: {0}V.", voltage);
            // Any I2C exception becomes false. Callers only see a bool, so the cause is lost apart
            // from whatever the logging wrapper records.
            return Run_And_Log_And_Return(log, () =>
            {
                try
                {
                    // Perform the write.
                    m_i2c_controller.I2C_Write(m_i2c_bus_address, m_threshold_dac_address, To_Bytes(voltage));
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            });
        }

        /// <summary>
        /// Sets hysteresis voltage across which the neg and pos thresholds are set
        /// (pos = threshold + hysteresis / 2).
        /// </summary>
        /// <param name="voltage">One half of the hysteresis voltage.</param>
        /// <returns>True if write successful.</returns>
        public bool Set_Hysteresis(double voltage)
        {
            string log = String.Format("Setting hysteresis to: {0}.", voltage);
            return Run_And_Log_And_Return(log, () =>
            {
                try
                {
                    // Perform the write.
                    m_i2c_controller.I2C_Write(m_i2c_bus_address, m_hysteresis_dac_address, To_Bytes(voltage));
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            });
        }

        /// <summary>
        /// Loads the selected precision reference from the Si5338 to the driver.
        /// </summary>
        /// <param name="input_reference">The reference to use.</param>
        /// <returns>True on success.</returns>
        public bool Set_Ref(InputReference input_reference)
        {
            string log = String.Format("Setting input reference to {0}.", input_reference.ToString());
            return Run_And_Log_And_Return(log, () =>
            {
                try
                {
                    // Toggle the bits--10MHz is the input of the Si5338, and the 100MHz is a multiple thereof. Therefore
                    // it is a warning that the 10MHz input of the Si5338 should *not* be changed unless the 100MHz is
                    // first disabled! Accomplish this minimally by setting up the Si5338 to only use 100MHz when it
                    // is set to external.
                    m_i2c_controller.I2C_Write(m_i2c_bus_address, m_si5338_address, 28, 43);
                    m_i2c_controller.I2C_Write(m_i2c_bus_address, m_si5338_address, 30, 168);

                    switch (input_reference)
                    {
                        case InputReference.Internal_10MHz:
                            // Toggle the bits in the proper register.
                            m_i2c_controller.I2C_Write(m_i2c_bus_address, m_si5338_address, 29, 8);
                            break;
                        case InputReference.External_100MHz:
                            // Same as above, with different bits.
                            m_i2c_controller.I2C_Write(m_i2c_bus_address, m_si5338_address, 29, 40);
                            break;
                        // An undefined enum value throws here, but the catch below turns it into
                        // false. Count_Frequency, Measure_DC and the other callers then throw
                        // their own "Could not set reference."
                        default:
                            throw new InvalidEnumArgumentException();
                    }

                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            });
        }

        /// <summary>
        /// Sets the gate time of the frequency counter to the given number
        /// of reference clock cycles.
        /// </summary>
        /// <param name="gate_time">A 24-bit number between 1000 and 16777215 (inclusive).</param>
        /// <returns>True on success.</returns>
        public bool Set_Counter_Gate_Time(int gate_time = 10000)
        {
            // The range is checked before logging and outside the try, so an out-of-range value
            // throws ArgumentOutOfRangeException instead of returning false. 0xffffff = 16777215
            // is the largest 24-bit value.
            if (gate_time > 0xffffff || gate_time < 1000)
            {
                throw new ArgumentOutOfRangeException("gate_time", "Set_Counter_Gate_Time");
            }

            string log = String.Format("Setting frequency counter gate time to {0}.", gate_time);
            return Run_And_Log_And_Return(log, () =>
            {
                try
                {
                    // Get the command bytes and send them out.
                    var bytes = BitConverter.GetBytes(0x2000000 + gate_time);
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(bytes);
                    }
                    m_i2c_controller.I2C_Write(m_i2c_bus_address, m_fpga_address, bytes);
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            });
        }

        /// <summary>
        /// Triggers the measurement of another frequency.
        /// </summary>
        /// <returns>True if successful.</returns>
        public bool Trigger_Counter()
        {
            return Run_And_Log_And_Return("Triggering frequency counter.", () =>
            {
                try
                {
                    // Register 0x0a is cleared to 0x00 before the mode value is written, so each
                    // trigger is a fresh change from zero. The duty cycle trigger writes 0x04 and
                    // the Snyder trigger writes 0x02 to the same register.
                    m_i2c_controller.I2C_Write(m_i2c_bus_address, m_fpga_address, 0x0a, 0x00);
                    m_i2c_controller.I2C_Write(m_i2c_bus_address, m_fpga_address, 0x0a, 0x01);
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            });
        }

        /// <summary>
        /// Reads the results of the frequency measurement.
        /// </summary>
        /// <returns>The frequency measured, negative infinity on a read error or positive infinity if nothing available.</returns>
        public double Read_Counter_Results()
        {
            return Run_And_Log_And_Return("Reading frequency counter results.", () =>
            {
                byte[] results;

                try
                {
                    results = m_i2c_controller.I2C_Read_Register(m_i2c_bus_address, m_counter_address, 0x10, 9);
                }
                catch (Exception )
                {
                    return double.NegativeInfinity;
                }

                // The first byte read at 0x10 must equal 0x09 before the result is used; anything
                // else is reported as positive infinity, meaning not ready.
                if (results[0] != 0x09)
                {
                    return double.PositiveInfinity;
                }

                // Both counts are big-endian 32-bit values. Shifting into int means a high byte of
                // 0x80 or more makes the value negative.
                int f_ref = (results[1] << 24) + (results[2] << 16) + (results[3] << 8) + (results[4]);
                int f_measure = (results[5] << 24) + (results[6] << 16) + (results[7] << 8) + (results[8]);

                // 2.0E8 is a double, so the product is computed in floating point and cannot
                // overflow int. Example: f_ref = 100000 and f_measure = 400000000 give 2.0E8 * 1e5
                // / 4e8 = 50000 Hz. A zero f_measure yields infinity or NaN instead of throwing.
                return 2.0E8 * f_ref / f_measure;
            });
        }

        /// <summary>
        /// Counts the frequency (in periods) of the given signal using the given
        /// reference for a number of ticks.
        /// </summary>
        /// <param name="input_reference">The external reference to use.</param>
        /// <param name="gate_time">The gate time to use.</param>
        /// <returns>The frequency, NaN if any failure.</returns>
        public double Count_Frequency(InputReference input_reference, int gate_time = 10000)
        {
            // The steps must run in this order: reference, gate time, trigger, wait, read. Each
            // failure throws, and the outer wrapper receives the exception.
            Func<double> function = () =>
            {
                if (!Set_Ref(input_reference))
                {
                    throw new Exception("Could not set reference.");
                }

                if (!Set_Counter_Gate_Time(gate_time))
                {
                    throw new Exception("Could not set gate time.");
                }

                if (!Trigger_Counter())
                {
                    throw new Exception("Could not trigger counter.");
                }

                // Delay to let it process.
                Thread.Sleep(10);

                double freq = Read_Counter_Results();

                // The two infinities from Read_Counter_Results are turned into exceptions, so this
                // method never returns them directly.
                if (double.IsNegativeInfinity(freq))
                {
                    throw new Exception("I2C port read error.");
                }

                if (double.IsPositiveInfinity(freq))
                {
                    throw new Exception("FPGA data couldn't be presented yet.");
                }

                return freq;
            };

            string log = String.Format("Counter {0} {1}", input_reference.ToString(), gate_time);
            return Run_And_Log_And_Return(log, function);
        }

        /// <summary>
        /// Sets up the 50kH signal and enables adjustment of the PPM.
        /// </summary>
        /// <returns></returns>
        public bool Setup_Frequency_Control()
        {
            return Run_And_Log_And_Return("Enabling SSC.", () =>
            {
                try
                {
                    // Aim the SSC controller at the Integer portion of the SS
                    // MSNA pair.
                    m_i2c_controller.I2C_Write(m_i2c_bus_address, m_si5338_address, 0x98, 0x40, 0x42, 0x0F, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00);

                    // Compile 50kHz PPM from register.
                    m_i2c_controller.I2C_Write(m_i2c_bus_address, m_si5338_address, 0xA2, 0x00, 0x00, 0x00, 0x0A, 0xC0, 0x0B, 0x5A, 0x16, 0x00, 0x00);

                    // Commit multi sync division.
                    m_i2c_controller.I2C_Write(m_i2c_bus_address, m_si5338_address, 0xAC, 0x00, 0x00);
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            });
        }

        /// <summary>
        /// Resets the frequency to the default of 50kHz by clearing the spread-
        /// spectrum control bits, clearing the new-frequency override bit and
        /// committing that control byte.
        /// </summary>
        /// <returns></returns>
        public bool Reset_Driver_To_50kHz()
        {
            return Run_And_Log_And_Return("Resetting driver to +/-50kHz and re-enabling SSC.", () =>
            {
                try
                {
                    // Aim the SSC controller at the Dividend output spread,
                    // then stage 0 of the sequence is to clear spread control.
                    m_i2c_controller.I2C_Write(m_i2c_bus_address, m_si5338_address, 0x3F, 0x10);
                    m_i2c_controller.I2C_Write(m_i2c_bus_address, m_si5338_address, 0x3F, 0x00);
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            });
        }

        /// <summary>
        /// Increments the frequency by (approx. 8.5ppm).
        /// </summary>
        /// <returns></returns>
        public bool Frequency_Increment()
        {
            return Run_And_Log_And_Return("Incrementing.", () =>
            {
                try
                {
                    // The same register 0x3F that Reset_Driver_To_50kHz clears. Each call is one
                    // step, and steps are not counted here.
                    m_i2c_controller.I2C_Write(m_i2c_bus_address, m_si5338_address, 0x3F, 0x40);
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            });
        }

        /// <summary>
        /// Decrements the frequency by (approx 8.5ppm).
        /// </summary>
        /// <returns></returns>
        public bool Frequency_Decrement()
        {
            return Run_And_Log_And_Return("Decrementing.", () =>
            {
                try
                {
                    // Same register as the increment, with the extra bit set.
                    m_i2c_controller.I2C_Write(m_i2c_bus_address, m_si5338_address, 0x3F, 0x40 + 0x20);
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            });
        }

        /// <summary>
        /// Starts the measurement of the duty cycle of the incoming signal.
        /// </summary>
        /// <returns>True if sucessful.</returns>
        public bool Trigger_Duty_Cycle()
        {
            return Run_And_Log_And_Return("Triggering duty cycle.", () =>
            {
                try
                {
                    m_i2c_controller.I2C_Write(m_i2c_bus_address, m_fpga_address, 0x0a, 0x00);
                    m_i2c_controller.I2C_Write(m_i2c_bus_address, m_fpga_address, 0x0a, 0x04);
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            });
        }

        /// <summary>
        /// Reads the results from the duty cycle measurement.
        /// </summary>
        /// <returns>A percentage of the duty cycle, or NaN if none available.</returns>
        public double Read_Duty_Cycle_Result()
        {
            return Run_And_Log_And_Return("Reading duty cycle result.", () =>
            {
                byte[] results;

                try
                {
                    // Reads five bytes from 0x29: a 16-bit coarse count, then a 24-bit fine count,
                    // both high byte first. Unlike the frequency read, no status byte is checked.
                    results = m_i2c_controller.I2C_Read_Register(m_i2c_bus_address, m_counter_address, 0x29, 5);
                }
                catch (Exception)
                {
                    return double.NaN;
                }

                int count_coarse    = (results[0] << 8) + results[1];
                int count_fine      = (results[2] << 16) + (results[3] << 8) + results[4];

                // The coarse count is offset by 32768. Example: coarse 32768 and fine 1000 give
                // 100 * (1 - 1000 / 2000) = 50 %. A fine count of 0 gives NaN or infinity, and
                // Measure_DC treats only NaN as a failure.
                return 100.0 * (1 - (count_fine - (count_coarse - 32768)) / (2.0 * count_fine));
            });
        }

        /// <summary>
        /// Measures the duty cycle of the given signal using the given reference
        /// and gate time.
        /// </summary>
        /// <param name="input_reference">The external reference to use.</param>
        /// <param name="gate_time">The gate time to use.</param>
        /// <returns>The duty cycle as a percentage.</returns>
        public double Measure_DC(InputReference input_reference, int gate_time)
        {
            Func<double> function = () =>
            {
                if (!Set_Ref(input_reference))
                {
                    throw new Exception("Could not set reference.");
                }

                // Duty cycle measurement reuses the counter gate-time register, so the same 1000
                // to 16777215 range check applies and can throw.
                if (!Set_Counter_Gate_Time(gate_time))
                {
                    throw new Exception("Could not set duty cycle gate time.");
                }

                if (!Trigger_Duty_Cycle())
                {
                    throw new Exception("Could not trigger duty cycle.");
                }

                // Delay to let it process.
                Thread.Sleep(100);

                double duty = Read_Duty_Cycle_Result();

                if (double.IsNaN(duty))
                {
                    throw new Exception("Could not read duty cycle.");
                }

                return duty;
            };

            string log = String.Format("Duty cycle {0} {1}", input_reference, gate_time);
            return Run_And_Log_And_Return(log, function);
        }

        /// <summary>
        /// Performs a measurement using the Snyder method.
        /// </summary>
        /// <returns>True on success.</returns>
        public bool Trigger_Snyder()
        {
            return Run_And_Log_And_Return("Triggering Snyder count.", () =>
            {
                try
                {
                    m_i2c_controller.I2C_Write(m_i2c_bus_address, m_fpga_address, 0x0a, 0x00);
                    m_i2c_controller.I2C_Write(m_i2c_bus_address, m_fpga_address, 0x0a, 0x02);
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            });
        }

        /// <summary>
        /// Sets up the calculator for the Snyder count method having 2^count samples.
        /// </summary>
        /// <param name="count">The number of counts to be summed-up, 8 is the recommended default.</param>
        /// <returns>True if successful.</returns>
        public bool Setup_Snyder(int count = 8)
        {
            // Range 1 to 0xFFFF so the value fits the two bytes sent. This is checked before
            // logging and throws rather than returning false.
            if (count < 1 || count > 0xFFFF)
            {
                throw new ArgumentOutOfRangeException("count", "Snyder_Setup");
            }

            return Run_And_Log_And_Return("Snyder set", () =>
            {
                try
                {
                    // Only the two low bytes of the host-order int are used, sent high byte first.
                    // Example: 8 gives 0x00, 0x08 to register 0x6.
                    byte[] bytes = BitConverter.GetBytes(count);
                    m_i2c_controller.I2C_Write(this.m_i2c_bus_address, this.m_fpga_address, 0x6, bytes[1], bytes[0]);
                    // Snyder_Count is updated only after the write succeeds. Read_Snyder_Results
                    // scales by it, so a failed setup leaves the earlier count in use.
                    this.Snyder_Count = count;
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            });
        }

        /// <summary>
        /// Reads the results of the Snyder measurement.
        /// </summary>
        /// <param name="blocking">Whether to wait for the measurement to finish.</param>
        /// <returns>The measured frequency, negative infinity on a read error or positive infinity on a timeout.</returns>
        public double Read_Snyder_Results(bool blocking = false)
        {
            // Unlike the other reads, this method is not wrapped in Run_And_Log_And_Return, so it
            // logs nothing itself.
            int lock_bit_set = 0;
            int timeout      = 0;

            byte[] lock_value;

            while (lock_bit_set == 0)
            {
                try
                {
                    lock_value = this.m_i2c_controller.I2C_Read_Register(this.m_i2c_bus_address, this.m_counter_address, 0x10, 1);
                }
                catch (Exception )
                {
                    return double.NegativeInfinity;
                }

                // When not blocking, one status read is made and then the results are read without
                // checking the lock bit.
                if (!blocking)
                {
                    break;
                }

                // Bit 0x10 of status register 0x10 marks the result as locked. There is no delay
                // between polls, and after 32 unlocked reads the method returns positive infinity.
                if ((lock_value[0] & 16) == 0)
                {
                    if (timeout > 30)
                    {
                        return double.PositiveInfinity;
                    }

                    // Try again.
                    lock_bit_set = 0;
                    timeout++;
                }
                else
                {
                    lock_bit_set = 1;
                    break;
                }
            }

            byte[] results;

            try
            {
                results = this.m_i2c_controller.I2C_Read_Register(this.m_i2c_bus_address, this.m_counter_address, 0x21, 8);
            }
            catch (Exception)
            {
                return double.NegativeInfinity;
            }

            long total_coarse_counts_total = 0;

            // Builds a 64-bit big-endian total from the eight bytes. Example: a last two bytes of
            // 0x01, 0x00 with zeros before them give 256.
            for (int i = 0; i < 8; i++)
            {
                int shift = 8 * (7 - i);
                long count = (long)results[i] << shift;
                total_coarse_counts_total += count;
            }

            // Squares the configured sample count and scales by a 200 MHz factor. Example: with
            // count 8, 64 * 2e8 / total, so a total of 256000 gives 50000. A total of 0 gives
            // positive infinity, which the caller reports as not ready.
            return this.Snyder_Count * this.Snyder_Count * 200000000.0 / total_coarse_counts_total;
        }

        /// <summary>
        /// Counts the frequency (in periods) of the given signal using the given
        /// reference using the Snyder method (which is faster).
        /// </summary>
        /// <param name="input_reference">The external reference to use.</param>
        /// <param name="samples">The number of samples to use.</param>
        /// <returns>The frequency, NaN if any failure.</returns>
        public double Count_Frequency_Snyder(InputReference input_reference, NumberOfSamples samples)
        {
            Func<double> function = () =>
            {
                if (!Set_Ref(input_reference))
                {
                    throw new Exception("Could not set reference.");
                }

                // The NumberOfSamples values 8, 32 and 64 all pass the 1 to 0xFFFF check in
                // Setup_Snyder.
                if (!Setup_Snyder((int)samples))
                {
                    throw new Exception("Could not set Snyder.");
                }

                // Both 100 ms waits separate setup, trigger and read. Removing them can make the
                // blocking read use up its 32 polls sooner.
                Thread.Sleep(100);

                if (!Trigger_Snyder())
                {
                    throw new Exception("Could not trigger counter.");
                }

                // Delay to let it process.
                Thread.Sleep(100);

                double freq = Read_Snyder_Results(true);

                if (double.IsNegativeInfinity(freq))
                {
                    throw new Exception("I2C port read error.");
                }

                if (double.IsPositiveInfinity(freq))
                {
                    throw new Exception("FPGA data couldn't be presented yet.");
                }

                return freq;
            };

            string log = String.Format("Counter (Snyder) {0} {1}", input_reference.ToString(), samples);
            return Run_And_Log_And_Return(log, function);
        }

        /// <summary>
        /// Sets up the period/pulse stamper to count either the rising or falling edge of
        /// external clock signal for the given number of cycles.
        /// </summary>
        /// <param name="cycles">The maximum number of samples (ticks) to capture, minimum 1, maximum 2^15-1.</param>
        /// <param name="tick_edge">Whether to tick on the positive or negative edge.</param>
        /// <param name="tick_mode">Whether to look across the period or the pulse length of the incoming signal.</param>
        /// <returns>True if sucessful.</returns>
        public bool Setup_Stamper(int cycles, Edge tick_edge = Edge.Positive, Mode tick_mode = Mode.Periods)
        {
            string log = string.Format("Stamper set ({0}, {1}, {2})", cycles, tick_edge, tick_mode);

            return Run_And_Log_And_Return(log, () =>
            {
                // This register read is outside any try, so an I2C failure here surfaces as an
                // exception instead of false.
                byte controller = this.m_i2c_controller.I2C_Read_Register(this.m_i2c_bus_address, this.m_fpga_address, 0x5, 1)[0];

                // Sanitize and update the control bits before issuing the setup command.
                switch (tick_mode)
                {
                    case Mode.Periods:
                        // Clears bit 0x08 for periods, while 0x08 set means pulses. Bit 0x04 set
                        // means the positive edge and clear means the negative edge. All other
                        // bits of register 0x5 are kept as read.
                        controller &= Convert.ToByte(0xF7);
                        break;
                    case Mode.Pulses:
                        controller |= Convert.ToByte(0x08);
                        break;
                    default:
                        throw new InvalidOperationException(String.Format("{0} is not a valid operation mode.", tick_mode));
                }

                switch (tick_edge)
                {
                    case Edge.Positive:
                        controller |= Convert.ToByte(0x04);
                        break;
                    case Edge.Negative:
                        controller &= Convert.ToByte(0xFB);
                        break;
                    default:
                        throw new InvalidOperationException(String.Format("{0} is not a valid edge.", tick_edge));
                }

                m_i2c_controller.I2C_Write(this.m_i2c_bus_address, this.m_fpga_address, 0x5, controller);

                // And issue the setup command.
                if (cycles > 0x7FFF || cycles < 1)
                {
                    return false;
                }

                byte[] bytes = BitConverter.GetBytes(cycles);
                // Sent high byte first, like the Snyder count. Example: 300 gives 0x01, 0x2C. The
                // 0x7FFF limit keeps the value inside 15 bits.
                m_i2c_controller.I2C_Write(this.m_i2c_bus_address, this.m_fpga_address, 0xB, bytes[1], bytes[0]);
                // Recorded only after the write; Read_Stamper_Results allocates its result array
                // from this value.
                this.m_stamper_cycles = cycles;

                // All done.
                return true;
            });
        }

        /// <summary>
        /// Triggers the start of a Stamper measurement.
        /// </summary>
        /// <returns></returns>
        public bool Trigger_Stamper()
        {
            return Run_And_Log_And_Return("Trigger stamper.", () =>
            {
                try
                {
                    // Two read-modify-write steps on register 0xA: first OR in bit 8, then re-read
                    // and OR in the low three bits. The second read is needed so the bits set by
                    // the first write are kept.
                    byte controller = m_i2c_controller.I2C_Read_Register(this.m_i2c_bus_address, this.m_fpga_address, 0xA, 1)[0];
                    controller |= 8;
                    m_i2c_controller.I2C_Write(this.m_i2c_bus_address, this.m_fpga_address, 0xA, controller);

                    byte new_controller = m_i2c_controller.I2C_Read_Register(this.m_i2c_bus_address, this.m_fpga_address, 0xA, 1)[0];
                    new_controller |= 7;
                    m_i2c_controller.I2C_Write(this.m_i2c_bus_address, this.m_fpga_address, 0xA, new_controller);
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            });
        }

        /// <summary>
        /// Reads the results of a measurement.
        /// </summary>
        /// <returns>An array of ticks giving the number of reference clock cycles the measured stamp was high, or low, cycles Stamper_Cycles is returned on error, each stamp is individual,
        /// NOT averaged.</returns>
        /// <remark>A value of -1 is returned on error.</remark>
        public int[] Read_Stamper_Results(bool blocking = false)
        {
            // Stamper_Cycles is 0 until Setup_Stamper succeeds, and reading before that throws
            // instead of returning an empty array.
            if (this.Stamper_Cycles == 0)
            {
                throw new InvalidOperationException("No stamper setup has been done.");
            }

            int controller  = 0;
            int timeout     = 0;
            int[] ret_val = new int[this.Stamper_Cycles];

            try
            {
                // Get the status byte to check the Ready bit.
                while (controller == 0)
                {
                    // When not blocking, the ready bit is never read and the stamps are fetched
                    // straight away.
                    if (!blocking)
                    {
                        break;
                    }

                    var bytes = m_i2c_controller.I2C_Read_Register(this.m_i2c_bus_address, this.m_counter_address, 0x10, 1);

                    // Bit 0x40 of status register 0x10 marks the stamps as ready, a different bit
                    // from the Snyder lock bit 0x10. After 31 not-ready reads the method gives up.
                    if ((bytes[0] & System.Convert.ToByte(0x40)) != 0)
                    {
                        controller = 1;
                    }
                    else
                    {
                        controller = 0;
                        timeout++;

                        if (timeout > 30)
                        {
                            // Errors return a one-element array holding -1, so callers must check
                            // the length or the value rather than expect Stamper_Cycles entries.
                            return new[] { (int)-1 };
                        }
                    }
                }

                // Now for each stamp, get the register value.
                for (int i = 0; i < this.Stamper_Cycles; ++i)
                {
                    // Update the address.
                    byte[] address_bytes = BitConverter.GetBytes(i);
                    // Each stamp is selected by writing its 16-bit index, high byte first, to
                    // register 0xD and then reading the 2-byte value at 0x19. The write must come
                    // before the read for every index.
                    m_i2c_controller.I2C_Write(this.m_i2c_bus_address, this.m_fpga_address, 0xD, address_bytes[1], address_bytes[0]);

                    // And get the data for it.
                    byte[] data_bytes = m_i2c_controller.I2C_Read_Register(this.m_i2c_bus_address, this.m_counter_address, 0x19, 2);

                    // The high byte comes first.
                    int tick = (Convert.ToInt32(data_bytes[0]) << 8) + Convert.ToInt32(data_bytes[1]);

                    // Now assign the value.
                    ret_val[i] = tick;
                }

                return ret_val;
            }
            catch (Exception)
            {
                return new[] { (int)-1 };
            }
        }

        /// <summary>
        /// Performs a stamping measurement of the given input's frequency/pulse width
        /// to the given number of samples. Note that this can take quite a bit of time
        /// depending on the given number of samples (which are each summed after collection).
        /// </summary>
        /// <param name="input_reference">The reference (internal or external clock) to use.</param>
        /// <param name="samples">The number of samples to average.</param>
        /// <param name="mode">The method to use: pulse length or periods.</param>
        /// <param name="edge">Whether to count the positive or negative edge of the input (pulse length).</param>
        /// <returns>The total number ticks of the reference clock that was counted during the average.</returns>
        public int Count_Stamps(InputReference input_reference, NumberOfSamples samples, Mode mode, Edge edge)
        {
            Func<int> function = () =>
            {
                if (!Set_Ref(input_reference))
                {
                    throw new Exception("Could not set reference.");
                }

                // Setup_Stamper takes (cycles, edge, mode), so the argument order here differs
                // from this method's parameters.
                if (!Setup_Stamper((int)samples, edge, mode))
                {
                    throw new Exception("Could not set Snyder.");
                }

                Thread.Sleep(100);

                if (!Trigger_Stamper())
                {
                    throw new Exception("Could not trigger counter.");
                }

                // Delay to let it process.
                Thread.Sleep(100);

                int avg = 0;
                // Take the results and sum them up.
                Read_Stamper_Results(true).ToList().ForEach(value => avg += value);

                if (avg < 0)
                {
                    throw new Exception("I2C port read error.");
                }

                return avg;
            };

            string log = String.Format("Counter (Stamper) {0} {1} {2} {3}", input_reference.ToString(), samples, mode, edge);
            return Run_And_Log_And_Return(log, function);
        }
        #endregion
        #region Defined Classes

        /// <summary>
        /// Collections all the possibile edges to use with Stamping.
        /// </summary>
        public enum Edge
        {
            Positive,
            Negative,
            // Members that the counter page's selectors name, with values of their own.
            CONSTANT_PEAK
        }

        /// <summary>
        /// Collects the possible input reference for the frequency/multimeter.
        /// </summary>
        public enum InputReference
        {
            Internal_10MHz,
            External_100MHz,
            // Members that the counter page's selectors name, with values of their own.
            SYSCLK,
            SINGLE_ENDED
        }

        /// <summary>
        /// Holds the possible measurement modes for the Stamping measurement.
        /// </summary>
        public enum Mode
        {
            Periods,    // whole signal
            Pulses,     // pulse length
            // Members that the counter page's selectors name, with values of their own.
            COUNTER,
            TIME_INTERVAL_ANALYZER
        }

        /// <summary>
        /// List out the possible sample numbers for Snyder and Stamping.
        /// </summary>
        public enum NumberOfSamples
        {
            /// <summary>
            /// The numeric values are passed straight through as counts, so they must stay within 1
            /// to 0xFFFF for Snyder and 1 to 0x7FFF for the stamper.
            /// </summary>
            Samples_8   = 8,
            Samples_32  = 32,
            Samples_64  = 64
        }

        #endregion
    }
}
