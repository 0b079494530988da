/*
 * Answers capability and limit questions for the current Si538x design, drawing on Design (part,
 * architecture, variant, die revision, generation) and Config. PLL checks are layered:
 * Is_PLL_Available handles index and part rules, Is_PLL_Feature_Available starts from it and
 * switches per feature, and the input/output assignability and free-run methods build on that
 * switch. Some feature cases call the switch again for other features. PLL lists are filtered from
 * Config.PLLs and turned into A.MultiLineText name lists for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Core.IO;
using Com.ValmeRix.Timing.Core.ComplexData;
using Com.ValmeRix.Timing.Core.SimpleData;
using Com.ValmeRix.Timing.Core.ClockFabricator;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.PartSpecific;
using Com.ValmeRix.Timing.Device.Si538x.PartSpecific.Presets;
using Com.ValmeRix.Timing.Device.Si538x.NVM;
using Si538xGen = Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xGenerationID;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{

    public partial class Si538xDesignMeta : DesignMeta<Si538xDesign, Si538xConfig, ISi538xRefOrInputConfig, Si538xClockOutputConfig, Si538xPLLID, DummyDesignProfiles>
    {
        public double Max_Fout_No_Overrides
        {
            get
            {
                // A fresh design is built from the same Part_ID and Device_Revision, so the
                // current Config's output settings do not affect the result. LINQ Max throws if
                // the new design has no outputs.
                Si538xDesign d = new Si538xDesign(Design.Part_ID);
                d.Device_Revision = Design.Device_Revision;
                return d.Config.Outputs.Items.Max(oc => oc.Fout_Max_Total);
            }
        }
		/// <summary>
		/// H parts get 100; Si5380 and Si5381 get 480E3 (480 kHz); every other architecture also
		/// gets 100.
		/// </summary>
		public double Min_Standard_Fout { get {
			if(Is_H_Part) return 100d;
			if(Design.Arch_ID == Si538xArchID.Si5380 || Design.Arch_ID == Si538xArchID.Si5381) return 480E3;	//Support lower on 5383 and 5387
			return 100;
		}}

        /// <summary>
        /// True as soon as any output's Fout_Max_Total exceeds 325000000 (325 MHz); an empty output
        /// list gives false.
        /// </summary>
        public bool Supports_Output_Frequency_Requiring_High_Speed_Diff { get { return Config.Outputs.Items.Any(oc => oc.Fout_Max_Total > 325000000); } }
        /// <summary>
        /// Non-firmware designs get None. The Si5388 variant has its own processor. Other variants
        /// choose by die revision: above A2 gives 513_8C, while A2 or lower gives 513_8B.
        /// </summary>
        public ProcessorID Firmware_Processor { get
        {
            if (!Is_Firmware_Based)
            {
                return ProcessorID.None;
            }
            else
            {
                if(Design.Variant_ID == Si538xVariantID.Si5388)
                {
                    return ProcessorID.ValmeRix5388;
                }
                else
                {
                    if (Design.Die_Revision_For_Write > Si538xDieRevision.A2) return ProcessorID.ValmeRix513_8C;
                    else return ProcessorID.ValmeRix513_8B;
                }
            }
                
        } }
        /// <summary>
        /// Designs without an Si5388 section always have the sequence; with one, only Generic mode
        /// has it.
        /// </summary>
        public override bool Has_Register_Export_Pre_Post_Write_Sequence
        {
            get
            {
                if (Design.Si5388 == null)
                {
                    return true;
                }
                else
                {
                    return Design.Config.Si5388.Mode == Si5388ModeID.Generic;
                }
            }
        }
        /// <summary>
        /// The base class can veto. From generation C on, PiCal inner loop calibration also
        /// disables the optimizer; earlier generations ignore the calibration setting.
        /// </summary>
        public override bool Supports_Crosstalk_Optimizer
        {
            get
            {
                if (!base.Supports_Crosstalk_Optimizer) return false;
                if (Design.Gen >= Si538xGen.C)
                {
                    if (Inner_Loop_Cal == InnerLoopCalibration.PiCal) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Every part except Si5398 supports a design ID.
        /// </summary>
        public override bool Supports_Design_ID { get { return Design.Part_ID != PartID.Si5398; } }
        public bool Supports_I2C { get { return true; } }
        /// <summary>
        /// A new array is built on each call, so a caller changing it does not affect later
        /// callers.
        /// </summary>
        public double[] Valid_P_Like_Grade_HCSL_Frequencies { get { return new double[] { 25000000.0, 50000000.0, 100000000.0, 125000000.0, 200000000.0 }; } }

        #region PLL

        /// <summary>
        /// The two where clauses are independent. configurable_only keeps only Is_Configurable
        /// PLLs, and include_free_run=false keeps only Is_Used ones. For example, (false, true)
        /// returns every PLL. The query is lazy and reads Config.PLLs when enumerated.
        /// </summary>
        public IEnumerable<Si538xPLLConfig> Assigned_PLLs(bool configurable_only, bool include_free_run = false)
		{
            return from pll in Config.PLLs where configurable_only ? pll.Is_Configurable : true where include_free_run ? true : pll.Is_Used select pll;
        }
        public A.MultiLineText Assigned_PLL_Names()
        {
            // Only configurable PLLs that are in use are named.
            return new A.MultiLineText(from pll in Assigned_PLLs(true) select pll.Name);
        }

        /// <summary>
        /// Starts from the PLLs assigned to inputs and removes each PLL that drives an output
        /// included in the frequency plan. What remains has an input but no planned output.
        /// List.Remove does nothing for a PLL not in the list, so outputs on unassigned PLLs or
        /// repeated PLLs are harmless.
        /// </summary>
        public List<Si538xPLLConfig> PLLs_Needing_Assignment_To_Output()
        {
            List<Si538xPLLConfig> ret = Config.PLLs.Assigned_To_Inputs().ToList();
            foreach (var o in Config.Outputs)
            {
                if (o.Include_In_Freq_Plan)
                {
                    Si538xPLLConfig pll = o.PLL_Config;
                    ret.Remove(pll);
                }
            }
            return ret;
        }

        public A.MultiLineText PLL_Names_Needing_Assignment_To_Output()
        {
            List<Si538xPLLConfig> l = PLLs_Needing_Assignment_To_Output();
            return new A.MultiLineText(from pll in l select pll.Name);
        }
        #endregion

        #region PLL Features

        public string PLL_User_Name(int pll_i)
        {
            // Indexes Config.PLLs directly, with no range check.
            return Design.Config.PLLs[pll_i].User_Name;
        }
        public string PLL_Name(int pll_i)
        {
            return Design.Config.PLLs[pll_i].Name;
        }

        public bool Is_PLL_Used(int pll_i)
        {
            // Indexes past the end of Config.PLLs give false instead of indexing the list.
            if (pll_i >= Config.PLLs.Count) return false;
            return Config.PLLs[pll_i].Is_Used;
        }

        /// <summary>
        /// Si5341 variants always give false. With a single available PLL, only B's index counts,
        /// so the lone PLL is reported at B's position. Otherwise the plain index rules apply.
        /// </summary>
        public bool Is_PLL_Hardware_Available(int real_pll_i)
        {
            if (Design.Variant_ID == Si538xVariantID.Si5341) return false; //Si5341 only has one PLL
            if (Num_PLLs_Avail == 1)
            {
                return real_pll_i == (int)Si538xPLLID.B;
            }
            return Is_PLL_Available(real_pll_i);
        }
        /// <summary>
        /// Si5338T drops index 2, and Si5338T_Z drops 0 and 2. Every other part accepts any index
        /// below Num_PLLs_Avail. For example, Si5338T_Z with four PLLs allows only 1 and 3.
        /// </summary>
        public bool Is_PLL_Available(int pll_i)
        {
            if (pll_i == 2 && Design.Part_ID == PartID.Si5338T) return false;//T doesn't have full data
            if ((pll_i == 0 || pll_i == 2) && Design.Part_ID == PartID.Si5338T_Z) return false;//A and C doesn't have full in/out data
            return pll_i < Num_PLLs_Avail;
        }
        public bool Is_PLL_Feature_Available(Si538xPLLFeature feature, int pll_i)
        {
            // Availability is checked first, so the later Config.PLLs[pll_i] index in this method
            // stays within available PLLs.
            if (!Is_PLL_Available(pll_i)) return false;
            bool is_5348_pllba = Design.Arch_ID == Si538xArchID.Si5348 && pll_i == 1;//PLLB
            bool is_5381_pllb = Design.Arch_ID == Si538xArchID.Si5381 && pll_i == 1;//PLLB
            // Enabling free run on a PLL counts as four-body, which turns off its Bandwidth, LOL
            // and Holdover, and through those HoldoverBandwidth.
            bool is_4_body = Design.Arch_ID == Si538xArchID.Si5341 || Design.Config.PLLs[pll_i].Free_Run_Enable;
            switch (feature)
            {
                case Si538xPLLFeature.Bandwidth:
                    return !is_4_body ;//doesn't have bandwidth, loop, loss-time; 4 body doesn't have loop
                case Si538xPLLFeature.InputClockAssignment://including outputs' mux, which need biased control
                    if (is_5348_pllba) return false;
                    else
                    {
                        //PLL_B could only use input clock in DCO MB option is set for firmware based; It couldn't be used to tune (bias) PLLA
                        if(Is_DSPLLB_DCO_MB_Mode_Enabled && pll_i!= (int)Si538xPLLID.B)
                        {
                            return false;
                        }
                        else
                            return true;
                    }
                case Si538xPLLFeature.OutputClockAssignment:
                    return !is_5348_pllba;
                case Si538xPLLFeature.FreeRun:
                    // && binds tighter than ||, so the Si5349 variant always gets free run; other
                    // parts need both the 5381 and 5348 PLLB flags false.
                    return !is_5381_pllb && !is_5348_pllba || Design.Variant_ID == Si538xVariantID.Si5349;
                case Si538xPLLFeature.LOL:
                    return !is_4_body;
                case Si538xPLLFeature.Holdover:
                    return !is_5348_pllba && !is_4_body;
                case Si538xPLLFeature.HoldoverBandwidth:
                    // Requires both Bandwidth and Holdover, found by calling this method again,
                    // and die revision A0 or later.
                    return Is_PLL_Feature_Available(Si538xPLLFeature.Bandwidth, pll_i) && Is_PLL_Feature_Available(Si538xPLLFeature.Holdover, pll_i)
                        && Design.Die_Revision_For_Write >= Si538xDieRevision.A0;
                case Si538xPLLFeature.DCO:
                    return Is_DCO_Configurable(pll_i);
                case Si538xPLLFeature.FOTF:
                    return Supports_FOTF_Tool(pll_i);
                case Si538xPLLFeature.IODelay:
                    return Design.Arch_ID == Si538xArchID.Si5347;
                case Si538xPLLFeature.HitlessSwitching:
                    return Design.Config.PLLs[pll_i].Supports_Hitless_Switching;
                case Si538xPLLFeature.HitlessSwitchingHelper:
                    return Is_PLL_Feature_Available(Si538xPLLFeature.HitlessSwitching, pll_i) && !is_5348_pllba;
                case Si538xPLLFeature.FineHitlessSwitching:
                    return Design.Config.PLLs[pll_i].Supports_Fine_Hitless_Switching;
                case Si538xPLLFeature.PinBasedInputSelect:
                    // Allowed for PLL B on parts with input select pins, or for any index when
                    // only one PLL is available.
                    return (Design.Part.Has_Input_Select_Pins && pll_i == (int)Si538xPLLID.B)
                        || Num_PLLs_Avail == 1;
                case Si538xPLLFeature.OutputFrequency_GTE_50Megahertz:
                case Si538xPLLFeature.Xaxb_or_XTAL:
                    // Which parts carry it is chip data the code does not hold: none is declared.
                    return false;
                default:
                    // Any feature not listed throws instead of defaulting to false, so a new enum
                    // value needs a case here.
                    throw new Exception("Unknown pll feature " + feature + "to check");
            }
        }

        /// <summary>
        /// There are more restrictions than just this specific function. 
        /// There are other restrictions such as 1 to 1 relationship of register before the primary DSPLL for Si539x... and hitless switching related things
        /// It doesn't make sense to change code everywhere and include those specific issues here
        /// PLL class wll have to deal with those issues, not sure GUI will
        /// </summary>
        public bool Is_PLL_Assignable_To_Input(int pll_i, int clock_i)//clock_i is just for Si5348
        {
            // On Si5348, PLL B never takes inputs. Other PLLs except D reject clock indices 3 and
            // 4, while D accepts any clock index. All architectures then need an in-range index
            // and InputClockAssignment.
            if (Design.Arch_ID == Si538xArchID.Si5348)
            {
                if (pll_i == (int)Si538xPLLID.B) return false; //if pll_i == 1, regardless of shutter function
                if (pll_i != (int)Si538xPLLID.D)//if pll_i != 3, then it could be existing PLL, thus check more stuffs
                {
                    if((clock_i == 3 || clock_i == 4))//CLK2 and CLK3 not avail in this device
                        return false;
                }
            }
            if (pll_i < Num_PLLs_Avail)
            {
                return Is_PLL_Feature_Available(Si538xPLLFeature.InputClockAssignment, pll_i);
            }
            else return false;
        }

        public bool Is_PLL_Assignable_To_Output(int pll_i, int clock_i)//clock_i is just for Si5348
        {
            // The result depends only on the index range and the OutputClockAssignment feature.
            if (pll_i < Num_PLLs_Avail)
            {
                return Is_PLL_Feature_Available(Si538xPLLFeature.OutputClockAssignment, pll_i);
            }
            else return false;
        }
        public bool Is_Free_Run_PLL(int pll_i)
        {
            // The count guard keeps the Config.PLLs index on the last line in range. A PLL counts
            // as free-run only if the feature exists and free run is enabled.
            if (pll_i >= Design.Config.PLLs.Count) return false;
            if (!Is_PLL_Feature_Available(Si538xPLLFeature.FreeRun, pll_i)) return false;
            return Design.Config.PLLs[pll_i].Free_Run_Enable;
        }

        /// <summary>
        /// Very specific and lonely function
        /// </summary>
        public bool Has_Free_Run_Only_PLLB()
        {
            // With one PLL, B's index does not name a separate PLL, so the general check is used;
            // otherwise only PLL B is tested.
            if (Num_PLLs_Avail == 1)
                return Has_Free_Run_Only_PLL();
            return Is_Free_Run_PLL((int)Si538xPLLID.B);
        }

        /// <summary>
        /// Very specific and lonely function
        /// </summary>
        public bool Has_Free_Run_Only_PLL()
        {
            // When XA/XB can carry an input clock, a non-None XA/XB mode gives true only if no
            // input clock is enabled, and mode None gives false. Parts without that support give
            // true if any PLL has free run enabled.
            if (Supports_Input_Clock_On_XAXB)
            {
                if (Design.Config.XA_XB.Mode != Si538xXAXBConfig.ModeID.None)
                    return Design.Config.Inputs.Num_Enabled == 0; //enabled is when clock enable and freq plan is enabled on this clock, free run doesn't count
                else
                    return false;
            }
            else return Config.PLLs.Count(pll => pll.Free_Run_Enable) > 0;
        }
        #endregion
    }
}
