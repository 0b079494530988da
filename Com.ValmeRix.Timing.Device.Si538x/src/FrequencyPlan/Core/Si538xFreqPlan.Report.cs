using Com.ValmeRix.Timing.Core.Exceptions;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data.Generated;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using MiniBeldatraLogger = global::A.MGL;
using TextUtil = Com.ValmeRix.Timing.Misc.TextFormatter;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
  public abstract partial class Si538xFreqPlan : FreqPlan<Si538xDesign, Si538xEstimatedPowerSet, Si538xEasyDUT>
  {
    //Protected - Utility
    protected void Add_Bandwidth_TOS(Si538xLoopBandwidth bw, int pll_i, MiniBeldatraLogger sb, string indent)
    {
      // A free-run PLL has no loop, so the not-applicable marker is printed; a null bw on a locked
      // PLL means the plan found no bandwidth solution.
      if (this.Design.Meta.Is_Free_Run_PLL(pll_i))
      {
        sb.I("{0}BW: {1}", indent, CSC.APEC.Util.XString.CNA);
      }
      else if (bw == null)
      {
        sb.I("{0}No valid bandwidth", indent);
      }
      else
      {
        sb.I("{0}Desired: {1:0.###}", indent, bw.Desired_Bandwidth);
        sb.I("{0}Actual: {1:0.###}", indent, bw.Actual_Bandwidth);
        sb.I("{0}PI coefficients:", indent);

        // Reads indexes 0 through 5, so Coeff must hold at least six entries.
        for (int j = 0; j < 6; j++)
        {
          sb.I("{0}  {1}:  {2}", indent, j, bw.Coeff[j]);
        }
      }
    }

    /// <summary>
    /// Empty by default; subclasses may override it to add their own handling of the given design.
    /// </summary>
    protected virtual void Extra_Post_Deserialize(Si538xDesign design)
    {
    }

    //Private
    private void Ensure_Bandwidth_Lists()
    {
      // A list is replaced when it is null or its count differs from Num_PLLs, which drops any
      // entries it held. A list already of the right size is kept as is.
      if (Bandwidth_Nominal == null || Bandwidth_Nominal.Count != Num_PLLs)
      {
        Bandwidth_Nominal = new Si538xLoopBandwidthList(Num_PLLs);
      }
      if (Bandwidth_Fastlock == null || Bandwidth_Fastlock.Count != Num_PLLs)
      {
        Bandwidth_Fastlock = new Si538xLoopBandwidthList(Num_PLLs);
      }
      if (Bandwidth_Holdover == null || Bandwidth_Holdover.Count != Num_PLLs)
      {
        Bandwidth_Holdover = new Si538xLoopBandwidthList(Num_PLLs);
      }
    }

    private string Wrap_Text(string text)
    {
      // Wraps at 76 columns.
      return TextUtil.Wrap(text, 76);
    }

    private static string Part_Number(Si538xDesign design, PlanGrade grade)
    {
      string text = design.Part_Name_Ungraded;
      string text2 = design.General_Purpose_Grade_Letter(grade);
      text += text2;
      // The ungraded name plus the grade letter gets "NNNN" when that letter equals the design's
      // OPN grade, and "DEVKIT" otherwise. For example, letter A with OPN_Grade A ends in "ANNNN",
      // and letter B ends in "BDEVKIT".
      text = ((!(text2 == design.OPN_Grade)) ? (text + "DEVKIT") : (text + "NNNN"));
      return text;
    }

    private string Part_Number(PlanGrade grade)
    {
      string text = Design.Part_Name_Ungraded;
      string text2 = Design.General_Purpose_Grade_Letter(grade);
      text += text2;
      // Unlike the static overload, "NNNN" is used only when the design has no OPN and this plan's
      // own Meta.Grade equals the requested grade. Every other case gets "DEVKIT".
      text = ((Design.Has_OPN || !(Meta.Grade == grade)) ? (text + "DEVKIT") : (text + "NNNN"));
      return text;
    }

    private static string Grade_Letter(Si538xDesign design, PlanGrade grade)
    {
      return design.General_Purpose_Grade_Letter(grade);
    }

    private byte Find_Valid_Setting(int index)
    {
      // Tries 4, 5 and 6 in that order and returns the first value Is_Valid_Setting accepts. If
      // none passes, it falls back to 6, so the result stays within 4..6.
      for (byte value = 4; value <= 6; value++)
      {
        if (Is_Valid_Setting(index, value))
        {
          return value;
        }
      }
      return 6;
    }

    //protected
    protected static void Log_Plan(string msg_fmt, params object[] msg_fmt_args)
    {
      // The null device means the message is logged under the Plan source without being tied to a
      // USB device.
      TimingLogger.OnMiscMessage(LogSource.Plan, (USBXpressDevice)null, msg_fmt, msg_fmt_args);
    }


    protected void Estimate_Tone_Nx(OutputToneResults result)
    {

      foreach (NDivider nn in N.Non_Null())
      {
        // Dividers that drive outputs and dividers inside a PLL are scored differently, unused
        // dividers are skipped, and any other use value throws NotImplementedException.
        switch (Design.Meta.N_Divider_Use(nn.Index))
        {
          case NDivider.UseID.Output: Estimate_Tone_Nx_Outside_PLL(result, nn); break;
          case NDivider.UseID.PLL: Estimate_Tone_Nx_Inside_PLL(result, nn); break;
          case NDivider.UseID.None: break;
          default: throw new NotImplementedException();
        }
      }

    }

    protected void Estimate_Tone_Nx_Inside_PLL(OutputToneResults result, NDivider n)
    {
      RationalFraction fdco = Fdco[n.Index];
      // With no DCO frequency at this index, nothing is added to result for the divider.
      if (fdco == null) { return; }

      double dco_pct = (double)Design.Meta.DCO_Range_Pct(n.Index);
      var dResult = new ToneResultForNDivider(n.Index);

      // Outputs whose receiver is None are not scored. The divider's result is added once below,
      // even when no output qualified.
      foreach (var clk in n.Outputs.Where(v => v.Receiver!=ClockReceiver.None))
      {
        var score = Estimate_Tone_Nx_Inside_PLL(Tone_Score_Version, Design.Master_Or_Actual.Arch_ID, Fvco, n.Value, fdco, dco_pct, clk, Detailed_Tone_Log);

        dResult.Set(clk,score);
      }
      result.N_Dividers.Add(dResult);

    }

    protected void Estimate_Tone_Nx_Outside_PLL(OutputToneResults result, NDivider n)
    {
      // The DCO range only enters the score when the design uses the N DCO scheme; otherwise 0 is
      // passed.
      double dco_pct = Design.Meta.DCO_Scheme == Si538xDCOScheme.N ? (double)Design.Meta.DCO_Range_Pct(n.Index) : 0.0;
      var dResult = new ToneResultForNDivider(n.Index);
      
      foreach (var clk in n.Outputs.Where(v => v.Receiver != ClockReceiver.None))
      {
        var score = Estimate_Tone_Nx_Outside_PLL(Tone_Score_Version, Fvco, n.Value, n.Fid, dco_pct, clk, Detailed_Tone_Log);
        dResult.Set(clk, score);
      }
      result.N_Dividers.Add(dResult);
    }

    protected string M_Outer_String(int pll_i)
    {
      // Three outcomes: the not-applicable marker for a free-run PLL, the M divider in divider
      // format when one exists, or "NO VALID SOLUTION" when it is null.
      return Design.Meta.Is_Free_Run_PLL(pll_i) ? CSC.APEC.Util.XString.CNA : (M_Outer[pll_i] != null ? M_Outer[pll_i].ToDividerString(RationalFraction.HOL.B, 0x10) : "NO VALID SOLUTION");
    }

    protected string Fpfd_String(int pll_i)
    {
      return Design.Meta.Is_Free_Run_PLL(pll_i) ? CSC.APEC.Util.XString.CNA : Fpfd[pll_i].ToFreqString(RationalFraction.FormatMode.B, RationalFraction.HOL.B, 0x10);
    }

    protected void Add_PLL_Plans(MiniBeldatraLogger sb, IEnumerable<Si538xPLLConfig> plls)
    {
      foreach (var pll in plls)
      {
        // Unavailable PLLs print nothing, while available but unused ones are listed as SPARE.
        if (!pll.Is_Available) continue;
        if (pll.Is_Used)
        {
          sb.I("{0} = USED", pll.Name);

          if (pll.Free_Run_Enable)
          {
            sb.I("    Free Run = ON");
          }
          else
          {
            sb.I("    F_PFD: {0:0.00} kHz", Fpfd_String(pll.Index));
          }

          // && binds tighter than ||, so this reads (not Si5381 and not Si5348) or index not 1.
          // The F_DCO line is therefore omitted only for PLL 1 on those two parts.
          if (Design.Arch_ID != Si538xArchID.Si5381 && Design.Arch_ID != Si538xArchID.Si5348 || pll.Index != 1)
          {
            sb.I("    F_DCO: {0:0.00000} MHz", Fdco[pll.Index].ToFreqString(RationalFraction.FormatMode.B, RationalFraction.HOL.B, 0x10));
          }

          if (Design.Meta.Supports_IO_Delay)
          {
            if (pll.IO_Delay_Enable)
            {
              sb.I("    FINEDELAY: {0:0.00} ps", pll.IO_Delay_Desired);
            }
            else
            {
              // The unsupported note is printed only for locked PLLs with delay off; free-run PLLs
              // print no FINEDELAY line.
              if (!pll.Free_Run_Enable) { sb.I("    FINEDELAY not supported"); }
            }
          }

          if (pll.Free_Run_Enable == false)
          {
            sb.I("    {0}: Feedback Divider M = {1}", pll.Name, M_Outer_String(pll.Index));
            if (pll.Has_1Hz_Input)
            {
              sb.I("      {0}: 1 Hz Input Mode = ON", pll.Name);
            }
            // The N value is printed only when the index is within N, the entry is non-null and
            // its value is nonzero; otherwise "NO VALID SOLUTION" is printed.
            sb.I("{0}: N = {1}", pll.Index, (((pll.Index < N.Count) && N[pll.Index] != null) && (N[pll.Index].Value != 0)) ? N[pll.Index].Value.ToDividerString(RationalFraction.HOL.B, 0x10) : "NO VALID SOLUTION");

            // In 1PPS mode, PLL index 3 reports the firmware 1PPS configuration block instead of
            // the generic bandwidth line.
            if (Design.FW1pps != null && Design.FW1pps.PPS_Mode && pll.Index == 3)
            {
              var cfg = Design.Config.FW1pps;
              if (cfg.Bandwidth_Coeff == null)
              {
                sb.I("BW: {0}", CSC.APEC.Util.XString.CNA);
              }
              else
              {
                sb.I("    Bandwidth:");
                sb.I("      Desired: {0:0.###}", cfg.Bandwidth);
                sb.I("      Actual: {0:0.###}", cfg.Bandwidth_Actual);
                sb.I("    Bandwidth Coefficents:");
                sb.I("      NL_NF: {0}", cfg.Bandwidth_Coeff.NL_NF);
                sb.I("      NL_NI: {0}", cfg.Bandwidth_Coeff.NL_NI);
              }
              sb.I("    Holdover:");
              sb.I("      Exit Mode: {0}", cfg.Holdover_Exit_Mode);
              sb.I("      Exit Window:  {0:G3}", cfg.Holdover_Window);
              sb.I("      Exit Delay:   {0:G3}", cfg.Holdover_Delay);
              sb.I("    Valid Threshold ");
              sb.I("      Trigger Count: {0}", cfg.LOL_Trigger_Count);
              sb.I("      Trigger Window:");
              sb.I("        Desired:  {0:G3}", cfg.LOL_Trigger_Threshold);
              sb.I("        Actual: {0:G3}", cfg.LOL_Trigger_Threshold_Actual);
              sb.I("      Clear Count: {0}", cfg.LOL_Clear_Count);
              sb.I("      Clear Window:");
              sb.I("        Desired:  {0:G3}", cfg.LOL_Clear_Threshold);
              sb.I("        Actual: {0:G3}", cfg.LOL_Clear_Threshold_Actual);
              sb.I("    Phase Adjust:");
              sb.I("      Desired: {0:G3}", cfg.Phase_Adjust);
              sb.I("      Actual: {0:G3}", cfg.Phase_Adjust_Actual);
              // Skips the generic bandwidth line below, so PLL 3 in 1PPS mode does not report
              // bandwidth twice.
              continue;
            }
            sb.Add(ToBandwidthString(pll.Index, "BW: {0}"));
          }
        }
        else
        {
          sb.I("{0} = SPARE", pll.Name);
        }
      }
    }

    //Public

    public string Tone_Score_Report()
    {
      StringBuilder str = new StringBuilder();
      str.AppendLine("SUPER EXPERIMENTAL.  Only works for Si538 at this time.");
      str.AppendLine("Coloring is based on specific dBc cut-offs defined by Alex Smith.");

      // Any exception from the estimate leaves the two header lines in place and appends only the
      // invalid-plan marker.
      try
      {
        var eot = Estimate_Output_Tones(true);
        str.AppendLine(eot.ToString());
        str.AppendLine();
        str.AppendLine("Total N_Divider Log Messages=");
        str.AppendLine("eot is tone results from N divider fanout towards outpus, next we will parse N divider mixing, including local VCO Divide (aka *2 boost)");
        str.AppendLine("");
        str.Append(eot.Calc_Log);
      }
      catch
      {
        str.AppendLine("##### FREQPLAN INVALID, NO TONE REPORT POSSIBLE");
      }

      return str.ToString();
    }

    //Overridable 

    protected override Si538xEasyDUT Create_Offline_DUT()
    {
      // The offline DUT is built from the plan's current Design.
      return new Si538xEasyDUT(Design);
    }

    // Names the plan-grade tables call: the graded part number for a plan grade, and the grade letter.
    private static string Parts_For_Plan_Grade(Si538xDesign design, PlanGrade grade) => Part_Number(design, grade);

    /// <summary>
    /// Instance form: the NNNN/DEVKIT choice depends on Design.Has_OPN and Meta.Grade, not on the
    /// OPN grade letter.
    /// </summary>
    private string Grade_Marker(PlanGrade grade) => Part_Number(grade);

    private static string Grade_Letter_For(Si538xDesign design, PlanGrade grade) => Grade_Letter(design, grade);

    private static string Word_Wrap(string text) => StringUtils.Word_Wrap(text);
  }
}
