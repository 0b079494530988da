/*
 * Writes clock configuration text files from a register map plus frequency-plan, output-driver,
 * phase and spread-spectrum settings. WriteJumpStartHeaderFile emits commented configuration
 * blocks, then a register list in which each entry carries a write mask and page-switch lines
 * appear where needed. WriteCustomerNVMTextFile emits a commented profile, the register map and a
 * checksum, then returns the written bytes. Both public writers share the private helpers, which
 * turn each configuration object into comment or register-string lines, and each closes the output
 * at the end when the writer was built with a file name.
 */
using System.Globalization;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    public class NewFileWriter : ClockFileWriter
    {
        RegisterMap currentRegMap;
        /// <summary>
        /// An empty name, set by the map-only constructor, makes both public writers skip Close.
        /// </summary>
        string fileName;

        public NewFileWriter(string filename, RegisterMap mapin)
            : base(filename)
        {
            this.currentRegMap = mapin;
            this.fileName = filename;
        }

        /// <summary>
        /// Uses the base's parameterless constructor, so no file name reaches the base.
        /// </summary>
        public NewFileWriter(RegisterMap mapin)
        {
            this.currentRegMap = mapin;
            this.fileName = "";
        }

        /// <summary>
        /// For Si533x and Si5356 or Si5356B chips, incDecConfig needs at least four entries,
        /// because initial phase offsets are read from indices 0 to 3. plan and sscConfig may be
        /// null, and their blocks are then left out; centerInfo is only read when plan is non-null.
        /// </summary>
        public void WriteJumpStartHeaderFile(ChipTypeOption chipType,double coreVDD_volts, FreqPlanComponents plan, OutputDriverComponents[] driverConfig, FreqPhaseAdjust[] incDecConfig, SSComponents[] sscConfig, FlexClkHelper.SSC_CenterSpreadRevB centerInfo)
        {
            // Si5335 is folded into Si533x before the masks and branches below are chosen, so it
            // gets the Si533x masks and the Si533x driver, phase and frequency-adjust blocks.
            if (chipType == ChipTypeOption.Si5335)
                chipType = ChipTypeOption.Si533x;

            this.SetCommentFlag(COM);
            double fin = 0;
            if (plan!=null)
                fin= plan.finFrac.ConvertToDouble();

                // Both mask lists are looked up for the folded chip type. An address in the
                // write-all list gets mask 0xFF, one in the modify table gets its stored bit mask,
                // and any other address gets 0x00.
                int[] writeAllMask = RegisterLists.GetWriteAllMasks(chipType);
                System.Collections.Hashtable modifyRegisterMask = RegisterLists.GetModifyMasks(chipType);
                int addr;
                int data;
                // prevAddr starts at 0, so a first written address above 255 triggers a PAGE 1
                // line, while a first address below 256 writes no page line.
                int prevAddr = 0;
                int page = 0;
                byte mask;
                int lineCounter = 0;

                // write header
                this.WriteComment("Clock Builder Pro HEADER File"+' ');
                this.WriteComment("NEEDS TO BE CHANGED"+' ');
                string appName = Version.APP_NAME;
                string verNum = Version.major.ToString(4);
                // A build number of 7 is written as "07".
                string buildNum = Version.build.ToString("00");
                this.WriteHeader(appName, verNum, buildNum, chipType.ToString(), false);
                if (plan != null)
                    this.WriteFreqPlanInfo(plan, centerInfo);
                // Only the Si533x branch and the Si5356/Si5356B branch write phase offsets. Si533x
                // also writes the phase and frequency-adjust summaries, and the 5356 branch uses
                // the Si5356 driver string format.
                if (chipType == ChipTypeOption.Si533x)
                {
                    this.WriteOutputDriverConfig(driverConfig, false);
                    this.WritePhaseConfig(incDecConfig);
                    this.WriteFreqPhaseAdjustConfig(incDecConfig);

                    double[] initialPhaseOffset_ns = new double[4];
                    for (int i = 0; i < 4; i++)
                        initialPhaseOffset_ns[i] = incDecConfig[i].initialPhaseOffset_ns;

                    this.WriteCustomPhaseOffsets(initialPhaseOffset_ns);
                }
                else if ((chipType == ChipTypeOption.Si5356) | (chipType == ChipTypeOption.Si5356B))
                {
                    //5356A and 5356B won't be able to store any phase values if FINC/FDEC pins are being used.
                    this.WriteOutputDriverConfig(driverConfig, true);

                    // do not write freq/phaseInc configs, because there are no such settings
                    double[] initialPhaseOffset_ns = new double[4];
                    for (int i = 0; i < 4; i++)
                        initialPhaseOffset_ns[i] = incDecConfig[i].initialPhaseOffset_ns;

                    this.WriteCustomPhaseOffsets(initialPhaseOffset_ns);
                }
                else if (chipType == ChipTypeOption.Si5335)
                {
                    this.WriteOutputDriverConfig(driverConfig, false); 
                }

                if (sscConfig != null)
                    this.WriteSSConfig(sscConfig);

                // write blank CBPro output file
                // the following line will be skipped by CBpro
                this.WriteLine("!banner");
                this.WriteLine("Device: ");
                this.WriteLine("FileType: 1");
                this.WriteLine("FileVersion: 1");
                this.WriteLine("!EOH");

                // Walks the map by index, and the register address comes from Address(i), not from
                // i.
                for (int i = 0; i < currentRegMap.Count; ++i)
                {
                    // Only addresses up to 0x15E are written, minus 0xE6, 0xF1, 0xF6 and 0xFF.
                    // Skipped addresses leave prevAddr unchanged, so page tracking only follows
                    // written registers.
                    addr = currentRegMap.Address(i);

                    //new shadow registers
                    // must be before (like 4th) or after any shadow registers that require a bits to be set
                    // if before, then all bits will be set (0xFF) for registers that bits are not set
                    // if after, then only bits that need to be reset will be affected
                    if (addr <= 0X15E && addr != 0xE6 && addr != 0xFF && addr != 0xF1 && addr != 0xF6)
                    {
                        mask = 0;
                        // The write-all list is checked first, so an address found in both lists
                        // gets 0xFF.
                        if (System.Array.IndexOf(writeAllMask, addr) > -1)
                            mask = 255; //write all registers
                        else if (modifyRegisterMask.Contains(addr))
                            mask = (byte)modifyRegisterMask[addr]; //write only indicated bits


                        // Addresses above 255 are written as offsets into page 1. For example,
                        // address 0x110 (272) is written as 16.
                        if (addr > 255)
                            page = addr - 256;
                        else
                            page = addr;

                        // A page line appears only when this address and the previous written one
                        // lie on opposite sides of 256. For example, 0xFE followed by 0x100 emits
                        // PAGE 1 once, and a later drop below 256 emits PAGE 0.
                        if (addr < 256 && prevAddr > 255)
                        {
                            lineCounter++;
                            this.WriteLine("PAGE	0");
                        }
                        else if (addr > 255 && prevAddr < 256)
                        {
                            lineCounter++;
                            this.WriteLine("PAGE	1");
                        }

                        data = currentRegMap.GetRegister(addr);
                        // Each line holds the page-relative address right-aligned in three
                        // columns, then the data and the mask in uppercase hex padded to two
                        // digits, then a trailing space. Address 5 with data 0xA and mask 255
                        // gives "  5 0x0A 0xFF ".
                        this.WriteLine("" + page.ToString().PadLeft(3, ' ') + " 0x" + data.ToString("X").PadLeft(2, '0') + " 0x" + mask.ToString("X").PadLeft(2, '0') + " ");
                        lineCounter++;
                        prevAddr = addr;
                    }
                }

                this.WriteLine("PAGE	0");  //make sure that we always end on Page 0 so that we do not map other devices in that are connected to I2C bus
                lineCounter++;
                //write CBPro required lines
                lineCounter++;
                this.WriteComment("CBPro ");

           // Closes only a file-backed writer.
           if (this.fileName.Length != 0) { this.Close(); }
        }


        /// <summary>
        /// chipString needs at least six characters, because its first six are compared and a
        /// shorter string makes Substring throw. registerOverrides must be non-null and hold
        /// RegisterOverride items, and each per-clock array is written for as many entries as it
        /// holds.
        /// </summary>
        public byte[] WriteCustomerNVMTextFile(string chipString, int i2cAddr, bool i2c18V,FreqPlanComponents plan, OutputDriverComponents[] driverConfig, double[] phaseOffsets, bool[] sscEnable, double sscSpreadRate, FreqPhaseAdjust[] freqPhaseConfigs, bool advancedTabChanged, double sscFrequency, System.Collections.ArrayList registerOverrides)
        {
            // write header
            this.WriteComment("Clock Builder Pro NVM File");
            this.WriteComment("Edit this file to burn in a different default configuration into the NVM. This will not work for the Si5335. ");
            this.WriteBeginProfile("Profile 0");
            this.WriteLine("#############################################################");

            string appName = Version.APP_NAME;
            string verNum = Version.major.ToString(4);
            string buildNum = Version.build.ToString("00");
            this.WriteHeader(appName, verNum, buildNum, chipString, true);

            // The I2C address and signal-level lines are left out for chips whose name starts with
            // Si5351.
            if (chipString.Substring(0, 6) != "Si5351")
            {
                // The address is written in hex without a prefix, so 112 appears as 70.
                this.WriteComment("I2C Address = " + i2cAddr.ToString("X"));
                string i2cSignal = "3.3V Input";
                if (i2c18V)
                {
                    i2cSignal = "1.8V Input";
                }
                this.WriteComment("I2C Input Signal Level = " + i2cSignal);
            }

            if (advancedTabChanged)
            {
                this.WriteComment("");
                this.WriteComment("NOTE: The parts below will only have precise performance if you increase the VDD/VCO voltages according to the datasheet.");
                this.WriteComment("");
            }


            // Uses the overload without center-spread information, so only the plan's own string
            // is written.
            this.WriteFreqPlanInfo(plan);

            // Only these two exact names count as the 5356 family here; any other name gets the
            // generic driver string format.
            bool is5356Family = ((chipString == "Si5356A") || (chipString == "Si5356A-A10055"));
            this.WriteOutputDriverConfig(driverConfig,is5356Family);
            this.WriteCustomPhaseOffsets(phaseOffsets);
            this.WritePhaseConfig(freqPhaseConfigs);
            this.WriteFreqPhaseAdjustConfig(freqPhaseConfigs);
            this.WriteSSSettings(sscEnable, sscSpreadRate,sscFrequency);

            // print any register overrides
            if (registerOverrides.Count > 0)
            {
                string userWithOverride;
                // The current OS user name is recorded once, ahead of the list of overrides.
                userWithOverride = System.Environment.UserName;
                this.WriteComment("User: " + userWithOverride);
                for (int i = 0; i < registerOverrides.Count; i++)
                {
                    RegisterOverride overrideTemp = (RegisterOverride)registerOverrides[i];
                    // Each line shows the address, the old and new data in hex and the override's
                    // comment. Old data 3 and new data 31 appear as "3 -> 1F".
                    this.WriteComment("Register override from original: " + overrideTemp.GetAddr() + " : " + overrideTemp.GetOldData().ToString("X") + " -> " + overrideTemp.GetData().ToString("X") + '\t' + overrideTemp.GetComment());
                }
            }


            // Passing true limits the register dump to addresses up to 145 and adds the begin-map
            // marker.
            this.WriteRegMap(true);
            this.WriteEndProfile();
            // The checksum is appended after the profile end and before Close, and GetBytes is
            // read last.
            this.AppendChecksum();

            if (this.fileName.Length != 0) { this.Close(); }

            return this.GetBytes();
        }

        /// <summary>
        /// Each summary line for "no clock" appears only when its count is still zero after every
        /// entry has been checked.
        /// </summary>
        private void WriteFreqPhaseAdjustConfig(FreqPhaseAdjust []config)
        {
            int freqInc = 0;
            int OEBPinCount = 0; //disable freq adjust OEB/RESET pin is not being used

            for (int i = 0; i < config.Length; i++)
            {
                if (config[i].isFreqAdjustOn)
                {
                    this.WriteComment("FCLK" + i.ToString() + " is Freq Adjust");
                    this.WriteComment("FCLK" + i.ToString() + " Freq Inc is " + config[i].freqStepSize_Hz.ToString(CultureInfo.InvariantCulture));
                    freqInc++;
                }
                if (config[i].useFreqAdjustPin)
                {
                    OEBPinCount++;
                    this.WriteComment("FCLK" + i.ToString() + " uses OEB/RESET pin");
                }
            }

            if (OEBPinCount == 0)
            {
                this.WriteComment("Freq Adjust: No Output Clock uses OEB/RESET to adjust output frequency");
            }

            if (freqInc == 0)
            {
                this.WriteComment("Freq Adjust: No Output Clock is using frequency adjust");
            }

        }

        private void WritePhaseConfig(FreqPhaseAdjust[] config)
        {
            int phaseInc = 0;
            // A clock's phase step size is written for every entry, whether or not it uses pin
            // control; only the pin-control line depends on usePhasePinCtrl.
            for (int i = 0; i < config.Length; i++)
            {
                if (config[i].usePhasePinCtrl)
                {
                    this.WriteComment("FCLK" + i.ToString() + " uses OEB/RESET pin");
                    phaseInc++;
                }
                {
                    this.WriteComment("FCLK" + i.ToString() + " Phase Inc is " + config[i].phaseStepSize_ns.ToString(CultureInfo.InvariantCulture));
                }
            }
            if (phaseInc == 0)
            {
                this.WriteComment("No Clock uses OEB/RESET to Increment/Decrement Phase ");
            }
        }

        /// <summary>
        /// Only clocks with isSSOn set contribute their register string, with its last two
        /// characters removed. If none do, a single summary comment is written instead.
        /// </summary>
        private void WriteSSConfig(SSComponents [] config)
        {
            int ssOn = 0;
            for (int i = 0; i < config.Length; i++)
            {
                if (config[i].isSSOn)
                {
                    this.WriteComment("FCLK" + i.ToString() + " Spread Spectrum Settings:");
                    string ssRegisters = config[i].ToRegMapFileString(COM);
                    ssOn++;
                    this.WriteLine(StripLastTwoChars(ssRegisters));
                }
            }
            if (ssOn == 0)
            {
                this.WriteComment("No Clock uses Spread Spectrum (SSC stands for Spread Spectrum Clock)");
            }
        }

        /// <summary>
        /// Enabled clocks are counted first, so the shared spread header is written once, and only
        /// if at least one clock is enabled. Invariant culture keeps 0.5 as "0.5" in every locale.
        /// </summary>
        private void WriteSSSettings(bool [] ssEnable, double sscSpreadRate,double sscFreq)
        {
            int numSSOn = 0;
            for (int i = 0; i < ssEnable.Length; i++)
            {
                if (ssEnable[i]) { numSSOn = numSSOn + 1; }
            }

            if (numSSOn != 0)
            {
                this.WriteComment("Spread Spectrum Percentage: " + sscSpreadRate.ToString(CultureInfo.InvariantCulture));
                this.WriteComment("Spread Spectrum Type: Center Spread");
                this.WriteComment("Spread Spectrum Frequency: " + sscFreq.ToString(CultureInfo.InvariantCulture));
                this.WriteComment("Below clocks have Spread Spectrum enabled: ");
            }

            for (int i = 0; i < ssEnable.Length; i++)
            {
                if (ssEnable[i])
                {
                    this.WriteComment("FCLK" + i.ToString() + " has Spread Spectrum Enabled");
                }
            }


            if (numSSOn == 0)
            {
                this.WriteComment("Spread Spectrum is not enabled for any clocks");
            }
        }
        

        /// <summary>
        /// Writes one comment per array entry and uses the entry index as the clock number.
        /// </summary>
        private void WriteCustomPhaseOffsets(double [] phaseOffsets)
        {
            for (int i = 0; i <  phaseOffsets.Length; i++)
            {
                this.WriteComment("FCLK" + i.ToString()+": " + phaseOffsets[i].ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Returns the same string with its last 2 characters removed
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private string StripLastTwoChars(string s)
        {
            // A string shorter than two characters makes Substring throw; every caller passes a
            // generated register string.
            return s.Substring(0,s.Length-2);
        }


        /// <summary>
        /// Write the output driver configuration of every output clock
        /// </summary>
        private void WriteOutputDriverConfig(OutputDriverComponents[] config, bool is5356Family)
        {
            string outputRegisters;
            // The byte loop index is also passed to the Si5356 formatter as the clock number.
            for (byte i = 0; i < config.Length; i++)
            {
                this.WriteComment("Drive Setting Register FCLK" + i.ToString());
                if (is5356Family)
                {
                    outputRegisters = config[i].ToRegMapFileStringSi5356(i, COM);
                }
                else
                {
                    outputRegisters = config[i].ToRegMapFileString(COM);
                }
                this.WriteLine(StripLastTwoChars(outputRegisters));
            }
        }

        /// <summary>
        /// Write the FreqPlanning configuration to the Register Map file
        /// </summary>
        /// <param name="plan"></param>
        /// <param name="centerInfo"></param>
        private void WriteFreqPlanInfo(FreqPlanComponents plan, FlexClkHelper.SSC_CenterSpreadRevB centerInfo)
        {
                // Center-spread text is appended only when centerInfo is non-null and enabled, and
                // the combined string loses its last two characters before it is written.
                string planRegisters= plan.ToRegMapFileString(COM);
                if (centerInfo != null)
                {
                    if (centerInfo.enabled)
                    {
                        planRegisters += centerInfo.ToRegMapString(COM);
                    }
                }
                this.WriteLine(StripLastTwoChars(planRegisters));
        }

        private void WriteFreqPlanInfo(FreqPlanComponents plan)
        {
            this.WriteFreqPlanInfo(plan, null);
        }

        /// <summary>
        /// Write the register map file in *.h format optionally only including the
        /// VCO and Output divider setting registers
        /// </summary>
        /// <param name="devSettingsOnly"></param>
        private void WriteRegMap(bool devSettingsOnly)
        {
            if (devSettingsOnly)
            {
                this.WriteBeginRegMap();
            }
            int i = 0;
            while (i < currentRegMap.Count) // address are not sequential
            {
                int loc = currentRegMap.Address(i);
                // Keeps addresses up to 350 except 241 and 246. With devSettingsOnly set, the
                // limit drops to 145, so the byte cast below keeps the full address.
                if (loc <= 350 && loc != 241 && loc != 246)
                {
                    if (!devSettingsOnly || loc <= 145)
                    {
                        this.WriteRegister((byte)loc, currentRegMap.GetRegister(loc));
                    }
                }
                i++;
            }
            this.WriteEndRegMap();
        }


        /// <summary>
        /// Write the full register map
        /// </summary>
        private void WriteRegMap()
        {
            WriteBeginRegMap();
            for (int i = 0; i < currentRegMap.Count; i++) // address are not sequential
            {
                // The address is cast to a byte, and a register is written only when that byte is
                // below the map's entry count.
                byte addr = (byte)currentRegMap.Address(i);
                if (addr >= 0)
                {
                    if (addr < currentRegMap.Count)
                        WriteRegister(addr, currentRegMap.GetRegister(addr));
                }
            }
            WriteEndRegMap();
        }

    }
}
