/*
 * Holds a design's DCO settings as a list of Si538xDCOForDivider entries and turns them into
 * device register writes, a text report and a design-check result. The constructor sizes the list
 * from the design's DCO scheme, and InitFamilyReferences then gives each entry the design and its
 * zero-based index. Calculate hands the work to each entry. Write pushes step words and enable
 * bits through Si538xEasyDUT according to each entry's scheme and the current Mode. ToTextReport
 * and Check read the same list together with the design's frequency plan. Outside construction and
 * deserialization, Mode reads as DirectWrite on parts without FINC/FDEC support.
 */
using MultiLineString = Com.ValmeRix.Timing.Misc.MultiLineString;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    /// <summary>
    /// Serializable, with Dividers emitted as repeated "Divider" XML elements. Property values live
    /// in the base class store and are read and written through GetValue, SetValue and
    /// SetCollection with string keys.
    /// </summary>
    [Serializable]
    public class Si538xDCOConfig : Si538xNotifyPropertyChanged, Device.Data.IDesignCheck
    {
        /// <summary>
        /// Despite its name, this is the store key for the Dividers list; both the getter and the
        /// setter of Dividers go through it.
        /// </summary>
        public static readonly string Delays_Key = "Delays";
		public static string Mode_Key;

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor. This one leaves Design null, and
		/// the Mode getter checks for that case.
		/// </summary>
		public Si538xDCOConfig() { }
        
        public Si538xDCOConfig(Si538xDesign design)
            : base(design)
        {
            //	set the array size.
            // the size depends on the DCO scheme. For N dividers, each divider will have its own DCO. Otherwise, there
            // is just one DCO container (container per M). 
            Dividers = new ObservableList<Si538xDCOForDivider>();
            // Example: with the N scheme and a Max_Num_N_Dividers of 4, four entries are built.
            // MOuter builds one entry per available PLL, and MInner builds exactly one. Any other
            // scheme, OnePPS included, throws here.
            int size;
            Si538xDCOScheme scheme = design.Meta.DCO_Scheme;
            switch (scheme)
            {
                case Si538xDCOScheme.N:
                    size = design.Meta.Max_Num_N_Dividers;
                    break;
                case Si538xDCOScheme.MOuter:
                    size = design.Meta.Num_PLLs_Avail;
                    break;
                case Si538xDCOScheme.MInner:
                    size = 1;
                    break;
                default:
                    throw new Exception("Unexpected DCO Scheme");
            }
            // The loop only counts entries. Indexes are assigned zero-based, from list position,
            // in InitFamilyReferences.
            for (int i = 1; i <= size; i++)
            {
                Dividers.Add(new Si538xDCOForDivider(design));
            }
            // Must run after the list is filled, so that every entry gets Design and its Index.
            InitFamilyReferences(design);
        }

        public Si538xDCOMode Mode 
        {
            get
            {
                // The stored value is returned while the design is being built or deserialized, so
                // a saved mode loads unchanged. Afterwards, a part without FINC/FDEC support
                // always reads as DirectWrite, whatever is stored. The setter stores the value
                // without checking it.
                if ( Design != null && !Design.Is_Constructing_Or_Deserializing && !Design.Meta.Supports_DCO_FINC_FDEC)
                {
                    return Si538xDCOMode.DirectWrite;
                }
                return GetValue<Si538xDCOMode>("Mode");
            }
            set { SetValue("Mode", value); }
        }

        public string Mode_String
        {
            // Any mode other than DirectWrite is shown as "FincFdec".
            get { return Mode == Si538xDCOMode.DirectWrite ? "Direct Write" : "FincFdec"; }
        }
        
        //http://stackoverflow.com/questions/1422796/xmlelement-properties-not-serializing-into-multiple-elements
        [XmlElement("Divider")]
        public ObservableList<Si538xDCOForDivider> Dividers 
        {
            get { return GetValue<ObservableList<Si538xDCOForDivider>>(Delays_Key); }
            set { SetCollection(Delays_Key, value); }
        }

        public int Num_Dividers_Enabled
        {
            // Write uses a count of zero to drive CH_SEL_EN on Si5380 and Si5381 parts.
            get { return Dividers.Count(divider => divider.Enable); }
        }
        
        public bool Is_Valid
        {
            // Runs the full check, without ignoring incomplete entry. Only errors count, so
            // warnings never make this false.
            get { return Check(false).Num_Errors == 0; }
        }

        /// <summary>
        /// Recalculates every entry in list order; nothing else is updated here.
        /// </summary>
        public void Calculate()
        {
            foreach (Si538xDCOForDivider dco in Dividers)
            {
                dco.Calculate();
            }
        }

        /// <summary>
        /// Writes the DCO registers for the current settings. For MInner designs OLB_TM_OUT_ZERO is
        /// cleared first, even when the method then returns early because there is no plan; the
        /// per-entry loop may set it again.
        /// </summary>
        public void Write(Si538xEasyDUT edut)
        {
            if (Design.Meta.DCO_Scheme == Si538xDCOScheme.MInner)
            {
                edut.Set (Si5380Field.OLB_TM_OUT_ZERO, 0);
            }

            if (Design.Meta.Is_DSPLLB_DCO_MB_Mode_Enabled)
            {
                var this_isnt_needed = Design.Target;
            }

            if (Design.Plan == null)
            {
                return;
            }

			// CH_SEL_EN is set true only when no entry is enabled, and only for these four part
			// IDs.
			if (Design.Part_ID == PartID.Si5380 ||
				Design.Part_ID == PartID.Si5381 ||
				Design.Part_ID == PartID.Si5380_INDUSTRIAL ||
				Design.Part_ID == PartID.Si5381_INDUSTRIAL) {
				edut.Set (Si5380Field.CH_SEL_EN, Num_Dividers_Enabled == 0);
			}

			// Go through each DCO and set all the values
			foreach (Si538xDCOForDivider dco in Dividers)
            {
                // Each entry is visited twice: first the disabled case, then the enabled case.
                // Because MInner has a single entry, that entry alone decides the final
                // OLB_TM_OUT_ZERO value.
                if (dco.Is_Configurable) 
				{
					if (! dco.Enable) 
					{
						// Found empirically: if M Inner PLI is not enabled, the clock is dead, and
						// turning off this bit turns the outputs on.
						if (dco.Scheme == Si538xDCOScheme.MInner)
						{
							edut.Set_OLB_TM_OUT_ZERO(false);                            
						}
					}
				}

				if (dco.Is_Configurable) 
				{
					if (dco.Enable) 
					{
						switch (dco.Scheme)
						{
							case Si538xDCOScheme.MOuter:
								
								// The register index is the entry's list position. The FINC/FDEC
								// enable bit is written false in DirectWrite mode, so switching
								// the mode clears it on the next Write.
								edut.Set_M_Outer_Loop_Fstepw(dco.Index, dco.Step_Word);
								edut.Set_M_Outer_Loop_FINC_FDEC_Enable(dco.Index, Mode == Si538xDCOMode.FincFdec);
								break;

							case Si538xDCOScheme.MInner:

								// For retimer with synce output? No idea; just following DSPLLsim's old behavior:
								edut.Set_OLB_TM_OUT_ZERO(true);
							
								// In FincFdec mode the M_FSW fields are left untouched; only
								// OLB_TM_OUT_ZERO is written.
								if (Mode == Si538xDCOMode.DirectWrite)
								{
									edut.Set(Si5380Field.M_FSW_MSK, 0);
									edut.Set(Si5380Field.M_FSW, 1);
								}
								break;

							case Si538xDCOScheme.N:
								// Same pattern as MOuter, applied to the N divider at this entry's
								// index.
								edut.Set_N_Divider_Fstepw (dco.Index, dco.Step_Word);
								edut.Set_N_Divider_FINC_FDEC_Enable (dco.Index, Mode == Si538xDCOMode.FincFdec);
								break;

							case Si538xDCOScheme.OnePPS:
								// General Purpose 1pps does not require these registers. handled in pps class.
								if (Design.FW1pps.Supports_PPS_General_Purpose_DCO)
								{
									// The step word goes into the firmware field only when
									// general-purpose 1PPS DCO is supported; otherwise nothing is
									// written for this entry.
									edut.Set(Si5380Field.FW83_DCO_FSTEPW, dco.Step_Word);
								}
								break;

							default:
								// Register writes for earlier entries have already been issued
								// when this throws.
								throw new Exception("Unexpected DCO Scheme");
						}
					}
				}
            }
        }

        /// <summary>
        /// Builds a plain-text report. is_1pps is true only when the FW1pps settings exist and
        /// PPS_Mode is on. The mode header is printed only for non-MInner designs outside 1PPS
        /// mode.
        /// </summary>
        public string ToTextReport()
        {
            bool is_1pps = Design.FW1pps != null && Design.FW1pps.PPS_Mode;
            MultiLineString sb = new MultiLineString();

            if (Design.Meta.DCO_Scheme != Si538xDCOScheme.MInner && !is_1pps)
            {
                sb.Add("{0} Mode:", Mode_String);
            }

            // show formula
            if (Dividers.Any(dco => dco.Is_Configurable && dco.Enable) && !is_1pps)
            {
				if (Design.Meta.DCO_Scheme != Si538xDCOScheme.MInner) {
					sb.Add ();
				
					sb.Append (Formula (Design.Meta.DCO_Scheme, Mode));
				}
			}
			// Per-entry detail is indented four spaces except for MInner, whose report is flat.
			string indent = Design.Meta.DCO_Scheme != Si538xDCOScheme.MInner ? "    " : "";
			foreach (Si538xDCOForDivider dco in Dividers) 
			{
                // An unconfigurable entry gets only a name line and no detail.
                if (!dco.Is_Configurable)
                {
                    sb.Add();
                    sb.Add("{0}DCO Unavailable.", dco.User_Name);
                    sb.Add(); // extra space
                    continue;
                }

                if (Design.Meta.DCO_Scheme == Si538xDCOScheme.MInner) {
					sb.Add ("{0}DCO On:", dco.Enable ? "" : "NOT ");
                }
                else
                {
    				sb.Add ();
    				
    				// A free-running PLL is labelled not available, but if the entry is enabled
    				// its detail still follows.
    				if (Design.Meta.DCO_Scheme == Si538xDCOScheme.MOuter && Design.Meta.Is_Free_Run_PLL(dco.Index))
    				{
						sb.Add("{0} {1}", dco.User_Name, "DCO is Not Available.");
    				}
                    else
                    {
                        // The embedded "\r\n" and the surrounding blank lines can stack up; the
                        // Regex at the end collapses them.
                        sb.Add("{0} DCO {1}:\r\n", dco.User_Name, dco.Enable ? "Enabled" : "Disabled");
                    }
                }

                sb.Add();
				
				// Design.FW1pps is dereferenced only for OnePPS entries. Such entries get detail
				// only when general-purpose DCO is supported.
				if (dco.Enable && (dco.Scheme != Si538xDCOScheme.OnePPS || Design.FW1pps.Supports_PPS_General_Purpose_DCO))
                {
					switch (dco.Scheme)
					{
						case Si538xDCOScheme.MOuter: {
							if (is_1pps)
							{
								sb.Add("{0} {1} Mode:", indent, Mode_String);
                                sb.Add();
								sb.Add(Formula(dco.Scheme, Mode, indent));
							}
                            // Phase frequency detector values and PLL names are looked up by the
                            // entry's index, so Index must match the hardware PLL position.
                            var pll_name = Device.Misc.TimingUtils.PLL_Name(dco.Index);
                            sb.Add ("{0}    Phase frequency detector = {1}",
							          indent, 
							          Design.Plan.Fpfd[dco.Index].ToFreqString());
							sb.Add ("{0}    {1} N Divider {2}",
							          indent,
							          pll_name, 
							          dco.Divider.N);
							sb.Add ("{0}    {1} D Divider {2}",
							          indent, 
							          pll_name, 
							          dco.Divider.D);
							if (Mode == Si538xDCOMode.DirectWrite)
							{
								sb.Add("{0}    Step Word:           {1}", indent, dco.Step_Word);
							}
							else
							{
								sb.Add("{0}    {1} Step Word:      {2}", indent, pll_name, dco.Step_Word);
							}
							break;
						}
						case Si538xDCOScheme.N: {
							sb.Add ("{0}    Fvco = {1}",
							          indent, 
							          Design.Plan.Fvco.ToFreqString());
							sb.Add ("{0}    N{1} N Divider {2}",
							          indent, 
							          dco.Index,
							          dco.Divider.N);
							sb.Add ("{0}    N{1} D Divider {2}",
							          indent, 
							          dco.Index,
							          dco.Divider.D);
							if (Mode == Si538xDCOMode.DirectWrite)
							{
								sb.Add("{0}    Step Word:           {1}", indent, dco.Step_Word);
							}
							else
							{
								sb.Add("{0}    N{1} Step Word:      {2}", indent, dco.Index, dco.Step_Word);
							}
							break;
						}
						case Si538xDCOScheme.MInner: {
							sb.Add (Formula(Design.Meta.DCO_Scheme, Mode));
							sb.Add ("    Fpfdi      = {0}",
							          Design.Plan.Fpfdi.ToFreqString());
							sb.Add ("    Ndiv       = {0}",
							          dco.Divider.N);
							sb.Add ("    Ddiv       = {0}",
							          dco.Divider.D);
							sb.Add ("    Pxo        = {0}",
							          Design.Plan.Pxo);
							break;
						}
						case Si538xDCOScheme.OnePPS: {
                            // When there is no Si5388 config, the null-conditional yields null,
                            // which is not GM, so the detail prints. The section is skipped only
                            // for an Si5388 in GM mode.
                            if (Design.Config.Si5388?.Mode != Si5388ModeID.GM)
                            {
                                sb.Add(Formula(dco.Scheme, Mode, "    "));
								sb.Add ("{0}    Fvco = {1}",
								          indent,
								          Design.Plan.Fvco.ToFreqString());
								sb.Add ("{0}    Ndiv      = {1}",
								          indent,
								          dco.Divider.N);
								sb.Add ("{0}    Ddiv      = {1}",
								          indent,
								          dco.Divider.D);
                                sb.Add("{0}    FW101[2:0]= {1}", indent, Design.FW1pps.DCO_Scale_N3.ToString());
                                sb.Add("{0}    Step Word = {1}", indent, dco.Step_Word.ToString());
                            }
							break;
						}
					}
                    // These summary lines print for every enabled entry, including a OnePPS entry
                    // whose detail was skipped for GM mode.
                    sb.Add();
                    sb.Add("{0}  Step PPM Goal:   {1}", indent, dco.Step_Pct_Goal_Formatted);
                    sb.Add("{0}  PPM Actual:      {1}", indent, Format_Pct(dco.Step_Pct_Actual));
                    sb.Add("{0}  PPM Range:       {1}", indent, dco.Range_Pct_Formatted);

                    if (dco.Outputs.Any())
                    {
                        foreach (Si538xClockOutputConfig output in dco.Outputs)
                        {
                            // delta_small is the output frequency at step 0, and delta_large is
                            // the change caused by one step word. Example: 100 MHz at step 0 and
                            // 100.000001 MHz at step 1 give a delta of 1 Hz.
                            Timing.Misc.RationalFraction delta_small = dco.Calc_To_Step(output, 0, Si538xDCOStepMode.ByWord).New_Frequency;
                            Timing.Misc.RationalFraction delta_large = Timing.Misc.RationalFraction.Subtract(dco.Calc_To_Step(output, 1, Si538xDCOStepMode.ByWord).New_Frequency, delta_small);

                            sb.Add();
                            sb.Add("{0}        {1}", indent, output.Name);
                            // The step figures are printed only when Step_Word is nonzero and
                            // Step_Exact is present and nonzero. Every other case falls through to
                            // "Step is not possible".
                            if (dco.Step_Word != 0)
                            {
                                if (dco.Step_Exact != null)
                                {
                                    if (dco.Step_Exact != 0)
                                    {
                                        Si538xDCOSteppedRange range = dco.Calc_Range(output, Si538xDCOStepMode.ByWord);
                                        // For non-MInner designs, an output frequency outside the
                                        // stepped range is printed in exact fraction form with a
                                        // note, and its step figures are skipped.
                                        if (Design.Meta.DCO_Scheme != Si538xDCOScheme.MInner &&
                                            (range.Min.New_Frequency > output.Frequency.Frequency ||
                                             range.Max.New_Frequency < output.Frequency.Frequency))
                                        {
                                            sb.Add("{0}        Output Frequency:    {1}", indent, Format_Freq(output.Frequency.Frequency, true));
                                            sb.Add("{0}          * Range does not include frequency", indent);
                                            continue;
                                        }
                                        else
                                        {
                                            // For MInner the target is the frequency at step zero,
                                            // not the configured output frequency.
                                            Timing.Misc.RationalFraction f0 = (Design.Meta.DCO_Scheme == Si538xDCOScheme.MInner) ? delta_small : output.Frequency.Frequency;
                                            if (Design.Meta.DCO_Scheme == Si538xDCOScheme.MInner)
                                            {
												var plan = Design.Plan.Find(output);
												// The plan's divider is shifted to fit the N-divider
												// limits before it is printed. The printed index is
												// the plan's index, not the output's.
												var fixed_divider = Device.Misc.TimingUtils.Left_Shift_Divider (plan.Value, Si538xGlobals.Divider_Limits[Si538xDividerCategory.N]);
												sb.Add("{0}        Ndiv (M) {1}: {2}", indent, plan.Index, fixed_divider.N);
                                                sb.Add("{0}        Ddiv (M) {1}: {2}", indent, plan.Index, fixed_divider.D);
                                            }
											
											sb.Add("{0}        R Divider {1}: {2}", indent, output.Index, Design.Plan.Effective_R(output.Index).N);
											sb.Add("{0}        Target Freq:         {1}", indent, Format_Freq(f0, false));
                                            sb.Add("{0}        Actual Delta:        {1}", indent, Format_Freq(delta_large, false));
                                            sb.Add("{0}        Step Range Small:    {1}", indent, Format_Freq(range.Min.New_Frequency, false));
                                            sb.Add("{0}        Step Range Large:    {1}", indent, Format_Freq(range.Max.New_Frequency, false));
                                            continue;
                                        }
                                    }
                                }
                            }
                            sb.Add("{0}        Output Frequency:    {1}", indent, Format_Freq(output.Frequency.Frequency, false));
                            sb.Add("{0}          * Step is not possible", indent);
                        }
                    }
                    else
                    {
                        sb.Add("{0}      No outputs selected", indent);
                    }
                }
            }
            // The first replace is a single pass that turns each run of three newlines into two,
            // so a run of four becomes three. The second replace turns a trailing "\r\n\r\n" into
            // a single newline.
            return Regex.Replace(Regex.Replace(sb.ToString(), Environment.NewLine + Environment.NewLine + Environment.NewLine, Environment.NewLine + Environment.NewLine), "\r\n\r\n$", Environment.NewLine);
        }

        /// <summary>
        /// Unused entries are skipped. For each remaining entry, the first error ends its checks.
        /// During plan-calculation readiness checks only the two error rules run. The output checks
        /// need a plan that exists and has no error.
        /// </summary>
        public Device.Data.DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            var result = new Device.Data.DesignCheckResult();

            foreach (Si538xDCOForDivider dco in Dividers)
            {
                if (!dco.Is_Used)
                {
                    continue;
                }

                // Raises an error when Range_Pct is below Step_Pct_Goal. Both values are formatted
                // with FormatE(-1) for the message.
                if (dco.Range_Pct < dco.Step_Pct_Goal)
                {
                    result.Add_Error(Device.Data.PlanCalc.Freq, "{0} Step Size {1} PPM Exceeds Goal of {2}.", dco.User_Name, dco.Range_Pct.FormatE(-1), dco.Step_Pct_Goal.FormatE(-1));
                    continue;
                }

                if (dco.Range_Pct > dco.Max_Range_Pct_Error)
                {
                    result.Add_Error(Device.Data.PlanCalc.Freq,  "{0} Step Size {1} PPM Result to Large.", dco.User_Name,  dco.Max_Range_Pct_Error.FormatE(-1));
                    continue;
                }

                if (Design.Is_Checking_For_Plan_Calc_Readiness)
                {
                    continue;
                }

                if (dco.Range_Pct > dco.Max_Range_Pct_Warning)
                {
                    // A warning about the entry's range, listing the names of all its outputs.
                    result.Add_Warning(Device.Data.PlanCalc.Geek, "{0} {1} Step Size Above Warning Limit of {2}.", dco.User_Name, dco.Outputs.Select(o => o.Name).ConjunctionList(), dco.Max_Range_Pct_Warning.FormatE(-1));
                }
				
                if (Design.Plan == null)
                {
                    continue;
                }

                if (Design.Plan.Has_Error)
                {
                    continue;
                }

                // check that delta is not bigger than the top operating frequency
                // e.g. a 1 GHz step in a 212 MHz IC. When this happens, the error still gets shown somewhere
                foreach (Si538xClockOutputConfig output in dco.Outputs)
                {
                    // The limit is doubled for outputs in 1 Hz fanout mode. Example: a chip
                    // maximum of 200e6 gives 400e6.
                    double fmax = output.Frequency_Ranges().Chip_Maximum;
					if (output.Is_In_One_Hertz_Fanout_Mode) {
						fmax *= 2.0;
					}
                    // A single step word is checked first. If it already passes fmax, the range
                    // check for that output is skipped, so each output gets at most one warning.
                    Si538xDCOSteppedValue sv = dco.Calc_To_Step(output, 1, Si538xDCOStepMode.ByWord);
                    if (sv.New_Frequency > fmax)
                    {
                        result.Add_Warning(Device.Data.PlanCalc.Geek, "{0} {1} Is Greater Than Chip Maximum of {2}.", output.Name, sv.New_Frequency.ToFreqString(Timing.Misc.RationalFraction.FormatMode.Auto, Timing.Misc.RationalFraction.Rounding.Nearest, 16), fmax.FormatE());
                        continue;
                    }

                    // Then the top of the stepped range is compared with the same limit.
                    Si538xDCOSteppedValue sv_max = dco.Calc_Range(output, Si538xDCOStepMode.ByWord).Max;
                    if (sv_max.New_Frequency > fmax)
                    {
                        result.Add_Warning(Device.Data.PlanCalc.Geek, "{0} Step Range {1} Reaches {2}, Greater Than Chip Maximum of {3}.", output.Name, dco.Range_Pct_Formatted, sv_max.New_Frequency.ToFreqString(Timing.Misc.RationalFraction.FormatMode.Auto, Timing.Misc.RationalFraction.Rounding.Nearest, 16), fmax.FormatE());
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// show_frac selects exact fraction form, which the report uses for out-of-range outputs;
        /// otherwise the Auto format is used. Both round to nearest with 12 digits.
        /// </summary>
        public static string Format_Freq(Timing.Misc.RationalFraction freq, bool show_frac)
        {
            if (show_frac) {
                return freq.ToFreqString (Timing.Misc.RationalFraction.FormatMode.Fraction, Timing.Misc.RationalFraction.Rounding.Nearest, 12);
            }
            return freq.ToFreqString (Timing.Misc.RationalFraction.FormatMode.Auto, Timing.Misc.RationalFraction.Rounding.Nearest, 12);    // new logic gives 12 sig figures
        }

        /// <summary>
        /// Used for the "PPM Actual" report line.
        /// </summary>
        public static string Format_Pct(Timing.Misc.RationalFraction freq)
        {
            return freq.ToPctString(Timing.Misc.RationalFraction.FormatMode.Auto, Timing.Misc.RationalFraction.Rounding.Nearest, 12);    // new logic gives 12 sig figures
        }

        /// <summary>
        /// Returns the formula text for a scheme and mode, with indent and a space before each
        /// line. MOuter picks between two sets of lines according to Is_DSPLLB_DCO_MB_Mode_Enabled.
        /// OnePPS ignores the mode. A scheme with no case adds no lines.
        /// </summary>
        public string Formula(Si538xDCOScheme dco_scheme, Si538xDCOMode mode, string indent = "")
        {
            MultiLineString sb = new MultiLineString();
            switch (dco_scheme)
            {
                case Si538xDCOScheme.MOuter:
                    if (Design.Meta.Is_DSPLLB_DCO_MB_Mode_Enabled)
                    {
                        if (mode == Si538xDCOMode.DirectWrite)
                        {
                            sb.Add("{0} Step = Fpfdi * (Ndiv + Ddiv) * (2^-11) * Fstepw * 2^-22", indent);
                            sb.Add("{0} Fpfdi is half the outer loop N divider input frequency", indent);
                            sb.Add("{0} Range = (0x3FFFFFFF - FWn * 0x20000)", indent);
                        }
                        else
                        {
                            sb.Add("{0} Fvco = Pxo * Ndiv/Mdiv * (2^23 + FWn * 0x20000)/2^23", indent);
                            sb.Add("{0} FWn[30:17] = 2^14 + FWn * 0x20000/2^22, where Mdiv = 2^11 * (Ndiv + Ddiv)", indent);
                            sb.Add("{0} Note: Pull range (fine) must be less than coarse pull range", indent);
                        }
                    }
                    else
                    {
                        if (mode == Si538xDCOMode.DirectWrite)
                        {
                            sb.Add("{0} Step = Fpfdi * (Ndiv + Ddiv) * (2^-11) * Fstepw * 2^-22 (in MHz)", indent);
                            sb.Add("{0} Fpfdi is half the outer loop N divider input frequency", indent);
                            sb.Add("{0} Range = (0x3FFFFFFF) * Fstepw * Fpfdi * (Ndiv + Ddiv)/2^22", indent);
                        }
                        else
                        {
                            sb.Add("{0} Fvco = Pxo * 2^(F1 - 1) * Ndiv/Mdiv * (2^22 + FWn_DSPLLB30)/2^22", indent);
                            sb.Add("{0} Step = Fvco/Ndiv * FWn_DSPLLB30/2^22 (at coarse Fvco)", indent);
                            sb.Add("{0} Range (-1 to +1) = Fvco/Ndiv * FWn_DSPLLB30/2^22 (at coarse Fvco)", indent);
                        }
                    }
                    break;

                case Si538xDCOScheme.N:
                    if (mode == Si538xDCOMode.DirectWrite)
                    {
                        sb.Add("{0} Step = Fvco * (Ndiv + Ddiv) * (2^-11) * Fstepw * 2^-22 (in MHz)", indent);
                        sb.Add("{0} Fpfdi is half the outer loop N divider input frequency", indent);
                        sb.Add("{0} Range = (0x3FFFFFFF) * Fstepw * Fpfdi * (Ndiv + Ddiv)/2^22", indent);
                    }
                    else
                    {
                        sb.Add("{0} Fvco = Pxo * 2^(F1 - 1) * Ndiv/Mdiv * (2^22 + FWn_DSPLLB30)/2^22", indent);
                        sb.Add("{0} Step = Fvco/Ndiv * FWn_DSPLLB30/2^22 (at coarse Fvco)", indent);
                        sb.Add("{0} Range (-1 to +1) = Fvco/Ndiv * FWn_DSPLLB30/2^22 (at coarse Fvco)", indent);
                    }
                    break;

                case Si538xDCOScheme.MInner:
                    if (mode == Si538xDCOMode.DirectWrite)
                    {
                        sb.Add("{0} Step = Fpfdi * (Ndiv + Ddiv) * (2^-11) * Fstepw * 2^-22 (in MHz)", indent);
                        sb.Add("{0} Range = 0x3FFF * Fstepw * Fpfdi * (Ndiv + Ddiv)/2^22 (0x1FFF for negative)", indent);
                        sb.Add("{0} Pull Range = Pxo * (Ndiv + Ddiv) + FW101_DSPLLB30", indent);
                    }
                    else
                    {
                        sb.Add("{0} Fvco = Pxo * Ndiv/Mdiv * (2^23 + FW101_DSPLLB30 * 512)/2^23", indent);
                        sb.Add("{0} Step = Fpfdi * (Ndiv + Ddiv) * (2^-11) * FW101_22p5/2^22 (in MHz)", indent);
                        sb.Add("{0} Range = Pxo * (Ndiv + Ddiv) * (2^-14) * FW101_22p5 (0 to +1)", indent); 
                    }
                    break;

                case Si538xDCOScheme.OnePPS:
					sb.Add("{0} Step = FreqReference * FW83_DCO_FSTEPW * 2^-24", indent);
					sb.Add("{0} Range = 2^15 * Step", indent);
                    sb.Add("{0} Fvco = FreqReference * FW101[2:0] * (2^23 + 2^6 * FW96_DSPLLB30)/2^23", indent);
                    break;
            }
            return sb.ToString();
        }

		/// <summary>
		/// Sets Design on this object and on every entry, and gives each entry its list position as
		/// Index. Write and the report use that index to pick registers, PLL names and plan values,
		/// so this must run again whenever the list is rebuilt or reordered.
		/// </summary>
		internal void InitFamilyReferences(Si538xDesign design)
		{
			Design = design;
			int max = Dividers.Count;
			for (int i = 0; i < max; ++i)
			{
				Dividers[i].Design = design;
				Dividers[i].Index = i;
			}
		}
    }
}
