/*
 * Holds one clock output of a frequency plan and turns it into N and R divider settings.
 * SolveDividers searches R exponents for an N divider that fits a given VCO frequency, and for
 * FSEL outputs it also finds an alternate N. It stores these when asked to apply them.
 * ProgramDevice then writes the stored dividers, the drive strength and the disable state to the
 * device. Replace_Solution exports the same values as XML. Plan links the output back to its
 * design: it must be set, via Post_Deserialize after XML loading, before ProgramDevice,
 * Design_Config or WriteSummary can read design settings.
 */
using IReportContext = A.WXK;
namespace Com.ValmeRix.Timing.Device.Si535x.FrequencyPlan
{
    using Com.ValmeRix.Timing.Device;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.IO;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Si535x;
    using Com.ValmeRix.Timing.Device.Si535x.Data;
    using Com.ValmeRix.Timing.Device.Si535x.IO;
    using Com.ValmeRix.Timing.Device.Si535x.Misc;
    using Com.ValmeRix.Timing.Misc;
    using NativeInterop;
    using EnumHelper = NativeInterop.EnumHelper;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;

    [Serializable, DesignMarker]
    public class Si535xFreqPlanOutput
    {
        [XmlAttribute]
        public int Index;
        [XmlAttribute]
        public int Driver_Index;
        [XmlAttribute]
        public Com.ValmeRix.Timing.Device.Si535x.Data.ClockOutputFeature Features;
        [XmlAttribute]
        public Com.ValmeRix.Timing.Device.Data.OutputDisabledStateID Disabled_State;
        public RationalFraction Frequency;
        /// <summary>
        /// This is the alternate frequency of an FSEL output, copied from the config's
        /// Clock_Config_FS block.
        /// </summary>
        public RationalFraction FSel_Frequency;
        public bool FSel_Enabled;
        [XmlIgnore]
        public Si535xFreqPlan Plan;
        /// <summary>
        /// N, FSel_N and Exponent_R stay at their defaults (null, null, 0) until SolveDividers runs
        /// with apply set.
        /// </summary>
        public RationalFraction N;
        public RationalFraction FSel_N;
        public byte Exponent_R;

        private Si535xFreqPlanOutput() : this(null)
        {
        }

        internal Si535xFreqPlanOutput(Si535xClockOutputConfig config)
        {
            this.Frequency = null;
            this.N = null;
            if (config != null)
            {
                this.Index = config.Index;
                this.Driver_Index = config.Driver_Index;
                this.Disabled_State = config.Disabled_State;
                this.Frequency = config.Frequency;
                this.Features = config.Features;
                this.FSel_Enabled = config.Is_Fsel;
                this.FSel_Frequency = config.Clock_Config_FS.Frequency;
            }
        }

        /// <summary>
        /// The search tries R exponents 0 through 7 in order. It keeps the first exponent whose
        /// candidate, built through HZ from vcoFrequency, Frequency and 2 to that exponent, passes
        /// ValidateSpreadFraction. FSEL outputs also require that the candidate fails the KA test
        /// against 4. If no exponent qualifies, divider stays null and the exponent stays 0. During
        /// the search errors is passed as null, so messages come only from the final checks. With
        /// apply false nothing is stored, so the method can be used as a trial run.
        /// </summary>
        internal bool SolveDividers(bool apply, RationalFraction vcoFrequency, ICollection<string> errors)
        {
            byte exponent = 0;
            RationalFraction divider = null;
            RationalFraction fselDivider = null;
            bool evenInteger = this.Requires_Even_Integer_N_Divider;
            for (byte i = 0; i <= 7; i = (byte) (i + 1))
            {
                RationalFraction candidate = RationalFraction.HZ(RationalFraction.HZ(vcoFrequency, this.Frequency), RationalFraction.OA(((int) 1) << i));
                if (Si535xUtils.ValidateSpreadFraction(candidate, evenInteger, null) && (!this.FSel_Enabled || !RationalFraction.KA(candidate, RationalFraction.OA(4))))
                {
                    divider = candidate;
                    exponent = i;
                    break;
                }
            }
            if (this.FSel_Enabled)
            {
                // The alternate divider reuses the exponent chosen for the main divider, because
                // both share one R setting.
                RationalFraction fselCandidate = RationalFraction.HZ(RationalFraction.HZ(vcoFrequency, this.FSel_Frequency), RationalFraction.OA(((int) 1) << exponent));
                if (Si535xUtils.ValidateFrequencyFraction(fselCandidate, evenInteger, null))
                {
                    fselDivider = fselCandidate;
                }
            }
            if (apply)
            {
                this.N = divider;
                this.FSel_N = fselDivider;
                this.Exponent_R = exponent;
            }
            // These checks run on the local results whether or not apply is set. The
            // non-short-circuit & makes all three run, so every failing check adds its message to
            // errors. The FSEL check is skipped when FSEL is off.
            bool dividerValid = Si535xUtils.ValidateSpreadFraction(divider, evenInteger, errors);
            bool exponentValid = Si535xUtils.ValidateDividerByte(exponent, errors);
            bool fselValid = !this.FSel_Enabled || Si535xUtils.ValidateFrequencyFraction(fselDivider, evenInteger, errors);
            return ((dividerValid & exponentValid) & fselValid);
        }

