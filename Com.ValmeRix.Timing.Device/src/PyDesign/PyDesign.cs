/*
 * Wraps a result computed by an external Python planner as a frequency plan, and supplies the
 * solver that produces it. The solver's Do_Solve creates an empty plan through Factory, checks
 * that the design is ready, then stores the planner's Calc_Plan result for the user bank in the
 * plan's Py property. If the planner call fails, it clears the user bank's plan before rethrowing.
 * The plan then answers lookups from that stored result and renders its settings as a table
 * through the design's register map. Neither class supports writing to or creating an offline
 * device.
 */
using ErrorList = A.MultiLineText;
using System;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Newtonsoft.Json;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using System.Linq;
using System.IO;
using Newtonsoft.Json.Linq;
using FlexCel.Report;

namespace Com.ValmeRix.Timing.Device.PyDesign
{
    // abstract class that defines a freq plan w/ a py design
    [Serializable]
    [TableEditor.Table]
    public abstract class PyFreqPlan<TDesign, TPowerSet> : FreqPlan<TDesign, TPowerSet, IOfflineDUT>, IPyFreqPlan
        where TDesign : IPySingleDeviceDesignWithPlan
        where TPowerSet : class, IEstimatedPowerSet
    {
        protected PyFreqPlan()
        {
        }

        /// <summary>
        /// Set by the solver's Do_Solve; Value and Settings_As_Table dereference it, so calling
        /// them before a successful solve throws NullReferenceException.
        /// </summary>
        public PyCalcPlanResult Py { get; set; }

        //
        // look up a value: settings first, then variables, then inputs
        //
        public object Value(string var_or_setting_name)
        {
            // A name that appears in several collections never reaches the later ones, and a name
            // found in none returns null.
            if (Py.Settings.Contains(var_or_setting_name))
                return Py.Settings[var_or_setting_name];

            if (Py.Vars.Contains(var_or_setting_name))
                return Py.Vars[var_or_setting_name];

            if (Py.Inputs.Contains(var_or_setting_name))
                return Py.Inputs[var_or_setting_name];

            return null;
        }

        public TableEditor.Table Settings_As_Table()
        {
            return PyDesignUtils.Settings_Table(Py.Settings, Design.Reg_Map);
        }

        /// <summary>
        /// Explicit interface form that forwards to the public method, relying on TableEditor.Table
        /// being usable as an A.SiTable.
        /// </summary>
        A.SiTable IPyFreqPlan.Settings_As_Table()
        {
            return Settings_As_Table();
        }

        public override void Write(IOfflineDUT edut)
        {
            throw new NotSupportedException();
        }

        protected override IOfflineDUT Create_Offline_DUT()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// An instance compares equal only to itself; null and other objects are never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj);
        }
    }

    //
    // backing solver for a PyFreqPlan that is a cbpro design
    //
    [Serializable]
    public abstract class PyFreqPlanSolver<TDesign, TPowerSet, TSolution> : FreqPlanSolver<TDesign, TPowerSet, TSolution, IOfflineDUT>
        where TDesign : IPySingleDeviceDesignWithPlan
        where TPowerSet : class, IEstimatedPowerSet
        where TSolution : PyFreqPlan<TDesign, TPowerSet>
    {
        public PyFreqPlanSolver(TDesign design) : base(design)
        {
        }

        /// <summary>
        /// A static field in a generic class has one copy per closed generic type, and Get_Version
        /// reports that copy.
        /// </summary>
        public static int Version = 1;

        protected override int Get_Version()
        {
            return Version;
        }

        //
        // actual call to CBPro [from abstract method]
        //
        protected override void Do_Solve()
        {
            // create a solution
            Solution = Factory.Create<TSolution>(Design);

            // Readiness is checked before the planner runs, so on this path the Python side is not
            // called for a design that is not ready.
            if (!Design.Is_Ready_To_Calculate_Plan())
            {
                throw new DesignNotReadyToCalculateFrequencyPlanException();
            }

            try
            {
                // call CBPro
                Solution.Py = Design.Py.Calc_Plan(Design.Py_Var_Map, Design.Reg_Map, PyBank.User);
            }
            catch
            {
                // Removes whatever the failed call left in the user bank; the bare throw keeps the
                // original exception and its stack trace.
                Design.Py.Clear_Plan(PyBank.User);
                throw;
            }
        }

        /// <summary>
        /// Adds no errors, so the solver's own validation never rejects a plan.
        /// </summary>
        protected override void Do_Validate(ErrorList errors)
        {
        }

        //
        // subclass me to define how a freq plan can be configured by the UI
        //  note: no properties for now
        //
        public class PyFreqPlannerConfig : FreqPlannerConfig<TDesign, PyFreqPlannerPropertyID, PyFreqPlannerPropertyOverride, PyFreqPlannerConfig>
        {
            public PyFreqPlannerConfig(TDesign design) : base(design)
            {
            }

            public PyFreqPlannerConfig()
            {
            }

            /// <summary>
            /// No planner properties are defined, so the UI has nothing to configure for these
            /// plans.
            /// </summary>
            protected override void Define_Properties()
            {
            }

            protected override FreqPlannerConfig<TDesign, PyFreqPlannerPropertyID, PyFreqPlannerPropertyOverride, PyFreqPlannerConfig> Create(TDesign design)
            {
                // Both factory overrides throw NotSupportedException, so this config cannot create
                // another config or a solver by itself.
                throw new NotSupportedException();
            }

            protected override IFreqPlanSolver Create_Solver_For_Actual_Design(TDesign design)
            {
                throw new NotSupportedException();
            }
        }
    }

    [Serializable]
    public class PyFreqPlannerPropertyOverride : FreqPlannerPropertyOverride<PyFreqPlannerPropertyID>
    {

    }
}
