/*
 * Builds a multi-line text report of a frequency plan's grade. When asked for the base part it
 * returns Base_Part_Grade_String's text. Otherwise it lists the highest output frequency, PLL or
 * synthesis-mode details, the part name and grade letter, and an ASCII grade table whose layout
 * depends on the architecture. Without an OPN it closes with a note on whether the plan is Grade
 * 1.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using System.Xml.Serialization;
using System.Xml;
using IO = System.IO;
using Misc = Com.ValmeRix.Timing.Device.Misc;
using Numerics = MathNet.Numerics;
using RF = Com.ValmeRix.Timing.Misc.RationalFraction;
using Xml = System.Xml;
using Data = Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
	public abstract partial class Si538xFreqPlan : FreqPlan<Si538xDesign, Si538xEstimatedPowerSet, Si538xEasyDUT>
	{
    public override string ToGradeString(bool for_base_part = false)
    {
      var sb = new StringBuilder();
      if (for_base_part)
      {
        // Only this delegated string goes into the builder, so none of the report below is
        // produced for the base part.
        sb.Append(Base_Part_Grade_String(Design));
      }
      else
      {
        // Maximum output frequency without overrides, padded to 9 characters so the right-hand
        // column of the Grade 1 and Grade 3 table rows keeps its width.
        var max_fout_no_ovr = NumberFormatting.ToDisplayString((double?)Design.Meta.Max_Fout_No_Overrides).PadRight(9);
        if (Design.Arch_ID == Si538xArchID.Si5381)
        {
          sb.AppendLine(   "5381"    );
          // string.Contains tests each output name as a substring of the comma-joined literal, so
          // a name such as "69" or "OUT3" is selected.
          var outputs_ch2_1 = Design.Config.Outputs.Items.Where( x => ("68,69,70").Contains(x.Output_Name()) );
          var outputs_ch3_4 = Design.Config.Outputs.Items.Where( x => ("OUT2,OUT3").Contains(x.Output_Name()) );
          // The "-" fallback avoids calling Max on an empty sequence, which throws
          // InvalidOperationException.
          sb.AppendLine(string.Format("FOUT  (CH2={0})"
            ,outputs_ch2_1.Any() ? outputs_ch2_1.Max(x => x.Frequency).ToFreqString() : "-"
            ));
          sb.AppendLine(string.Format("CH2/1 PLL \"{0}\"   (CH3/4={1})"
            ,Design.Meta.Independent_PLL_Names
            ,outputs_ch3_4.Any() ? outputs_ch3_4.Max(x => x.Frequency).ToFreqString() : "-"
            ));
          sb.AppendLine();
        }
        else
        {
          sb.AppendLine(string.Format("FOUT = {0}", Design.Config.Outputs.Max_Frequency().ToFreqString()));
          sb.AppendLine(string.Format("Synthesis Mode = {0}", Meta.Synthesis_Mode));
        }
        // Printed only without an OPN; the P/N lines below repeat the grade letter in every case.
        if (!Design.Has_OPN) sb.AppendLine(string.Format("Grade Letter = {0}",Meta.Grade_Letter));
        if (Design.Arch_ID == Si538xArchID.Si5380)
        {
          // Si5380 is identified by Part_ID and gets neither a grade table nor the Grade 1 note,
          // because both sit in the else branch.
          sb.AppendLine(string.Format("PN = {0}, Grade = {1}", Design.Part_ID, Meta.Grade_Letter));
        }
        else
        {
          // Both branches print the same ungraded P/N line; an OPN only adds the graded part name
          // after it.
          if (Design.Has_OPN)
          {
            sb.AppendLine(string.Format("P/N = {0}, Grade = {1}", Design.Part_Name_Ungraded, Meta.Grade_Letter));
            sb.AppendLine(string.Format("OPN = {0}", Design.Part_Name_Graded));
          }
          else
            sb.AppendLine(string.Format("P/N = {0}, Grade = {1}", Design.Part_Name_Ungraded, Meta.Grade_Letter));
          
          sb.AppendLine();
          // Si5381, Si5347/Si5348 and all other architectures each get their own fixed table text.
          // Each Jitter row shows Grade_Marker's result for its grade, and some rows also show
          // max_fout_no_ovr.
          if (Design.Arch_ID == Si538xArchID.Si5381)
          {
            sb.AppendLine( "  |----GRADE 1---------------------------------|");
            sb.AppendLine( "  |                                             |");
            sb.AppendLine( "  | 100 fs       156.25      19.44      12.5    |");
            sb.AppendLine(string.Format("  | Jitter        ≤{0}              ≤{1}          |", Grade_Marker(PlanGrade.Grade1), max_fout_no_ovr));
            sb.AppendLine(string.Format("  | Jitter        ≤{0}                            |", Grade_Marker(PlanGrade.Grade2)));
          }
          else if (Design.Arch_ID == Si538xArchID.Si5347 || Design.Arch_ID == Si538xArchID.Si5348)
          {
            sb.AppendLine( "  |---GRADE 1----------------------------------|");
            sb.AppendLine( "  | 80.6 MHz    100      125    156.25    212.5 |");
            sb.AppendLine( "  | 100 fs      106.25   212.5  106.25        |");
            sb.AppendLine(string.Format("  | Jitter      ≤{0}     ≤{1}  |", Grade_Marker(PlanGrade.Grade1), max_fout_no_ovr));
            sb.AppendLine(string.Format("  | Jitter      ≤{0}            |", Grade_Marker(PlanGrade.Grade2)));
          }
          else
          {
            sb.AppendLine( "  |---GRADE 1----------------------------------|");
            sb.AppendLine( "  | 100 fs       312.5        156.25      125  |");
            sb.AppendLine( "  | 137 fs        12.5                           |");
            sb.AppendLine(string.Format("  | Jitter        ≤{0}               ≤{1}        |", Grade_Marker(PlanGrade.Grade1), max_fout_no_ovr));
            sb.AppendLine(string.Format("  | Jitter      {0}      ≤1500 fs        |", Grade_Marker(PlanGrade.Grade2)));
            sb.AppendLine(string.Format("  | Jitter      ≤{0}      ≤{1}          |", Grade_Marker(PlanGrade.Grade3), max_fout_no_ovr));
            sb.AppendLine(string.Format("  | Jitter      {0}      ≤1500 fs        |", Grade_Marker(PlanGrade.Grade4)));
          }
          // The explanatory note appears only when the design has no OPN.
          if (!Design.Has_OPN)
          {
            sb.AppendLine();
            if (Design.Plan.Meta.Grade != PlanGrade.Grade1)
            {
              // For Si5347 the ", Note 1" reference is left out. With part P and letter L the line
              // reads "(PL is not Grade 1, Note 1; Grade 1 is P" followed by the Grade 1 letter.
              var s1 = Design.Arch_ID == Si538xArchID.Si5347 ? "" : ", Note 1";
              sb.AppendLine(Word_Wrap(string.Format("  | ({0}{1} is not Grade 1{2}; Grade 1 is {3}{4})"
                         , Design.Part_Name_Ungraded, Meta.Grade_Letter, s1 ,Design.Part_Name_Ungraded, Grade_Letter_For(Design, PlanGrade.Grade1)
              )));
            }
            else
            {
              sb.AppendLine(Word_Wrap(string.Format("  | ({0}{1} is Grade 1)"
                , Design.Part_Name_Ungraded, Meta.Grade_Letter)));
            }
          }
        }
      }
      // TrimEnd drops the blank lines added by trailing AppendLine calls, so the result ends in
      // one newline.
      return sb.ToString().TrimEnd() + Environment.NewLine;
    }
	}
}
