/*
 * Keeps one phase delay entry per output of a design, keyed by output name, and works only on the
 * entries whose output uses Si55xxOutputDividerID.Q_Div and is included in the frequency plan.
 * Check collects the static and dynamic errors of those entries, ToTextReport lays them out as a
 * table with a note, and Write sets per-output engine variables indexed by output index. Delays is
 * not a field; it is read and written through the base class under Delays_Key. VY rebinds the
 * design and hands each output to its entry, so every output name needs an entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Core;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    [Serializable]
    public class Si55xxPhaseDelayConfig : Si55xxNotifyPropertyChanged, IDesignCheck, PyDesign.PyCBProEngine.IDefineConfig
    {
        #region Constructors
        /// <summary>
        /// Called by serialization technology.
        /// </summary>
        public Si55xxPhaseDelayConfig() : base() { }

        /// <summary>
        /// Creates an entry for each output in design.Config.Outputs, stored under that output's
        /// name, so later lookups by name find one.
        /// </summary>
        public Si55xxPhaseDelayConfig(Si55xxDesign design)
            : base(design)
        {
            Delays = new ZWL<string, Si55xxPhaseDelayForDivider>();
            foreach (Si55xxOutputConfig output in design.Config.Outputs)
            {
                Delays[output.Name] = new Si55xxPhaseDelayForDivider(output);
            }
        }
        #endregion

        #region Data Structures

        /// <summary>
        /// Delays reads and writes its value in the base class under this key, so changing it
        /// detaches any stored delay table.
        /// </summary>
        public static readonly string Delays_Key = FNF.ZZ(43582);
        public ZWL<string, Si55xxPhaseDelayForDivider> Delays
        { get { return SLZ<ZWL<string, Si55xxPhaseDelayForDivider>>(Delays_Key); } set { OLZ(Delays_Key, value); } }

        /// <summary>
        /// Evaluated anew on each read, so it follows the current divider and plan inclusion of
        /// each output rather than a snapshot.
        /// </summary>
        public IEnumerable<Si55xxPhaseDelayForDivider> Delays_Used
        { get { return this.Delays.Values.Where(d => (d.Output.Divider == Si55xxOutputDividerID.Q_Div) && d.Output.Include_In_Freq_Plan); } }

        /// <summary>
        /// Null and exact zero each get a fixed text; other values are floored to whole
        /// picoseconds, e.g. 1.2345678e-9 s gives 1234.5678 then 1234 then 1.234e-9, and a negative
        /// -1.5e-12 floors to -2e-12.
        /// </summary>
        public string Format_Time(RationalFraction delay_sec)
        {
            if (delay_sec == null) { return FNF.ZZ(10806); }
            if (delay_sec == 0) { return FNF.ZZ(14283); }
            return (Math.Floor(delay_sec.To_Double() * 1e12) / 1e12).To_String(0, 3);
        }
        #endregion

        #region Functions
        /// <summary>
        /// Two fixed texts joined by a blank line.
        /// </summary>
        public static string Static_Calc_Note = string.Concat(FNF.ZZ(43595), Environment.NewLine, Environment.NewLine, FNF.ZZ(44001));

        /// <summary>
        /// Gives an empty result when there is no plan or no entry in use; otherwise each entry
        /// adds up to two errors, static then dynamic, all filed under PlanCalc.Traditional_Plan.
        /// </summary>
        public DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult ret = new DesignCheckResult();
            if (!Design.Has_Plan) { return ret; }

            // Materialized once so the emptiness test and the loop see the same set.
            List<Si55xxPhaseDelayForDivider> list = Delays_Used.ToList();
            if (!list.Any()) { return ret; }

            foreach (var elem in list)
            {
                var item = elem;
                string err = item.Static.Error();
                if (!string.IsNullOrEmpty(err)) { DesignCheckIssue issue = ret.Add_Error(PlanCalc.Traditional_Plan, err); };
                err = item.Dynamic.Error();
                if (!string.IsNullOrEmpty(err)) { DesignCheckIssue issue = ret.Add_Error(PlanCalc.Traditional_Plan, err); };
            }
            return ret;
        }

        /// <summary>
        /// Without a plan only a fixed message is returned; otherwise each entry in use gives one
        /// row whose six values line up with the six header columns.
        /// </summary>
        public string ToTextReport()
        {
            if (!Design.Has_Plan) { return FNF.ZZ(28138); }

            SiTable table = new SiTable();
            table.Add_Header(FNF.ZZ(34425), FNF.ZZ(42361), FNF.ZZ(42374), FNF.ZZ(42395), FNF.ZZ(42416), FNF.ZZ(42433));
            foreach (Si55xxPhaseDelayForDivider item in this.Delays_Used)
            {
                Si55xxOutputConfig output = item.Output;
                table.Add_Row(output.JESD204_Label, output.JESD204.SYSREF_Pulser_Mode_Label, item.Static.Fine_Delay_Enable ? FNF.ZZ(28272) : FNF.ZZ(17316), item.Static.Goal_Formatted, item.Static.Actual_Formatted, output.JESD204.Sysref_Offset_From_DCLK_Formatted);
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendLine(table.To_String(SiTable.OutputFormat.ZZ));
            sb.AppendLine();
            sb.AppendLine(HYL.PA(FNF.ZZ(42460), 90));
            return sb.ToString();
        }
        #endregion

        #region Routines for design engine

        /// <summary>
        /// Goes through only the entries in use; entries whose output is left out of the plan or
        /// uses another divider set no variables at all.
        /// </summary>
        public void Write(PyCBProDictionary vars)
        {
            foreach (Si55xxPhaseDelayForDivider pdelay in this.Delays_Used)
            {
                Si55xxOutputConfig output = pdelay.Output;
                Si55xxOutputJESD204Config j = output.JESD204;
                if (j.Is_SYSREF)
                {
                    // The pulser settings are written only for SYSREF outputs whose pulser mode is
                    // not Continuous; other outputs get only the delay goal and the fine delay flag.
                    if (j.SYSREF_Pulser_Mode != Si55xxJESD204SysrefPulserMode.Continuous)
                    {
                        vars.Set(string.Format(FNF.ZZ(43418), output.Index), 1);
                        vars.Set(string.Format(FNF.ZZ(43447), output.Index), 0);
                        vars.Set(string.Format(FNF.ZZ(43480), output.Index), 1);
                        // The engine receives the pulser mode as its enum integer value, so the
                        // order of Si55xxJESD204SysrefPulserMode members must match what the engine
                        // expects.
                        vars.Set(string.Format(FNF.ZZ(43503), output.Index), ((int)j.SYSREF_Pulser_Mode));
                    }
                }
                // Static.Goal is already in seconds, as its range check and the delay page use,
                // so it is passed on unscaled.
                RationalFraction goal = pdelay.Static.Goal.Reduce();
                // The exact fraction is reduced and then handed over as a double, so the engine
                // gets a rounded value.
                vars.Set(string.Format(FNF.ZZ(43536), output.Index), goal.To_Double());
                vars.Set(string.Format(FNF.ZZ(43559), output.Index), pdelay.Static.Fine_Delay_Enable);
            }
        }
        #endregion

        #region Si551x Flatten
        internal void VY(Si55xxDesign design)
        {
            Design = design;
            foreach (Si55xxOutputConfig output in design.Config.Outputs)
            { Delays[output.Name].VY(output); }
        }
        #endregion
    }
}
