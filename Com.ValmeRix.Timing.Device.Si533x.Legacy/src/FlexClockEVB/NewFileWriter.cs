/*
 * Writes clock-chip register profiles through the base ClockFileWriter, in two forms: a jump-start
 * header file made of comment lines, and a customer NVM text file. Both are built from the
 * register map given to the constructor, together with frequency-plan, output-driver,
 * phase/frequency-step and spread-spectrum settings that the private helpers render as comments.
 * Each public writer emits a header, the per-feature comment blocks and then an address-filtered
 * register list from _map. Close is called only when a file name was supplied.
 * WriteCustomerNVMTextFile also appends a checksum and returns GetBytes().
 */
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using X = Com.ValmeRix.Timing.Device.Si533x.Legacy.MCUInterfaceExpanded;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{
    public class NewFileWriter : X.ClockFileWriter
    {
        private X.RegisterMap _map;
        /// <summary>
        /// Empty when built without a file name; both public writers test its length to decide
        /// whether to call Close.
        /// </summary>
        private string _filename;

        public NewFileWriter(string filename,X.RegisterMap mapin)
            : base(filename)
        {
            _map = mapin;
            _filename = filename;
        }

        /// <summary>
        /// Uses the base class's parameterless constructor, so no file name reaches the base.
        /// </summary>
        public NewFileWriter(X.RegisterMap mapin)
        {
            _map = mapin;
            _filename = "";
        }

        public void WriteJumpStartHeaderFile(ChipTypeOption chipType, double coreVDD_volts, FreqPlanComponents plan, OutputDriverComponents[] driverConfig, FreqPhaseAdjust[] incDecConfig, SSComponents[] sscConfig, FlexClkHelper.SSC_CenterSpreadRevB centerInfo)
        {
            // Comment lines get the // prefix, while register entries go through WriteLine and
            // carry their own literal // prefix.
            SetCommentFlag("//");

            if (plan != null)
            {
                plan.finFrac.ConvertToDouble();
            }

            //Jump Start file for Si5335 written with Si5338 mask. Si5335 actually programmed with profile built for Si5335.
            if (chipType == ChipTypeOption.Si5335)
            {
                chipType = ChipTypeOption.Si5338;
            }

            //Build mask arrays for Si5338, including any writeAll and modify bits masks
            int[] writeAllMask = RegisterLists.GetWriteAllMasks(chipType);
            Hashtable modifyMask = RegisterLists.GetModifyMasks(chipType);

            //Mask and register variables
            int address;
            int register;
            // Address of the last entry written; because it starts at 0, a blank line comes before
            // the first entry only when that entry is above 255.
            int previous = 0;
            int register_inpage = 0;
            byte mask;

            //blank line counter to give readability to the header file.
            int blkline = 0;

            //Header comments
            WriteComment("JUMP START MAP");
            WriteComment("These are the values used to preload a part on power up. This list is only valid for hard preloading ");
            WriteComment("parts and should only be used with the parts specified in the file name and header, no other parts.");

            WriteHeader("Written By Fabrikam", "ClockBuilder", Identifier.GLOBAL_BUILD_DATE, chipType.ToString(), false);

            //FreqPlan section
            WriteRegPlanHeaderFileString(plan,centerInfo);

            //Output Drivers, Phase incr/dec,SS
            if (chipType == ChipTypeOption.Si5338)
            {
                WriteRegOutDriverHeaderFileString(driverConfig,false);
                WriteRegPhaseAdjustHeaderFileString(incDecConfig);
                WriteRegFreqAdjustHeaderFileString(incDecConfig);
                //wrte non-reg phase offsets
                double[] ini = new double[4];
                // Reads incDecConfig[0] to [3], so this branch needs at least four entries; the
                // Si5356 branch below does the same.
                for(int i=0;i<4;i++)
                {
                    ini[i] = incDecConfig[i].initialPhaseOffset_ns;
                }
                WriteNonRegPhaseOffsetHeaderFileString(ini);

            }
            else if (chipType == ChipTypeOption.Si5356 || chipType == ChipTypeOption.Si5356B)
            {                
                WriteRegOutDriverHeaderFileString(driverConfig,true);
                double[] ini = new double[4];
                for(int i=0;i<4;i++)
                {
                    ini[i] = incDecConfig[i].initialPhaseOffset_ns;
                }
                WriteNonRegPhaseOffsetHeaderFileString(ini);
            }
            else if (chipType == ChipTypeOption.Si5335)
            { WriteRegOutDriverHeaderFileString(driverConfig,false); 
            }
            

            //SS Parameters
            if (sscConfig != null)
            {
                // The whole SS block is skipped when sscConfig is null.
                WriteRegSSHeaderFileString(sscConfig);
            }

            //Write register block
            WriteLine("//J_Start1,AddrdataCODE1:18 ");   
            // These marker lines are fixed text, and the register entries are written after them,
            // not between the J_Start markers.
            WriteLine("//J_Start1,End");
            WriteLine("");
            WriteLine("//J_Start2,AddrdataCODE2:14");
            WriteLine("");
            WriteLine("//J_Start2,End");
            WriteLine("");

            for (int i = 0; i < _map.Count; i++)
            {
                address = _map.Address(i);

                // Keeps addresses up to 350 except 230, 241, 246 and 255.
                if ((address <= 350) && (address != 230) && (address != 255) && (address != 241) && (address != 246))
                {
                    mask = 0x00;

                    // Addresses in writeAllMask get 0xFF; otherwise modifyMask supplies a
                    // per-address mask, and addresses in neither list keep 0x00.
                    if (Array.IndexOf(writeAllMask, address) > -1)
                        mask = 0xFF;
                    else if (modifyMask.Contains(address))
                        mask = (byte)modifyMask[address];

                    // Addresses above 255 are printed relative to 256, so 300 becomes 44.
                    if (address > 255)
                        register_inpage = address - 256;
                    else
                        register_inpage = address;

                    // A blank line goes in whenever consecutive written entries cross the 255/256
                    // boundary in either direction.
                    if (address < 256 && previous > 255)
                    {
                        blkline++;
                        WriteLine("");
                    }
                    else if (address > 255 && previous < 256)
                    {
                        blkline++;
                        WriteLine("");
                    }

                    register = _map.GetRegister(address);

                    // Example: address 300 holding 0x1C with mask 0xFF gives "//DataID:
                    // 1,PageAddr:   44,1C,FF,Format:11". Register and mask are hex padded to two
                    // digits, and the in-page address is right-aligned in three characters.
                    WriteLine("//DataID: 1," + "PageAddr:  " + register_inpage.ToString().PadLeft(3, ' ') + "," + register.ToString("X").PadLeft(2, '0') + "," + mask.ToString("X").PadLeft(2, '0') + ",Format:11");
                    
                    blkline++;
                    previous = address;
                }

            }

            // The # line ends the register list; only the closing comment follows it.
            WriteLine("#");
            blkline++;
            blkline++;

            WriteComment("Any additional file content can be placed after this point, and the file will be still processed properly (if the parent software recognized the extra content).");
            
            if (_filename.Length > 0)
                Close();
        }

        public byte[] WriteCustomerNVMTextFile(string chipString, int i2cAddr, bool i2c18V, FreqPlanComponents plan, OutputDriverComponents[] driverConfig, double[] phaseOffsets, bool[] sscEnable, double sscSpreadRate, FreqPhaseAdjust[] freqPhaseConfigs, bool advancedTabChanged, double sscFrequency, ArrayList registerOverrides)
        {
            WriteComment("Any file content or after the Register Profile End comment will be ignored by the EEPROM reading functions, but can be leveraged.");
            WriteComment("For example, this file can still be run through legacy software that does not know how to interpret the advanced data and identification data and can recover the default Register List.");

            // Output order: begin profile, setup text and header, feature comments, override
            // notes, register block, end profile, checksum, and only then Close and GetBytes.
            WriteBeginProfile(chipString);

            WriteLine("Setup Options");

            WriteHeader("Written By Fabrikam", "ClockBuilder", Identifier.GLOBAL_BUILD_DATE, chipString, true);

            // chipString must have at least six characters or Substring throws; the I2C lines are
            // skipped when those six match CHIP_TEXT_5332.
            if (chipString.Substring(0,6) != Identifier.CHIP_TEXT_5332)
            {
                // The address is printed as two hex digits, so 0x70 gives "I2C Address: 0x70".
                WriteComment("I2C Address: 0x" + i2cAddr.ToString("X2"));
                string voltage = "3.3V";
                if (i2c18V)
                    voltage = "1.8v";
                WriteComment("I2C Voltage: " + voltage);
            }
            
            if (advancedTabChanged)
            {
                WriteComment("");
                WriteComment("The Clock Generator parameters in this file do not necessarily represent the settings at the");
                WriteComment("");
            }

            WriteRegPlanHeaderFileString(plan);

            // Compares the whole string exactly, unlike the six-character prefix test above.
            bool si5356 = chipString == Identifier.CHIP_TEXT_5356 || chipString == Identifier.CHIP_TEXT_5356B;
            WriteRegOutDriverHeaderFileString(driverConfig, si5356);
            
            WriteNonRegPhaseOffsetHeaderFileString(phaseOffsets);

            WriteRegPhaseAdjustHeaderFileString(freqPhaseConfigs);

            WriteRegFreqAdjustHeaderFileString(freqPhaseConfigs);

            WriteRegSSHeaderFileStringEX(sscEnable, sscSpreadRate, sscFrequency);

            // Overrides appear only as comments that name the current OS user; the register values
            // below still come from _map. Each element must be a RegisterOverride or the cast
            // throws InvalidCastException.
            if (registerOverrides.Count > 0)
            {
                String userName = Environment.UserName;
                WriteComment("The following register addresses are overridden for the user " + userName);
                for (int i = 0; i < registerOverrides.Count; i++)
                {
                    RegisterOverride ro = (RegisterOverride)registerOverrides[i];
                    WriteComment("Address: " + ro.GetAddr() +", Was: " + ro.GetOldData().ToString("X")+", Becomes: " + ro.GetData().ToString("X") + ", Desc: " + ro.GetComment());
                }
            }

            // Passing true adds the begin register-map marker and limits the block to addresses 0
            // to 145.
            WriteRegisterBlock(true);

            WriteEndProfile();

            AppendChecksum();

            if (_filename.Length > 0)
                Close();

            return GetBytes();
        }

        //Write freq incr/dec adjust regfile block
        private void WriteRegFreqAdjustHeaderFileString(FreqPhaseAdjust[] cmps)
        {
            // The active and pin-control counts are independent: an output can add to either, both
            // or neither, and each count left at 0 adds its own summary line.
            int countOfActive = 0;
            int countOfPinCtrl = 0;
            for (int i = 0; i < cmps.Length; i++)
            {
                if (cmps[i].isFreqAdjustOn)
                {
                    WriteComment("Clock Output " + i.ToString() + " is fre-adjust enabled.");
                    // F11 with the invariant culture prints eleven decimals with a period whatever
                    // the locale, so 0.5 becomes 0.50000000000.
                    WriteComment("Clock Output "+i.ToString() + " freq step (ppm) is " + (cmps[i].freqStepSize_Hz).ToString("F11", System.Globalization.CultureInfo.InvariantCulture));
                    countOfActive++;
                }
                if (cmps[i].useFreqAdjustPin)
                {
                    countOfPinCtrl++;
                    WriteComment("Clock Output " + i.ToString() + " freq step (ppm) is controlled by (INC,DEC) pins.");
                }
            }
            if (countOfPinCtrl == 0)
            {
                WriteComment("No freq step will be controlled (INC/DEC) pins.");
            }
            if (countOfActive == 0)
            {
                WriteComment("No freq step will be provisioned in JS or NVM.");
            }
        }

        //Write Phase incr/dec adjust regfile block
        private void WriteRegPhaseAdjustHeaderFileString(FreqPhaseAdjust[] cmps)
        {
            int countOfActive = 0;
            for (int i = 0; i < cmps.Length; i++)
            {
                if (cmps[i].usePhasePinCtrl)
                {
                    WriteComment("Clock Output " + i.ToString() + " is controlled by (INC,DEC) pins.");
                    countOfActive++;
                }
                // The step size is written for every output; only the pin-control line depends on
                // the flag.
                WriteComment("Clock Output " + i.ToString() + " phase step (ns) is " + (cmps[i].phaseStepSize_ns).ToString("F11", System.Globalization.CultureInfo.InvariantCulture));
            }
            if (countOfActive == 0)
            {
                WriteComment("No phase StepsSize control will be made by (INC,DEC) pins.");
            }
        }

        //Write SS registers
        private void WriteRegSSHeaderFileString(SSComponents[] cmps)
        {
            int countOfActive = 0;
            for (int i = 0; i < cmps.Length; i++)
            {
                if (cmps[i].isSSOn)
                {
                    WriteComment("Clock Output " + i.ToString() + " has SS ON, with following settings.");
                    // The component string is written with its last two characters removed by
                    // RemoveCRLFfromEnd.
                    string outStr = cmps[i].ToRegMapFileString(this.COM);
                    countOfActive++;
                    WriteLine(RemoveCRLFfromEnd(outStr));
                }
            }
            if (countOfActive == 0)
            {
                WriteComment("No reg SS is made in the profile");
            }
        }

        private void WriteRegSSHeaderFileStringEX(bool[] ssArray, double spreadRate, double ssFrequency)
        {
            int countOfActive = 0;
            // The flags are counted first so that the shared SS summary is written once, ahead of
            // the per-output lines.
            for (int i = 0; i < ssArray.Length; i++)
            {
                if (ssArray[i] == true)
                {
                    countOfActive++;
                }
            }
            if (countOfActive > 0)
            {
                WriteComment("SS is ON, spread rate is " + spreadRate.ToString(CultureInfo.InvariantCulture));
                WriteComment("Target SS Fmod tolerance is +/-5%");
                WriteComment("SS Modulation Frequency is " + ssFrequency.ToString(System.Globalization.CultureInfo.InvariantCulture));
                WriteComment("This combination requires the use of different SS R values, namely midpoint and limiting R values.");
            }
            for (int i = 0; i < ssArray.Length; i++)
            {
                if (ssArray[i])
                {
                    WriteComment("Clock Output " + i.ToString() + " has SS ON.");
                }
            }
            if (countOfActive == 0)
            {
                WriteComment("No reg SS is made in the profile");
            }
        }

        private void WriteNonRegPhaseOffsetHeaderFileString(double[] ini)
        {
            for (int i = 0; i < ini.Length; i++)
            {
                WriteComment("Clock Output " + i.ToString() + " initial phase offset (ns) is " + ini[i].ToString("F11",System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        private string RemoveCRLFfromEnd(string line)
        {
            // Drops the last two characters whatever they are, so "abc\r\n" becomes "abc"; a
            // string shorter than two characters throws ArgumentOutOfRangeException.
            return line.Substring(0, line.Length - 2);
        }

        //Write custom pindriver config
        private void WriteRegOutDriverHeaderFileString(
            OutputDriverComponents[] cmps,
            bool si5356
        )
        {
            // The Si5356 form also receives the output index, and each result loses its last two
            // characters before it is written.
            for (byte i = 0; i < cmps.Length; i++)
            {
                WriteComment("OutputDriver for Clock Output " + i.ToString());
                string outStr;
                if (si5356)
                {
                    outStr = cmps[i].ToRegMapFileStringSi5356(i, this.COM);
                }
                else
                {
                    outStr = cmps[i].ToRegMapFileString(this.COM);
                }
                WriteLine(RemoveCRLFfromEnd(outStr));
            }
        }

        //Write output frequencies and reg plan
        private void WriteRegPlanHeaderFileString(FreqPlanComponents 
            cmps,
            FlexClkHelper.SSC_CenterSpreadRevB ssSpecial
        )
        {
            string comment = cmps.ToRegMapFileString(this.COM);
            // Center-spread text is appended only when ssSpecial is non-null and enabled, and the
            // trim then applies to the end of the combined string.
            if (ssSpecial != null)
            {
                if (ssSpecial.enabled)
                {
                    comment = comment + ssSpecial.ToRegMapString(this.COM);
                }
            }
            WriteLine(RemoveCRLFfromEnd(comment));
        }

        private void WriteRegPlanHeaderFileString(FreqPlanComponents cmps)
        {
            // Behaves as the two-argument form with no center-spread data.
            WriteRegPlanHeaderFileString(cmps,null);
        }
        /// <summary>
        /// With noSS true it writes the begin marker and only addresses 0 to 145; with false there
        /// is no begin marker and addresses go up to 350. In both cases 241 and 246 are left out
        /// and the end marker is written.
        /// </summary>
        private void WriteRegisterBlock(bool noSS)
        {
            //Header comments
            if (noSS)
            {
                WriteBeginRegMap();
            }

            for (int i = 0; i < _map.Count; i++)
            {
                int address = _map.Address(i);
                if (address <= 350 && address != 241)
                {
                    if (address != 246)
                    {
                        if (!noSS || address <= 145)
                        {
                            WriteRegister((byte)address, _map.GetRegister(address));
                        }
                    }
                }
            }
            WriteEndRegMap();
        }
    }
}