        internal void ProgramDevice(char pllSource, Si535xEasyDUT dut)
        {
            // This skips outputs the package lacks: on MSOP_10 only Index up to 2 is kept, on
            // QFN_16 only Index up to 3, and on any other package every index is kept.
            if (((this.Plan.Design.Config.Package_Type != Com.ValmeRix.Timing.Device.Si535x.Data.Si535xPackageType.MSOP_10) || (this.Index <= 2)) && ((this.Plan.Design.Config.Package_Type != Com.ValmeRix.Timing.Device.Si535x.Data.Si535xPackageType.QFN_16) || (this.Index <= 3)))
            {
                dut.Debug("Driver {0}", new object[] { this.Driver_Index });
                dut.SetPllParameter(this.Driver_Index, pllSource);
                // The disabled state is written when the design Target equals the enum's default
                // value, or when the configured state differs from its default.
                if ((this.Plan.Design.Target == default(Com.ValmeRix.Timing.Device.IO.DeviceTarget)) || (this.Design_Config.Disabled_State != default(Com.ValmeRix.Timing.Device.Data.OutputDisabledStateID)))
                {
                    dut.SetOutputDisabledState(this.Driver_Index, this.Design_Config.Disabled_State);
                }
                // Drivers that need an even integer divider get GA of N as an integer. The others
                // get a fractional main divider and, with FSEL, a backup divider from FSel_N.
                if (this.Requires_Even_Integer_N_Divider)
                {
                    dut.Set_Integer_N_Divider(this.Driver_Index, RationalFraction.GA(this.N));
                }
                else
                {
                    dut.Set_Fractional_N_Divider(this.Driver_Index, this.N, this.Features, true, Si535xEasyDUT.MultisynthType.Main);
                    if (this.FSel_Enabled)
                    {
                        dut.Set_Fractional_N_Divider(this.Driver_Index, this.FSel_N, this.Features, true, Si535xEasyDUT.MultisynthType.Backup);
                    }
                }
                // R is written when it is above zero, or always when Target equals its default
                // value.
                if ((this.Exponent_R > 0) || (this.Plan.Design.Target == default(Com.ValmeRix.Timing.Device.IO.DeviceTarget)))
                {
                    dut.Set_R_Divider(this.Driver_Index, this.Exponent_R);
                }
                dut.Set_Output_Drive_Strength(this.Driver_Index, this.ToDriveStrength(this.Design_Config.Drive_Strength));
                dut.Set_Default_Output_Settings(this.Driver_Index);
                // This must come after the dividers are written, because an asserted select pin
                // overwrites the main multisynth written above.
                if (this.FSel_Enabled && (this.Plan.Design.Is_5350 && (this.Plan.Design.Target == default(Com.ValmeRix.Timing.Device.IO.DeviceTarget))))
                {
                    this.ApplyFrequencySelectState(dut);
                }
            }
        }

        /// <summary>
        /// Frequency_Select_0 is tested first, so an output with both pin functions follows
        /// FSEL0_Asserted. If the select is asserted, FSel_N is moved into the main multisynth and
        /// OA(0) is written to the backup.
        /// </summary>
        private void ApplyFrequencySelectState(Si535xEasyDUT dut)
        {
            bool asserted = false;
            if (EnumHelper.HasFlag(this.Design_Config.Pin_Controlled_Functions, PinControlledFunction.Frequency_Select_0))
            {
                asserted = this.Plan.Design.Config.Misc.FSEL0_Asserted;
            }
            else if (EnumHelper.HasFlag(this.Design_Config.Pin_Controlled_Functions, PinControlledFunction.Frequency_Select_1))
            {
                asserted = this.Plan.Design.Config.Misc.FSEL1_Asserted;
            }
            if (asserted)
            {
                dut.Set_Fractional_N_Divider(this.Driver_Index, this.FSel_N, this.Features, true, Com.ValmeRix.Timing.Device.Si535x.IO.Si535xEasyDUT.MultisynthType.Main);
                dut.Set_Fractional_N_Divider(this.Driver_Index, RationalFraction.OA(0), this.Features, true, Com.ValmeRix.Timing.Device.Si535x.IO.Si535xEasyDUT.MultisynthType.Backup);
            }
        }

        private Si535xEasyDUT.OutputDriveStrength ToDriveStrength(int milliamps)
        {
            // Only 2, 4, 6 and 8 map to their own levels; any other value, including 0, falls
            // through to 8 mA.
            switch (milliamps)
            {
                case 2:
                    return Com.ValmeRix.Timing.Device.Si535x.IO.Si535xEasyDUT.OutputDriveStrength.mA_2;

                case 4:
                    return Com.ValmeRix.Timing.Device.Si535x.IO.Si535xEasyDUT.OutputDriveStrength.mA_4;

                case 6:
                    return Com.ValmeRix.Timing.Device.Si535x.IO.Si535xEasyDUT.OutputDriveStrength.mA_6;

                case 8:
                    return Com.ValmeRix.Timing.Device.Si535x.IO.Si535xEasyDUT.OutputDriveStrength.mA_8;
            }
            return Com.ValmeRix.Timing.Device.Si535x.IO.Si535xEasyDUT.OutputDriveStrength.mA_8;
        }

