/*
 * Holds one DCO settings entry per divider ID and uses them to run design checks, build a
 * plain-text report and write each divider's settings into a dictionary. The constructor that
 * takes a design calls Init_Without_New, which creates the divider list if it is absent and points
 * this object and every divider at that design. The parameterless constructor skips that step, so
 * Init_Without_New must run before the report or checks are used, since both read Design. Is_Valid
 * reruns the whole Check each time it is read.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;
using static Com.ValmeRix.Timing.Device.PyDesign.PyCBProEngine;
using Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using TextBuilder = A.TextBuilder;
using System.Linq;
using System.Numerics;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data {
  [Serializable()]
  public class Si55xxDCOConfig : Si55xxNotifyPropertyChanged, IDesignCheck, IDefineConfig {
    public Si55xxDCOConfig(): base() { }
    public Si55xxDCOConfig(Si55xxDesign design) : base(design) {
      Init_Without_New(design);
    }

    /// <summary>
    /// Serialized files use the element name "Dividers2", not the property name, so renaming it
    /// changes the stored format.
    /// </summary>
    [XmlElement("Dividers2")]
    public ObservableCollectionEx<Si55xxDCOForDivider> Dividers {
      get { return Get_Prop<ObservableCollectionEx<Si55xxDCOForDivider>>("Dividers"); }
      set { Set_Prop("Dividers", value); }
    }

    public bool Is_Valid {
      get {
        // Runs a full check with incomplete data not ignored; the config is valid only when
        // Num_Errors is zero, whatever the warning or note counts.
        return Check(false).Num_Errors == 0;
      }
    }

    public string ToTextReport() {
      // Without a frequency plan the report is an empty string.
      if (!Design.Has_Plan) return "";
      TextBuilder report = new TextBuilder();
      foreach (Si55xxDCOForDivider divider in Dividers) {
        Si55xxDCOForDivider d = divider;
        // Unsupported dividers are left out entirely, while a supported but disabled divider gets
        // only its header line with dashes in place of "Enabled".
        if (d.Is_Supported) {
          report.AppendLine("-{0} {1}--", d.Label_Long, d.Enable ? "Enabled" : "-------");
          report.AppendLine();
          string pre = "  ";
          if (d.Enable) {
            report.AppendLine("{0}Goal step: {1}", pre, d.Step_Pct_Goal_Formatted);
            report.AppendFormat("{0}Actual step: ", pre);
            // Step_Pct_Actual is null when no actual step is known, so per-output calculations
            // below are skipped with an explanatory line.
            if (RationalFraction.Is_Not_Equal(d.Step_Pct_Actual, null)) {
              report.AppendLine("{0} = {1}", Format_Pct(d.Step_Pct_Actual), d.Step_Pct_Actual.ToDouble());
            } else {
              report.AppendLine("Outputs:");
            }
            report.AppendLine("{0}Range: {1}", pre, d.Range_Pct_Formatted);
            report.AppendLine();
            if (d.Outputs.Any()) {
              foreach (Si55xxOutputConfig output in d.Outputs) {
                report.AppendLine("{0}Output: {1}", pre, output.Name);
                if (RationalFraction.Is_Not_Equal(d.Step_Pct_Actual, null)) {
                  // Requests the closest stepped values for a step argument of 1 and the full
                  // reachable range for this output.
                  Si55xxDCOSteppedValue step = d.Calc_To_Step(output, 1);
                  Si55xxDCOSteppedRange range = d.Calc_Range(output);
                  // The target must lie between range Min and Max; for example a range of 99.9 to
                  // 100.1 MHz with a 100.2 MHz target is reported as unreachable instead of
                  // listing closest frequencies.
                  if (RationalFraction.Is_Greater_Than(range.Min.New_Frequency, output.Frequency) || RationalFraction.Is_Less_Than(range.Max.New_Frequency, output.Frequency)) {
                    report.AppendLine("{0}Target freq: {1}", pre, Format_Freq(output.Frequency, true));
                    report.AppendLine("{0}Unreachable within range!", pre);
                  } else {
                    report.AppendLine("{0}Closest base freq: {1}", pre, Format_Freq(step.Base_Frequency, true));
                    report.AppendLine("{0}Closest step freq: {1}", pre, Format_Freq(step.Step_Frequency, true));
                    report.AppendLine("{0}Closest range freq min: {1}", pre, Format_Freq(range.Min.New_Frequency, true));
                    report.AppendLine("{0}Closest range freq max: {1}", pre, Format_Freq(range.Max.New_Frequency, true));
                  }
                } else {
                  report.AppendLine("{0}Target freq: {1}", pre, Format_Freq(output.Frequency, true));
                  report.AppendLine("{0}Can't calculate due to missing actual DCO step size.", pre);
                }
              }
            } else {
              report.AppendLine("No outputs configured.");
            }
            report.AppendLine();
          }
        }
      }
      // Collapses each run of three newlines into two, then replaces every CR LF followed by two
      // dashes with a newline, dropping those dashes.
      return Regex.Replace(Regex.Replace(report.ToString(), Environment.NewLine + Environment.NewLine + Environment.NewLine, Environment.NewLine + Environment.NewLine), @"\r\n--", Environment.NewLine);
    }

    public DesignCheckResult Check(bool ignore_incomplete_data_entry) {
      DesignCheckResult dcr = new DesignCheckResult();
      // In triple-loop topology, having both the IDA and MA DCOs supported and enabled is reported
      // as a plan-blocking error.
      if (Design.Config.Topology.Triple_Loop) {
        Si55xxDCOForDivider DCO_IDA = Dividers.First(x => x.ID == Si55xxDCODividerID.IDA);
        Si55xxDCOForDivider DCO_MA = Dividers.First(x => x.ID == Si55xxDCODividerID.MA);
        if (DCO_IDA.Is_Supported && DCO_IDA.Enable) {
          if (DCO_MA.Is_Supported && DCO_MA.Enable) {
            dcr.Add_Error(PlanCalc.Yes, "Triple loop with your design: DCO for MultiSynth A is enabled first, so there can not be any additional divider with outputs.");
          }
        }
      }

      foreach (Si55xxDCOForDivider d in Dividers) {
        if (d.Is_Used) {
          // Checks are ordered: a range below the goal step is an error (for example a 0.01% range
          // with a 0.02% goal), otherwise a range above the error limit is an error, and only then
          // are warnings and notes considered.
          if (RationalFraction.Is_Less_Than(d.Range_Pct, d.Step_Pct_Goal)) {
            DesignCheckIssue issue = dcr.Add_Error(PlanCalc.Yes, "{0}: Range is too small for goal step. Range: {1}%, Goal step: {2}%.", d.Label_Short, d.Range_Pct.ToDouble(-1), d.Step_Pct_Goal.ToDouble(-1));
          } else if (RationalFraction.Is_Greater_Than(d.Range_Pct, d.Max_Range_Pct_Error)) {
            DesignCheckIssue issue = dcr.Add_Error(PlanCalc.Yes, "{0}: Range is more than {1}%!", d.Label_Short, ((double?)d.Max_Range_Pct_Error).ToDouble(-1));
          } else if (!Design.Is_Checking_For_Plan_Calc_Readiness) {
            if (RationalFraction.Is_Greater_Than(d.Range_Pct, d.Max_Range_Pct_Warning)) {
              DesignCheckIssue issue = dcr.Add_Warning(PlanCalc.Maybe, "{0}: Range is more than {1}%! This may cause another DCO to slow down or fail!{1}Associated outputs: {2}", d.Label_Short, d.Outputs.Select(x => x.Name).JoinToString(", "), ((double?)d.Max_Range_Pct_Warning).ToDouble(-1));
            }

            // Collects used dividers with Finc_Fdec_Enable set; a note listing them is added when
            // more than one shares the DCO function.
            var uses_dco = Dividers.Where(x => x.Finc_Fdec_Enable && x.Is_Used).ToList();
            if (uses_dco.Count > 1) {
              DesignCheckIssue count_issue = dcr.Add_Note("DCO division: {0}", uses_dco.Select(x => x.Label_Short).JoinToString(", "));
            }
          }
        }
      }
      return dcr;
    }

    /// <summary>
    /// show_frac selects the Exact format mode; otherwise the default mode is used, both with the
    /// CEIL bound and the value 12.
    /// </summary>
    public static string Format_Freq(RationalFraction freq, bool show_frac) {
      if (show_frac)
        return freq.ToFreqString(RationalFraction.FormatMode.Exact, RationalFraction.HalfOpenBound.CEIL, 12);
      else
        return freq.ToFreqString(default(RationalFraction.FormatMode), RationalFraction.HalfOpenBound.CEIL, 12);
    }
    public static string Format_Pct(RationalFraction freq) {
      return freq.ToPctString(default(RationalFraction.FormatMode), RationalFraction.HalfOpenBound.CEIL, 12);
    }

    /// <summary>
    /// Delegates to each divider in list order, so the dictionary receives every divider's
    /// settings, including disabled ones.
    /// </summary>
    public void Write(PyCBProDictionary vars) {
      foreach (var d in Dividers) {
        d.Write(vars);
      }
    }

    /// <summary>
    /// An existing divider list, such as one loaded from XML, is kept, and only the design links
    /// are reset; a new list gets one divider per Si55xxDCODividerID value.
    /// </summary>
    internal void Init_Without_New(Si55xxDesign design) {
      if (this.Dividers == null) {
        this.Dividers = new ObservableCollectionEx<Si55xxDCOForDivider>();
        foreach (Si55xxDCODividerID id in EnumUtil.GetValues<Si55xxDCODividerID>()) {
          this.Dividers.Add(new Si55xxDCOForDivider(id));
        }
      }
      this.Design = design;
      foreach (Si55xxDCOForDivider d in this.Dividers) {
        d.Design = design;
      }
    }

    /// <summary>
    /// Returns null when no divider with that ID is in the list.
    /// </summary>
    public Si55xxDCOForDivider Divider(Si55xxDCODividerID id) {
      return Dividers.FirstOrDefault(x => x.ID == id);
    }
  }
}
