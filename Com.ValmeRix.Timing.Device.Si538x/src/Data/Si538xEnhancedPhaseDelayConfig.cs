/*
 * Holds the enhanced phase delay settings for every assignable N divider, each entry carrying a
 * static and a dynamic part, and keeps its own values in keyed storage through the inherited SLZ,
 * OLZ and TLZ accessors. Write pushes every entry's registers into a device model and then sets
 * SR_MASK_STOPCLK as a delay flush. Check turns the same data into user-entry errors and warnings.
 * The text reports run Write on a fresh Si538xEasyDUT and read the resulting settings back by key
 * to show register values. After deserialization VY must run first, because it attaches the design
 * that Static_Enable and the reports read from.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.Data {
  using A;
  using System;
  using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
  using Com.ValmeRix.Timing.Misc;
  using System.ComponentModel.DataAnnotations.Schema;
  using System.Xml.Serialization;
  using System.Linq;
  using System.Diagnostics;
  using Com.ValmeRix.Timing.Device.Data;
  using Com.ValmeRix.Timing.Device.Misc;
  using Com.ValmeRix.Timing.Device.IO;
  using Com.ValmeRix.Timing.Device.Si538x.IO;
  using Com.ValmeRix.Timing.Device.Si538x.Misc;

  [Serializable()]
  public class Si538xEnhancedPhaseDelayConfig : Si538xNotifyPropertyChanged, IDesignCheck {
    public static readonly string Delays_Key = "Delays";
    public static string Enable_Key = "Enable";
    /// <summary>
    /// Report note appended only when static mode is on, and wrapped to the paragraph width in
    /// ToTextReport.
    /// </summary>
    public static string Static_Calc_Note = "Static" + "\u00a0" + "IO→OO" + " pos/neg delay direction refers to increase/decrease of " + "Tvco/step" + " parameter." + Environment.NewLine + Environment.NewLine + "Tuning delay is tuned iteratively.  The accuracy is about a picosecond.";
    public static readonly string Static_Misaligned_Note = "Actual delays marked with (mismatched) may become slightly off from the goal delays if you subsequently change the desired delay or change parameters that affect the delay." + Environment.NewLine + "Either disable the static delay mode or write the static delay registers again, which will report updated actual delays." + Environment.NewLine + "Changing non-delay-related parameters will preserve the actual delays.";
    /// <summary>
    /// Each marker starts with a non-breaking space, which keeps it attached to the value it
    /// follows.
    /// </summary>
    public static string Static_Misaligned_Due_To_Format_Mismatch_Symbol = "\u00a0" + "(mismatched)";

    public static string Static_Misaligned_Due_To_Out_of_Range_Symbol = "\u00a0" + "(out-of-range)";

    /// <summary>
    /// The stored key differs from the property name, so renaming either side breaks the link to
    /// already-stored values.
    /// </summary>
    public static string May_Need_IO_Skew_To_OO_Skew_Notice_Key = "IsEnhancedED";

    /// <summary>
    /// The debug report prints this value as given and also multiplied by Fvco.
    /// </summary>
    public RationalFraction Target_Static_IO_Delay = 0;

    /// <summary>
    /// This constructor leaves Delays and Static_Enable unset and turns the notice on. The
    /// design-taking constructor turns the notice off.
    /// </summary>
    public Si538xEnhancedPhaseDelayConfig () {
      May_Need_IO_Skew_To_OO_Skew_Notice = true;
    }
    /// <summary>
    /// Builds one delay entry per assignable N divider, in the order the design's enumerator
    /// returns them. Because Static_Enable is set to false, the setter's recalculation branch is
    /// not reached during construction.
    /// </summary>
    public Si538xEnhancedPhaseDelayConfig (Si538xDesign design) : base(design) {
      May_Need_IO_Skew_To_OO_Skew_Notice = false;
      Static_Enable = false;
      Delays = new HGL<Si538xEnhancedPhaseDelayForDivider>();
      using (var e = design.Meta.Assignable_N_Dividers().GetEnumerator()) {
        while (e.MoveNext()) {
          var div = e.Current;
          Delays.Add(new Si538xEnhancedPhaseDelayForDivider(design, div));
        };
      };
    }

    /// <summary>
    /// The setter discards what OLZ returns, so assigning a list has no other effect in this class.
    /// </summary>
    public HGL<Si538xEnhancedPhaseDelayForDivider> Delays {
      get { return SLZ<HGL<Si538xEnhancedPhaseDelayForDivider>>(Delays_Key); }
      set { var v = OLZ(Delays_Key, value); }
    }

    [XmlElement("Enable")]
    public bool? Static_Enable {
      get {
        switch (Design.Meta.Static_Phase_Delay_Support) {
          case Si538xStaticPhaseDelaySupport.Never: return false;
          case Si538xStaticPhaseDelaySupport.Always: return true;
          default: return SLZ<bool?>(Enable_Key);
        };
      }
      // A frequency plan recalculation is requested only when TLZ returns true, the new value is
      // true, and the design exists and is not constructing or deserializing. A null Design makes
      // the comparison null rather than false, so no request is made. Setting false or null never
      // requests a recalculation.
      set {
        if (TLZ(Enable_Key, value)) {
          switch (value) {
            case true: if (Design?.Is_Constructing_Or_Deserializing == false) Design.OnFreqPlanNeedsCalc("! Si538xEnhancedPhaseDelayConfig.Static_Enable"); break;
          };
        };
      }
    }

    /// <summary>
    /// Only outputs driven by their N divider as an output count here. An output with no JESD204
    /// data counts as having no format error.
    /// </summary>
    public bool Any_Output_Has_Static_Delay_Error_Due_To_Format { get { return Design.Meta.Assigned_Outputs().Any(output => output.N_Divider_Use == NDivider.UseID.Output && output.JESD204?.Has_Static_Delay_Error_Due_To_Format == true); } }

    public bool Any_Output_Has_Static_Delay_Error_Due_To_Out_of_Delay_Range { get { return Delays.Any(delay_tuning => delay_tuning.Static.Has_Static_Delay_Error_Due_To_Out_of_Delay_Range); } }

    public bool Any_Output_Has_Static_Delay_Error { get { return Any_Output_Has_Static_Delay_Error_Due_To_Format || Any_Output_Has_Static_Delay_Error_Due_To_Out_of_Delay_Range; } }

    public bool May_Need_IO_Skew_To_OO_Skew_Notice {
      get { return SLZ<bool>(May_Need_IO_Skew_To_OO_Skew_Notice_Key); }
      set { TLZ(May_Need_IO_Skew_To_OO_Skew_Notice_Key, value); }
    }

    /// <summary>
    /// Null and zero are returned as fixed words before any numeric conversion. Any other value is
    /// scaled from seconds to picoseconds, passed through IBL.FL, and scaled back before
    /// formatting. Devices with high-resolution delay get three digits, others two.
    /// </summary>
    public string Format_Time (RationalFraction delay_sec) {
      if (delay_sec == null) return "null";
      if (delay_sec == 0) return "SYNC";

      var d = IBL.FL((double)RationalFraction.GA(delay_sec) * 1e12) / 1e12;
      return Units.OA(d, 0, Design.Meta.Supports_High_Resolution_Phase_Delay ? 3 : 2);
    }

    /// <summary>
    /// Does nothing without a plan. Otherwise each divider's dynamic registers are written first.
    /// Its static registers get the configured values only when Static_Enable is true. A false or
    /// null Static_Enable writes a default StaticDelayRegisterValues instead.
    /// </summary>
    public void Write (Si538xEasyDUT edut) {
      if (Design.Plan == null) return;
      foreach (var delay_tuning in Delays) {
        delay_tuning.Dynamic.Write(edut);
        switch (Static_Enable) {
          case true: delay_tuning.Static.Write(edut); break;
          default: delay_tuning.Static.Write(edut, new Si538xEnhancedPhaseDelayForDivider.StaticDelayRegisterValues()); break;
        };
      };
      void write_delay_flush () {
        edut.Set(Si5380Field.SR_MASK_STOPCLK, 16);
      }
      // Hardware and simulation targets always get the flush write. Other targets get it only on
      // first-generation parts, with Auto_Create_Fixregs raised around the write and then
      // restored.
      switch (Design.Target) {
        case DeviceTarget.Hardware: case DeviceTarget.Simulation:
          write_delay_flush();
          break;
        default:
          if (Design.Gen == Si538xGenerationID.First) {
            edut.Auto_Create_Fixregs++;
            write_delay_flush();
            edut.Auto_Create_Fixregs--;
          };
          break;
      }
    }

    /// <summary>
    /// Returns an empty result when static mode is off, when the first entry has no plan, or when
    /// no N divider is used.
    /// </summary>
    public DesignCheckResult Check (bool ignore_incomplete_data_entry) {
      var R = new DesignCheckResult();
      if (Static_Enable != true) return R;
      if (!Delays.First().Has_Plan) return R;
      var delay_tunings = Delays.Where(delay_tuning => delay_tuning.N_Divider().Is_Used);
      if (!delay_tunings.Any()) return R;
      var output0_delay_tuning = Delays.FirstOrDefault(delay_tuning => delay_tuning.Index == 0);
      if (output0_delay_tuning != null && Design.Meta.Is_ZDB_Enabled) {
        // Because && binds tighter than ||, a negative dynamic goal on divider 0 warns on its own.
        // A negative static goal warns only together with Static_Enable, which is already true at
        // this point.
        if (Static_Enable == true && output0_delay_tuning.Static.Goal < 0 || output0_delay_tuning.Dynamic.Goal < 0) {
          var issue = R.Add_Warning(PlanCalc.UserEntry, "When operating in ZDB mode, all of the N dividers including the zero-delay buffer output divider must have a non-negative phase delay value.");
        };
      };

      // Each used divider can add up to two errors, one from its static part and one from its
      // dynamic part. Null or empty messages are ignored.
      foreach (var delay_tuning in delay_tunings) {
        var e = delay_tuning.Static.Error();
        if (!string.IsNullOrEmpty(e)) { R.Add_Error(PlanCalc.UserEntry, e); };
        e = delay_tuning.Dynamic.Error();
        if (!string.IsNullOrEmpty(e)) { var issue = R.Add_Error(PlanCalc.UserEntry, e); };
      };
      // The skew and buffer warnings are evaluated only when no errors were added above.
      if (R.Num_Errors == 0) {
        if (Any_Output_Has_Static_Delay_Error) {
          var footnote = $"* {Design.Meta.IO_Delay_Label_Long} cannot be set exactly to the desired value.  The nearest achievable value has been selected.";
          // Both warnings below share the same footnote text, so when both causes apply the
          // footnote appears twice.
          if (Any_Output_Has_Static_Delay_Error_Due_To_Out_of_Delay_Range) {
            (R.Add_Warning(PlanCalc.UserEntry, "* IO→OO skew cannot be achieved due to phase delay flip.  An output’s delay does not support the desired number of cycles in one of its dividers.")).Footnote = footnote;
          };
          if (Any_Output_Has_Static_Delay_Error_Due_To_Format) {
            (R.Add_Warning(PlanCalc.UserEntry, "* IO→OO skew mismatch due to format mismatch.  All outputs of a divider must use same format to realize exact skew value.  Device will compensate as well as possible.")).Footnote = footnote;
          };
        };
        // The input list is taken from the first used divider only. The warning fires when the
        // inputs mix at least one differential buffer with at least one non-differential buffer.
        var inputs = delay_tunings.First().Inputs;
        if (inputs.Any(input => input.Buffer_Mode != Si538xInputBufferMode.Differential) && inputs.Any(input => input.Buffer_Mode == Si538xInputBufferMode.Differential)) {
          // The sentence about CLKIN3 is added only when the device has more than one PLL
          // available.
          var s = Design.Meta.Num_PLLs_Avail > 1 ? " Also, CLKIN3 cannot be used for feedback clock in ED." : "";
          var issue = R.Add_Warning(PlanCalc.UserEntry, $"Mixed-use of input buffers is currently not supported in enhanced phase delay." + s + "  Use tuning delay instead.");
        };
      };
      return R;
    }

    /// <summary>
    /// Needs a non-null plan because Fvco is read first. Goal is divided by Fvco so that it shares
    /// a scale with the *_Tvco values. Every row has ten cells to line up with the header, and
    /// empty strings hold the unused columns.
    /// </summary>
    public string To_Calc_Detail_Table (SiTable.OutputFormat format) {
      var fvco = Design.Plan.Fvco;
      var LZ = new SiTable();
      LZ.Add_Header(new object[] {
        "\\t", "Target",
        "IO delay default", "IO delay desired\t", "IO delay chosen\t", "IO delay ACTUAL",  "\t",
        "OO delay chosen\t", "OO delay ACTUAL\t", "OO delay\t"
      });
      // Each used divider gets one summary row, followed by one row for each of its outputs.
      foreach (var delay_tuning in Delays.Where(tuning => tuning.N_Divider().Is_Used)) {
        LZ.Add_Row(new object[] {
          "Nd_" + delay_tuning.Index,"",
          ZV(delay_tuning.Static.Goal / fvco), ZV(delay_tuning.Static.IO_Delay_For_Plan_Tvco), ZV(delay_tuning.Static.IO_Delay_Adjusted_Tvco), ZV(delay_tuning.Static.IO_Delay_Desired_Tvco), ZV(delay_tuning.Static.IO_Delay_Programmed_Tvco),"","",""
        });
        foreach (var output in delay_tuning.N_Divider().Outputs) {
          LZ.Add_Row(new object[] {
            "", output.Name, "", ZV(output.JESD204.Static_IO_Delay_For_Plan_Tvco),"", "", "", ZV(output.JESD204.Actual_IO_Delay_Tvco), ZV(output.JESD204.OO_Delay_Tvco), ZV(output.JESD204.OO_Delay_Reported_Tvco)
          });
        };
      };
      var SB = new MGL();
      // The preamble line starts with an apostrophe and ends with the target delay. A blank line
      // then separates it from the table.
      SB.GZ(@"'" + "Tvco/step &  Tvco under ACTUAL are approximate due to error from scaling by integer #steps.  (Delay errors are not cumulative.)  Target: " + ZV(Target_Static_IO_Delay));
      SB.GZ();
      SB.GZ(LZ.To_String(format));
      return SB.ToString();
    }
    /// <summary>
    /// A missing plan is caught by the same test as a plan with an error, since plan?.Has_Error is
    /// then null.
    /// </summary>
    public string ToTextReport () {
      var plan = Design.Plan;
      if (plan?.Has_Error != false) return "Enhanced-PD is disabled because the frequency plan has an error.";
      const int paragraph_width = 78;
      var is_her = Static_Enable == true;
      var dut = new Si538xEasyDUT(Design);
      var has_delays_data = false;
      var SB = new MGL();
      // Write fills a throwaway device model so that register values can be read back below. If it
      // throws, the error text is reported and every register line is skipped, while goal and
      // actual lines are still printed.
      try { Write(dut); has_delays_data = true; } catch (Exception ex) { SB.GZ("ERROR generating all delays:  " + IBL.XZ(ex)); SB.GZ(); };
      foreach (var delay_tuning in Delays) {
        var ndiv = delay_tuning.N_Divider();
        var IDX = ndiv.Index;
        var IU_header = "Nd_" + IDX;
        var LBL = "Tuning delay Nd_" + IDX;
        SB.OZ(IU_header);
        if (ndiv.Is_Used) {
          SB.GZ("•  N-divider setting:  " + ndiv.Value.ToDividerString(RationalFraction.HOL.Percent, 16));
          SB.GZ();
          foreach (var output in ndiv.Outputs) {
            SB.GZ("• {0,16}  {1,16}", output.Name, output.Frequency.ToFreqString(RationalFraction.FormatMode.Compact, RationalFraction.HOL.Percent, 16));
            if (output.JESD204.Is_JESD) {
              SB.OZ("Format: {0,10}", output.JESD204.Label_Long);
              if (output.JESD204.Mode == ClockPairMode.Subclass1) {
                SB.OZ("  Coarse stepping:  The first sync pulse (CNTSYNC) runs off-cycle from DCLK at end + " + output.JESD204.Sysref_Offset_From_DCLK_Formatted + " divided by 8.");
              };
              SB.GZ();
            };
            if (is_her) {
              var D = output.JESD204.Static_Delay_Error_Flags();
              SB.GZ("   → IO delay goal {0}", delay_tuning.Static.Goal_Formatted);
              SB.GZ("      → IO delay ACTUAL {0} {1}", delay_tuning.Static.Actual_Formatted(output), D);
            };
          };
          SB.GZ();
          if (is_her && has_delays_data) {
            // This key is built from the Nd_ header. The other register keys below are built from
            // the "Tuning delay" label.
            SB.GZ("{0} static/moderate Tvco/step {1}", IU_header, Format_Register_Value(IU_header + ".staticDPLL", RegisterValueFormat.CyclesComponentSigned, ref dut));
            SB.GZ("{0} static/moderate #steps   {1}", IU_header, Format_Register_Value(LBL + ".R117.STAT_N_ST_DPLL_H", RegisterValueFormat.Raw, ref dut));
            SB.GZ("{0} static/coarse   #steps   {1}", IU_header, Format_Register_Value(LBL + ".R117.STAT_N_ST_DPLL_L", RegisterValueFormat.Raw, ref dut));
            SB.GZ("{0} static          #psteps  {1}", IU_header, Format_Register_Value(LBL + ".R199.STAT_PN_ST_DPLL_H", RegisterValueFormat.HexOnly, ref dut));
            SB.GZ("{0} static          #psteps  {1}", IU_header, Format_Register_Value(LBL + ".R199.STAT_PN_ST_DPLL_L", RegisterValueFormat.HexOnly, ref dut));
            SB.GZ();
          };
          SB.GZ("Dynamic →{0}←  delay Tvco/step goal (actual) {1}", delay_tuning.Dynamic.Direction_Label, delay_tuning.Dynamic.Goal_Formatted);
          SB.GZ("Dynamic →{0}←  delay Tvco #steps {1}", delay_tuning.Dynamic.Direction_Label, delay_tuning.Dynamic.Actual_Formatted);
          if (has_delays_data) {
            SB.GZ("{0} dynamic position add &  enable    {1}", IU_header, Format_Register_Value(LBL + ".R126.DEC_STEP", RegisterValueFormat.Raw, ref dut));
            SB.GZ("{0} dynamic position add num  steps   {1}", IU_header, Format_Register_Value(LBL + ".R126.INC_STEP", RegisterValueFormat.Raw, ref dut));
            SB.GZ();
            var directions = new MultiLineText();
            // UP is listed unless the direction is DecOnly, and DOWN unless it is IncOnly. Any
            // other direction lists both.
            if (delay_tuning.Dynamic.Direction != Si538xEnhancedPhaseDelayForDivider.DynamicDirection.DecOnly) { directions.Add($"{IU_header}.STEPS_DIR.UP"); }
            if (delay_tuning.Dynamic.Direction != Si538xEnhancedPhaseDelayForDivider.DynamicDirection.IncOnly) { directions.Add($"{IU_header}.STEPS_DIR.DOWN"); }
            SB.GZ("Dynamic dir (1U/0D) " + QGL.LZ(directions, ", ") + " to achieve goal IO delay");
          };
        } else {
          SB.GZ("N-divider is unused so there is no settings.");
        };
        SB.GZ();
      };
      if (is_her) {
        SB.OZ(HYL.PA(Static_Calc_Note, paragraph_width));
        if (Any_Output_Has_Static_Delay_Error) { SB.OZ(Environment.NewLine + Environment.NewLine + HYL.PA(Static_Misaligned_Note, paragraph_width)); };
      };
      // The debug block runs only when ZRL.CZ(WXK.Debug) is true. It also reads Static_Enable
      // through Design.Config rather than through this instance.
      if (ZRL.CZ(WXK.Debug)) {
        /*Show static control setting suitable for writing to same key only of another device*/
        if (Design.Config.Enhanced_Phase_Delay.Static_Enable == true) {
          SB.GZ(); SB.GZ();
          SB.GZ("//" + "Setting the delays explicitly without entering static mode may not preserve them after changing any other setting!");
          SB.GZ("//" + "Please allow this design to tune the delays itself.");
          SB.GZ();
          var fvco = Design.Plan.Fvco;
          // Each value is printed twice: multiplied by Fvco in decimal form, and as given with
          // three fixed decimals.
          SB.GZ("Target_Static_IO_Delay = {0} ({1})", To_Decimal_String(Target_Static_IO_Delay * fvco), To_Fixed_String(Target_Static_IO_Delay));
          SB.GZ();
          foreach (var delay_tuning in Delays.Where(tuning => tuning.N_Divider().Is_Used)) {
            // Goal is printed as given in decimal form and divided by Fvco in fixed form, the
            // reverse of the lines that follow.
            SB.GZ("Nd{0} Static_IO_Delay_Goal = {1} ({2})", delay_tuning.N_Divider().Name, To_Decimal_String(delay_tuning.Static.Goal), To_Fixed_String(delay_tuning.Static.Goal / fvco));
            SB.GZ("Tune_IO_Delay_For_Plan = {0} ({1})", To_Decimal_String(delay_tuning.Static.IO_Delay_For_Plan_Tvco * fvco), To_Fixed_String(delay_tuning.Static.IO_Delay_For_Plan_Tvco));
            // This line prints IO_Delay_Desired_Tvco through Units.BA directly, and so does the next
            // line through To_Decimal_String.
            SB.GZ("Tune_IO_Delay_Adjusted = {0} ({1})", Units.BA((double)RationalFraction.GA(delay_tuning.Static.IO_Delay_Desired_Tvco * fvco), 3), To_Fixed_String(delay_tuning.Static.IO_Delay_Desired_Tvco));
            SB.GZ("Tune_IO_Delay_Desired = {0} ({1})", To_Decimal_String(delay_tuning.Static.IO_Delay_Desired_Tvco * fvco), To_Fixed_String(delay_tuning.Static.IO_Delay_Desired_Tvco));
            SB.GZ("Tune_IO_Delay_Programmed = {0} ({1})", To_Decimal_String(delay_tuning.Static.IO_Delay_Programmed_Tvco * fvco), To_Fixed_String(delay_tuning.Static.IO_Delay_Programmed_Tvco));
            SB.GZ();
            foreach (var output in delay_tuning.N_Divider().Outputs) {
              SB.GZ("→{0}: Expected_Tune_Delay = {1} ({2})", output.Name, To_Decimal_String(output.JESD204.Static_IO_Delay_For_Plan_Tvco * fvco), To_Fixed_String(output.JESD204.Static_IO_Delay_For_Plan_Tvco));
              SB.GZ("→→{0} Actual delay = {1} ({2})", "", To_Decimal_String(output.JESD204.Actual_IO_Delay_Tvco * fvco), To_Fixed_String(output.JESD204.Actual_IO_Delay_Tvco));
              SB.GZ("→→{0} OO delay = {1} ({2})", "", To_Decimal_String(output.JESD204.OO_Delay_Tvco * fvco), To_Fixed_String(output.JESD204.OO_Delay_Tvco));
              SB.GZ();
            };
          };
        };
      };
      return SB.ToString();
    }
    /// <summary>
    /// Both helpers convert the RationalFraction to double through RationalFraction.GA before
    /// formatting. This one uses Units.BA with three digits.
    /// </summary>
    string To_Decimal_String (RationalFraction value) { return Units.BA((double)RationalFraction.GA(value), 3); }
    /// <summary>
    /// Uses the "F3" format, so 0.25 becomes "0.250", with the current culture's decimal separator.
    /// </summary>
    string To_Fixed_String (RationalFraction value) { var d = (double)RationalFraction.GA(value); return d.ToString("F3"); }
    #region private -----------------------------------------------------------
    /// <summary>
    /// Design is assigned before anything else because the Static_Enable getter reads Design.Meta.
    /// The delay entries are then rebound to the same design. A Static_Enable with no value is
    /// inferred as true when any static or dynamic goal is negative. On devices whose support is
    /// Never or Always the getter always has a value, so nothing is inferred there.
    /// </summary>
    internal void VY (Si538xDesign design) {
      Design = design;
      foreach (var delay_setting in Delays) { delay_setting.VY(design); };
      if (!Static_Enable.HasValue) {
        Static_Enable = Delays.Any(delay_tuning => delay_tuning.Static.Goal < 0 || delay_tuning.Dynamic.Goal < 0);
      };
    }
    /// <summary>
    /// Formats every numeric cell of the detail table and the target on its preamble line.
    /// </summary>
    internal static string ZV (RationalFraction value) { return value.IF(3, false); }
    enum RegisterValueFormat { CyclesComponentSigned, Raw, HexOnly }
    /// <summary>
    /// A missing setting or null value shows as hex 0000. The hex is at least four uppercase
    /// digits, left-padded to six characters. CyclesComponentSigned casts the value to a 16-bit
    /// signed number and divides by 256, so a value of 384 shows as 1.5. HexOnly adds nothing after
    /// the hex.
    /// </summary>
    static string Format_Register_Value (string key, RegisterValueFormat value_format, ref Si538xEasyDUT dut) {
      var setting = dut.Settings[key];
      var raw_value = (long?)setting?.Value ?? 0;
      var raw_bits = (ulong)raw_value;
      var SB = "";
      SB += raw_bits.ToString("X4");
      SB = SB.PadLeft(6);
      switch (value_format) {
        case RegisterValueFormat.Raw: SB += "\t " + setting.Value.ToString() + "\tin regmap"; break;
        case RegisterValueFormat.CyclesComponentSigned: SB += "\t " + ((short)setting.Value / 256d).ToString() + "\tcombined cyc+psteps"; break;
        case RegisterValueFormat.HexOnly: break;
        default: throw new ArgumentOutOfRangeException(nameof(value_format));
      };
      return SB;
    }
    #endregion ----------------------------------------------------------------
  } /*End C*/
} /*eof*/
