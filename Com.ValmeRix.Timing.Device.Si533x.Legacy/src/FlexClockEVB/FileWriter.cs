using System;
using System.IO;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{
    using MCUInterfaceExpanded;
    using System.Globalization;

    /// <summary>
    /// Wrapper class for writing files to disk.
    /// </summary>
    public class FileWriter
    {
        private RegisterMap map;

        /// <summary>
        /// Constructor.  If you pass in isClean == true, it'll actually ask the chip for all 350
        /// registers.
        /// </summary>
        /// <param name="dut">The FlexClockUSB to base the file on.</param>
        /// <param name="readFromChip">Safest option: if true, it'll ask the chip for all 350
        /// registers and write the answers to the current register map.  File won't have junk
        /// in it now.</param>
        public FileWriter(FlexClk dut, bool readFromChip)
        {
            if (readFromChip)
            {
                if (dut.Connected)
                {
                    dut.ReadAllRegisters();
                }
            }

            // Keeps a reference to the device's current map, so the register changes made by the
            // write methods below also change the device's map.
            this.map = dut.CurrentMap;
        }

        /// <summary>
        /// Pass in a register map, that'll be the only data writted out.
        /// </summary>
        /// <param name="map">The map to write to file.</param>
        public FileWriter(RegisterMap map)
        {
            this.map = map;
        }

        /// <summary>
        /// Writes a FlexClockUSB's state to a customer-compatible file.
        /// </summary>
        /// <param name="pathAndFileName"></param>
        public void WriteCustomerFile(
            ChipTypeOption chipType,                      
            string pathAndFileName,
            double coreVDD_volts,
            FreqPlanComponents plan,
            OutputDriverComponents[] driverConfig,
            FreqPhaseAdjust[] incDecConfig,
            SSComponents[] sscConfig,
            FlexClkHelper.SSC_CenterSpreadRevB centerInfo)
        {
            //first create the file, if that fails, throw execption describing why (and return)
            StreamWriter file = null;
            string shortDateFormat = "d";
            string longDateFormat = "t";

            try
            {
                file = new StreamWriter(pathAndFileName, false);
            }
            catch (Exception e)
            {
                throw new System.ArgumentException("\r\nError trying to create the output file\r\n" + e.Message + e.StackTrace);
            }

            //grr force disable FCAL_OVRD_EN in site data...
            map.SetRegister(241, 0x65);

            try
            {
                //write a standard header
                file.WriteLine("#---------------------------------------------");
                file.WriteLine("#Header data, any lines preceeded by a # are comments");
                file.WriteLine("#---------------------------------------------");
                file.WriteLine("<Header>");
                DateTime date = DateTime.Now;
                // Date and time are formatted with the invariant culture, so the header text is
                // the same on every machine.
                file.WriteLine("Profile Date = " + date.ToString(shortDateFormat, CultureInfo.InvariantCulture) + " " + date.ToString(longDateFormat, CultureInfo.InvariantCulture));
                file.WriteLine("Chip Options :");
                file.WriteLine("\tI2C Slave Address = " + (map.GetRegister(27) & 0x7F).ToString(CultureInfo.InvariantCulture));
                file.WriteLine("\tI2C Slave Address + Control Bytes = " + ((int)3).ToString());
                file.WriteLine("\tDevice Type = " + chipType.ToString());


                file.Write(plan.ToRegMapFileString(Globals.VBCO_NEWLINE));

                if (centerInfo.enabled == true)
                {
                    file.Write(centerInfo.ToRegMapString(Globals.VBCO_NEWLINE));
                }

                // Only the listed chip types get output-driver sections; any other type goes
                // straight on to the spread-spectrum data.
                switch (chipType)
                {
                    case ChipTypeOption.Si5338:
                        for (byte i = 0; i < driverConfig.Length; i++)
                        {
                            file.Write("Output Driver " + i.ToString() + "] " + driverConfig[i].ToRegMapFileString(Globals.VBCO_NEWLINE));
                        }

                        for (byte i = 0; i < incDecConfig.Length; i++)
                        {
                            file.Write("Phase-Freq Inc-Dec " + i.ToString() + "] "  + incDecConfig[i].ToRegMapFileString(Globals.VBCO_NEWLINE));
                        }
                        break;
                    case ChipTypeOption.Si5356:
                    case ChipTypeOption.Si5356B:
                        for (byte i = 0; i < driverConfig.Length; i++)
                        {
                            file.Write("Output Driver " + i.ToString()  + "] " + driverConfig[i].ToRegMapFileStringSi5356(i, Globals.VBCO_NEWLINE));
                        }

                        for (byte i = 0; i < incDecConfig.Length; i++)
                        {
                            file.Write("Phase-Freq Inc-Dec " + i.ToString() + "] OutputMask= 01 Initial Phase Offset (ns)= " + incDecConfig[i].initialPhaseOffset_ns.ToString("0.0000", CultureInfo.InvariantCulture) + "] ");
                        }
                        break;
                    case ChipTypeOption.Si5335:
                        for (byte i = 0; i < driverConfig.Length; i++)
                        {
                            file.Write("Output Driver " + i.ToString() + "] " + driverConfig[i].ToRegMapFileString(Globals.VBCO_NEWLINE));
                        }
                        break;
                }

                //Write out SS data
                if (sscConfig != null)
                {
                    for (byte i = 0; i < sscConfig.Length; i++)
                    {
                        file.Write("Spread Spectrum Clock " + i.ToString() + "] " + sscConfig[i].ToRegMapFileString(Globals.VBCO_NEWLINE));
                    }
                }

                // Readers find the register list by these <Map> markers, so they must enclose the
                // register dump exactly.
                file.WriteLine("<Map>");

                this.WriteRegisterMapOnly(file);

                file.WriteLine("</Map>");

                return;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                //close the file
                if (file != null) file.Close();
            }
        }

        /// <summary>
        /// Writes an NVM profile. It changes several registers of the shared map before dumping
        /// registers 0 to 145.
        /// </summary>
        public void WriteCustomerNVMFile(ChipTypeOption chipType, string pathAndFileName, double coreVDD_volts, FreqPlanComponents plan, OutputDriverComponents[] driverConfig, FreqPhaseAdjust[] incDecConfig, SSComponents[] sscConfig, byte i2cAddress, bool forFactory)
        {
            //first create the file, if that fails, throw execption describing why (and return)
            StreamWriter file = null;
            byte temp, temp2;
            try
            {
                file = new StreamWriter(pathAndFileName, false);
            }
            catch (Exception e)
            {
                throw new System.ArgumentException("\r\nError trying to create the output file\r\n" + e.Message + e.StackTrace);
            }

            //Set the I2C address properly for the profile; for the NVM
            //our temporary chip is connected to PUB but we need the address in NVM to be PUA
            temp = map.GetRegister(27);
            // Bit 7 of register 27 is kept and the low bits come from i2cAddress; for example 0x80
            // with address 0x70 gives 0xF0. Address bits above 6 pass through unmasked.
            map.SetRegister(27, (byte)((temp & 0x80) | i2cAddress));

            //grr force disable FCAL_OVRD_EN in site data...
            map.SetRegister(241, 0x65);

            if (plan.isPLLPoweredOn)
            {
                temp = map.GetRegister(49);
                // Bit 7 of register 49 is set only when the plan powers the PLL on; it is never
                // cleared here.
                map.SetRegister(49, (byte)(temp | 0x80));
            }

            //write out EXPECTED/UNIQUE site fuse field data.  GRR fuse layout changed a lot from Si5338->Si5356...
            switch (chipType)
            {
                case ChipTypeOption.Si5338:
                    map.SetRegister(14, 0xf1);
                    map.SetRegister(15, 0x65);
                    break;
                case ChipTypeOption.Si5356:
                case ChipTypeOption.Si5356B:
                    map.SetRegister(14, 0xea);
                    map.SetRegister(15, 0x78);
                    map.SetRegister(16, 0xf1);
                    map.SetRegister(17, 0x65);
                    break;
            }

            temp2 = map.GetRegister(41);
            // Bit 7 of register 41 is always set for NVM output.
            map.SetRegister(41, (byte)(temp2 | 0x80));
            try
            {
                //write a standard header
                file.WriteLine("#Si5338, 6, and 8 NVM layout profile, any lines preceeded by a # are comments");
                if (forFactory)
                {
                    file.WriteLine("#Used for actual RAD chip!");
                }
                else
                {
                    file.WriteLine("#Used for temp chip on Si5351RevB");
                }

                file.WriteLine("<Header>");
                DateTime date = DateTime.Now;
                // Unlike WriteCustomerFile, this date uses the current culture's formats, so the
                // text differs between locales.
                file.WriteLine("Profile Date = " + date.ToShortDateString() + " " + date.ToLongTimeString());
                file.WriteLine("Chip Options :");
                file.WriteLine("\tI2C Slave Address = ");
                file.WriteLine("\tI2C Slave Address + Control Bytes = " + ((int)2).ToString());
                file.WriteLine("\tDevice Type = " + chipType.ToString());

                file.Write(plan.ToRegMapFileString(Globals.VBCO_NEWLINE));

                switch (chipType)
                {
                    case ChipTypeOption.Si5338:
                        for (byte i = 0; i < driverConfig.Length; i++)
                        {
                            file.Write("Output Driver " + i.ToString() + "] " + driverConfig[i].ToRegMapFileString(Globals.VBCO_NEWLINE));
                        }

                        for (byte i = 0; i < incDecConfig.Length; i++)
                        {
                            file.Write("Phase-Freq Inc-Dec " + i.ToString() + "] " + incDecConfig[i].ToRegMapFileString(Globals.VBCO_NEWLINE));
                        }
                        break;
                    case ChipTypeOption.Si5356:
                    case ChipTypeOption.Si5356B:
                        for (byte i = 0; i < driverConfig.Length; i++)
                        {
                            file.Write("Output Driver " + i.ToString() + "] " + driverConfig[i].ToRegMapFileStringSi5356(i, Globals.VBCO_NEWLINE));
                        }

                        for (byte i = 0; i < incDecConfig.Length; i++)
                        {
                            file.Write("Phase-Freq Inc-Dec " + i.ToString() + "] OutputMask= 01 Initial Phase Offset (ns)= " + incDecConfig[i].initialPhaseOffset_ns.ToString("0.0000") + "] ");
                        }
                        break;
                }
                

                // sscConfig is not null-checked here, so callers must pass an array, which may be
                // empty.
                for (byte i = 0; i < sscConfig.Length; i++)
                {
                    file.Write("Spread Spectrum Clock " + i.ToString() + "] " + sscConfig[i].ToRegMapFileString(Globals.VBCO_NEWLINE));
                }

                file.WriteLine("<Map>");

                // forNVM = true limits the dump to addresses 0 to 145.
                WriteRegisterMapOnly(map, file, true);

                file.WriteLine("</Map>");

                return;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                //close the file
                if (file != null) file.Close();
            }
        }

        /// <summary>
        /// Writes only a date line and the register dump, with no &lt;Header&gt; or &lt;Map&gt;
        /// markers.
        /// </summary>
        public void WriteCustomerFile(string pathAndFileName)
        {
            //first create the file, if that fails, throw execption describing why (and return)
            StreamWriter file = null;
            string shortDateFormat = "d";
            string longDateFormat = "t";

            try
            {
                file = new StreamWriter(pathAndFileName, false);
            }
            catch (Exception e)
            {
                throw new System.ArgumentException("\r\nError trying to create the output file\r\n" + e.Message + e.StackTrace);
            }

            try
            {
                DateTime date = DateTime.Now;
                file.WriteLine("Profile Date = " + date.ToString(shortDateFormat, CultureInfo.InvariantCulture) + " " + date.ToString(longDateFormat, CultureInfo.InvariantCulture));

                this.WriteRegisterMapOnly(file);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                //close the file
                if (file != null) file.Close();
            }
        }

        /// <summary>
        /// This writes the map out nicely to the file.  It includes all junk registers-like the si570
        /// polling registers and the dev_ready byte.
        /// </summary>
        /// <param name="sw">The output stream to write the register map to.</param>
        public void WriteRegisterMapOnly(StreamWriter sw)
        {
            WriteRegisterMapOnly(map, sw, false);
        }

        /// <summary>
        /// This writes the passed in map out nicely to the file.  It includes all junk registers-like the si570
        /// polling registers and the dev_ready byte.
        /// </summary>
        /// <param name="map">Profile Register Map to write.</param>
        /// <param name="sw">The output stream to write the register map to.</param>
        /// <param name="forNVM">NVM only writes registers 0->145, and doesn't write 241, so special case this</param>
        public static void WriteRegisterMapOnly(RegisterMap map, StreamWriter sw, bool forNVM)
        {
            if (sw == null) throw new ArgumentNullException("sw", "The provided StreamWriter cannot be null.");
            for (int x = 0; x < map.Count; x++)
            {
                int addr = map.Address(x);
                // Addresses above 350, and 241 and 246, are always left out; lines follow the
                // map's own order, not address order.
                if ((addr <= 350) && (addr != 241) && (addr != 246))
                {
                    if (forNVM && (addr > 145))
                    {
                        continue;
                    }
                    // Each line reads "addr, HH;" with the address padded to width 3 and the value
                    // in upper-case hex padded to 2 digits; for example address 5 with value 10
                    // gives "  5, 0A;".
                    sw.WriteLine(addr.ToString().PadLeft(3, ' ') + ", " + map.GetRegister(addr).ToString("X").PadLeft(2, '0') + ";");
                }
            }

            // The writer is only flushed, not closed; closing it is left to the caller.
            sw.Flush();
        }
    }
}
