/*
 * Holds one clock input of a frequency plan: its index, its frequency, its input type and a
 * power-of-two prescaler exponent. An instance is built from a clock input config or, with no
 * config, gets defaults. SelectPDivider must run before ApplyToDut and WriteSummary, since those
 * read Exponent_P. Plan is not serialized, so after XML loading Post_Deserialize must supply it
 * before the device or load-capacitance paths do any work.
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
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Serialization;

    [Serializable, DesignMarker]
    public class Si535xFreqPlanInput
    {
        [XmlAttribute]
        public int Index;
        public RationalFraction Frequency;
        [XmlAttribute]
        public Com.ValmeRix.Timing.Device.Si535x.Misc.InputClockType Input_Clock_Type;
        /// <summary>
        /// Until Post_Deserialize sets it, ApplyToDut writes nothing and Load_Capacitance reports
        /// Not_Applicable.
        /// </summary>
        [XmlIgnore]
        public Si535xFreqPlan Plan;
        /// <summary>
        /// This is the prescaler exponent, so the prescaler is 2 raised to it. It stays 0
        /// (prescaler 1) until SelectPDivider runs.
        /// </summary>
        public byte Exponent_P;

        /// <summary>
        /// Chains with a null config, so the object starts with no frequency, a Crystal type and
        /// exponent 0.
        /// </summary>
        private Si535xFreqPlanInput() : this(null)
        {
        }

        internal Si535xFreqPlanInput(Si535xClockInputConfig config)
        {
            this.Exponent_P = 0;
            this.Frequency = null;
            this.Input_Clock_Type = Com.ValmeRix.Timing.Device.Si535x.Misc.InputClockType.Crystal;
            if (config != null)
            {
                this.Index = config.Index;
                this.Frequency = config.Frequency;
                this.Input_Clock_Type = config.Input_Clock_Type;
            }
        }

        internal void SelectPDivider(ICollection<string> errors)
        {
            // GetShiftCount is told whether the input is CLKIN. The exponent is stored before it
            // is checked, so it is kept even when ValidateOutputIndex adds an error.
            this.Exponent_P = Si535xUtils.GetShiftCount(this.Frequency, this.Input_Clock_Type == Com.ValmeRix.Timing.Device.Si535x.Misc.InputClockType.CLKIN);
            Si535xUtils.ValidateOutputIndex(this.Exponent_P, errors);
        }

        internal void ApplyToDut(Si535xEasyDUT dut)
        {
            dut.Debug("Input {0}", new object[] { this.Index });
            if (this.Plan != null)
            {
                // A crystal input gets only its load capacitance, read from the first configured
                // input. Any other type gets the P divider exponent instead.
                if (this.Input_Clock_Type == Com.ValmeRix.Timing.Device.Si535x.Misc.InputClockType.Crystal)
                {
                    dut.SetCrystalLoadCapacitance(this.Input_Clock_Type, this.Plan.Design.Config.Inputs[0].Load_Capacitance);
                }
                else
                {
                    dut.Set_P_Divider(this.Exponent_P);
                }
            }
        }

        [XmlIgnore]
        public Si535xLoadCapacitance Load_Capacitance
        {
            get
            {
                if (this.Plan != null)
                {
                    return this.Plan.Design.Config.Inputs[this.Index].Load_Capacitance;
                }
                return Com.ValmeRix.Timing.Device.Si535x.Misc.Si535xLoadCapacitance.Not_Applicable;
            }
        }

        /// <summary>
        /// The divider is the power of two of Exponent_P; for example, an exponent of 3 gives 8.
        /// </summary>
        internal int PDivider =>
            ((int) 1) << this.Exponent_P;

        // The prescaler and the phase-detector frequency under the names the C code export uses.
        internal int P => PDivider;
        internal Com.ValmeRix.Timing.Misc.RationalFraction Fpfd => PhaseDetectorFrequency;

        internal Com.ValmeRix.Timing.Misc.RationalFraction PhaseDetectorFrequency
        {
            get
            {
                // Yields null when the LA check of Frequency against null fails. Otherwise it is
                // the HZ result of Frequency and PDivider.
                if (!Com.ValmeRix.Timing.Misc.RationalFraction.LA(this.Frequency, null))
                {
                    return null;
                }
                return Com.ValmeRix.Timing.Misc.RationalFraction.HZ(this.Frequency, Com.ValmeRix.Timing.Misc.RationalFraction.OA(this.PDivider));
            }
        }

        internal void WriteSummary(IReportWriter writer, int indent, IReportContext context)
        {
            // The post-increment prints the header at the given indent and every following line
            // one level deeper.
            writer.Add(indent++, "Input {0}:", new object[] { this.Index });
            writer.Add(indent, "  Clock type = {0}", new object[] { this.Input_Clock_Type });
            writer.Add(indent, "  Frequency  = {0}", new object[] { this.Frequency.ToFreqString(RationalFraction.FormatMode.AUTO, RationalFraction.HOL.Decimal, 0x10) });
            // As in ApplyToDut, only CLKIN inputs show the prescaler and only crystal inputs show
            // the load capacitance.
            if (this.Input_Clock_Type == Com.ValmeRix.Timing.Device.Si535x.Misc.InputClockType.CLKIN)
            {
                writer.Add(indent, "  Prescaler  = {0} (P exponent = {1})", new object[] { this.PDivider, this.Exponent_P });
            }
            writer.Add(indent, "  Fpfd       = {0}", new object[] { this.PhaseDetectorFrequency.ToFreqString(RationalFraction.FormatMode.AUTO, RationalFraction.HOL.Decimal, 0x10) });
            if (this.Input_Clock_Type == Com.ValmeRix.Timing.Device.Si535x.Misc.InputClockType.Crystal)
            {
                writer.Add(indent, "  Load Cap   = {0}", new object[] { this.Load_Capacitance });
            }
        }

        public void Post_Deserialize(Si535xFreqPlan plan)
        {
            this.Plan = plan;
        }
    }
}
