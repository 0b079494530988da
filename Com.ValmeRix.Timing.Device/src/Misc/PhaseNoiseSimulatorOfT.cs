/*
 * Computes a clock output's phase-noise curve and RMS jitter. Calc stores the config, builds an
 * optional input phase-noise interpolator, gets offset frequencies from overridable hooks and
 * evaluates Calc_Phase_Noise at each offset. It then integrates the output curve over the clamped
 * integration band. Input and Output read the Config field that Calc assigns first, and resource
 * curves are smoothed and cached per resource name. PartAndGradeInfo turns register values or
 * strings into a part name and grade, logging warnings instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Misc
{
    #region Phase Noise Simulator

    public abstract class PhaseNoiseSimulator<TDesign, TInput, TOutput> : PhaseNoiseSimulator, IPhaseNoiseSimulator
        where TDesign : ISingleDeviceDesign
        where TInput : IDesignClockInputConfig
        where TOutput : IDesignClockOutputConfig
    {
        protected PhaseNoiseSimulator(TDesign design)
        {
            this.Design = design;
        }

        public TDesign Design { get; private set; }

        /// <summary>
        /// Pairs a linear interpolation over spur-removed, averaged data with the unprocessed
        /// frequency list. Freq_Range comes from the first and last processed points, so it equals
        /// the true min and max only when frequencies ascend.
        /// </summary>
        protected class Interpolator
        {
            public MathNet.Numerics.Interpolation.IInterpolation Interp;
            public readonly MinMaxDoubleRange Freq_Range;
            public readonly IList<double> Orig_Frequencies;

            public Interpolator(PointData orig_data, PointData data_to_interpolate)
            {
                this.Orig_Frequencies = orig_data.Freq;
                this.Freq_Range = new MinMaxDoubleRange(data_to_interpolate.Freq.First(), data_to_interpolate.Freq.Last());
                this.Interp = MathNet.Numerics.Interpolate.Linear(data_to_interpolate.Freq, data_to_interpolate.Mag);
            }

            public double Interpolate(double f) => this.Interp.Interpolate(f);
        }

        /// <summary>
        /// Keyed by resource filename alone, not by assembly; the first parse of a name is reused
        /// for the life of the instance.
        /// </summary>
        private readonly Dictionary<string, Interpolator> interpolaters = new Dictionary<string, Interpolator>();

        public double Ideal_Input_PN_Mag { get { return -200; } }

        public virtual bool Requires_Input_Phase_Noise_CSV(TOutput output) => false;

        /// <summary>
        /// The explicit interface members cast to the generic types, so passing a config of another
        /// type throws InvalidCastException.
        /// </summary>
        bool IPhaseNoiseSimulator.Requires_Input_Phase_Noise_CSV(IDesignClockOutputConfig output) => Requires_Input_Phase_Noise_CSV((TOutput)output);

        /// <summary>
        /// Overridden if an output can use multiple inputs.
        /// </summary>
        public virtual IEnumerable<IDesignClockInputConfig> Inputs_For_Output(TOutput output) => null;
        /// <summary>
        /// A null sequence and an empty one both count as not using an input.
        /// </summary>
        public bool Uses_Input(TOutput output) => this.Inputs_For_Output(output)?.Any() ?? false;

        bool IPhaseNoiseSimulator.Uses_Input(IDesignClockOutputConfig output) => Uses_Input((TOutput)output);
        IEnumerable<IDesignClockInputConfig> IPhaseNoiseSimulator.Inputs_For_Output(IDesignClockOutputConfig output) => Inputs_For_Output((TOutput)output);

        /// <summary>
        /// Overriden if the formatting of input clock frequencies should differ from output frequencies.
        /// </summary>
        public virtual string Format_Input_Frequency(TInput input) => Format_Clock_Frequency(input.Frequency);

        /// <summary>
        /// Overriden if the formatting of output clock frequencies should differ from input frequencies.
        /// </summary>
        public virtual string Format_Output_Frequency(TOutput output) => Format_Clock_Frequency(output.Frequency);

        string IPhaseNoiseSimulator.Format_Input_Frequency(IDesignClockInputConfig input) => Format_Input_Frequency((TInput)input);
        string IPhaseNoiseSimulator.Format_Output_Frequency(IDesignClockOutputConfig output) => Format_Output_Frequency((TOutput)output);

        /// <summary>
        /// Valid only after Config is set; before the first Calc these throw
        /// NullReferenceException.
        /// </summary>
        protected TInput Input => (TInput)this.Config.Input;
        protected TOutput Output => (TOutput)this.Config.Output;

        protected PhaseNoiseSimulator.SimConfig Config;

        /// <summary>
        /// This is the main entry point for a PN calculator.
        /// </summary>
        public PhaseNoiseSimulator.Result Calc(PhaseNoiseSimulator.SimConfig config)
        {
            // Assigned before anything else because Requires_Input_Phase_Noise_CSV(Output) and
            // Limit_Offset_Frequencies read it through Output.
            this.Config = config;
            var result = new PhaseNoiseSimulator.Result
            {
                Simulator = this,
                Design = (ISingleDeviceDesignWithPlan)config.Design,
                Config = config,
            };

            // Equal or reversed bounds are rejected before any data is loaded.
            if (config.IBW_End_Freq <= config.IBW_Start_Freq)
            {
                throw new Exception("IBW Start Frequency must be less than or equal to IBW End Freqency");
            }

            // Stays null when no input curve is needed; each offset then passes NaN to
            // Calc_Phase_Noise.
            MathNet.Numerics.Interpolation.IInterpolation interp = null;

            if (this.Requires_Input_Phase_Noise_CSV(this.Output))
            {
                switch (config.Input_PN_Mode)
                {
                    case PhaseNoiseSimulator.InputPNMode.File:
                        result.Input_PN = PhaseNoiseSimulator.Parse_CSV_Plot_Data(config.Input_PN_CSV_Filename);
                        interp = MathNet.Numerics.Interpolate.Linear(result.Input_PN.Freq, result.Input_PN.Mag);
                        break;
                    case PhaseNoiseSimulator.InputPNMode.Ideal:
                        {
                            // Two points with the same level make a flat line, so every offset
                            // from 1 Hz to 100 MHz yields Ideal_Input_PN_Mag. Input_PN is left
                            // null here, so Offset_Frequencies falls back to its default grid.
                            var freqs = new[] { 1, 1e8 };
                            var mags = new[] { Ideal_Input_PN_Mag, Ideal_Input_PN_Mag };
                            interp = MathNet.Numerics.Interpolate.Linear(freqs, mags);
                        }
                        break;
                    case PhaseNoiseSimulator.InputPNMode.HighJitter:
                        {
                            var input_pn = Parse_Resource_Plot_Data(Assembly.GetExecutingAssembly(), "Excel_Extras.Input_Clock_Nois.csv");
                            for (int i = 0; i < input_pn.Count; i++)
                            {
                                // Offsets at or below 1.3 kHz are forced to -70 before scaling, so
                                // they are scaled too.
                                if (input_pn.Freq[i] <= 1.3 * 1000)
                                    input_pn.Mag[i] = -70;
                                // Rescales from a 122.88 MHz reference to the input frequency: a
                                // 245.76 MHz input adds 20·log10(2) ≈ 6.02, turning -70 into about
                                // -63.98.
                                input_pn.Mag[i] = Scale_PN(input_pn.Mag[i], 122.88e6, ((IClockFrequency)config.Input).Frequency_Double);
                            }

                            interp = MathNet.Numerics.Interpolate.Linear(input_pn.Freq, input_pn.Mag);
                            result.Input_PN = input_pn;
                            break;
                        }
                }
            }

            Before_Calc(config, result);

            // The subclass supplies the offsets first and the limit filter runs on them
            // afterwards, so an override of either step still gets the other.
            result.Offset_Freqs = Limit_Offset_Frequencies(this.Offset_Frequencies(result.Input_PN)).ToList();

            result.Output_Mag = new double[result.Count];
            if (result.Input_PN != null)
            {
                // Input magnitudes are kept only when a measured or resource curve exists, not in
                // Ideal mode.
                result.Input_Mag = new double[result.Count];
            }

            for (int i = 0; i < result.Offset_Freqs.Count; i++)
            {
                var offset_freq = result.Offset_Freqs[i];
                double input_pn = interp == null ? double.NaN : interp.Interpolate(offset_freq);
                if (result.Input_PN != null)
                {
                    result.Input_Mag[i] = input_pn;
                }
                result.Output_Mag[i] = Calc_Phase_Noise(offset_freq, input_pn);
            }

            // Runs before the band is clamped, so After_Calc sees the filled magnitudes but not
            // the actual integration limits.
            After_Calc(config, result);

            // Clamps the requested band to the computed offsets. For example, a 12 kHz to 20 MHz
            // request on a 39 MHz output whose offsets stop at 5 MHz integrates only up to 5 MHz.
            // An empty offset list makes First throw InvalidOperationException.
            result.IBW_Start_Freq_Actual = MathUtils.Max(config.IBW_Start_Freq, result.Offset_Freqs.First());
            result.IBW_End_Freq_Actual = MathUtils.Min(config.IBW_End_Freq, result.Offset_Freqs.Last());

            var rms = JitterCalc.Integrate(JitterCalc.FilterID.Trapezoidal, result.Offset_Freqs, result.Output_Mag, result.IBW_Start_Freq_Actual, result.IBW_End_Freq_Actual, -20, -20);
            // The integrated noise is converted to seconds using the output clock frequency, not
            // the input frequency.
            result.RMS_Jitter_Seconds = JitterCalc.To_RMS_Jitter_Seconds(Output.Frequency_Double, rms);

            return result;
        }

        public virtual void Register_Recalc_Callback(Action recalc) { }

        protected virtual void Before_Calc(PhaseNoiseSimulator.SimConfig config, PhaseNoiseSimulator.Result result) { }

        protected virtual void After_Calc(PhaseNoiseSimulator.SimConfig config, PhaseNoiseSimulator.Result result)
        {
            // Overrides that do not call the base drop this note.
            result.Notes.Add("With jitter comp result, not valid for PLLs");
        }

        protected virtual IEnumerable<double> Offset_Frequencies(PhaseNoiseSimulator.PointData input_phase_noise)
        {
            if (input_phase_noise == null)
            {
                // Default grid, used when no input curve was loaded.
                return MathUtils.Log_Spaced(10, 40e6, 1.05);
            }
            return input_phase_noise.Freq;
        }

        protected virtual IEnumerable<double> Limit_Offset_Frequencies(IEnumerable<double> frequencies)
        {
            double upper_limit;

            // Exact rational comparisons: a 39 MHz output keeps offsets up to 5 MHz, a 99 MHz
            // output up to 20 MHz, and every other output up to 40 MHz. The filter removes points
            // but does not reorder them.
            if (Output.Frequency.Equals_RationalNumber(39e6))
            {
                upper_limit = 5e6;
            }
            else if (Output.Frequency.Equals_RationalNumber(99e6))
            {
                upper_limit = 20e6;
            }
            else
            {
                upper_limit = 40e6;
            }

            return frequencies.Where(f => f <= upper_limit);
        }

        /// <summary>
        /// Subclasses must override this; otherwise Calc throws at the first offset.
        /// </summary>
        protected virtual double Calc_Phase_Noise(double f, double input_pn) => throw new NotSupportedException();

        protected PointData Parse_Resource_Plot_Data(Assembly assm, string resource_filename)
        {
            // Manifest names are prefixed with the assembly's simple name, so an assembly named X
            // looks up "X.Excel_Extras.Input_Clock_Nois.csv". The stream is disposed once parsing
            // returns.
            using (var s = assm.Open_Resource_Stream($"{assm.GetName().Name}." + resource_filename))
            {
                return PhaseNoiseSimulator.Parse_CSV_Plot_Data(s, resource_filename);
            }
        }

        protected Interpolator Interpolater_For_Resource(Assembly assm, string resource_filename)
        {
            if (interpolaters.ContainsKey(resource_filename))
            {
                return interpolaters[resource_filename];
            }
            else
            {
                var orig_data = Parse_Resource_Plot_Data(assm, resource_filename);
                // Spurs are removed before averaging so they do not smear into neighbouring
                // points.
                var data_to_interpolate = PhaseNoiseSimulator.Remove_Spurs(orig_data, 20, 2);
                // The averaging window is 2.34% of the remaining points, truncated: 500 points
                // gives 11, and fewer than 43 points gives 0.
                data_to_interpolate = PhaseNoiseSimulator.Average(data_to_interpolate, (int)(data_to_interpolate.Count * 0.0234), true);

                // The interpolation runs on the smoothed data, while Orig_Frequencies keeps the
                // raw grid.
                var interpolator = new Interpolator(orig_data, data_to_interpolate);
                interpolaters[resource_filename] = interpolator;
                return interpolator;
            }
        }

        protected virtual string Format_Clock_Frequency(RationalFraction f) => f.ToFreqString(RationalFraction.FormatMode.FullDigits, RationalFraction.Unit.Hertz, 5);

        /// <summary>
        /// Phase noise scales with 20·log10 of the frequency ratio: doubling the frequency adds
        /// about 6.02 and halving it subtracts the same.
        /// </summary>
        protected double Scale_PN(double measured_pn, double measurement_f, double new_f)
        {
            return measured_pn + 20 * Math.Log10(new_f / measurement_f);
        }
    }

    /// <summary>
    /// Process-wide mutable switches; every reader sees the latest assignment.
    /// </summary>
    public static class SiMockSetup
    {
        public static bool Enable_EVB_Masquerade = false;
        public static string EVB_Serial_Number_Regex;

        public static bool EVB_Hijack_Enabled = false;

        public static bool Show_In_Wizard = false;

        public static ST_Board_Restrictions Restrict = ST_Board_Restrictions.Boards_With_Prg_Header_Only;
    }
    #endregion Phase Noise Simulator


    /// <summary>
    /// Holds a device's part name and grade. Subclasses supply the decoding through
    /// Decode_Part_Number_Base and From_Letter.
    /// </summary>
    public abstract class PartAndGradeInfo
    {
        public class StandardGrade
        {
            public DeviceGradeLetter Letter { get; internal set; }
            public PlanGrade Plan_Grade { get; internal set; }
        }
        protected abstract FromLetterResult From_Letter(string device_pn_base, DeviceGradeLetter grade_letter);
        protected class FromGradeResult
        {
            public ulong Part_Name_Register;
            public string Part_Name_Base;
            public DeviceGradeLetter Grade_Letter = DeviceGradeLetter.None;
        }
        protected class FromLetterResult
        {
            public PlanGrade Plan_Grade;
            public PartID Part_ID = PartID.Unknown;
        }

        /// <summary>
        /// Matches a trailing hyphen plus uppercase letters, so "ABC123-XY" becomes "ABC123"; a
        /// bare trailing "-" is removed as well.
        /// </summary>
        private static readonly Regex GradeRegex = new Regex(@"-[A-Z]*$");
        public ulong Part_Name_Register { get; private set; }
        public string Part_Name_Base { get; private set; }
        public PartID Part_ID { get; private set; }
        public byte Grade_Register { get; private set; }
        public virtual string Grade_Letter_String => this.Grade_Letter != DeviceGradeLetter.None ? Grade_Letter.ToString() : "";
        public DeviceGradeLetter Grade_Letter { get; private set; }
        public PlanGrade Plan_Grade { get; private set; }
        /// <summary>
        /// Joins the stripped base with the grade text: "ABC123-XY" with grade string "B" gives
        /// "ABC123B".
        /// </summary>
        public string Part_Name_With_Grade => $"{GradeRegex.Replace(Part_Name_Base, "")}{Grade_Letter_String}";
        

        public PartAndGradeInfo()
        {
            this.Part_Name_Register = 0;
            // 255 is the value kept when no grade has been read.
            this.Grade_Register = 255;
            this.Part_Name_Base = "";
            Part_ID = PartID.Unknown;
            this.Plan_Grade = PlanGrade.None;
            this.Grade_Letter = DeviceGradeLetter.None;
        }

        public PartAndGradeInfo(ulong device_pn_base, byte device_grade_register) : this()
        {
            this.Part_Name_Register = device_pn_base;
            this.Grade_Register = device_grade_register;
            var grade_letter = DeviceGradeLetter.None;
            try
            {
                // Enum.IsDefined throws ArgumentException when the enum's underlying type is not
                // byte. That exception and the undefined-value exception both reach the catch,
                // leaving the grade at None.
                if (!Enum.IsDefined(typeof(DeviceGradeLetter), device_grade_register))
                {
                    throw new Exception("The device grade is not defined in the enumeration.");
                }

                grade_letter = (DeviceGradeLetter)device_grade_register;
            }
            catch (Exception e)
            {
                Log.Warning("Unrecognized grade '{0}' from register. {1}", device_grade_register, e.Message);
            }

            try
            {
                // Decode runs first; if it throws, Store_Values never runs and the name stays
                // empty while Grade_Register keeps the raw value.
                Store_Values(Decode_Part_Number_Base(device_pn_base), grade_letter);
            }
            catch (Exception ex)
            {
                Log.Warning("Unknown part number base '{0}' or grade '{1}' from register. {2}", device_pn_base, device_grade_register, ex.Message);
            }
        }

        protected abstract string Decode_Part_Number_Base(ulong device_pn_base);

        public PartAndGradeInfo(string device_pn_base, string sgrade_letter) : this()
        {
            var grade_letter = DeviceGradeLetter.None;
            if (!string.IsNullOrEmpty(sgrade_letter))
            {
                try
                {
                    // A parse failure is logged and the grade stays None, but the part name is
                    // still stored.
                    grade_letter = sgrade_letter.Parse_Value<DeviceGradeLetter>();
                }
                catch
                {
                    Log.Warning("Unknown grade from string '{0}'", sgrade_letter);
                }
            }
            Store_Values(device_pn_base, grade_letter);
        }

        private void Store_Values(string device_pn_base, DeviceGradeLetter grade_letter)
        {
            this.Part_Name_Base = device_pn_base;
            this.Grade_Letter = grade_letter;
            // Overwrites the raw register with the letter's numeric value, so an undefined
            // register byte becomes the value of None here.
            this.Grade_Register = (byte)grade_letter;
            try
            {
                // A failing From_Letter is swallowed, and Plan_Grade and Part_ID keep the None and
                // Unknown defaults from the parameterless constructor.
                var from_letter = From_Letter(device_pn_base, grade_letter);
                this.Plan_Grade = from_letter.Plan_Grade;
                this.Part_ID = from_letter.Part_ID;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Uses the same regex as Part_Name_With_Grade, so both strip identical suffixes.
        /// </summary>
        public static string Strip_Grade(string part_name) => GradeRegex.Replace(part_name, "");
    }
}
