/*
 * Holds the topology settings of a Si55xx design: single or dual reference, the dual-reference
 * sub-mode, a chosen topology mode and the anti-PTP switch. Values are kept through SLZ/TLZ under
 * the static keys, and setters mostly act only when TLZ reports a change and the design is not
 * constructing or deserializing. Reference_Mode is derived from Dual_Reference and
 * Dual_Reference_Mode; its setter writes both back and then reacts to the net change. Changes can
 * adjust PLL clock switch modes, clear input assignments of disabled PLLs and ask the design to
 * recalculate its frequency plan.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan.Algorithms.LegacyDCO;
using Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan.Algorithms.LegacyDCO.FLExports;
using Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan.Algorithms.LegacyDCO.PLLExports;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Misc;
using FlexCel.Render;
using FlexCel.Report;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    #region Items
    /// <summary>
    /// Describes one selectable topology, matched against Mode_ID by Mode.
    /// </summary>
    public class Si55xxTopologyMode
    {
        public Si55xxTopologyModeID ID; //custom is rejected
        public bool Dual_Reference;
        public string Caption;
        public string[] Applications; //overview xlsx worksheets
    }

    [Serializable]
    public class Si55xxTopologyConfig : Si55xxNotifyPropertyChanged, IDesignCheck, PyCBProEngine.IDefineConfig
    {

        /// <summary>
        /// Storage keys passed to SLZ and TLZ for each persisted property.
        /// </summary>
        public static string Dual_Reference_Key = "Dual_Reference",
            Dual_Reference_Mode_Key = "Dual_Reference_Mode",
            Mode_Key = "Mode",
            Anti_PTP_Enable_Key = "Anti_PTP_Enable";

        public Si55xxTopologyConfig()
            : base()
        {
            // With this default, setting only Dual_Reference to true makes Reference_Mode
            // DualReferenceJA, and so Triple_Loop true.
            Dual_Reference_Mode = Si55xxDualReferenceModeID.JitterAttenuator;
        }

        public Si55xxTopologyConfig(Si55xxDesign design)
            : base(design)
        {
            Dual_Reference_Mode = Si55xxDualReferenceModeID.JitterAttenuator;
        }
        #region Data + Validation Items
        //store bool? for exporting reasons
        public bool? Dual_Reference
        {
            get { return SLZ<bool?>(Dual_Reference_Key); }
            // If a predefined (non-Custom) mode is set, it is cleared to null and the method
            // returns, leaving the recalculation to the Mode_ID setter. A null Design makes the
            // null-conditional test yield null rather than false, so nothing beyond TLZ runs.
            set { Si55xxUtils.Run_Without_Resetting_Unadjustables(Design, () => { if (TLZ(Dual_Reference_Key, value)) { if (Design?.Is_Constructing_Or_Deserializing == false) { if (Mode_ID != null && Mode_ID != Si55xxTopologyModeID.Custom) { Mode_ID = null; return; } Design.OnFreqPlanNeedsCalc(); } } }); }
        }
        public bool Triple_Loop
        {
            get { return Reference_Mode == Si55xxReferenceModeID.DualReferenceJA; }
        }
        public Si55xxDualReferenceModeID Dual_Reference_Mode
        {
            get { return SLZ<Si55xxDualReferenceModeID>(Dual_Reference_Mode_Key); }
            // Unlike the other setters, this one never requests a frequency plan recalculation
            // itself.
            set { Si55xxUtils.Run_Without_Resetting_Unadjustables(Design, () => { TLZ(Dual_Reference_Mode_Key, value); }); }
        }
        public string Triple_Loop_Label
        {
            get { return "{$(AND(Content(\"Dual_Reference\"); Dual_Reference); \"{\\i{t\\prime}}\"; \"{\\i{t}}\")}"; }
        }
        public Si55xxTopologyModeID? Mode_ID
        {
            get { return SLZ<Si55xxTopologyModeID?>(Mode_Key); }
            // A recalculation is requested only when the stored value changed and Design exists
            // outside construction or deserialization.
            set { if (TLZ(Mode_Key, value) && Design?.Is_Constructing_Or_Deserializing == false) Design.OnFreqPlanNeedsCalc(); }
        }
        [XmlIgnore]
        public Si55xxReferenceModeID? Reference_Mode
        {
            get
            {
                //cannot do this on one line, as the bool? is not flipping Satisfied or Not_Used...

                if (Dual_Reference == null) { return null; }
                // Example: Dual_Reference true and Dual_Reference_Mode ClockGenerator give
                // DualReferenceCG, so Triple_Loop is false.
                if (Dual_Reference == false) { return Si55xxReferenceModeID.Single; }

                switch (Dual_Reference_Mode)
                {
                    case Si55xxDualReferenceModeID.JitterAttenuator: return Si55xxReferenceModeID.DualReferenceJA;
                    case Si55xxDualReferenceModeID.ClockGenerator: return Si55xxReferenceModeID.DualReferenceCG;
                    // Any other sub-mode value throws instead of mapping to a reference mode.
                    default: throw new NotSupportedException();
                }
            }
            set
            {
                // The value before any write is captured so that the net change can be detected
                // once both backing properties are updated.
                Si55xxReferenceModeID? v_prev = Reference_Mode;

                if (value == null) { Dual_Reference = null; }
                else
                {
                    switch ((Si55xxReferenceModeID)value)
                    {
                        //true is needed to generate the error which can 
                        //lock these options on the page
                        //even if nothing was previously selected
                        case Si55xxReferenceModeID.Single: Dual_Reference = false; break;
                        // Dual_Reference is written before the sub-mode, so its setter may already
                        // have reset Mode_ID.
                        case Si55xxReferenceModeID.DualReferenceJA:
                            Dual_Reference = true;
                            Dual_Reference_Mode = Si55xxDualReferenceModeID.JitterAttenuator;
                            break;
                        case Si55xxReferenceModeID.DualReferenceCG:
                            Dual_Reference = true;
                            Dual_Reference_Mode = Si55xxDualReferenceModeID.ClockGenerator;
                            break;
                        default: throw new NotSupportedException();
                    }
                }

                // Setting the same mode again raises no notification and requests no
                // recalculation.
                if (v_prev != Reference_Mode)
                {
                    OnPropertyChanged(nameof(Reference_Mode));
                    if (Triple_Loop)
                    {
                        // Entering the triple loop forces PLL R into phase buildout.
                        Design.Config.PLLs[Si55xxPLLID.R].Clock_Switch_Mode = Si55xxClockSwitchMode.PhaseBuildout;
                    }
                    Design.OnFreqPlanNeedsCalc();
                }
            }
        }
        /// <summary>
        /// Null when Mode_ID is null or no global topology mode carries that ID.
        /// </summary>
        public Si55xxTopologyMode Mode { get { return Si55xxGlobals.Topology_Modes.FirstOrDefault(mode => (mode.ID == Mode_ID)); } }
        /// <summary>
        /// Valid only if Anti_PTP_Supported returns true. Else false is returned.
        /// </summary>
        public bool Anti_PTP_Enable
        {
            // The stored flag is kept when support is lost, so it returns if the triple loop is
            // restored.
            get { return Anti_PTP_Supported ? SLZ<bool>(Anti_PTP_Enable_Key) : false; }
            // Only enabling, not disabling, forces PLL A into phase buildout. The recalculation
            // request sits outside the change test, so it runs on every assignment.
            set { Si55xxUtils.Run_Without_Resetting_Unadjustables(Design, () => { if (TLZ(Anti_PTP_Enable_Key, value)) { if (value) { if (Design?.Is_Constructing_Or_Deserializing == false) Design.Config.PLLs[Si55xxPLLID.A].Clock_Switch_Mode = Si55xxClockSwitchMode.PhaseBuildout; } } Design?.OnFreqPlanNeedsCalc(); }); }
        }
        /// <summary>
        /// Anti_PTP supported only if there is a triple loop (dual reference, JA mode)
        /// </summary>
        public bool Anti_PTP_Supported
        {
            // Reads the topology held by Design.Config rather than this instance, and gives false
            // when Design is null.
            get { return Design?.Config.Topology.Triple_Loop == true; }
        }
        public DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            var result = new DesignCheckResult();
            // With ignore_incomplete_data_entry set, the result is always empty.
            if (!ignore_incomplete_data_entry)
            {
                //requires mode before writing to a file...
                if (Dual_Reference == null) { result.Add_Error(PlanCalc.Dual_Reference, "Incomplete for outputs!\nPing / double-click [Topology] -> [Dual Reference] for details."); }
            }
            return result;
        }


        #endregion
        #region IDefineConfig implementation
        //for newer overaching solvers
        public void Write(PyCBProDictionary vars)
        {
            // Anti_PTP is written through the getter, so it is false whenever the triple loop is
            // absent.
            vars.Set("Triple_Loop", Triple_Loop);
            vars.Set("Anti_PTP", Anti_PTP_Enable);
        }
        #endregion

        #region Internal
        internal void VY(Si55xxDesign design)
        {
            Design = design;
            // A missing mode falls back to Custom, which Dual_Reference changes never clear.
            if (Mode_ID == null) { Mode_ID = Si55xxTopologyModeID.Custom; }
        }

        #endregion
        #region NotifyPropertyChanged

        public override void OnPropertyChanged(string property)
        {
            base.OnPropertyChanged(property);
            // For every property change after construction, each input of every disabled PLL is
            // marked unassigned.
            if (Design?.Is_Constructing_Or_Deserializing == false)
            {
                foreach (var pll in Design.Config.PLLs.Values.Where(p => !p.Enabled))
                {
                    foreach (var input in pll.Inputs.Values)
                    {
                        input.Assigned = false;
                    }
                }
            }
        }
        #endregion
    }
    #endregion
}
