/*
 * Applies a patch of settings to a Si538x device by splitting it on each setting's NVM type in the
 * register map. Non-volatile settings are routed through numbered Fixreg_Addr/Fixreg_Data setting
 * pairs, and volatile ones are written directly. Write_Volatile builds the wanted register bytes
 * on an offline copy seeded from the live device, gives each address in that copy a fixreg slot,
 * writes everything, then reads it all back and throws on any mismatch. The update check runs one
 * validation pass or two, depending on whether the OK and full patch settings have the same
 * fingerprint.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    public abstract class Si538xNVMFixerViaFixregs : Si538xNVMFixer
    {
        protected Si538xNVMFixerViaFixregs(Si538xDUT dut) : base(dut)
        {
        }
        /// <summary>
        /// Every returned setting name must exist in the device register map, because both filters
        /// below index the map by name.
        /// </summary>
        public abstract IEnumerable<DUTSetting> Patch_Settings();

        /// <summary>
        /// Keeps patch settings whose NVM type is anything other than Volatile. With the filter
        /// below, it splits Patch_Settings into two disjoint groups.
        /// </summary>
        public IEnumerable<DUTSetting> Patch_Settings_Needing_Fixregs()
        {
            return Patch_Settings().Where(delegate(DUTSetting s)
            {
                var reg_map = (DUTRegisterMap<Si538xRegmapRevision, Si5380Field, Si538xRegmapSetting, Si538xRegmapRegister>)DUT.Reg_Map;
                var info = reg_map[s.Name];
                return info.NVM_Type != NVMType.Volatile;
                
            });
        }
        public IEnumerable<DUTSetting> Patch_Settings_Not_Needing_Fixregs()
        {
            return Patch_Settings().Where(delegate(DUTSetting s)
            {
                var reg_map = (DUTRegisterMap<Si538xRegmapRevision, Si5380Field, Si538xRegmapSetting, Si538xRegmapRegister>)DUT.Reg_Map;
                var info = reg_map[s.Name];
                return info.NVM_Type == NVMType.Volatile;
            });
        }

        public override void Write_Volatile()
        {
            // The field is read as one byte, and any value other than 1 aborts before anything is
            // written.
            var ok = (uint)(byte)DUT.Read_Setting(Si5380Field.MS_PORSEQ_CTRL1);
            if (ok != 1)
                throw new Exception($"Device not reset.");

            var offline_dut = new Si538xEasyDUT(DUT.Part_ID, DUT.Reg_Map);

            // Used as a set, so a register shared by several settings is filled only once.
            var regs_needing_overwrite = new Dictionary<uint,bool>();
#pragma warning disable 618
            foreach (var s in Patch_Settings_Needing_Fixregs())
#pragma warning restore 618
            foreach(var r in ((DUTRegisterMap<Si538xRegmapRevision, Si5380Field, Si538xRegmapSetting, Si538xRegmapRegister>)DUT.Reg_Map)[s.Name].Registers)
            {
                regs_needing_overwrite[r.Addr] = true;
            }
            // Each address is filled from the live device before the patch values are set on top
            // of it, so the Set calls below start from the device's current contents.
            foreach(var addr in regs_needing_overwrite.Keys)
            {
                offline_dut.Fill(DUT, addr);
            }

            foreach(var s in Patch_Settings_Needing_Fixregs())
            {
                offline_dut.Set(s.Name, s.Value);
            }

            var free_fixregs = new Queue<int>();
            var fixreg_from_addr = new Dictionary<uint, int>();
            // Address 0 marks a free slot. A slot already pointing at an address held by the
            // offline copy is reused, so that address is not given a second slot. Slots pointing
            // anywhere else are left untouched.
            for (int i = 0; i < offline_dut.Num_Fixregs; i++)
            {
                string fixreg_addr_setting = "Fixreg_Addr" + $"{i}";
                ulong fixreg_addr = DUT.Read_Setting(fixreg_addr_setting);
                if (fixreg_addr == 0) // unused
                {
                    free_fixregs.Enqueue(i);
                }
                else if (offline_dut.Addresses(OfflineDUT.DUTRegisterOrder.ByAddress).Any(delegate(uint w) { return w == fixreg_addr; }))
                {
                    fixreg_from_addr[(uint)fixreg_addr] = i;
                }
            }

            // This second copy holds only the fixreg address/data pairs, so the writes and checks
            // below touch only them.
            var offline_dut_2 = new Si538xEasyDUT(DUT.Part_ID, DUT.Reg_Map);
            foreach (var wanted_addr in offline_dut.Addresses(OfflineDUT.DUTRegisterOrder.ByAddress))
            {
                var addr = wanted_addr;
                int fixreg_index;
                if (fixreg_from_addr.ContainsKey(addr))
                {
                    fixreg_index = fixreg_from_addr[addr];
                }
                else
                {
                    // Example: with three wanted addresses, one already mapped and one free slot,
                    // the third address throws here before any write has happened.
                    if (!free_fixregs.Any())
                        throw new Exception($"Ran out of available fixregs on the DUT.");
                    fixreg_index = free_fixregs.Dequeue();
                }

                byte wanted_value = offline_dut.Register(addr).Data;
                offline_dut_2.Set($"Fixreg_Addr{fixreg_index}", addr);
                offline_dut_2.Set($"Fixreg_Data{fixreg_index}", wanted_value);
            }

            OnMessage("Writing the following, in order:");
            // The fixreg pairs are written before the volatile settings, and each value is logged
            // as it goes.
            foreach (var s in offline_dut_2.Orderd_Settings(DUTSettingOrder.ByDutOrder, true))
            {
                OnMessage($"    {s.Display_Name}=0x{s.Value:X}");
                DUT.Write_Setting(s.Name, s.Value);
            }
            foreach (var s in Patch_Settings_Not_Needing_Fixregs())
            {
                OnMessage($"    {s.Display_Name}=0x{s.Value:X}");
                DUT.Write_Setting(s.Name, s.Value);
            }

            OnMessage("Validating...");

            // Mismatches are collected instead of thrown one by one, so a single exception reports
            // every failed setting.
            var errors = new PelsaRel<string>();

            foreach (var s in Patch_Settings_Not_Needing_Fixregs())
            {
                var value = DUT.Read_Setting(s.Name);
                if (value != s.Value)
                {
                    errors.Add($"{s.Display_Name}: Wanted 0x{s.Value:X} but read 0x{value:X}.");
                }
            }

            foreach (var s in offline_dut_2.Orderd_Settings(DUTSettingOrder.ByDutOrder, true))
            {
                ulong value = DUT.Read_Setting(s.Name);
                if (value != s.Value)
                {
                    errors.Add($"{s.Display_Name}: Wanted 0x{s.Value:X} but read 0x{value:X}.");
                }
            }
            if (errors.Length != 0)
            {
                throw new Exception($"The DUT was not properly updated:{Environment.NewLine}{Environment.NewLine}{errors.AZ(Environment.NewLine)}");
            }

        }


        public override void Burn()
        {
            try
            {
                // Skip_Polling is a counter, raised here and lowered in finally, so it is restored
                // even when burning or validation throws.
                DUT.USB.Skip_Polling += 1;
                Burn_User_Bank();
                Do_Validate_Burn(Patch_Settings());
            }
            finally
            {
                DUT.USB.Skip_Polling -= 1;
            }
        }

        public override bool NVM_Can_Be_Burned()
        {
            return Check_For_User_Bank_Free();
        }

        protected override bool Check_If_Update_Needed()
        {
            // The device is hard reset first, so the checks below read the state it comes up with.
            Hard_Reset(true);


            if (Check_Mode == CheckMode.SinglePass)
                OnMessage($"Both OK-Patch and full-Patch are identical. As such only single-pass checking will be used.");
            else
                OnMessage($"OK-Patch and full-Patch differ. As such double-pass checking will be used.");

            // Validate_DUT_Settings_And_Log returns true when it finds a mismatch, hence the
            // negation.
            bool ok = !Validate_DUT_Settings_And_Log(OK_Settings());
            OnMessage(ok ? "...OK" : "...FAIL");

            if (Check_Mode == CheckMode.SinglePass)
                return ok;

            // In dual-pass mode the full patch is checked only after the OK settings pass. A
            // failed first pass returns false straight away.
            if (ok)
            {
                OnMessage($"Now checking for full-Patch...");
                ok = !Validate_DUT_Settings_And_Log(Patch_Settings());
                OnMessage(ok ? "...OK" : "...FAIL");
            }
            return ok;
        }

        /// <summary>
        /// Recomputed on every read, and Check_If_Update_Needed reads it twice, fingerprinting both
        /// setting lists each time.
        /// </summary>
        private CheckMode Check_Mode
        {
            get
            {
                string ok_fingerprint = Settings_Fingerprint(OK_Settings());
                string patch_fingerprint = Settings_Fingerprint(Patch_Settings());
                if(ok_fingerprint == patch_fingerprint)
                    return CheckMode.SinglePass;
                else
                    return CheckMode.DualPass;
            }
        }

        protected enum CheckMode {
            SinglePass,
            DualPass
        };
    }
}
