/*
 * Builds an HTML table that compares one design's frequency plan across four variants: the
 * design's own plan, a revision D plan, and two revision B plans computed with the Px/Mx
 * workaround flag on and off. Create_Report saves the design's plan, workaround flag and revision.
 * It then calls Build_Report, which computes any missing variant by changing those three settings
 * and calling Compute_Freq_Plan, and runs Design.Check on every plan. The three settings are
 * restored afterwards even if an exception is thrown. Each row goes through Add_Row, which formats
 * its values by ReportType in the fixed column order Original, DitherFixOnly, FullFixRevB,
 * FullFixRevD. The warnings from each check are appended after the table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    /// <summary>
    /// A report instance holds the design, its plans and the check results, so Build_Report fills
    /// the fields before the helper methods read them.
    /// </summary>
    public class Si538xRevBDividerBugReport
    {
        public readonly Si538xDesign Design;
        /// <summary>
        /// Plans is keyed by variant; this reference is readonly, but Build_Report still adds any
        /// missing variants to the dictionary.
        /// </summary>
        public readonly IDictionary<Si538xRevBDivBugPlanType, Si538xFreqPlan> Plans;
        /// <summary>
        /// Check_Results is filled by running Design.Check on each plan; the Warning Count row and
        /// Warnings_Html read it, so both need that step to run first.
        /// </summary>
        private readonly Dictionary<Si538xRevBDivBugPlanType, DesignCheckResult> Check_Results = new Dictionary<Si538xRevBDivBugPlanType, DesignCheckResult>();
        /// <summary>
        /// Plan_Names holds the display names set in Build_Report, used for the header cells and
        /// for the id of each warnings heading.
        /// </summary>
        private readonly Dictionary<Si538xRevBDivBugPlanType, string> Plan_Names = new Dictionary<Si538xRevBDivBugPlanType, string>();

        /// <summary>
        /// Table is created anew on each Build_Report call, and Add_Row appends rows to it, so
        /// Add_Row only works after that creation.
        /// </summary>
        private A.ELL Table;

        /// <summary>
        /// The caller may supply some variants already computed; any that are missing or null are
        /// computed in Build_Report.
        /// </summary>
        public Si538xRevBDividerBugReport(Si538xDesign design, IDictionary<Si538xRevBDivBugPlanType, Si538xFreqPlan> plans)
        {
            this.Design = design;
            this.Plans = plans;
        }

        /// <summary>
        /// Seeds only the Original variant from the design's current plan, leaving the other three
        /// for Build_Report to compute.
        /// </summary>
        public Si538xRevBDividerBugReport(Si538xDesign design)
        {
            this.Design = design;
            this.Plans = new Dictionary<Si538xRevBDivBugPlanType, Si538xFreqPlan>();
            this.Plans[Si538xRevBDivBugPlanType.Original] = design.Plan;
        }

        /// <summary>
        /// Computing the variants overwrites Design.Plan, Device_Revision and the workaround flag,
        /// so all three are saved here and put back in the finally block, even if building fails.
        /// </summary>
        public string Create_Report()
        {
            Si538xFreqPlan StoredPlan = Design.Plan;
            bool StoredAvoid_RevB_PX_MX_Bug = Design.Config.Misc.Avoid_RevB_Px_Mx_Bug;
            Si538xDeviceRevision? StoredRevision = Design.Device_Revision;
            try
            {
                return Build_Report();
            }
            finally
            {
                this.Design.Plan = StoredPlan;
                this.Design.Config.Misc.Avoid_RevB_Px_Mx_Bug = StoredAvoid_RevB_PX_MX_Bug;
                this.Design.Device_Revision = StoredRevision;
            }
        }

        /// <summary>
        /// Fills any missing variants, then builds the header and the table rows, and then appends
        /// the warnings for each of the four plans.
        /// </summary>
        private string Build_Report()
        {
            // The Original plan is the baseline, and its list counts set how many P, N and R rows
            // are produced, so the report can't be built without it.
            if (!this.Plans.ContainsKey(Si538xRevBDivBugPlanType.Original) || this.Plans[Si538xRevBDivBugPlanType.Original] == null) throw new Exception("Original plan is mandatory");
            // The revision D pass runs first and leaves Avoid_RevB_Px_Mx_Bug as the caller left
            // it, because the two revision B passes below then set it explicitly.
            if (!this.Plans.ContainsKey(Si538xRevBDivBugPlanType.FullFixRevD) || this.Plans[Si538xRevBDivBugPlanType.FullFixRevD] == null)
            {
                this.Design.Device_Revision = Si538xDeviceRevision.D;
                try
                {
                    // Compute_Freq_Plan is expected to replace Design.Plan, which is read back on
                    // the next line. If it throws, the failure is swallowed and the key stays
                    // absent, so later lookups of this variant do not find it.
                    Design.Compute_Freq_Plan();
                    this.Plans[Si538xRevBDivBugPlanType.FullFixRevD] = Design.Plan;
                }
                catch
                {
                    // ignored
                }
            }

            // This is the revision B variant with the workaround on. Avoid_RevB_Px_Mx_Bug is
            // forced to true before the plan is computed.
            if (!this.Plans.ContainsKey(Si538xRevBDivBugPlanType.FullFixRevB) || this.Plans[Si538xRevBDivBugPlanType.FullFixRevB] == null)
            {
                this.Design.Device_Revision = Si538xDeviceRevision.B;
                this.Design.Config.Misc.Avoid_RevB_Px_Mx_Bug = true;
                try
                {
                    Design.Compute_Freq_Plan();
                    this.Plans[Si538xRevBDivBugPlanType.FullFixRevB] = Design.Plan;
                }
                catch
                {
                    // ignored
                }
            }

            // This is the revision B variant with the workaround off. Because the flag is set to
            // false here, the value set by the previous pass doesn't carry over.
            if (!this.Plans.ContainsKey(Si538xRevBDivBugPlanType.DitherFixOnly) || this.Plans[Si538xRevBDivBugPlanType.DitherFixOnly] == null)
            {
                this.Design.Device_Revision = Si538xDeviceRevision.B;
                this.Design.Config.Misc.Avoid_RevB_Px_Mx_Bug = false;
                try
                {
                    Design.Compute_Freq_Plan();
                    this.Plans[Si538xRevBDivBugPlanType.DitherFixOnly] = Design.Plan;
                }
                catch
                {
                    // ignored
                }
            }

            // When the design records no CBPro_Version, Design_Version is empty, so the Original
            // column name becomes just ".".
            string Design_Version = Design.CBPro_Version != null ? "CBPro Version: " + A.IBL.AF(Design.CBPro_Version) : "";
            // Adds the extra title text only for parts with more than one PLL available.
            string si2ConventionFix = Design.Meta.Num_PLLs_Avail > 1 ? ", but fix device bug" : "";
            // GetEntryAssembly can return null, for example when there is no managed entry point,
            // so the executing assembly is used as a fallback for the version.
            string Current_Version = "CBPro Version: " + A.IBL.AF((System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetExecutingAssembly()).GetName().Version);
            this.Plan_Names[Si538xRevBDivBugPlanType.Original] = Design_Version + ".";
            // The Replace calls in the header row match on these exact phrases, so changing a name
            // here means changing the matching Replace text too.
            this.Plan_Names[Si538xRevBDivBugPlanType.DitherFixOnly] = Current_Version + ", ignore issue where getting right divider but dividing using hypothetical PHJ";
            this.Plan_Names[Si538xRevBDivBugPlanType.FullFixRevB] = Current_Version + ", apply workaround for RevB and RevD, (Dither Fixed!)";
            this.Plan_Names[Si538xRevBDivBugPlanType.FullFixRevD] = Current_Version + ", apply workaround for RevD and RevB, (Dither Fixed!)";

            #region "HTML Start"
            string Title = "Rev B Divider Bug Report";
            string Html = string.Concat(new string[]
            {
                @"<html>
<head> 
<style type=""text/css""> 
#header {
 float:left;
 max-width:1024px
}
body {
 min-width:1024px;
 max-width:1200px;
}
th {
 background-color:#DCDCDC;
padding: 3px;
}
tr:nth-child(even) {
  background-color: #dddddd;
}
td {
padding: 3px;
vertical-align: top;
}
</style>
</head> 
<body> 
<div><div class=""header"">
",
                Title,
                " ",
                si2ConventionFix,
                "<br /> Device: ",
                Design.Part_ID.ToString(),
                ", ",
                Design.Part_Name_Ungraded,
                " <br /> ",
                Design_Version,
                "<br />Original: ",
                Design.Part_Name_Ungraded,
                " <br /> ",
                Current_Version,
                "<br />Dither Fix Only: ",
                Design.Part_Name_Ungraded,
                " <br /> ",
                Current_Version,
                "<br />Full Fix Rev B: ",
                Design.Part_Name_Ungraded,
                " <br /> ",
                Current_Version,
                "<br />Device Revisions: for Original, Fix Rev B, and Fix Rev D devices are B, B, and D respectively.</div>\n<div>",
                Title,
                " ",
                si2ConventionFix,
                " - ",
                Design_Version,
                " - ",
                Current_Version,
                "</div>\n"
            });
            #endregion

            this.Table = new A.ELL(default(A.ELL.TLL), LineOutputFormat.HTML);
            // The header cells shorten the names with Replace. For example, "…, ignore issue where
            // getting right divider but dividing using hypothetical PHJ" becomes "…, ---
            // hypothetical PHJ divider but dividing using hypothetical PHJ".
            this.Table.MZ(new object[]
            {
                "",
                this.Plan_Names[Si538xRevBDivBugPlanType.Original],
                this.Plan_Names[Si538xRevBDivBugPlanType.DitherFixOnly].Replace(", ignore issue where getting right", ", --- hypothetical PHJ"),
                this.Plan_Names[Si538xRevBDivBugPlanType.FullFixRevB].Replace(", apply workaround for RevB and RevD", ", --- "),
                this.Plan_Names[Si538xRevBDivBugPlanType.FullFixRevD].Replace(", apply workaround for RevD and RevB", ", --- ") + "Ugraded",
            });
            this.Table.GA("header");
            foreach (var Output_Clock in Design.Config.Outputs)
            {
                // The offsets for all four plans are computed on every pass of this loop. Only the
                // Original plan is evaluated without the workaround; the other three pass true.
                var Offsets = new[]
                {
                   Offset_Max(Si538xDeviceRevision.B, Si538xRevBDivBugPlanType.Original, false),
                   Offset_Max(Si538xDeviceRevision.B, Si538xRevBDivBugPlanType.DitherFixOnly,  true),
                   Offset_Max(Si538xDeviceRevision.B, Si538xRevBDivBugPlanType.FullFixRevB,  true),
                   Offset_Max(Si538xDeviceRevision.D, Si538xRevBDivBugPlanType.FullFixRevD,  true),
                };
                // Each Offset_Max list is indexed by the output's Index, not by its position in
                // Outputs.
                var i = Output_Clock.Index;
                if (Output_Clock.Include_In_Freq_Plan)
                {
                    Add_Row(Output_Clock.Name, ReportType.Offset, Offsets[0][i], Offsets[1][i], Offsets[2][i], Offsets[3][i]);
                }
                else
                {
                    // Outputs left out of the frequency plan still get a row, with blank cells, so
                    // the clock list stays complete.
                    Table.XZ(Output_Clock.Name, "", "", "", "");
                }
            }

            this.Table.GA("");
            // Design.Check reads the plan from the design, so Design.Plan is set to each plan in
            // turn. The last one set stays in place until Create_Report restores the saved plan.
            foreach (var Plan_Entry in this.Plans)
            {
                var Plan_Type = Plan_Entry.Key;
                this.Design.Plan = Plan_Entry.Value;
                this.Check_Results[Plan_Type] = this.Design.Check(DeviceTarget.Device);
            }

            // For example, warning counts of 2, 2, 3 and 2 give a highlighted label, because one
            // value differs from the Original.
            Add_Row("Warning Count", ReportType.Value,
                this.Check_Results[Si538xRevBDivBugPlanType.Original].Num_Warnings,
                this.Check_Results[Si538xRevBDivBugPlanType.DitherFixOnly].Num_Warnings,
                this.Check_Results[Si538xRevBDivBugPlanType.FullFixRevB].Num_Warnings,
                this.Check_Results[Si538xRevBDivBugPlanType.FullFixRevD].Num_Warnings);
            this.Table.GA("");
            // For Si5345 only PLL index 0 is reported, with no suffix. Other parts get one row per
            // assigned PLL, with the PLL name in brackets.
            if (Design.Arch_ID == Si538xArchID.Si5345)
            {
                Add_Bandwidth_Rows(0, "");
            }
            else
            {
                foreach (var Pll in Design.Meta.Assigned_PLLs(true, false))
                {
                    Add_Bandwidth_Rows(Pll.Index, "[" + Pll.Name + "]");
                }
            }
            Add_Row("Fvco", ReportType.Frequency, Plans[Si538xRevBDivBugPlanType.Original].Fvco, Plans[Si538xRevBDivBugPlanType.DitherFixOnly].Fvco, Plans[Si538xRevBDivBugPlanType.FullFixRevB].Fvco, Plans[Si538xRevBDivBugPlanType.FullFixRevD].Fvco);
            if (Design.Arch_ID == Si538xArchID.Si5345)
            {
                Add_Row("Fpfd", ReportType.Frequency, Plans[Si538xRevBDivBugPlanType.Original].Fpfd[0], Plans[Si538xRevBDivBugPlanType.DitherFixOnly].Fpfd[0], Plans[Si538xRevBDivBugPlanType.FullFixRevB].Fpfd[0], Plans[Si538xRevBDivBugPlanType.FullFixRevD].Fpfd[0]);
            }
            else
            {
                foreach (var Pll in Design.Meta.Assigned_PLLs(true, false))
                {
                    Add_Row("Fpfd[" + Pll.Name + "]", ReportType.Frequency, Plans[Si538xRevBDivBugPlanType.Original].Fpfd[Pll.Index], Plans[Si538xRevBDivBugPlanType.DitherFixOnly].Fpfd[Pll.Index], Plans[Si538xRevBDivBugPlanType.FullFixRevB].Fpfd[Pll.Index], Plans[Si538xRevBDivBugPlanType.FullFixRevD].Fpfd[Pll.Index]);
                }
            }

            // The row count comes from the Original plan's P list. Each index is also used in
            // Design.Config.Inputs and in the other three plans' P lists, so those must be at
            // least as long.
            for (var i = 0; i < Plans[Si538xRevBDivBugPlanType.Original].P.Count; i++)
            {
                var Label = "P[" + i;
                if (Design.Config.Inputs[i].Include_In_Freq_Plan)
                {
                    Add_Row(Label, ReportType.Divider, Plans[Si538xRevBDivBugPlanType.Original].P[i], Plans[Si538xRevBDivBugPlanType.DitherFixOnly].P[i], Plans[Si538xRevBDivBugPlanType.FullFixRevB].P[i], Plans[Si538xRevBDivBugPlanType.FullFixRevD].P[i]);
                }
                else
                {
                    Table.XZ(Label, "", "", "", "");
                }
            }
            Add_Row("M_Inner", ReportType.Divider, Plans[Si538xRevBDivBugPlanType.Original].M_Inner, Plans[Si538xRevBDivBugPlanType.DitherFixOnly].M_Inner, Plans[Si538xRevBDivBugPlanType.FullFixRevB].M_Inner, Plans[Si538xRevBDivBugPlanType.FullFixRevD].M_Inner);
            if (Design.Arch_ID == Si538xArchID.Si5345)
            {
                Add_Row("M_Outer", ReportType.Divider, Plans[Si538xRevBDivBugPlanType.Original].M_Outer[0], Plans[Si538xRevBDivBugPlanType.DitherFixOnly].M_Outer[0], Plans[Si538xRevBDivBugPlanType.FullFixRevB].M_Outer[0], Plans[Si538xRevBDivBugPlanType.FullFixRevD].M_Outer[0]);
                for (var i = 0; i < Plans[Si538xRevBDivBugPlanType.Original].N.Count; i++)
                {
                    var Label = "N" + i;
                    Add_Row(Label, ReportType.Divider, Plans[Si538xRevBDivBugPlanType.Original].N[i].Value, Plans[Si538xRevBDivBugPlanType.DitherFixOnly].N[i].Value, Plans[Si538xRevBDivBugPlanType.FullFixRevB].N[i].Value, Plans[Si538xRevBDivBugPlanType.FullFixRevD].N[i].Value);
                }
            }
            else
            {
                foreach (var Pll in Design.Meta.Assigned_PLLs(true, false))
                {
                    Add_Row("M_Outer" + Pll.Name, ReportType.Divider, Plans[Si538xRevBDivBugPlanType.Original].M_Outer[Pll.Index], Plans[Si538xRevBDivBugPlanType.DitherFixOnly].M_Outer[Pll.Index], Plans[Si538xRevBDivBugPlanType.FullFixRevB].M_Outer[Pll.Index], Plans[Si538xRevBDivBugPlanType.FullFixRevD].M_Outer[Pll.Index]);
                }
            }

            // As with P, the Original plan's R count drives the loop, and the same index selects
            // the output config and each plan's R entry.
            for (var i = 0; i < Plans[Si538xRevBDivBugPlanType.Original].R.Count; i++)
            {
                var Label = "R" + i;
                if (Design.Config.Outputs[i].Include_In_Freq_Plan)
                {
                    Add_Row(Label, ReportType.Divider, Plans[Si538xRevBDivBugPlanType.Original].R[i], Plans[Si538xRevBDivBugPlanType.DitherFixOnly].R[i], Plans[Si538xRevBDivBugPlanType.FullFixRevB].R[i], Plans[Si538xRevBDivBugPlanType.FullFixRevD].R[i]);
                }
                else
                {
                    Table.XZ(Label, "", "", "", "");
                }
            }
            if (Design.Arch_ID == Si538xArchID.Si5345)
            {
                Add_Bandwidth_Coeff_Rows(0, "");
            }
            else
            {
                foreach (var Pll in Design.Meta.Assigned_PLLs(true, false))
                {
                    Add_Bandwidth_Coeff_Rows(Pll.Index, "[" + Pll.Name + "]");
                }
            }

            // The table is closed with NZ before its text is read with ToString below.
            this.Table.NZ();
            Html = Html + "<div>" + this.Table.ToString() + "</div>\n";
            // One heading per variant is appended, in the same order as the table columns.
            Html = Html + Warnings_Html(Si538xRevBDivBugPlanType.Original) + Warnings_Html(Si538xRevBDivBugPlanType.DitherFixOnly) + Warnings_Html(Si538xRevBDivBugPlanType.FullFixRevB) + Warnings_Html(Si538xRevBDivBugPlanType.FullFixRevD);
            return Html;
        }

        /// <summary>
        /// Builds an h2 heading whose id is the plan's display name. It holds "No warnings" when
        /// the count is zero, and otherwise each warning preceded by a line break.
        /// </summary>
        private string Warnings_Html(Si538xRevBDivBugPlanType Plan_Type)
        {
            var s = "<h2 id=" + this.Plan_Names[Plan_Type] + ">";
            var Result = this.Check_Results[Plan_Type];
            if (Result.Num_Warnings == 0)
            {
                s += "No warnings";
            }
            else
            {
                foreach (var Warning in Result.Warnings())
                {
                    s = s + "<br />" + Warning;
                }
            }
            s += "</h2>\n";
            return s;
        }

        /// <summary>
        /// Returns "N/A" when KA(Value, null) holds, and otherwise a plain frequency string with
        /// the HOL mode 2 and the argument 6.
        /// </summary>
        private string Freq_String(RationalFraction Value)
        {
            return RationalFraction.KA(Value, null) ? "N/A" : Value.ToFreqString(RationalFraction.FormatMode.Plain, (RationalFraction.HOL)2, 6);
        }

        /// <summary>
        /// Returns an empty cell instead of "N/A" when KA holds against null or against OA(0), so
        /// missing or zero dividers show as blank.
        /// </summary>
        private string Divider_String(RationalFraction Value)
        {
            return RationalFraction.KA(Value, null) || RationalFraction.KA(Value, RationalFraction.OA(0)) ? "" : Value.ToDividerString((RationalFraction.HOL)2, 6);
        }

        /// <summary>
        /// Value is combined with OA(1e+12) through MZ and GA, and the resulting double is printed
        /// with three decimals and the suffix "ppt".
        /// </summary>
        private string Offset_String(RationalFraction Value)
        {
            return ((double)RationalFraction.GA(RationalFraction.MZ(Value, RationalFraction.OA(1e+12)))).ToString("0.000") + " ppt";
        }

        private string Bandwidth_String(double Value)
        {
            return Units.CZ(Value, 3);
        }

        /// <summary>
        /// Two nulls count as equal. Otherwise the static Object.Equals gives false when exactly
        /// one side is null, and the result of First.Equals(Second) when neither is.
        /// </summary>
        private bool Same_Value(object First, object Second)
        {
            if (First == null)
            {
                if (Second == null) return true;
            }
            return Object.Equals(First, Second);
        }

        /// <summary>
        /// Values must follow the column order Original, DitherFixOnly, FullFixRevB, FullFixRevD.
        /// Type chooses one formatter for all four values.
        /// </summary>
        private void Add_Row(string Label, ReportType Type, params object[] Values)
        {
            // Each value is compared with the first, the Original, before formatting, so equality
            // depends on the raw objects' Equals and not on the text shown.
            bool Differs = Values.Any(Other => !this.Same_Value(Other, Values[0]));

            var Row = new A.ELL.JLL();
            var Cell = Row.ZZ(Label);

            // Only the label cell receives Color.Yellow, and only when at least one column differs
            // from the Original.
            if (Differs) Cell.ZZ = Color.Yellow;
            foreach (var Value in Values)
            {
                string Text;
                switch (Type)
                {
                    case ReportType.Divider:
                        Text = this.Divider_String(Value as RationalFraction);
                        break;
                    case ReportType.Frequency:
                        Text = this.Freq_String(Value as RationalFraction);
                        break;
                    case ReportType.Bandwidth:
                        var Bandwidth = Value as Si538xLoopBandwidth;
                        // A null or non-bandwidth value shows "N/A". Otherwise only
                        // Actual_Bandwidth is shown.
                        Text = Bandwidth == null ? "N/A" : this.Bandwidth_String(Bandwidth.Actual_Bandwidth);
                        break;
                    case ReportType.Offset:
                        Text = this.Offset_String(Value as RationalFraction);
                        break;
                    case ReportType.Value:
                        Text = Value == null ? "N/A" : Value.ToString();
                        break;
                    default:
                        // Any new ReportType member needs a case here, or every row of that type
                        // throws.
                        throw new Exception("ReportType should be handled");
                }
                Cell = Row.ZZ(Text);
            }
            this.Table.PZ(Row);
        }

        /// <summary>
        /// ReportType chooses how Add_Row turns each cell's object into text.
        /// </summary>
        private enum ReportType
        {
            Divider,
            Frequency,
            Bandwidth,
            Offset,
            Value,
        }

        /// <summary>
        /// Builds an offset report for the chosen plan under the given revision and workaround
        /// flag, and returns its per-output Offset_Max list. The plan type must already be in
        /// Plans.
        /// </summary>
        private List<RationalFraction> Offset_Max(Si538xDeviceRevision Revision, Si538xRevBDivBugPlanType Plan_Type, bool Workaround)
        {
            var Plan = this.Plans[Plan_Type];
            var Offset_Report = new Si538xRevBDividerBugOffsetReport(Revision, Plan, Workaround);
            return Offset_Report.Offset_Max;
        }

        /// <summary>
        /// Adds one nominal and one fastlock bandwidth row for the PLL index, comparing that index
        /// in each of the four plans.
        /// </summary>
        private void Add_Bandwidth_Rows(int Pll_Index, string Suffix)
        {
            Add_Row("Bandwidth_Nominal" + Suffix, ReportType.Bandwidth, this.Plans[Si538xRevBDivBugPlanType.Original].Bandwidth_Nominal[Pll_Index], this.Plans[Si538xRevBDivBugPlanType.DitherFixOnly].Bandwidth_Nominal[Pll_Index], this.Plans[Si538xRevBDivBugPlanType.FullFixRevB].Bandwidth_Nominal[Pll_Index], this.Plans[Si538xRevBDivBugPlanType.FullFixRevD].Bandwidth_Nominal[Pll_Index]);
            Add_Row("Bandwidth_Fastlock" + Suffix, ReportType.Bandwidth, this.Plans[Si538xRevBDivBugPlanType.Original].Bandwidth_Fastlock[Pll_Index], this.Plans[Si538xRevBDivBugPlanType.DitherFixOnly].Bandwidth_Fastlock[Pll_Index], this.Plans[Si538xRevBDivBugPlanType.FullFixRevB].Bandwidth_Fastlock[Pll_Index], this.Plans[Si538xRevBDivBugPlanType.FullFixRevD].Bandwidth_Fastlock[Pll_Index]);
        }

        /// <summary>
        /// Adds six coefficient rows, indices 0 through 5, for nominal and then six for fastlock.
        /// They use ReportType.Value, so the already-formatted strings are compared and shown as
        /// they are.
        /// </summary>
        private void Add_Bandwidth_Coeff_Rows(int Pll_Index, string Suffix)
        {
            for (var i = 0; i < 6; i++)
            {
                Add_Row("Bandwidth_Nominal" + i + Suffix, ReportType.Value, this.Coeff_String(this.Plans[Si538xRevBDivBugPlanType.Original].Bandwidth_Nominal[Pll_Index], i), this.Coeff_String(this.Plans[Si538xRevBDivBugPlanType.DitherFixOnly].Bandwidth_Nominal[Pll_Index], i), this.Coeff_String(this.Plans[Si538xRevBDivBugPlanType.FullFixRevB].Bandwidth_Nominal[Pll_Index], i), this.Coeff_String(this.Plans[Si538xRevBDivBugPlanType.FullFixRevD].Bandwidth_Nominal[Pll_Index], i));
            }
            for (var i = 0; i < 6; i++)
            {
                Add_Row("Bandwidth_Fastlock" + i + Suffix, ReportType.Value, this.Coeff_String(this.Plans[Si538xRevBDivBugPlanType.Original].Bandwidth_Fastlock[Pll_Index], i), this.Coeff_String(this.Plans[Si538xRevBDivBugPlanType.DitherFixOnly].Bandwidth_Fastlock[Pll_Index], i), this.Coeff_String(this.Plans[Si538xRevBDivBugPlanType.FullFixRevB].Bandwidth_Fastlock[Pll_Index], i), this.Coeff_String(this.Plans[Si538xRevBDivBugPlanType.FullFixRevD].Bandwidth_Fastlock[Pll_Index], i));
            }
        }

        /// <summary>
        /// Returns "N/A" when either the bandwidth or its Coeff array is null. Index must be within
        /// Coeff, since the callers ask for indices 0 to 5.
        /// </summary>
        private string Coeff_String(Si538xLoopBandwidth Bandwidth, int Index)
        {
            return Bandwidth == null || Bandwidth.Coeff == null ? "N/A" : Bandwidth.Coeff[Index].ToString();
        }
    }
}