        internal void WriteSummary(IReportWriter writer, int indent, IReportContext context)
        {
            writer.Add(indent++, "Output {0}:", new object[] { this.Index });
            writer.Add(indent, "  Features        = {0}", new object[] { this.Features });
            writer.Add(indent, "  Disable Mode    = {0}", new object[] { this.Design_Config.Disabled_State });
            // Shows both the actual R divider and its exponent; for example, an exponent of 3
            // prints 8 and 3.
            writer.Add(indent, "  R divider       = {0} (R exponent = {1})", new object[] { this.RDivider, this.Exponent_R });
            // With indent 0, the header sits at 0 and the main lines at 1. With FSEL on, the pair
            // heading sits at 1 and the main lines at 2. The alternate heading drops back to 1 and
            // its lines return to 2.
            if (this.FSel_Enabled)
            {
                writer.Add(indent++, "  --- FSEL pair ---", new object[0]);
            }
            writer.Add(indent, "  Frequency       = {0}", new object[] { this.Frequency.ToFreqString(RationalFraction.FormatMode.AUTO, RationalFraction.HOL.Decimal, 0x10) });
            writer.Add(indent, "  N Divider       = {0}", new object[] { this.N.ToDividerString(RationalFraction.HOL.Decimal, 0x10) });
            if (this.FSel_Enabled)
            {
                writer.Add(--indent, "  --- FSEL Alternate ---", new object[0]);
                writer.Add(++indent, "  N Divider       = {0}", new object[] { this.FSel_N.ToDividerString(RationalFraction.HOL.Decimal, 0x10) });
                writer.Add(indent, "  Frequency       = {0}", new object[] { this.FSel_Frequency.ToFreqString(RationalFraction.FormatMode.AUTO, RationalFraction.HOL.Decimal, 0x10) });
            }
        }

        public void Post_Deserialize(Si535xFreqPlan plan)
        {
            this.Plan = plan;
        }

        /// <summary>
        /// Any existing disoc_cfg children are removed before the new one is appended, so at most
        /// one such child is left. N is written through LF, and R is written as the exponent, not
        /// as the divider. A null destination yields null.
        /// </summary>
        public XmlElement Replace_Solution(char pll_source_identifier, XmlElement xmlDestination)
        {
            XmlElement element = null;
            if (xmlDestination != null)
            {
                XmlHelper.RemoveAll(xmlDestination.SelectNodes("disoc_cfg"));
                element = xmlDestination.OwnerDocument.CreateElement("disoc_cfg");
                XmlHelper.SetAttribute(element, "N", this.N.LF());
                XmlHelper.SetAttribute(element, "R", this.Exponent_R.ToString());
                XmlHelper.SetAttribute(element, "PLL_Source_Identifier", pll_source_identifier.ToString());
                xmlDestination.AppendChild(element);
            }
            return element;
        }

        [XmlIgnore]
        public Si535xClockOutputConfig Design_Config
        {
            // Returns null when Plan is unset or when no output config has the same Index.
            get
            {
                if (this.Plan == null)
                {
                    return null;
                }
                return this.Plan.Design.Config.Outputs.Items.FirstOrDefault<Si535xClockOutputConfig>(new Func<Si535xClockOutputConfig, bool>(this.MatchesIndex));
            }
        }

        private bool MatchesIndex(Si535xClockOutputConfig config)
        {
            return (config.Index == this.Index);
        }

        /// <summary>
        /// True when Driver_Index appears in Si535xGlobals.PinCodeSequence. This choice also
        /// selects the N divider limits below and the integer path in ProgramDevice.
        /// </summary>
        internal bool Requires_Even_Integer_N_Divider =>
            Si535xGlobals.PinCodeSequence.Contains(this.Driver_Index);

        internal RationalFraction Minimum_N_Divider
        {
            get
            {
                if (!this.Requires_Even_Integer_N_Divider)
                {
                    return Si535xGlobals.IntegerFractions.First<RationalFraction>();
                }
                return Si535xGlobals.Fraction6;
            }
        }

        internal RationalFraction Maximum_N_Divider
        {
            get
            {
                if (!this.Requires_Even_Integer_N_Divider)
                {
                    return Si535xGlobals.Divider2048;
                }
                return Si535xGlobals.Divider254;
            }
        }

        internal RationalFraction Planning_Frequency =>
            RationalFraction.MZ(this.Frequency, this.Minimum_N_Divider);

        /// <summary>
        /// The power of two of Exponent_R; for example, 7, the largest exponent the search tries,
        /// gives 128.
        /// </summary>
        internal int RDivider =>
            (((int) 1) << this.Exponent_R);
    }
}
