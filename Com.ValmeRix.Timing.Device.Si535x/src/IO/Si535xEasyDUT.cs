/*
 * Models an Si535x-family clock device as an offline register image. Its setters turn clock
 * settings (dividers, pin muxes, drive strengths, output enables, spread spectrum, disabled
 * states) into writes to named fields, usually by formatting a field name from an output or PLL
 * index and parsing it to a Si535xField. Many setters wrap their writes in
 * Run_With_Fixregs_Autocreate, which raises the inherited Auto_Create_Fixregs counter for the
 * duration of the write when Use_Fixregs is true. OnChangedRegister handles register changes:
 * while that counter is positive and the register is runtime-type with a new value, it gives the
 * address a fixreg slot and stores the address and value in that slot's FIXREG_SRC_REG and
 * FIXREG_DATA_REG fields, then forwards the change. The package type chosen at construction sets
 * how many slots exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Misc;
using NativeInterop;

using RegisterAddressed = Com.ValmeRix.Timing.Device.IO.RegisterAddrValuePair;
namespace Com.ValmeRix.Timing.Device.Si535x.IO {
    using Common = Com.ValmeRix.Timing.Device.Si535x.Misc.Si535xGlobals;
    public class Si535xEasyDUT : CommonOfflineDUT1<Si535xRegmapRevision, Si535xField, Si535xDieRevision, Si535xRegmapSetting, Si535xRegmapRegister> {
        public enum MultisynthType {
            Main,
            Backup
        }

        /// <summary>
        /// Set_Output_Drive_Strength maps these members, in declaration order, to the field codes 0
        /// to 3.
        /// </summary>
        public enum OutputDriveStrength {
            mA_2,
            mA_4,
            mA_6,
            mA_8
        }

        public enum FselProfile {
            FS0,
            FS1
        }

        public enum OePin {
            OE0,
            OE1,
            OE2
        }

        /// <summary>
        /// Set_Pin_Mux writes these numbers as the raw code of a CLKINx_SRC_SEL field, so changing
        /// a value changes what gets programmed.
        /// </summary>
        public enum PinFunction {
            None = 0,
            OE0 = 1,
            OE1 = 2,
            OE2 = 3,
            FS0 = 4,
            FS1 = 5,
            PDN = 8,
            SS = 13,
            LOL = 15
        }

        private Si535xPackageType m_Package_Type;
        /// <summary>
        /// When true, Run_With_Fixregs_Autocreate raises Auto_Create_Fixregs, so writes made inside
        /// it can be captured into fixreg slots.
        /// </summary>
        private bool m_Use_Fixregs;
        /// <summary>
        /// Holds the last value mirrored into a fixreg for each address; OnChangedRegister compares
        /// against it so an unchanged value allocates no slot. An address not yet present reads as
        /// 0, so writing 0 to a fresh address creates no fixreg.
        /// </summary>
        private Dictionary<UInt32, Byte> m_Use_Fixregs_Alias_By_Address = new Dictionary<uint, byte>();

        /// <summary>
        /// Every constructor defaults the package to QFN_20, which gives 5 fixreg slots.
        /// </summary>
        public Si535xEasyDUT(PartID part_id, Si535xPackageType package_type = Si535xPackageType.QFN_20)
            : base(part_id, Si535xGlobals.Reg_Map) {
            Package_Type = package_type;
        }

        public Si535xEasyDUT(PartID part_id, Si535xDieRevision rev, Si535xPackageType package_type = Si535xPackageType.QFN_20)
            : base(part_id, rev, Si535xGlobals.Reg_Map) {
            Package_Type = package_type;
        }

        public Si535xEasyDUT(PartID part_id, Si535xDUT dut, Si535xPackageType package_type = Si535xPackageType.QFN_20)
            : base(part_id, dut, Si535xGlobals.Reg_Map) {
            Package_Type = package_type;
        }

        public Si535xPackageType Package_Type {
            get { return m_Package_Type; }
            private set { m_Package_Type = value; }
        }

        public Boolean Use_Fixregs {
            get { return m_Use_Fixregs; }
            set { m_Use_Fixregs = value; }
        }

        protected override Si535xDieRevision Default_Die_Revision {
            get { return Si535xDieRevision.B; }
        }

        /// <summary>
        /// OnChangedRegister checks this capacity, so valid slot indices run from 0 to Num_Fixregs
        /// - 1. Any other package type throws here, on the first slot allocation.
        /// </summary>
        public override Int32 Num_Fixregs {
            get {
                switch(Package_Type) {
                case Si535xPackageType.QFN_20 :
                    return 5;
                case Si535xPackageType.MSOP_10 :
                    return 4;
                default :
                    throw new Exception("Unknown package type");
                }
            }
        }

        /// <summary>
        /// Only the low four bits of the address are kept; for example 0x6A is written as 0xA.
        /// </summary>
        public void Set_I2C_Address(Byte address) {
            Set(Si535xField.I2C_ADDR_CTRL, (UInt64)(address & 0xF));
        }

        public void Set_Output_State(Int32 output_index, ClockConfigMode state) {
            // The field name comes from the index (index 2 gives "CLKEN_C2"); only
            // ClockConfigMode.Active sets the bit, and every other state clears it.
            Si535xField field = AppHelpers.Parse<Si535xField>(false, String.Format("CLKEN_C{0}", output_index));
            Set(field, state == ClockConfigMode.Active);
        }

        public void Set_Inverted_Flag(Int32 output_index, Boolean invert) {
            Si535xField field = AppHelpers.Parse<Si535xField>(false, String.Format("INV_CLK{0}", output_index));
            Set(field, invert);
        }

        /// <summary>
        /// When the base lookup finds nothing and zero_if_missing is set, this returns a new pair
        /// holding 0x00; otherwise a null result passes through unchanged.
        /// </summary>
        public RegisterAddressed Register(UInt32 address, Boolean zero_if_missing) {
            RegisterAddressed ret = Register(address);
            if(ret == null && zero_if_missing) {
                ret = new RegisterAddressed(address, 0x00);
            }
            return ret;
        }

        /// <summary>
        /// Maps a physical pin index to a mux register index through Pin_Register_Map, keyed by
        /// Part_ID and by the package_type argument rather than the instance's Package_Type. The
        /// part check runs first, so an unsupported part throws even when pin_function is None.
        /// </summary>
        public void Set_Pin_Mux_From_Pin_Index(Int32 pin_index, Si535xPackageType package_type, PinFunction pin_function, Boolean set_on_none = true) {
            if(!Si535xUtils.IsPartIdSupported(Part_ID)) {
                throw new InvalidOperationException("Can only set PIN_MUX_SELECT_P in Si5351A mode");
            }
            if(!set_on_none && pin_function == PinFunction.None) {
                return;
            }

            Dictionary<Int32, Si535xPinRegisterMapItem> pin_map = Common.Pin_Register_Map[Part_ID][package_type];
            if(pin_map.ContainsKey(pin_index)) {
                Set_Pin_Mux(pin_map[pin_index].Register_Index, pin_function);
            } else {
                throw new InvalidOperationException("{0} {1}-pin package can't use pin index {2}".With(Part_ID, pin_index));
            }
        }

        /// <summary>
        /// The index is unsigned, so only the upper bound needs checking; 0 to 5 are accepted.
        /// </summary>
        public void Set_Multisynth_Offset(UInt32 multisynth_index, UInt64 value) {
            if(multisynth_index > 5) {
                throw new ArgumentOutOfRangeException("There are only 6 multisynth registers");
            }

            Run_With_Fixregs_Autocreate(() => Set("VCOAD{0}".With(multisynth_index), value));
        }

        public void Set_Pin_Mux(Int32 mux_index, PinFunction pin_function) {
            Si535xField field = AppHelpers.Parse<Si535xField>(false, String.Format("CLKIN{0}_SRC_SEL", mux_index));
            Set(field, (UInt64)pin_function);
        }

        /// <summary>
        /// The flag is inverted: a set mask bit means the OE pin does not control that output. The
        /// switch covers every OePin member, so the OE0 default is only a starting value.
        /// </summary>
        public void Set_OE_Mask(OePin oe_pin, Int32 output_index, Boolean enable_pin_control) {
            Boolean pin_disable = !enable_pin_control;
            Run_With_Fixregs_Autocreate(() => {
                Si535xField field = Si535xField.PIN_OE0_MASK;
                switch(oe_pin) {
                case OePin.OE0 : field = Si535xField.PIN_OE0_MASK; break;
                case OePin.OE1 : field = Si535xField.PIN_OE1_MASK; break;
                case OePin.OE2 : field = Si535xField.PIN_OE2_MASK; break;
                }
                Set_Bit(field, output_index, pin_disable);
            });
        }

        /// <summary>
        /// FS0 selects FS_FORCE1_VAL and FS1 selects FS_FORCE2_VAL; the output index is used as the
        /// bit position.
        /// </summary>
        public void Set_FSel_Mask(FselProfile profile, Int32 output_index, Boolean enable_fsel) {
            Si535xField field = (profile == FselProfile.FS0) ? Si535xField.FS_FORCE1_VAL : Si535xField.FS_FORCE2_VAL;
            Set_Bit(field, output_index, enable_fsel);
        }

        public void Set_P_Divider(Byte exponent_p) {
            Set(Si535xField.FDIV_RATIO, (UInt64)exponent_p);
        }

        /// <summary>
        /// The code written equals the enum position; for example output 3 with mA_6 writes 2 to
        /// CLK3_CMOS_DRV.
        /// </summary>
        public void Set_Output_Drive_Strength(Int32 output_index, OutputDriveStrength drive_strength) {
            if(output_index < 0 || output_index > 7) {
                throw new ArgumentOutOfRangeException("There are only 8 clock outputs [0, 7]");
            }

            UInt64 value = 0;
            switch(drive_strength) {
            case OutputDriveStrength.mA_2 : value = 0; break;
            case OutputDriveStrength.mA_4 : value = 1; break;
            case OutputDriveStrength.mA_6 : value = 2; break;
            case OutputDriveStrength.mA_8 : value = 3; break;
            }

            String field = "CLK{0}_CMOS_DRV".With(output_index);
            Set(field, value);
        }

        /// <summary>
        /// Writes 3, the same code Set_Output_Drive_Strength uses for mA_8.
        /// </summary>
        public void Set_Default_Output_Settings(Int32 output_index) {
            if(output_index < 0 || output_index > 7) {
                throw new ArgumentOutOfRangeException("There are only 8 clock outputs [0, 7]");
            }

            String field = "CLK{0}_CMOS_DRV".With(output_index);
            Set(field, 3UL);
        }

        /// <summary>
        /// Has an effect only for a crystal input; for any other input type nothing is written.
        /// </summary>
        internal void SetCrystalLoadCapacitance(InputClockType input_clock_type, Si535xLoadCapacitance load_cap) {
            if(input_clock_type == InputClockType.Crystal) {
                Set(Si535xField.XO_CL, (UInt64)(Byte)load_cap);
            }
        }

        public void Set_PLL_Source(Char pll_identifier, Boolean cmos) {
            Si535xField field = AppHelpers.Parse<Si535xField>(false, String.Format("PLL_SOURCE_{0}", pll_identifier));
            Set(field, cmos);
        }

        /// <summary>
        /// Splits m into a whole part S and a fraction num/den; for example m = 35 1/3 gives S =
        /// 35, num = 1, den = 3. These parts feed the FB{pll}_DIV fields, the optional VCXO value
        /// and the integer-mode bit.
        /// </summary>
        public void Set_PLL_M_Divider(Char pll_identifier, RationalFraction m, ClockOutputFeature enabled_features, Boolean prefer_integer_mode, Int32 apr = 0) {
            RationalFraction S = RationalFraction.From(m.Whole);
            RationalFraction m_frac = m.Fractional;
            RationalFraction m_num = RationalFraction.From(m_frac.N);
            RationalFraction m_den = RationalFraction.From(m_frac.D);

            // For VCXO, den is scaled by the integral part of 1e6/den. With den = 3 the multiplier
            // is 333333, giving num/den = 333333/999999. LO is 1.03 × (128·S + num/den) × apr, and
            // its whole part goes to FBB2_R; with the default apr of 0 the result is 0.
            if((enabled_features & ClockOutputFeature.VCXO) != 0) {
                // LO is extremely sensitive to den, so try our best to use round numbers
                RationalFraction den_mult = RationalFraction.From(1e6) / m_den;
                den_mult = den_mult.Integral;

                m_den = m_den * den_mult;
                m_num = m_num * den_mult;
                RationalFraction LO = RationalFraction.From(1.03) * (128 * S + m_num / m_den);
                LO = LO * apr;
                Set(Si535xField.FBB2_R, (UInt64)LO.Whole);
            }

            // The boolean result is not checked; only the three out values are used.
            Si535xUtils.TryComputeDividerValues(S, m_num, m_den, out UInt64 swhole, out UInt64 snum, out UInt64 sden);

            Si535xField field_msn_p1 = AppHelpers.Parse<Si535xField>(false, "FB{0}_DIV_Whole".With(pll_identifier));
            Si535xField field_msn_p2 = AppHelpers.Parse<Si535xField>(false, "FB{0}_DIV_NUM".With(pll_identifier));
            Si535xField field_msn_p3 = AppHelpers.Parse<Si535xField>(false, "FB{0}_DIV_DEN".With(pll_identifier));

            // Writes all three FB divider fields inside one fixreg-capture scope.
            BlurFixregs(field_msn_p1, field_msn_p2, field_msn_p3, swhole, snum, sden);

            Si535xField field_fbx_int = AppHelpers.Parse<Si535xField>(false, String.Format("FB{0}_INT", pll_identifier));
            Boolean enable_spread = (enabled_features & ClockOutputFeature.SpreadSpectrum) != 0;
            // Integer mode is set only when the caller prefers it, Common.Use_Integer_Mode(m)
            // agrees, spread spectrum is off and m is even. For example m = 36 can set it, while m
            // = 35 always clears it.
            prefer_integer_mode = prefer_integer_mode && Common.Use_Integer_Mode(m);
            Set(field_fbx_int, prefer_integer_mode && !enable_spread && (m % 2) == 0);
        }

        /// <summary>
        /// Writes the PLL's letter index, from Si535xUtils.GetLetterIndex, into CLKx_SRC.
        /// </summary>
        internal void SetPllParameter(Int32 output_index, Char pll_identifier) {
            Si535xField field = AppHelpers.Parse<Si535xField>(false, String.Format("CLK{0}_SRC", output_index));
            Set(field, (UInt64)Si535xUtils.GetLetterIndex(pll_identifier));
        }

        /// <summary>
        /// Looks the code up in s_Output_Disabled_State; a state missing from that table throws
        /// KeyNotFoundException from the dictionary indexer.
        /// </summary>
        internal void SetOutputDisabledState(Int32 output_index, OutputDisabledStateID disabled_state) {
            Run_With_Fixregs_Autocreate(() => {
                Si535xField field = AppHelpers.Parse<Si535xField>(false, String.Format("CLK{0}_DIS_STATE", output_index));
                Set(field, (UInt64)s_Output_Disabled_State[disabled_state]);
            });
        }

        /// <summary>
        /// Field codes for each disabled state: StopLow 0, HiZ 1, StopHigh 2, Never_Disabled 3.
        /// </summary>
        private static readonly Dictionary<OutputDisabledStateID, Byte> s_Output_Disabled_State = new Dictionary<OutputDisabledStateID, Byte>() {
            {OutputDisabledStateID.StopLow, 0x0}, {OutputDisabledStateID.HiZ, 0x1},
            {OutputDisabledStateID.StopHigh, 0x2}, {OutputDisabledStateID.Never_Disabled, 0x3}
        };

        internal void SetInvertedFlagByIndex(Int32 output_index, Boolean invert) {
            Set(String.Format("INV_CLK{0}", output_index), invert);
        }

        /// <summary>
        /// The Backup type inserts "B" into the field names (output 3 gives MS3B_DIV_Whole). It
        /// writes only the divider values and returns, leaving MSx_INT and the DIV4 bits untouched.
        /// </summary>
        public void Set_Fractional_N_Divider(Int32 output_index, RationalFraction n, ClockOutputFeature enabled_features, Boolean prefer_integer_mode, MultisynthType divider_type = MultisynthType.Main) {
            String alt_formatter = (divider_type == MultisynthType.Backup) ? ("B") : (String.Empty);

            Si535xField P1_name = AppHelpers.Parse<Si535xField>(false, String.Format("MS{0}{1}_DIV_Whole", output_index, alt_formatter));
            Si535xField P2_name = AppHelpers.Parse<Si535xField>(false, String.Format("MS{0}{1}_DIV_NUM", output_index, alt_formatter));
            Si535xField P3_name = AppHelpers.Parse<Si535xField>(false, String.Format("MS{0}{1}_DIV_DEN", output_index, alt_formatter));

            BlurFixregs(P1_name, P2_name, P3_name, n);

            if(divider_type == MultisynthType.Backup) {
                return;
            }

            // See [TN32, 4]:
            // The output clocks APLL and BPLL can use the large 24-bit 
            // fractional dividers for providing very accurate clock output 
            // frequencies. If however, the CLKx and CLKx_FRAC outputs are 
            // to be used for other applications such as generating precision 
            // pulse trains, then set the required MSx_INT and MSx_DIV4 bits.
            // The pulse trains maintain the same average frequency, but 
            // without the intrinsic large jitter of the 24-bit fractional mux.

            // The MSx_INT and MSx_DIV4 settings... are not covered in the Si5351A/B-BXX-GM data sheet.
            Si535xField MSx_INT = AppHelpers.Parse<Si535xField>(false, String.Format("MS{0}_INT", output_index));
            // The same preference test as for the PLL, but with no spread-spectrum or parity
            // condition.
            prefer_integer_mode = prefer_integer_mode && Common.Use_Integer_Mode(n);
            Set(MSx_INT, prefer_integer_mode);

            // Runs inside the fixreg-capture scope so changes to the DIV4 registers can also be
            // mirrored into slots.
            Run_With_Fixregs_Autocreate(() => {
                // Both DIV4 fields are set only when n is exactly 4. Any other value clears them.
                {
                    foreach(String field_formatter in new String[] { "MS{0}_DIV4", "CLK{0}_DIV4" }) {
                        Si535xField field = AppHelpers.Parse<Si535xField>(false, String.Format(field_formatter, output_index));
                        Set(field, n == 4);
                    }
                }
            });
        }

        /// <summary>
        /// Gives callers a bit write that runs inside the fixreg-capture scope.
        /// </summary>
        public void Set_Bit_With_Fixreg(Si535xField setting_id, Int32 bit_index, Int32 value) {
            Run_With_Fixregs_Autocreate(() => {
                Set_Bit(setting_id, bit_index, value);
            });
        }

        /// <summary>
        /// Writes only the whole-part field, outside any fixreg scope; the NUM, DEN and MSx_INT
        /// fields keep their previous values.
        /// </summary>
        public void Set_Integer_N_Divider(Int32 output_index, Byte n) {
            Si535xField P1_name = AppHelpers.Parse<Si535xField>(false, String.Format("MS{0}_DIV_Whole", output_index));
            Set(P1_name, (UInt64)n);
        }

        /// <summary>
        /// The exponent is written as given, with no range check here.
        /// </summary>
        public void Set_R_Divider(Int32 output_index, Byte exponent_r) {
            Run_With_Fixregs_Autocreate(() => {
                Si535xField R_name = AppHelpers.Parse<Si535xField>(false, String.Format("CLK{0}_RDIV", output_index));
                Set(R_name, (UInt64)exponent_r);
            });
        }

        /// <summary>
        /// Si535xUtils builds the field/value pairs, and all of them are written in order within
        /// one capture scope.
        /// </summary>
        public void Set_Spread_Spectrum(SpreadSpectrumMode mode, RationalFraction f_pfd, RationalFraction m, Double spread_spectrum_amplitude, Boolean pin_controlled) {
            Run_With_Fixregs_Autocreate(() => {
                foreach(var pair in Si535xUtils.CreateSpreadSpectrumFields(mode, f_pfd, m, spread_spectrum_amplitude, pin_controlled)) {
                    Set(pair.Item1, pair.Item2);
                }
            });
        }

        public void Set_Spread_Spectrum_Enable(Boolean is_enabled) {
            Set(Si535xField.SSC_EN, is_enabled);
        }

        public void Debug(String format, params Object[] args) {
            Logger.Debug(format, args);
        }

        /// <summary>
        /// The field name is built from the PLL character, for example 'A' gives
        /// DISABLE_LOLA_RESET.
        /// </summary>
        public void Set_Dis_Reset_LOL(Char pll, Boolean value) {
            Run_With_Fixregs_Autocreate(() => {
                Set(String.Format("DISABLE_LOL{0}_RESET", pll), value);
            });
        }

        #region Private/Protected Members
        /// <summary>
        /// Splits f into whole, numerator and denominator using Si535xUtils.TryComputeSpreadParams,
        /// then passes them to the integer overload.
        /// </summary>
        private void BlurFixregs(Si535xField field_msn_p1, Si535xField field_msn_p2, Si535xField field_msn_p3, RationalFraction f) {
            UInt64 whole, num, den;
            Boolean too_big = Si535xUtils.TryComputeSpreadParams(f, out whole, out num, out den);
            BlurFixregs(field_msn_p1, field_msn_p2, field_msn_p3, whole, num, den);
        }

        /// <summary>
        /// Writes P1, P2 and P3 inside one capture scope, so each changed runtime register can
        /// receive a fixreg slot.
        /// </summary>
        private void BlurFixregs(Si535xField field_msn_p1, Si535xField field_msn_p2, Si535xField field_msn_p3, UInt64 whole, UInt64 num, UInt64 den) {
            Run_With_Fixregs_Autocreate(() => {
                Set(field_msn_p1, whole);
                Set(field_msn_p2, num);
                Set(field_msn_p3, den);
            });
        }

        /// <summary>
        /// Slot creation needs all of these: Never_Create_Fixregs off, a positive
        /// Auto_Create_Fixregs, a Runtime NVM type for the first register at this address, and a
        /// value different from the last mirrored one.
        /// </summary>
        protected override void OnChangedRegister(UInt32 address, Byte value) {
            NVMType nvm_type = Reg_Map.Registers_For_Address(address).First().NVM_Type;
            List<Si535xRegmapSetting> fields = Reg_Map.Settings_For_Address(address);

            Byte old_value;
            // TryGetValue leaves old_value at 0 when the address has never been mirrored.
            m_Use_Fixregs_Alias_By_Address.TryGetValue(address, out old_value);

            if(!Never_Create_Fixregs && Auto_Create_Fixregs > 0 &&
                nvm_type == NVMType.Runtime && old_value != value) {
                Int32 index;
                // Each address keeps one slot: a known address reuses its index, and a new address
                // gets the largest index so far plus one. For example, after slots 0, 1 and 2, a
                // new address gets 3.
                if(Address_To_Fixreg_Index.ContainsKey(address)) {
                    index = Address_To_Fixreg_Index[address];
                } else {
                    index = (Address_To_Fixreg_Index.Count == 0) ? (0) : (Address_To_Fixreg_Index.Values.Max() + 1);
                    Address_To_Fixreg_Index[address] = index;
                }

                // The overflow check runs after the index has been stored in
                // Address_To_Fixreg_Index. The code logs every mirrored address and value, then
                // throws OutOfFixregsException.
                if(index >= Num_Fixregs) {
                    TimingLogger.OnMiscMessage(LogSource.Algorithm, null, "New Fixreg Index {0} (address={1}) exceeds {2}");
                    TimingLogger.OnMiscMessage(LogSource.Algorithm, null, "Used Fixreg addresses are:");
                    foreach(var pair in m_Use_Fixregs_Alias_By_Address) {
                        TimingLogger.OnMiscMessage(LogSource.Algorithm, null, String.Format("Fixreg {0}: {0}={1}", pair.Key, pair.Key, pair.Value));
                    }
                    TimingLogger.OnMiscMessage(LogSource.Algorithm, null, String.Format("Fixreg {0}: {0}={1}", address, address, value));

                    throw new OutOfFixregsException(Num_Fixregs);
                }

                // Records the mirrored value, then stores the register address and its data in
                // this slot's source and data fields.
                m_Use_Fixregs_Alias_By_Address[address] = value;
                Set("FIXREG_SRC_REG{0}".With(index), (UInt64)address);
                Set("FIXREG_DATA_REG{0}".With(index), (UInt64)value);
            }

            // Runs on every change, whether or not a fixreg was written.
            Trigger_Register_Changed(address, value);
        }

        /// <summary>
        /// Always reports revision B and never reads from the device.
        /// </summary>
        protected override Si535xDieRevision Read_Die_Revision(IDUT dut) {
            return Si535xDieRevision.B;
        }

        /// <summary>
        /// Uses a counter instead of a flag so nested scopes keep capture active until the
        /// outermost one finishes. The finally block lowers the counter even when the action
        /// throws, for example with OutOfFixregsException.
        /// </summary>
        protected override void Run_With_Fixregs_Autocreate(Action action) {
            try {
                if(Use_Fixregs) {
                    ++Auto_Create_Fixregs;
                }

                action();
            } finally {
                if(Use_Fixregs) {
                    --Auto_Create_Fixregs;
                }
            }
        }
        #endregion
    }
}
