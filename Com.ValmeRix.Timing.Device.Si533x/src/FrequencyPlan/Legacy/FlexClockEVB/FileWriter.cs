namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
	using System;
	using System.Diagnostics;
    using System.IO;
    using System.Globalization;
    using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;

	/// <summary>
	/// This instance of this class will be a member of the Device3x class. 
	/// It enables creation of a file using the current register configuration
    /// of the device.
	/// </summary>
    public class FileWriter
    {
        private RegisterMap map;

        /// <summary>
        /// Constructor for this class
        /// </summary>
        /// <param name="dut">Hardware object</param>
        /// <param name="readFromChip">Whether register settings are read from the chip before writing or not</param>
        public FileWriter(FlexClk dut, bool readFromChip)
        {
            if (readFromChip)
            {
                // When the board is not connected, the map is used as it is, without reading from
                // the chip and without any error.
                if (dut.Connected)
                {
                    dut.ReadAllRegisters();
                }
            }
            // The FileWriter holds a reference to the device's current map, so the SetRegister
            // calls in the write methods change the device's map as well.
            this.map = dut.CurrentMap;
        }

        /// <summary>
        /// Constructor for this class
        /// </summary>
        /// <param name="map">Register Map object used to write to file</param>
        public FileWriter(RegisterMap map)
        {
            this.map = map;
        }

        /// <summary>
        /// This method writes the necessary information to a file as to create a file
        /// readable by the Flex Frequency application.
        /// </summary>
        /// <param name="chipType">Current chip type</param>
        /// <param name="pathAndFileName">Path name of the file that is being written to </param>
        /// <param name="coreVDD_volts">Value of VDD on the chip</param>
        /// <param name="plan">Frequency plan</param>
        /// <param name="driverConfig">Driver setting</param>
        /// <param name="incDecConfig">Inc/Dec settings</param>
        public void WriteCustomerFile(
            ChipTypeOption chipType
            , string pathAndFileName
            , double coreVDD_volts
            , FreqPlanComponents plan
            , OutputDriverComponents[] driverConfig
            , FreqPhaseAdjust[] incDecConfig
            , SSComponents[] sscConfig
            , FlexClkHelper.SSC_CenterSpreadRevB centerInfo)
        {
            StreamWriter sw = null;
            const string date_format = @"MMM dd, yyyy hh:mm";
            const string time_format = "hh:mm:ss tt";

            try
            {
                sw = new StreamWriter(pathAndFileName, false);
            }
            catch (Exception ex)
            {
                // Any failure to open the file is rethrown as ArgumentException, with the original
                // message and stack trace folded into the text.
                throw new ArgumentException("StreamWriter Constructor returned: " + ex.Message + ex.StackTrace);
            }

            // This changes the shared map before anything is written, and the change stays even if
            // writing later fails.
            this.map.SetRegister(241, 0x65);    // set the unlock bits needed to write to the chip.
            try
            {
                sw.WriteLine("#<Begin E-Link Customization Header>");
                sw.WriteLine("#:EVBversion = v1.04");
                sw.WriteLine("#<Begin Header>");
                // The header lines are written between ":RegMap.v10" and ":RegMap", which is the
                // range ParseNVMProfileHeader collects.
                sw.WriteLine(":RegMap.v10");

                DateTime time = DateTime.Now;
                // The invariant culture keeps the month name and AM/PM marker the same on every
                // machine locale.
                sw.WriteLine("#Generated on " + time.ToString(date_format, CultureInfo.InvariantCulture) + "  " + time.ToString(time_format, CultureInfo.InvariantCulture));
                sw.WriteLine("#Written by EVB GUI");

                sw.WriteLine("#GLOBAL_BUILD_DATE   = " + Identifier.GLOBAL_BUILD_DATE);
                byte registerMapVersion = 3;
                sw.WriteLine("#RegisterMapVersion = " + registerMapVersion.ToString());
                sw.WriteLine("#chipType = " + chipType.ToString());

                sw.Write(plan.ToRegMapFileString("#"));

                if (centerInfo.enabled)
                {
                    sw.Write(centerInfo.ToRegMapString("#"));
                }

                // Si5335 gets only driver lines, and any other chip type gets neither driver nor
                // inc/dec lines.
                if (chipType == ChipTypeOption.Si533x)
                {
                    for (byte outputDriverNum = 0; outputDriverNum < driverConfig.Length; outputDriverNum++)
                    {
                        sw.Write("#outputDriverConfig" + outputDriverNum.ToString() + "=" + driverConfig[outputDriverNum].ToRegMapFileString("#"));
                    }

                    for (byte i = 0; i < incDecConfig.Length; i++)
                    {
                        sw.Write("#incDecConfig" + i.ToString() + "=" + incDecConfig[i].ToRegMapFileString("#"));
                    }
                }
                else if ((chipType == ChipTypeOption.Si5356) || (chipType == ChipTypeOption.Si5356B))
                {
                    for (byte outputDriverNum = 0; outputDriverNum < driverConfig.Length; outputDriverNum++)
                    {
                        sw.Write("#outputDriverConfig" + outputDriverNum.ToString() + "=" + driverConfig[outputDriverNum].ToRegMapFileStringSi5356(outputDriverNum, "#"));
                    }
                    for (byte i = 0; i < incDecConfig.Length; i++)
                    {
                        sw.Write("#phase" + i.ToString() + "=" + incDecConfig[i].initialPhaseOffset_ns.ToString("0.000", CultureInfo.InvariantCulture) + "\n");
                    }
                }
                else if (chipType == ChipTypeOption.Si5335)
                {
                    for (byte outputDriverNum = 0; outputDriverNum < driverConfig.Length; outputDriverNum++)
                    {
                        sw.Write("#outputDriverConfig" + outputDriverNum.ToString() + "=" + driverConfig[outputDriverNum].ToRegMapFileString("#"));
                    }                    
                }

                if (sscConfig != null)  // An ssc configuration may not be passed if the feature is not supported.
                {
                    for (byte outputDriverNum = 0; outputDriverNum < sscConfig.Length; outputDriverNum++)
                    {
                        sw.Write("#sscConfig" + outputDriverNum.ToString() + "=" + sscConfig[outputDriverNum].ToRegMapFileString("#"));
                    }
                }

                // A bare ":RegMap" line is the marker readers use to end the header; the "addr,
                // value" lines follow it and ":End" closes the profile.
                sw.WriteLine(":RegMap");

                // Write out the current state of the register map to disk.
                this.WriteRegisterMapOnly(sw);
                sw.WriteLine(":End");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }



 
        /// <summary>
        /// This method writes the necessary information to a file as to create a file
        /// readable by the Flex Frequency application.
        /// </summary>
        /// <param name="chipType">Current chip type</param>
        /// <param name="pathAndFileName">Path name of the file that is being written to </param>
        /// <param name="coreVDD_volts">Value of VDD on the chip</param>
        /// <param name="plan">Frequency plan</param>
        /// <param name="driverConfig">Driver setting</param>
        /// <param name="incDecConfig">Inc/Dec settings</param>
        /// <param name="i2cAddress">The I2C address that this file is targeting</param>
        /// <param name="forFactory">True if this file is for factory use</param>
        public void WriteCustomerNVMFile(
            ChipTypeOption chipType
            , string pathAndFileName
            , double coreVDD_volts
            , FreqPlanComponents plan
            , OutputDriverComponents[] driverConfig
            , FreqPhaseAdjust[] incDecConfig
            , SSComponents[] sscConfig
            , byte i2cAddress
            , bool forFactory
            )
        {
            StreamWriter sw = null;

            try
            {
                sw = new StreamWriter(pathAndFileName, false);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("StreamWriter Constructor returned: " + ex.Message + ex.StackTrace);
            }

            // Set the i2c address that we want to write to.
            // This step is needed to ensure that the i2c address of the RegisterMap
            // is correct when it's written into the NVM
            byte tmp = this.map.GetRegister(27);    // I2C address register
            // Bit 7 of register 27 is kept and the lower bits are replaced by i2cAddress, e.g.
            // 0x80 | 0x70 gives 0xF0. An address above 0x7F would overwrite bit 7.
            this.map.SetRegister(27, (byte)((tmp & 0x80) | i2cAddress));

            this.map.SetRegister(241, 0x65); // Set the unlock bit 1 of 2
            if (plan.isPLLPoweredOn)
            {
                // Set up so that the NVM burn sequence doesn't issue a PDN_VCO command
                byte val = this.map.GetRegister(49);    // PDN_VCO register
                // Setting bit 7 of register 49 keeps the other bits of that register unchanged.
                this.map.SetRegister(49, (byte)(val | 0x80));
            }

            if (chipType == ChipTypeOption.Si533x)
            {
                this.map.SetRegister(14, 0xF1);//~SYS_INIT
                this.map.SetRegister(15, 0x65);//~SYS_INIT
            }
            else if ((chipType == ChipTypeOption.Si5356) || (chipType == ChipTypeOption.Si5356B))
            {
                this.map.SetRegister(14, 0xEA);//IN8PAGE
                this.map.SetRegister(15, 0x78);
                this.map.SetRegister(16, 0xF1);//~SYS_INIT
                this.map.SetRegister(17, 0x65);//~SYS_INIT
            }

            // Setup for STICKxRSTONLY - allow sticky registers to reset
            // to their original value only in ~RST reset to stop from clearing again
            byte itemp = this.map.GetRegister(41);
            // Setting bit 7 of register 41 keeps the other bits unchanged. Like the writes above,
            // this change stays in the map after the file is written.
            this.map.SetRegister(41, (byte)(itemp | 0x80));
            try
            {
                sw.WriteLine("#<Begin Header>");
                if (forFactory)
                {
                    sw.WriteLine("#:HeaderType = factory.v10");
                }
                else
                {
                    sw.WriteLine("#:HeaderType = customer.v10");
                }
                sw.WriteLine(":RegMap.v10");

                DateTime time = DateTime.Now;
                // Unlike WriteCustomerFile, the date and time here follow the current culture, so
                // their format depends on the machine.
                sw.WriteLine("#Generated on " + time.ToShortDateString() + "  " + time.ToLongTimeString());
                sw.WriteLine("#Written by EVB GUI");
                // This header line is written with the same fixed value for every file.
                sw.WriteLine("#:cbcSize=5019");
                byte registerMapVersion = 2;
                sw.WriteLine("#RegisterMapVersion = " + registerMapVersion.ToString());
                sw.WriteLine("#chipType = " + chipType.ToString());

                sw.Write(plan.ToRegMapFileString("#"));

                if (chipType == ChipTypeOption.Si533x)
                {
                    for (byte outputDriverNum = 0; outputDriverNum < driverConfig.Length; outputDriverNum++)
                    {
                        sw.Write("#outputDriverConfig" + outputDriverNum.ToString() + "=" + driverConfig[outputDriverNum].ToRegMapFileString("#"));
                        
                    }
                    for (byte i = 0; i < incDecConfig.Length; i++)
                    {
                        sw.Write("#incDecConfig" + i.ToString() + "=" + incDecConfig[i].ToRegMapFileString("#"));
                    }
                }
                else if ((chipType == ChipTypeOption.Si5356) || (chipType == ChipTypeOption.Si5356B))
                {
                    for (byte outputDriverNum = 0; outputDriverNum < driverConfig.Length; outputDriverNum++)
                    {
                        sw.Write("#outputDriverConfig" + outputDriverNum.ToString() + "=" + driverConfig[outputDriverNum].ToRegMapFileStringSi5356(outputDriverNum, "#"));                        
                    }
                    for (byte i = 0; i < incDecConfig.Length; i++)
                    {
                        // There is no culture argument here, so the decimal separator depends on
                        // the machine locale.
                        sw.Write("#phase" + i.ToString() + "=" + incDecConfig[i].initialPhaseOffset_ns.ToString("0.000") + "\n");
                    }
                }

                // An ssc configuration may not be passed if the feature is not supported.
                for (byte outputDriverNum = 0; sscConfig != null && outputDriverNum < sscConfig.Length; outputDriverNum++)
                {
                    sw.Write("#sscConfig" + outputDriverNum.ToString() + "=" + sscConfig[outputDriverNum].ToRegMapFileString("#"));
                    
                }
                sw.WriteLine(":RegMap");
                // Write out the current state of the register map to disk.
                FileWriter.WriteRegisterMapOnly(this.map, sw, true);
                sw.WriteLine(":End");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// This method writes the current register map to a file as to create a file
        /// readable by the Flex Frequency application.
        /// </summary>
        /// <param name="pathAndFileName">Path name to the file to that is to be created.</param>
        public void WriteCustomerFile(string pathAndFileName)
        {
            StreamWriter sw = null;
            const string date_format = @"MMM dd, yyyy hh:mm";
            const string time_format = "hh:mm:ss tt";

            try
            {
                sw = new StreamWriter(pathAndFileName, false);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("StreamWriter Constructor returned: " + ex.Message + ex.StackTrace);
            }

            try
            {
                // Add in the time and date to file
                DateTime time = DateTime.Now;
                sw.WriteLine("#Generated on " + time.ToString(date_format, CultureInfo.InvariantCulture) + "  " + time.ToString(time_format, CultureInfo.InvariantCulture));

                // Write out current register map out to disk
                this.WriteRegisterMapOnly(sw);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Write the current state of the register map to the stream name sw.
        /// </summary>
        /// <param name="sw">Stream reference of the stream to be written to.</param>
        public void WriteRegisterMapOnly(StreamWriter sw)
        {
            FileWriter.WriteRegisterMapOnly(this.map, sw, false);
        }

        /// <summary>
        /// Write the current state of the register map to the stream name sw.
        /// </summary>
        /// <param name="map">Register map to write out</param>
        /// <param name="sw">Stream reference of the stream to be written to.</param>
        /// <param name="forNVM">True if the output file write is being used to create a serial file for NVM</param>
        public static void WriteRegisterMapOnly(RegisterMap map, StreamWriter sw, bool forNVM)
        {
            if (null == sw)
            {
                throw new ArgumentNullException("sw", "No stream reference to write to.");
            }

            int index = 0;
            while (index < map.Count)
            {
                int addr = map.Address(index);
                // Entries above 350 are never written. The rest are written in the map's index
                // order, not sorted by address.
                if (addr <= 350)    // All important register data will be from 0 - 350
                {
                    // Addresses in the _Undefined Block_ are not to be written to or read from

                    // Skip the address of the PAGE register
                    if ((addr != 0xF1) && (addr != 0xF6))
                    {
                        if ((false == forNVM) || (addr <= 0x91))
                        {
                            // Each entry is "addr, HH" with the address right-aligned to three
                            // characters, e.g. "  5, 0A". Environment.NewLine added to WriteLine
                            // leaves a blank line after each entry.
                            sw.WriteLine(addr.ToString().PadLeft(3, ' ')
                                + ", "
                                + map.GetRegister(addr).ToString("X2").PadLeft(2, '0')
                                + Environment.NewLine);
                        }
                    }
                }
                index++;
            }
            // The stream is flushed but left open; the caller owns it and must close it.
            sw.Flush();
        }
    }
}
