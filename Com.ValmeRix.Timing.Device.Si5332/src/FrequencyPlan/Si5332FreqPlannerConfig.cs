/*
 * Supplies Si5332-specific settings to the generic frequency-planner configuration base.
 * Define_Properties registers each property as a string value with a data-type tag.
 * Update_For_All_Parts writes that same value once for each of four part IDs. Get_Default_Value
 * answers one property itself and passes every other ID to the base. The two factory overrides
 * return a new config or a new solver for a given design.
 */
using System;

using FP = Com.ValmeRix.Timing.Device.FrequencyPlan;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si5332.FrequencyPlan {
    [Serializable]
    public class Si5332FreqPlannerConfig : FP.FreqPlannerConfig<Data.Si5332Design, Si5332FreqPlannerPropertyID, Si5332FreqPlannerPropertyOverride, Si5332FreqPlannerConfig> {
        public Si5332FreqPlannerConfig(Com.ValmeRix.Timing.Device.Si5332.Data.Si5332Design design) : base(design) {
        }

        public Si5332FreqPlannerConfig() {
        }
        /// <summary>
        /// Values are given as strings in exponent form, such as "4.85e9", and tagged Int64; how
        /// those strings are parsed is left to the base Update.
        /// </summary>
        protected override void Define_Properties() {            
            #region Fpfd & Fvco
            Update_For_All_Parts(FP.FreqPlannerPropertyDataType.Int64, Si5332FreqPlannerPropertyID.Fpfd_Min, "26e6");
            Update_For_All_Parts(FP.FreqPlannerPropertyDataType.Int64, Si5332FreqPlannerPropertyID.Fpfd_Max, "55e6");
            Update_For_All_Parts(FP.FreqPlannerPropertyDataType.Int64, Si5332FreqPlannerPropertyID.Fvco_Min, "4.85e9");
            Update_For_All_Parts(FP.FreqPlannerPropertyDataType.Int64, Si5332FreqPlannerPropertyID.Fvco_Max, "5.675e9");
            #endregion Fpfd & Fvco

            // Keep this "50e6" in step with the 5e+07 that Get_Default_Value returns for the same
            // id, since both equal 50,000,000.
            Update_For_All_Parts(FP.FreqPlannerPropertyDataType.Int64, Si5332FreqPlannerPropertyID.Encap_XO_Target_Freq, "50e6");           

            Update_For_All_Parts(FP.FreqPlannerPropertyDataType.Bool, Si5332FreqPlannerPropertyID.Allow_Fout_Max, "1");
        }
        /// <summary>
        /// Each call passes a one-element part array, so the same type, id and string are recorded
        /// separately for the 12-, 6- and 8-output parts and the generic part.
        /// </summary>
        private void Update_For_All_Parts(FP.FreqPlannerPropertyDataType dt, Si5332FreqPlannerPropertyID id, string s) {
            base.Update(dt, id, s, new Com.ValmeRix.Timing.Device.Misc.PartID[] { Com.ValmeRix.Timing.Device.Misc.PartID.Si5332_12_Output });
            base.Update(dt, id, s, new Com.ValmeRix.Timing.Device.Misc.PartID[] { Com.ValmeRix.Timing.Device.Misc.PartID.Si5332_6_Output });
            base.Update(dt, id, s, new Com.ValmeRix.Timing.Device.Misc.PartID[] { Com.ValmeRix.Timing.Device.Misc.PartID.Si5332_8_Output });
            base.Update(dt, id, s, new Com.ValmeRix.Timing.Device.Misc.PartID[] { Com.ValmeRix.Timing.Device.Misc.PartID.Si5332_Generic });            
        }

        protected override GetDefaultValueResult Get_Default_Value(Si5332FreqPlannerPropertyID id) {
            if (id == Si5332FreqPlannerPropertyID.Encap_XO_Target_Freq) {
                return new GetDefaultValueResult() {
                    Handled = true,
                    Value = new Com.ValmeRix.Timing.Device.Data.ClockFrequency(Com.ValmeRix.Timing.Misc.RationalFraction.From_Double(5e+07))
                };
            }

            // Any id other than Encap_XO_Target_Freq is resolved by the base.
            return base.Get_Default_Value(id);
        }

        protected override FP.FreqPlannerConfig<Data.Si5332Design, Si5332FreqPlannerPropertyID, Si5332FreqPlannerPropertyOverride, Si5332FreqPlannerConfig> Create(Com.ValmeRix.Timing.Device.Si5332.Data.Si5332Design design) {
            return new Si5332FreqPlannerConfig(design);
        }

        protected override FP.IFreqPlanSolver Create_Solver_For_Actual_Design(Com.ValmeRix.Timing.Device.Si5332.Data.Si5332Design design) {
            return new Si5332FreqPlanSolver(design);
        }
    }
}
