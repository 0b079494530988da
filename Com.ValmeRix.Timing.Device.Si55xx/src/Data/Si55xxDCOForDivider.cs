/*
 * Holds the settings of one DCO divider in an Si55xx design and derives its labels, whether it is
 * supported, its step and range, and the outputs it affects, all from the owning design. Enable,
 * step goal and range are stored through GS/SS. Once the design has finished constructing or
 * deserializing, a change notifies every divider in DCO.Dividers and asks the design to
 * recalculate its frequency plan. Depending on the topology (triple loop, anti-PTP), some dividers
 * have a forced enable, or take their step and range from the MA divider. After a plan exists,
 * Set_From_Plan reads the actual step from the plan settings, Calc_To_Step and Calc_Range use that
 * step, and Write copies the step goal and a force bit into a PyCBProDictionary.
 */
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    [Serializable]
    public class Si55xxDCOForDivider : NotifyPropertyChanged
    {
        /// <summary>
        /// Property-store keys, used both with GS/SS and as the property names passed to
        /// NotifyPropertyChangedMulti.
        /// </summary>
        public static string Enable_Key = "Enable";
        public static string Finc_Fdec_Enable_Key = "Finc_Fdec_Enable";
        public static readonly string Step_Pct_Goal_Key = "Step_Pct_Goal";
        public static string Step_Pct_Actual_Key = "Step_Pct_Actual";
        public static string Range_Pct_Key = "Range_Pct";

        // This constructor is intended for deserialization
        public Si55xxDCOForDivider() 
        {
            // Only Finc_Fdec_Enable gets a default here; ID and the stored values come from the
            // serialized data. Design must be assigned before reading any property that
            // dereferences it.
            Finc_Fdec_Enable = true;
        }

        // Use this constructor to create a new default object
        public Si55xxDCOForDivider(Si55xxDCODividerID divider_id)
        {
            // Design is still null here, so each setter's Design?.Is_Constructing_Or_Deserializing
            // == false test is false, and the defaults below raise no notifications or plan
            // recalculation.
            ID = divider_id;
            Enable = false;
            Step_Pct_Goal = RationalFraction.OA(0.0000000001);
            Range_Pct = new RationalFraction(0.000065);
        }
        
        /// <summary>
        /// Not serialized; the owner assigns it after creation or deserialization. DCO, Topology
        /// and most getters below throw while it is null.
        /// </summary>
        [XmlIgnore]
        public Si55xxDesign Design { get; internal set; }
        public Si55xxDCOConfig DCO { get { return Design.Config.DCO; } }
        public Si55xxDCODividerID ID;

        public string Label_Long
        {
            get 
            {
                // With a PLL named P this gives the ID display text followed by " (P PLL)"; with
                // no PLL it is the display text alone.
                string result = ID.Display();
                Si55xxPLLConfig pll = Design.Meta.DCO_Divider_PLL(ID);
                if (pll != null) result += " (" + pll.User_Name + " PLL)";
                return result;
            }
        }

        public string Label_Short
        {
            get { return ID.Display(); }
        }

        public string Label_PLL
        {
            get
            {
                Si55xxPLLConfig pll = Design.Meta.DCO_Divider_PLL(ID);
                // Returns an empty string rather than null when the divider has no PLL.
                return pll != null ? pll.User_Name : "";
            }
        }

        public Si55xxOutputDividerID Output_Divider 
        { 
            get { return Si55xxUtils.Output_Divider(ID); }
        }

        public bool Has_Plan { get { return Design.Has_Plan; } }

        public bool Is_Supported
        {
            get
            {
                // M-type dividers need their PLL enabled and not in ZDB mode. ID-type dividers
                // need the Nx divider inside the PLL and no cascaded Nx on their output divider.
                // Any other ID throws.
                switch (ID)
                {
                    case Si55xxDCODividerID.MRV:
                        return PLL(Si55xxPLLID.R).Enabled && !PLL(Si55xxPLLID.R).Is_ZDB;
                    case Si55xxDCODividerID.MA:
                        return PLL(Si55xxPLLID.A).Enabled && !PLL(Si55xxPLLID.A).Is_ZDB;
                    case Si55xxDCODividerID.MB:
                        return PLL(Si55xxPLLID.B).Enabled && !PLL(Si55xxPLLID.B).Is_ZDB;
                    case Si55xxDCODividerID.IDA:
                        return PLL(Si55xxPLLID.A).Nx_Divider_Location == Si55xxNxDividerLocation.Inside 
                            && !Design.Meta.Is_Cascaded_Nx(Si55xxOutputDividerID.ID_A);
                    case Si55xxDCODividerID.IDB:
                        return PLL(Si55xxPLLID.B).Nx_Divider_Location == Si55xxNxDividerLocation.Inside
                            && !Design.Meta.Is_Cascaded_Nx(Si55xxOutputDividerID.ID_B);
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        public Si55xxTopologyConfig Topology { get { return Design.Config.Topology; } }
        /// <summary>
        /// True only when anti-PTP is enabled and the divider is MRV, MA or MB.
        /// </summary>
        public bool Is_Anti_PTP { get { return Topology.Anti_PTP_Enable && (ID == Si55xxDCODividerID.MRV || ID == Si55xxDCODividerID.MA || ID == Si55xxDCODividerID.MB); } }

        public bool Enable
        {
            // A fixed value, when present, overrides the stored setting, which is kept but
            // ignored.
            get { return Enable_Fixed_Value?.Value ?? GS<bool>(Enable_Key); }
            set
            {
                // Notification and plan recalculation happen only when SS returns true for the new
                // value.
                if (SS(Enable_Key, value)) 
                {                   
                    // Comparing to false, rather than negating, also skips the notification when
                    // Design is null.
                    if (Design?.Is_Constructing_Or_Deserializing == false) 
                    {
                        NotifyPropertyChangedMulti(DCO.Dividers, Enable_Key);
                        Design.OnFreqPlanNeedsCalc("Si55xxDCODivider Enable Changed.");
                    }
                }
            }
        }

        public FixedValue<bool> Enable_Fixed_Value
        {
            get
            {
                // In triple loop, MRV mirrors MA's Enable. MA is itself forced true under
                // anti-PTP, so in that case MRV is true as well.
                if (ID == Si55xxDCODividerID.MRV && Topology.Triple_Loop)
                {
                    // MRV divider is driven by MA divider in Triple-Loop mode
                    string reason = Topology.Anti_PTP_Enable ? We.p26_Accumulating_Frac_Divider_Must_Be_Used : "Driven by MA Divider";
                    return new FixedValue<bool>(DCO.Divider(Si55xxDCODividerID.MA).Enable, reason);
                }
                if (ID == Si55xxDCODividerID.MA && Topology.Anti_PTP_Enable)
                {
                    return new FixedValue<bool>(true, We.p26_Accumulating_Frac_Divider_Must_Be_Used);
                }
                if (ID == Si55xxDCODividerID.MB && Topology.Anti_PTP_Enable)
                {
                    return new FixedValue<bool>(true, We.p26_Divider_Must_Be_Enabled_Per_UG_DCO);
                }

                // Null means no forced value, so Enable uses the stored setting.
                return null;
            }
        }

        // Whether the divider is supported and enabled
        public bool Is_Used { get { return Is_Supported && Enable; } }

        public bool Finc_Fdec_Enable
        {            
            // Dividers in anti-PTP mode always report false; the stored value is kept for when
            // anti-PTP is turned off.
            get { return Is_Anti_PTP ? false : GS<bool>(Finc_Fdec_Enable_Key); }
            set 
            {
                bool raised = SS(Finc_Fdec_Enable_Key, value); 
            }
        }
        
        public RationalFraction Step_Pct_Goal
        {
            // When Use_MA_For_Step_Range holds, the getter returns MA's goal. The setter still
            // writes this divider's own stored value, which is then not read.
            get { return Use_MA_For_Step_Range ? DCO.Divider(Si55xxDCODividerID.MA).Step_Pct_Goal : GS<RationalFraction>(Step_Pct_Goal_Key); }
            set
            {
                if (SS(Step_Pct_Goal_Key, value))
                {                   
                    if (Design?.Is_Constructing_Or_Deserializing == false)
                    {
                        NotifyPropertyChangedMulti(DCO.Dividers, Step_Pct_Goal_Key);
                        Design.OnFreqPlanNeedsCalc("Si55xxDCODivider Step Goal Changed.");
                    }
                }
            }
        }

        public string Step_Pct_Goal_Formatted
        {
            get { return Step_Pct_Goal.F(-1); }
        }

        [NotifyPropertyChanged.QBL]
        public RationalFraction Step_Pct_Actual
        {
            get { return GS<RationalFraction>(Step_Pct_Actual_Key); }
            set { bool raised = SS(Step_Pct_Actual_Key, value); }
        }

        // Step and range follow the MA divider when it drives MRV in triple loop, or for MB in anti-PTP mode
        public bool Use_MA_For_Step_Range
        {
            get
            {
                // MRV follows MA only while MA is enabled. A disabled MA in triple loop leaves MRV
                // with its own step and range.
                if (ID == Si55xxDCODividerID.MRV && Topology.Triple_Loop && DCO.Divider(Si55xxDCODividerID.MA).Enable)
                    return true;
                return ID == Si55xxDCODividerID.MB && Topology.Anti_PTP_Enable;
            }
        }

        public RationalFraction Range_Pct
        {
            // Follows the same MA rule as Step_Pct_Goal; a value set here is stored but not
            // returned while MA is used.
            get { return Use_MA_For_Step_Range ? DCO.Divider(Si55xxDCODividerID.MA).Range_Pct : GS<RationalFraction>(Range_Pct_Key); }
            set
            {
                if (SS(Range_Pct_Key, value))
                {                    
                    if (Design?.Is_Constructing_Or_Deserializing == false)
                    {
                        NotifyPropertyChangedMulti(DCO.Dividers, Range_Pct_Key);
                        Design.OnFreqPlanNeedsCalc("Si55xxDCODivider Range Changed.");
                    }
                }
            }
        }

        public string Range_Pct_Formatted
        {
            get { return Range_Pct.F(-1); }
        }

        public Si55xxOutputConfig[] Outputs
        {
            get
            {
                // Starts from the outputs marked for inclusion in the frequency plan; both
                // branches below filter this set.
                var r =
                    Design.Config.Outputs.Items.Where(i => i.Include_In_Freq_Plan);

                // If only MA or MRV driving the DCO, only count that divider's outputs in the frequency plan
                bool triple_loop = Design.Config.Topology.Triple_Loop;
                // In triple loop, MA and MRV both take the Q_Div and ID_A outputs. Other dividers
                // take the outputs whose Divider matches this divider's Output_Divider.
                IEnumerable<Si55xxOutputConfig> outs = (ID == Si55xxDCODividerID.MA || ID ==Si55xxDCODividerID.MRV) && triple_loop
                    ? r.Where(i => i.Divider == Si55xxOutputDividerID.Q_Div || i.Divider == Si55xxOutputDividerID.ID_A) // Include Q_Div outputs or outputs clocked from MRV / IDA in triple loop mode
                    : r.Where(IsID);

                // Also include any outputs driven from the direct PLL
                if (Design.Meta.Is_PLL_DCO_Divider(ID))
                {
                    var pll_id = PLL()?.ID; // Null for Synth modes like ZDB which have no PLL
                    // Union removes duplicates by default equality, so an output matched both by
                    // PLL and by divider appears once.
                    outs = r.Where(i => i.PLL == pll_id).Union(outs);
                }
                return outs.ToArray();
            }
        }

        public string Setting_Prefix
        {
            get { return Si55xxUtils.DCO_Divider_Prefix(ID, Design); }
        }

        public double Max_Range_Pct_Error { get { return 1.0; } }
        public double Max_Range_Pct_Warning { get { return 1.0; } }

        /// <summary>
        /// The plan is read only when it exists, has no error, and this divider is used; otherwise
        /// the actual step is cleared to null.
        /// </summary>
        public void Set_From_Plan()
        {
            if (Design.Plan != null && !Design.Plan.Has_Error && Is_Used)
            {                
                string prefix = Setting_Prefix;
                var settings = Design.Plan.Py.Settings;
                ulong 
                    n = settings.Get_UInt(prefix + "_int_m"), 
                    d = settings.Get_UInt(prefix + "_FMA"),
                    a = settings.Get_UInt(prefix + "_FMB");
                // The step is the plan's _int_m value over _FMA, or over _FMB for MB in anti-PTP
                // mode. For example, n = 3 and d = 1000000 give 3/1000000.
                Step_Pct_Actual = ID == Si55xxDCODividerID.MB && Topology.Anti_PTP_Enable 
                    ? new RationalFraction(n, a) 
                    : new RationalFraction(n, d);                          
            }
            else
                Step_Pct_Actual = null;
        }

        /// <summary>
        /// Checks Enable rather than Is_Used, so an enabled but unsupported divider still computes.
        /// </summary>
        public Si55xxDCOSteppedValue Calc_To_Step(Si55xxOutputConfig output, BigInteger step_count)
        {
            if (!Enable) throw new Exception(We.p26_Message_Divider_Not_Enabled);
            var sv = new Si55xxDCOSteppedValue
            {
                Base_Frequency = output.Frequency,
                Step_Count = step_count,
            };
            // Each step moves the base frequency by the fraction Step_Pct_Actual of it, so a null
            // Step_Pct_Actual cannot be computed here; the call needs
            // a plan read by Set_From_Plan first.
            sv.New_Frequency = sv.Base_Frequency * (RationalFraction.OA(1) + RationalFraction.OA(step_count) * Step_Pct_Actual);
            return sv;
        }

        public Si55xxDCOSteppedRange Calc_Range(Si55xxOutputConfig output)
        {
            if (!Enable) throw new Exception(We.p26_Message_Divider_Not_Enabled);
            // The step count is rounded up so the range is fully covered. A range of 0.000065 with
            // a step of 0.00001 gives 6.5, which becomes 7, so Min is at −7 steps and Max at +7. A
            // zero step gives 0 steps, so Min and Max both equal the base frequency.
            BigInteger steps =  Step_Pct_Actual == RationalFraction.OA(0)
                ? (BigInteger)0 
                : (BigInteger)(Range_Pct / Step_Pct_Actual).CeilingResult();
            return new Si55xxDCOSteppedRange
            {
                Min = Calc_To_Step(output, -steps),
                Max = Calc_To_Step(output, steps)
            };
        }

        public void Write(PyCBProDictionary vars)
        {
            // The step-size goal is written only for a used divider, keyed by its setting prefix.
            if (Is_Used)            
                vars.Set("dco_divider_step_size_" + Setting_Prefix, Step_Pct_Goal);
            // The force bit is set whenever the divider is unused or finc/fdec is disabled, which
            // includes every anti-PTP divider, since Finc_Fdec_Enable is false for them.
            vars.Set_Bit("force_" + ID.ToString() + "_finc_fdec_zero", !Is_Used || !Finc_Fdec_Enable);
        }

        /// <summary>
        /// Returns the PLL behind this divider's output divider; the Outputs getter treats the
        /// result as possibly null.
        /// </summary>
        public Si55xxPLLConfig PLL()
        {
            return Design.Meta.Output_Divider_PLL(Output_Divider);
        }

        /// <summary>
        /// Indexes the configured PLLs by ID. It is used by Is_Supported and is unrelated to the
        /// public PLL() overload.
        /// </summary>
        private Si55xxPLLConfig PLL(Si55xxPLLID id) { return Design.Config.PLLs[id]; }
        /// <summary>
        /// Filter used by Outputs for the dividers that are not covered by the triple-loop case.
        /// </summary>
        private bool IsID(Si55xxOutputConfig i) { return i.Divider == Output_Divider; }
    }
}
