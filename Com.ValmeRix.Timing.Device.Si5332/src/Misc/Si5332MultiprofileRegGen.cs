using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.IO;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
    /// <summary>
    /// Builds the device RAM image of a pin-selected multiprofile design. The first profile's
    /// registers (page 0x40 and up) are the power-up configuration; every other profile is stored in
    /// the profile area from 0x0400 as the registers in which it differs from the first, and the
    /// profile-select GPIOs pick which one the device applies.
    /// </summary>
    public class Si5332MultiprofileRegGen
    {
        /// <summary>How the profile-select GPIOs are handled.</summary>
        public class GPIOCtrlOpts
        {
            public byte Num_GPIOs;
            public bool Change_Profile_In_Active;
            public bool Discard_On_Power;
            public bool Discard_On_Ready;
            public bool Use_Tristate;
            public bool Generate_Settings_Compare_Table;
        }

        private class Profile
        {
            public Si5332Design Design;
            public int Pin_Value;
            public bool Enable;
            public Dictionary<uint, byte> Registers;
        }

        /// <summary>First address of the profile area and the first address past it.</summary>
        public const uint Profile_Area_Start = 0x0400;
        public const uint Profile_Area_End = 0x4000;

        /// <summary>Bytes of one profile's header: its pin value and its number of entries.</summary>
        public const int Profile_Header_Bytes = 2;

        /// <summary>Bytes of one stored register: the address, high byte first, then the value.</summary>
        public const int Profile_Entry_Bytes = 3;

        private readonly int num_profiles;
        private readonly List<Profile> profiles = new List<Profile>();
        private byte[] gpios = new byte[0];

        public Si5332MultiprofileRegGen(int num_profiles)
        {
            this.num_profiles = num_profiles;
        }

        public void Define(Si5332Design design, int pin_value, bool enable)
        {
            if (profiles.Count >= num_profiles)
                throw new InvalidOperationException(string.Format("Only {0} profiles were announced.", num_profiles));
            profiles.Add(new Profile() { Design = design, Pin_Value = pin_value, Enable = enable });
        }

        /// <summary>
        /// The GPIO of each profile-select bit, bit 0 first.
        /// </summary>
        public void Define_GPIOs(byte[] gpio_indexes)
        {
            gpios = gpio_indexes ?? new byte[0];
        }

        public RegGenResult Evaluate(GPIOCtrlOpts options, bool ignore_max_nvm)
        {
            var result = new RegGenResult() { Number_Of_Profiles = profiles.Count, Options = options, GPIOs = gpios };

            if (profiles.Count == 0)
            {
                result.Errors.Add("No profile is enabled.");
                return result;
            }
            if (options.Num_GPIOs != gpios.Length)
                result.Errors.Add(string.Format("{0} profile-select GPIOs are announced but {1} are defined.", options.Num_GPIOs, gpios.Length));
            if (gpios.Distinct().Count() != gpios.Length)
                result.Errors.Add("A GPIO selects more than one profile bit.");
            foreach (var dup in profiles.GroupBy(p => p.Pin_Value).Where(g => g.Count() > 1))
                result.Errors.Add(string.Format("Profiles share the pin value {0}.", dup.Key));
            foreach (var p in profiles.Where(p => p.Pin_Value < 0 || p.Pin_Value >= (1 << options.Num_GPIOs)))
                result.Errors.Add(string.Format("Pin value {0} cannot be selected with {1} GPIOs.", p.Pin_Value, options.Num_GPIOs));

            foreach (var p in profiles)
                p.Registers = Registers_Of(p.Design);

            // The power-up configuration: the first profile's registers from page 0x40 up.
            Profile first = profiles[0];
            foreach (var r in first.Registers.Where(r => r.Key >= Profile_Area_End).OrderBy(r => r.Key))
                result.Data_RAM.Add(new A.RegisterScriptWrite() { WZ = r.Key, ZZ = r.Value });

            // The profile area: each further profile as the registers that differ from the first.
            uint addr = Profile_Area_Start;
            foreach (var p in profiles.Skip(1))
            {
                var deltas = p.Registers.Where(r => r.Key >= Profile_Area_End && Is_Profile_Register(r.Key)
                                                    && (!first.Registers.TryGetValue(r.Key, out byte v) || v != r.Value))
                                        .OrderBy(r => r.Key).ToList();
                var bytes = new List<byte>() { (byte)p.Pin_Value, (byte)Math.Min(deltas.Count, 255) };
                foreach (var d in deltas)
                {
                    bytes.Add((byte)(d.Key >> 8));
                    bytes.Add((byte)d.Key);
                    bytes.Add(d.Value);
                }
                if (deltas.Count > 255)
                    result.Errors.Add(string.Format("The profile for pin value {0} differs in more than 255 registers.", p.Pin_Value));
                foreach (byte b in bytes)
                {
                    if (addr >= Profile_Area_End)
                    {
                        result.Errors.Add("The profiles do not fit in the profile area.");
                        break;
                    }
                    result.DPRAM.Add(new A.RegisterScriptWrite() { WZ = addr, ZZ = b });
                    result.Data_RAM.Add(new A.RegisterScriptWrite() { WZ = addr, ZZ = b });
                    addr++;
                }
                result.Profile_Deltas[p.Pin_Value] = deltas.Count;
            }

            result.Bytes_Needed = result.DPRAM.Count;
            result.Max_Bytes_Avail = Si5332Globals.Multiprofile_Max_Allowed_NVM_Space;
            result.Fits_In_NVM = ignore_max_nvm || result.Bytes_Needed <= result.Max_Bytes_Avail;

            if (options.Generate_Settings_Compare_Table)
                result.Settings_Compare = Compare_Settings();

            return result;
        }

        /// <summary>
        /// Status and lock registers are never switched by a profile.
        /// </summary>
        private static bool Is_Profile_Register(uint address)
        {
            return !Si5332Utils.Is_Status_Register(address) && !Si5332Utils.Is_Lock_Register(address);
        }

        private static Dictionary<uint, byte> Registers_Of(Si5332Design design)
        {
            var dut = new Si5332EasyDUT(design.Part_ID);
            foreach (var setting in design.Baseline().Settings)
                dut.Set(setting.Key, setting.Value);
            design.Write(dut, DeviceTarget.Configuration);
            var ret = new Dictionary<uint, byte>();
            foreach (var r in dut.Registers(OfflineDUT.DUTRegisterOrder.ByAddress))
                ret[r.WZ] = r.ZZ;
            return ret;
        }

        /// <summary>
        /// One row per setting whose value differs between the profiles, one column per profile.
        /// </summary>
        private A.SiTable Compare_Settings()
        {
            var table = new A.SiTable();
            table.Add_Header(new object[] { "Setting" }.Concat(profiles.Select(p => (object)("Profile " + p.Pin_Value))).ToArray());
            foreach (var setting in Si5332Globals.Reg_Map.Settings)
            {
                var values = profiles.Select(p => Setting_Value(p.Registers, setting)).ToList();
                if (values.Distinct().Count() > 1)
                    table.Add_Row(new object[] { setting.Name }.Concat(values.Select(v => (object)string.Format("0x{0:X}", v))).ToArray());
            }
            return table;
        }

        /// <summary>
        /// A setting's value from register bytes: each of its registers gives the bits under its
        /// mask, put at the setting's bit the register starts.
        /// </summary>
        private static ulong Setting_Value(Dictionary<uint, byte> registers, Si5332RegmapSetting setting)
        {
            ulong value = 0;
            foreach (var r in setting.Registers)
            {
                registers.TryGetValue(r.Addr, out byte b);
                value |= (ulong)((b & r.Mask) >> r.Start_Bit) << r.LSB;
            }
            return value;
        }

        /// <summary>
        /// The RAM image and NVM use of one evaluation.
        /// </summary>
        public class RegGenResult : IMultiprofileNVMUsage
        {
            /// <summary>Every register of the image: the configuration page and the profile area.</summary>
            public List<A.RegisterScriptWrite> Data_RAM = new List<A.RegisterScriptWrite>();

            /// <summary>The profile area alone.</summary>
            public List<A.RegisterScriptWrite> DPRAM = new List<A.RegisterScriptWrite>();

            public int Number_Of_Profiles;
            public GPIOCtrlOpts Options;
            public byte[] GPIOs;

            /// <summary>Registers stored for each further profile, by its pin value.</summary>
            public readonly SortedDictionary<int, int> Profile_Deltas = new SortedDictionary<int, int>();

            public readonly List<string> Errors = new List<string>();

            public int Num_Errors { get { return Errors.Count; } }

            public bool Fits_In_NVM { get; set; }

            public int Bytes_Needed { get; set; }

            public int Max_Bytes_Avail { get; set; }

            public A.SiTable Settings_Compare { get; set; }

            /// <summary>The profile area, one register a line.</summary>
            public string ToString_DPRAM_Verbose()
            {
                var sb = new StringBuilder();
                foreach (var r in DPRAM)
                    sb.AppendLine(string.Format("0x{0:X4} = 0x{1:X2}", r.WZ, r.ZZ));
                return sb.ToString().TrimEnd();
            }

            /// <summary>The profile-select GPIOs and what each profile stores.</summary>
            public string ToString_XREG_Verbose()
            {
                var sb = new StringBuilder();
                for (int i = 0; i < (GPIOs ?? new byte[0]).Length; i++)
                    sb.AppendLine(string.Format("Select bit {0} = GPIO{1}", i, GPIOs[i]));
                if (Options != null)
                {
                    sb.AppendLine(string.Format("Change profile while active = {0}", Options.Change_Profile_In_Active));
                    sb.AppendLine(string.Format("Discard on power = {0}", Options.Discard_On_Power));
                    sb.AppendLine(string.Format("Discard on ready = {0}", Options.Discard_On_Ready));
                    sb.AppendLine(string.Format("Use tristate = {0}", Options.Use_Tristate));
                }
                foreach (var d in Profile_Deltas)
                    sb.AppendLine(string.Format("Profile {0}: {1} registers", d.Key, d.Value));
                return sb.ToString().TrimEnd();
            }
        }
    }
}
