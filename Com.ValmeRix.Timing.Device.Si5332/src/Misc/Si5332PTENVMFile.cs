using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Core.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Misc;
using Free.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
    public class Si5332PTENVMFile
    {
        public Sections File_Sections;
        public Si5332EasyDUT Offline_DUT;

        private Si5332Design design;

        /// <summary>
        /// Creates a PTE NVM Sections object for generating an .hex file. Use for NVM burning from .hex files.
        /// </summary>
        /// <param name="design">The design that will make up the NVM file.</param>
        public Si5332PTENVMFile(Si5332Design design)
        {
            this.design = design;

            this.File_Sections = new Sections();
        }

        public Si5332PTENVMFile()
        {
        }

        /// <summary>
        /// Used for generating NVM files for multiple profiles. Splits up NVM sections if data
        /// won't fit into one section. Calls <seealso cref="Generate_Sections"/>.
        /// </summary>
        /// <param name="ram_data">List of all regs with values that differ from default (with recalculated freq regs).</param>
        /// <param name="num_profiles">The total number of profiles that will be burned.</param>
        /// <param name="ignore_max_size">If this is true, the function will not error if there is too much data,
        /// useful for preview and calculations.</param>
        /// <param name="include_all_sections">If this is true, all profiles will be included in the returned sections,
        /// otherwise they will not be included. Useful for generating preview.</param>
        /// <returns>Resulting information such as total space used.</returns>
        public MultiprofileNVMResult Generate_Multiprofile_Sections(List<A.RegisterScriptWrite> ram_data, int num_profiles,
                                                                    bool ignore_max_size = false, bool include_all_sections = true)
        {
            if (include_all_sections)
            {
                // Only registers from 0x4000 up form the full config when all sections are
                // included; the 0x0400..0x3FFF range is written as profile sections below.
                this.Generate_Config_Full(ram_data.Where(r => r.WZ >= 16384u).ToList());
            }

            // Generate config_profile_x (PROG2 commands) for additional profiles. We need to split writing these into
            // several sections since a PROG2 command holds at most Max_Bytes_PROG2 bytes of data.
            var sections_noprofile = ram_data.Where(r => r.WZ >= 1024u && r.WZ < 16384u).ToList();
            int sections = 0;

            // Keep adding new sections until we're done.
            while (sections < Math.Ceiling((sections_noprofile.Count / (double)Si5332Globals.Max_Bytes_PROG2)))
            {
                // Create a new section.
                var profsection = new Si5332PTENVMFileConfigSection(this.design);
                profsection.Name = "Profile " + (sections + 2);
                profsection.PROT0_CTRL = 0b11000011;
                profsection.PROT1_CTRL = 0;

                // Create a list of register data that will fit into our section.
                var rem = sections_noprofile.Count - (sections * Si5332Globals.Max_Bytes_PROG2);
                
                // The last section takes only the remaining registers so GetRange never reads past
                // the end of the list.
                var section_data = sections_noprofile.GetRange(sections * Si5332Globals.Max_Bytes_PROG2, Math.Min(Si5332Globals.Max_Bytes_PROG2, rem));

                // Generate the frames for that section.
                this.Generate_Profile_Frames(profsection, section_data);

                // Add the section.
                this.File_Sections.Config.Insert(1 + sections, profsection);
                sections++;
            }
            
            var result = this.Get_Result();

            // The check runs after the sections are built, so the thrown exception carries the
            // computed result for callers that want to report the size.
            if (result.Total_Bytes_Needed > Si5332Globals.Multiprofile_Max_Allowed_NVM_Space && !ignore_max_size)
            {
                int overflow = result.Total_Bytes_Needed - Si5332Globals.Multiprofile_Max_Allowed_NVM_Space;

                throw new MultiprofileException("This configuration requires " + this.design.Part_Name_Ungraded + 
                                                " to store " + num_profiles + " profiles to NVM, however, there isn't enough space for all of this data. We " +
                                                "can store up to 8KB of data in NVM, but we need " + result.Total_Bytes_Needed + " bytes for this " +
                                                "configuration. Therefore, this setup is overflowing by " + overflow + " bytes. " +
                                                "To fit more data into the NVM, try configuring with external ROM or reducing the number of output resources used.")
                {
                    Result = result
                };
            }

            return result;
        }

        /// <summary>
        /// Generates the NVM reburn sections necessary for reburning NVM.
        /// </summary>
        /// <param name="current_registers">The current values of all registers.</param>
        /// <param name="ram_data">The RAM register data to be burned.</param>
        /// <param name="num_profiles">The number of profiles that exist in the intended NVM burn.</param>
        /// <returns>Resulting information such as total space used.</returns>
        public MultiprofileNVMResult Generate_Multiprofile_NVM_Burn_Sections(
            Dictionary<uint, byte> current_registers, List<A.RegisterScriptWrite> ram_data, int num_profiles)
        {
            var section = new Si5332PTENVMFileConfigSection(this.design);
            section.Name = "NVM";
            section.PROT0_CTRL = 0b11000011;
            section.PROT1_CTRL = 0;

            // Only the 0x4000 page is compared against current values here, and page 0x41 is
            // taken as is; the profile data is added by the call below.
            var ram_data_noprofile = ram_data.Where(r => r.WZ >= 16384u && r.WZ < 16896u).ToList();

            var data_new = this.Get_Changed_Registers(current_registers, ram_data_noprofile, this.design.Meta.Is_Embedded_Crystal);
            
            // Add bytes...
            this.Generate_Config_Frames(section, data_new);

            this.File_Sections.Config.Add(section);

            // Now generate the other profiles nvm data, but ignore max size.
            return this.Generate_Multiprofile_Sections(ram_data, num_profiles, true, false);
        }

        private MultiprofileNVMResult Get_Result()
        {
            var result = new MultiprofileNVMResult();

            // Each frame costs its data plus four bytes for the length and parity words, and each
            // section adds two bytes; e.g. one section with frames of 10 and 20 data bytes needs
            // 14 + 24 + 2 = 40.
            var total_bytes = this.File_Sections.Config.Sum(section => section.Frames.Sum(frame => frame.Data.Count + 4) + 2);

            result.Total_Bytes_Needed = total_bytes;

            return result;
        }

        /// <summary>
        /// Generates configuration sections for a PTE file NVM. These sections will be stored in <seealso cref="File_Sections"/>.
        /// </summary>
        /// <returns>Resulting information such as total space used.</returns>
        public MultiprofileNVMResult Generate_Sections()
        {
            // Generate config_full section.
            this.Generate_Config_Full();

            // Generate vco_cal section.
            this.Generate_VCO_Cal();

            // Trim...
            this.Generate_XOSC_Cal();

            var result = this.Get_Result();

            return result;
        }

        public void Generate_XOSC_Cal()
        {
            // Crystal calibration is added only for parts with an embedded crystal.
            if (this.design.Meta.Is_Embedded_Crystal)
            {
                this.File_Sections.XOSC_Cal.Add(new Si5332PTENVMFileXoscCalSection(this.design));
            }
        }

        /// <summary>
        /// Generates the NVM reburn sections necessary for reburning NVM.
        /// </summary>
        /// <param name="all_current_registers">The current values of all registers.</param>
        public void Generate_NVM_Reburn_Sections(Dictionary<uint, byte> all_current_registers)
        {
            var section = new Si5332PTENVMFileConfigSection(this.design);
            section.Name = "NVM";
            section.PROT0_CTRL = 0;
            section.PROT1_CTRL = 0;

            // Reburn compares a freshly generated register set against the device values and keeps
            // zero values, so registers cleared by the new design are written.
            var data_new = this.Get_Changed_Registers(all_current_registers, this.Generate_Registers(), this.design.Meta.Is_Embedded_Crystal);

            // Add bytes...
            this.Generate_Config_Frames(section, data_new, true);

            this.File_Sections.Config.Add(section);
        }

        /// <summary>
        /// For client NVM burning via copy/pasting. Generates burn packet string and register export.
        /// </summary>
        /// <returns>Results.</returns>
        public NVMClientExportResult Generate_NVM_Export()
        {
            var result = new NVMClientExportResult();

            // This flag is set on the design before the registers are generated and is never
            // cleared here, so later calls on the same design also see it set.
            this.design.For_Client_NVM_Export = true;

            // The prepopulated dictionary fills each address in 0x4013..0x40E1 with zero, so the
            // burn packet and export always cover the whole range with no gaps, even for registers
            // the design does not write.
            var data_burn = this.Generate_Registers().Where(r => r.WZ >= 0x4013 && r.WZ <= 0x40E1).OrderBy(r => r.WZ).ToList();

            Dictionary<uint, A.RegisterScriptWrite> data_export = new Dictionary<uint, A.RegisterScriptWrite>();

            // Prepopulate.
            for (uint i = 0x4013; i <= 0x40E1; i++)
            {
                data_export[i] = new A.RegisterScriptWrite(i, 0);
            }

            foreach (var register in data_burn)
            {
                data_export[register.WZ] = register;
            }

            HashSet<uint> packet_ignore;

            // Ignore crystal trim registers for the burn packet.
            if (!this.design.Meta.Is_Embedded_Crystal)
            {
                packet_ignore = null;
            }
            else
            {
                packet_ignore = new HashSet<uint>();
                packet_ignore.Add(0x40BF); packet_ignore.Add(0x40C0); packet_ignore.Add(0x40C1);
            }

            result.Burn_Packet = this.Generate_Burn_Packet(data_export.Values.ToList(), 48, packet_ignore);

            // Remove the trim registers from the export as well.
            if (this.design.Meta.Is_Embedded_Crystal)
            {
                // The trim registers were only skipped in the packet; here they are removed so the
                // export list leaves them out too.
                data_export.Remove(0x40BF); data_export.Remove(0x40C0);
                data_export.Remove(0x40C1);
            }

            result.Export_Registers = data_export.Values.OrderBy(r => r.WZ).ToList();

            return result;
        }

        private List<A.RegisterScriptWrite> Get_Changed_Registers(Dictionary<uint, byte> current_registers, List<A.RegisterScriptWrite> ram_data, bool exclude_trim)
        {
            var new_dict = new Dictionary<uint, byte>();

            // Collect the new data by register address.
            ram_data.ForEach(r => new_dict.Add(r.WZ, r.ZZ));

            // Add data.
            List<A.RegisterScriptWrite> updated_data = new List<A.RegisterScriptWrite>();

            for (uint i = 0x4000; i < 0x4100; i++)
            {
                // Exclude status and lock registers.
                if (Si5332Utils.Is_Status_Register(i))
                {
                    continue;
                }

                if (Si5332Utils.Is_Lock_Register(i))
                {
                    continue;
                }

                // Exclude trim regs if embedded crystal.
                if (!exclude_trim || !Si5332Utils.Is_Encap_Trim_Register(i))
                {
                    // A register that is missing from the new data is written back to zero.
                    if (current_registers.TryGetValue(i, out byte current_value))
                    {
                        // Now check if new_dict contains the register.
                        if (new_dict.TryGetValue(i, out byte new_value))
                        {
                            if (current_value != new_value)
                            {
                                // Update this register with new data.
                                updated_data.Add(new A.RegisterScriptWrite() { WZ = i, ZZ = new_value });
                            }
                        }
                        else
                        {
                            if (current_value != 0)
                            {
                                // Update this register with default data
                                updated_data.Add(new A.RegisterScriptWrite() { WZ = i, ZZ = 0 });
                            }
                        }
                    }
                }
            }

            // Now add the new registers of page 0x41.
            foreach (var register in new_dict.Where(r => r.Key >= 0x4100 && r.Key <= 0x41FF))
            {
                updated_data.Add(new A.RegisterScriptWrite() { WZ = register.Key, ZZ = register.Value });
            }

            return updated_data;
        }

        private List<A.RegisterScriptWrite> Generate_Registers()
        {
            // A new offline device is created for each call, so settings from an earlier
            // generation do not carry over; the object stays readable afterwards through
            // Offline_DUT.
            Offline_DUT = new Si5332EasyDUT(this.design.Part_ID);

            // Apply baseline settings.
            foreach (var setting in this.design.Baseline().Settings)
            {
                Offline_DUT.Set(setting.Key, setting.Value);
            }

            this.design.Write(Offline_DUT, DeviceTarget.Configuration);

            return Offline_DUT.Registers(OfflineDUT.DUTRegisterOrder.ByAddress).Select(r => new A.RegisterScriptWrite(r.Address, r.Value)).ToList();
        }

        private void Generate_Config_Full()
        {
            var regs = this.Generate_Registers();

            this.Generate_Config_Full(regs);
        }

        private void Generate_Config_Full(List<A.RegisterScriptWrite> registers)
        {
            var config_full = new Si5332PTENVMFileConfigSection(this.design);
            config_full.Name = "NVM";
            config_full.PROT0_CTRL = 0b11000011;
            config_full.PROT1_CTRL = 0;

            Si5332PTENVMFileConfigSection.Frame frame = null;
            this.Generate_Config_Frames(config_full, registers);
            this.File_Sections.Config.Add(config_full);

            // Add LOL patch to NVM.
            if (this.design.Config.Misc.Include_LOL_Patch_In_NVM)
            {
                var lol_patch = new Si5332PTENVMFileConfigSection(this.design);
                lol_patch.Name = "LOLPatch";
                lol_patch.PROT0_CTRL = 0b11000011;
                lol_patch.PROT1_CTRL = 0;
                this.Generate_LOL_Patch(lol_patch);
                this.File_Sections.Config.Add(lol_patch);
            }

            // Add configuration header.
            var config_header = new Si5332PTENVMFileConfigSection(this.design);
            config_header.Name = "CFGHDR";
            // The configuration header section uses different protection settings from the data
            // sections.
            config_header.PROT0_CTRL = 0b11111111;
            config_header.PROT1_CTRL = 0b00000011;

            int count = 0;

            int numRegisters = 0;

            var lock_regs = registers.Where(r => Si5332Utils.Is_Lock_Register(r.WZ) && r.ZZ != 0).ToList();

            foreach (var register in lock_regs)
            {
                if (register.ZZ == 0)
                {
                    continue;
                }

                // Frames are filled in runs of 22 lock registers; a new frame starts on every 22nd
                // counted register and is closed on the 21st, so count must advance only for
                // registers that are written. Zero-valued lock registers are skipped before count
                // moves, so they never open or close a frame.
                if (count % 22 == 0)
                {
                    numRegisters = 0;

                    frame = new Si5332PTENVMFileConfigSection.Frame();
                    frame.ECC_PAR.AddRange(new byte[2]);
                    frame.Data.Add(0xf3);
                    frame.Data.Add(0x40);
                }

                frame.Data.Add((byte)(register.WZ - 0x4000)); // register address.
                frame.Data.Add(register.ZZ); // register value.

                // No more space in frame, add it.
                if (count % 22 == 21 || count == lock_regs.Count - 1)
                {
                    // Figure out ECC.
                    var arr = A.VXK.NZ((numRegisters + 1) * 2 + 4);

                    frame.ECC_LEN.AddRange(new byte[] { arr[2], arr[3] });

                    config_header.Frames.Add(frame);
                }

                count++;
                numRegisters++;
            }
                
            this.File_Sections.Config.Add(config_header);
        }

        /// <summary>
        /// Prog 2 command.
        /// </summary>
        /// <param name="section">The section the frames are added to.</param>
        /// <param name="registers">The profile registers.</param>
        /// <param name="max_frame_registers">The maximum number of register values in one frame.</param>
        private void Generate_Profile_Frames(Si5332PTENVMFileConfigSection section, List<A.RegisterScriptWrite> registers, int max_frame_registers = 92)
        {
            Si5332PTENVMFileConfigSection.Frame frame = null;
            int registerCounter = 0;

            // Generate HEX groupings.
            Dictionary<uint, IEnumerable<A.RegisterScriptWrite>> profs = new Dictionary<uint, IEnumerable<A.RegisterScriptWrite>>()
            {
                [0x0400] = registers.Where(r => r.WZ >= 0x0400 && r.WZ < 0x4000)
            };
            
            foreach (var prof in profs)
            {
                int loopCounter = 0;
                int section_count = prof.Value.Count();

                foreach (var register in prof.Value)
                {

                    // The counter restarts for every grouping, so a frame never spans two
                    // groupings; each frame header holds the page and offset of its first register
                    // and the values that follow are written without addresses.
                    if (registerCounter % max_frame_registers == 0)
                    {
                        frame = new Si5332PTENVMFileConfigSection.Frame();
                        frame.ECC_PAR.AddRange(new byte[2]);

                        var pg_reg = A.VXK.ZA(register.WZ); // get page in bytes
                        var pg = pg_reg[2]; var reg = pg_reg[3];
                        // The upper bits of the page byte are set to mark the PROG2 command for
                        // this frame.
                        pg = A.VXK.HA(0b0111, pg);

                        frame.Data.Add(pg);
                        frame.Data.Add(reg);
                    }

                    frame.Data.Add(register.ZZ); // register value.

                    // No more space in frame, add it.
                    if (registerCounter % max_frame_registers == max_frame_registers - 1 || loopCounter == section_count - 1)
                    {
                        this.Add_Frame(frame, section);
                    }

                    registerCounter++;
                    loopCounter++;
                }

                registerCounter = 0;
            }
        }

        /// <summary>
        /// Generates the burn packet: frames of register values, each ended by a frame terminator.
        /// </summary>
        /// <param name="registers">The registers to burn.</param>
        /// <param name="frame_length">The frame length.</param>
        /// <param name="ignore_registers">Registers that are left out of the packet.</param>
        /// <returns>The bytes of the burn packet.</returns>
        private List<byte> Generate_Burn_Packet(List<A.RegisterScriptWrite> registers, int frame_length, HashSet<uint> ignore_registers = null)
        {
            var data = new List<byte>();

            // Generate page groupings.
            var regs_ordered = registers.OrderBy(r => r.WZ).ToArray();

            int regLenMax = (frame_length - 4); // We'll have to account for the four bytes of ECC after this threshold.
            int regLen = 0;

            int frameStartIndex = 0;

            bool is_new_frame = true;

            for (int i = 0; i < regs_ordered.Length; i++)
            {
                bool ignore = ignore_registers != null && ignore_registers.Contains(regs_ordered[i].WZ);

                if (is_new_frame)
                {
                    // An ignored register at the start of a frame is dropped without opening a
                    // frame, so the next frame's page bytes come from the first register that is
                    // kept.
                    if (ignore_registers != null)
                    {
                        if (ignore_registers.Contains(regs_ordered[i].WZ))
                        {
                            continue;
                        }
                    }

                    // Add SFRPAGE 0 switch. SFRPAGE command is 0-based, so don't forget to add 1 when inputting length.
                    var pg_bytes = A.VXK.PZ((short)regs_ordered[i].WZ); // 16-bit to two bytes.
                    pg_bytes[0] = A.VXK.HA(0b0111, pg_bytes[0]); // sfr page = 0

                    var page_len = A.VXK.PZ((short)(frame_length));

                    data.Add(page_len[0]);
                    frameStartIndex = data.Count - 1;
                    data.Add(page_len[1]);
                    data.Add(pg_bytes[0]);
                    data.Add(pg_bytes[1]);

                    is_new_frame = false;
                }

                if (!ignore)
                {
                    data.Add(regs_ordered[i].ZZ);

                    regLen++;
                }

                // A frame closes when it reaches regLenMax values, at the last register, or when
                // an ignored register breaks the run of consecutive addresses. With a frame length
                // of 48, regLenMax is 44, so a full frame carries 44 values.
                if (regLen % regLenMax == 0 || i == regs_ordered.Length - 1 || ignore)
                {
                    // Fix the frame terminator. We're wasting a byte here...
                    if (i == regs_ordered.Length - 1 || ignore)
                    {
                        var page_len = A.VXK.PZ((short)((regLen % regLenMax) + 4));

                        data[frameStartIndex] = page_len[0];
                        data[frameStartIndex + 1] = page_len[1];
                    }

                    // Special frame terminator.
                    data.Add(0x0);
                    data.Add(0x0);

                    regLen = 0;

                    is_new_frame = true;
                }
                
            }

            // Special frame terminator.
            data.Add(0x0);
            data.Add(0x0);

            return data;
        }

        private void Generate_Config_Frames(Si5332PTENVMFileConfigSection section, List<A.RegisterScriptWrite> registers, bool include_zero = false)
        {
            Si5332PTENVMFileConfigSection.Frame frame = null;
            int iCounter = 0;

            // Generate page groupings.
            var profs = new Dictionary<uint, IEnumerable<A.RegisterScriptWrite>>()
            {
                [0x4000] = registers.Where(r => r.WZ >= 0x4000 && r.WZ < 0x4100),
                [0x4100] = registers.Where(r => r.WZ >= 0x4100 && r.WZ < 0x4200),
            };
            
            foreach (var prof in profs)
            {
                int loopCounter = 0;
                foreach (var register in prof.Value)
                {
                    // New frames open on the iteration count, not on bytes written, so skipped
                    // registers still use slots and a frame may end with fewer than 22 pairs.
                    if (iCounter % 22 == 0)
                    {
                        frame = new Si5332PTENVMFileConfigSection.Frame();
                        frame.ECC_PAR.AddRange(new byte[2]);
                        frame.Data.Add(0xf3);

                        // The page byte is the high byte of the grouping key, e.g. 0x41 for
                        // 0x4100, and each register address is stored as its offset from that key.
                        byte page = (byte)(prof.Key >> 8);

                        frame.Data.Add(page);
                    }

                    // Don't save zero registers if not included.
                    if ((register.ZZ == 0 && !include_zero && !this.Is_Setting_Override_Register(register.WZ)) || Si5332Utils.Is_Lock_Register(register.WZ))
                    {
                        // When the last register of a page is skipped, the pending frame is still
                        // added so earlier pairs are not lost; Add_Frame drops it if it holds no
                        // pairs.
                        if (loopCounter >= prof.Value.Count() - 1)
                        {
                            this.Add_Frame(frame, section);
                        }
                        else
                        {
                            loopCounter++;
                            continue;
                        }
                    }
                    else
                    {
                        frame.Data.Add((byte)(register.WZ - prof.Key)); // register address.
                        frame.Data.Add(register.ZZ); // register value.

                        // No more space in frame, add it.
                        if (iCounter % 22 == 21 || loopCounter == prof.Value.Count() - 1)
                        {
                            this.Add_Frame(frame, section);
                        }
                    }



                    iCounter++;
                    loopCounter++;

                }

                // Resetting the counter makes the 0x4100 page start in a new frame instead of
                // continuing the 0x4000 page frame.
                iCounter = 0;
            }
        }

        /// <summary>
        /// Applies the LOL patch in NVM (same frames as in RAM).
        /// </summary>
        /// <param name="section">The section the patch frames are added to.</param>
        private void Generate_LOL_Patch(Si5332PTENVMFileConfigSection section)
        {
            string str = A.IBL.XL("Si5332LOLPatchFrames");

            var codes = new List<byte>();

            foreach (var line in str.Split(Environment.NewLine.ToCharArray()))
            {
                // Each matching line holds a four-character opcode and a braced list of two-digit
                // hex bytes; lines that do not match are ignored.
                var match = Regex.Match(line, @"^(?<OPCode>\w{4}).*data {(?<Data>[ \w]*)}");

                if (match.Success)
                {
                    // The data of these two op codes is left out of the LOL patch.
                    if (match.Result("$1") != "0x1b" && match.Result("$1") != "0x54")
                    {
                        foreach (var s in Regex.Matches(match.Result("$2"), @"[0-9A-Z]{2}"))
                        {
                            codes.Add(A.VXK.WF(((Match)s).Value));
                        }
                    }
                }
            }

            Si5332PTENVMFileConfigSection.Frame frame = null;
            bool firstByte = true;
            int dataLen = 0;
            int dataPointer = 0;

            int maxCounter = codes.Count;

            for (int i = 0; i < maxCounter; i++)
            {
                if (firstByte)
                {
                    frame = new Si5332PTENVMFileConfigSection.Frame();

                    // The first two bytes of each frame are its length, and this read moves the
                    // index past both.
                    var msb = codes[i++];
                    var lsb = codes[i];

                    frame.ECC_LEN.Add(msb);
                    frame.ECC_LEN.Add(lsb);

                    dataLen = A.VXK.LA(new byte[] { msb, lsb });

                    dataPointer = 0;

                    firstByte = false;
                    continue;
                }
                else if (dataLen - 2 == dataPointer)
                {
                    frame.ECC_PAR.Add(codes[i++]); // MSB
                    frame.ECC_PAR.Add(codes[i]); // LSB

                    firstByte = true;

                    section.Frames.Add(frame);
                    continue;
                }
                else
                {
                    frame.Data.Add(codes[i]);

                    dataPointer++;
                }
            }
        }

        /// <summary>
        /// Checks whether a register holds a setting that is overridden in the design.
        /// </summary>
        /// <param name="address">The register number.</param>
        /// <returns>If the register holds one of the overridden settings.</returns>
        private bool Is_Setting_Override_Register(uint address)
        {
            // A register counts as overridden if any overridden setting covers its address, so
            // zero-valued overridden registers are still written in config frames.
            foreach (DUTSettingOverride setting_override in this.design.Setting_Overrides)
            {
                if (this.design.Reg_Map[setting_override.Name].On_Addr(address))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Calculate some of frame data needed for NVM config section and add the frame to section.
        /// </summary>
        /// <param name="frame">The frame to add.</param>
        /// <param name="section">The section the frame is added to.</param>
        private void Add_Frame(Si5332PTENVMFileConfigSection.Frame frame, Si5332PTENVMFileConfigSection section)
        {
            // No register data in the frame.
            if (frame.Data.Count == 2)
            {
                return;
            }

            // Set frame length in Data TLV
            var arr = A.VXK.NZ(frame.Data.Count + 2);

            frame.ECC_LEN.AddRange(new byte[] { arr[2], arr[3] });

            section.Frames.Add(frame);
        }

        private void Generate_VCO_Cal()
        {
            File_Sections.VCO_Cal.Add(new Si5332PTENVMFileVcoCalSection(this.design));
        }

        public class NVMClientExportResult
        {
            /// <summary>
            /// Hexadecimal digits of the burn packet.
            /// </summary>
            private List<byte> burnPacket;

            /// <summary>
            /// Registers for export.
            /// </summary>
            private List<A.RegisterScriptWrite> exportRegisters;

            public NVMClientExportResult()
            {
            }

            public List<byte> Burn_Packet
            {
                get
                {
                    return burnPacket;
                }
                set
                {
                    burnPacket = value;
                }
            }

            public List<A.RegisterScriptWrite> Export_Registers
            {
                get
                {
                    return exportRegisters;
                }
                set
                {
                    exportRegisters = value;
                }
            }
        }

        public class MultiprofileNVMResult
        {
            public int Total_Bytes_Needed;
        }

        public class MultiprofileException : Exception
        {
            public MultiprofileNVMResult Result;

            public MultiprofileException(string message) : base(message)
            {
            }
        }

        public class Sections
        {
            private List<Si5332PTENVMFileConfigSection> config;
            private List<Si5332PTENVMFileVcoCalSection> vcoCal;
            private List<Si5332PTENVMFileXoscCalSection> xoscCal;

            public Sections()
            {
                this.Config = new List<Si5332PTENVMFileConfigSection>();
                this.VCO_Cal = new List<Si5332PTENVMFileVcoCalSection>();
                this.XOSC_Cal = new List<Si5332PTENVMFileXoscCalSection>();
            }

            public List<Si5332PTENVMFileConfigSection> Config
            {
                get
                {
                    return this.config;
                }
                protected set
                {
                    this.config = value;
                }
            }

            public List<Si5332PTENVMFileVcoCalSection> VCO_Cal
            {
                get
                {
                    return this.vcoCal;
                }
                protected set
                {
                    this.vcoCal = value;
                }
            }

            public List<Si5332PTENVMFileXoscCalSection> XOSC_Cal
            {
                get
                {
                    return this.xoscCal;
                }
                protected set
                {
                    this.xoscCal = value;
                }
            }
        }
    }
}
