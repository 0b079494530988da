/*
 * Holds the top-level configuration of an Si55xx design as a set of sub-configurations, each
 * stored in the base class's keyed property store under a string key. The design-bound constructor
 * points the design back at this config and creates every sub-configuration; the parameterless one
 * only sets the default package. Check gathers results from every sub-configuration that can check
 * itself, then adds design-wide checks on PLL input and output assignment, divider sharing, ZDB
 * loops, SYSCLK/1PPS outputs and dual reference. Write sends each sub-configuration's definitions
 * to the frequency plan dictionary, then adds output group bit masks and clock-type index lists. A
 * real Package change after construction rebuilds the input list, resets max frequencies and asks
 * the design to recalculate the plan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Core.Device;
using Com.ValmeRix.Timing.Core.Device.Optional;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data {
   [Serializable]
   public class Si55xxConfig : DesignConfig<Si55xxDesign, Si55xxDesignClockInputConfigList, Si55xxDesignClockOutputConfigList> {
      /// <summary>Default constructor for the file format</summary>
      public Si55xxConfig() {
         // Runs while Design is still null, so the Package setter's guard evaluates to false and
         // nothing is rebuilt or recalculated.
         Initialize_Default_Menu_Options();
      }
      public Si55xxConfig(Si55xxDesign design) : base(design) {
         Initialize_Default_Menu_Options();
         // The design is pointed at this instance before the sub-configurations are built, so any
         // of them that reach the config through the design during construction find this object.
         design.Config = this;
         Topology = new Si55xxTopologyConfig(design);
         Reference = new Si55xxReferenceConfig(design);
         Inputs = new Si55xxDesignClockInputConfigList(design);
         Output_Groups = new Si55xxOutputGroupDictionary(design);
         Outputs = new Si55xxDesignClockOutputConfigList(design);
         PLLs = new Si55xxPLLConfigDictionary(design);
         this.Misc = new Si55xxMiscConfig(design);
         Host = new Si55xxHostInterfaceConfig(design);
         FW = new Si55xxFirmwareConfig(design);
         Phase_Delay = new Si55xxPhaseDelayConfig(design);
         DCO = new Si55xxDCOConfig(design);
         GPIO = new Si55xxGPIOConfig(design);
         PHRD = new Si55xxPHRDConfig(design);
      }
      /// <summary>
      /// Only some keys are initialized here; the properties for Package, Topology, Output_Groups,
      /// PHRD, Host, GPIO and FW pass string literals to the store instead of these fields.
      /// </summary>
      public static readonly string Reference_Key = "Reference";
      public static string Package_Key;
      public static readonly string PLLs_Key = "PLLs";
      public static string Topology_Key;
      public static string Output_Groups_Key;
      public static readonly string Phase_Delay_Key = "Phase_Delay";
      public static readonly string DCO_Key = "DCO";
      public static string PHRD_Key;
      public static readonly string Misc_Key = "Misc";
      public static string Host_Key;
      public static string GPIO_Key;
      public static string FW_Key;
      /// <summary>
      /// Each sub-configuration property reads and writes the keyed store under its key; only the
      /// Package setter acts on the bool that Set_Property returns.
      /// </summary>
      public Si55xxReferenceConfig Reference {
         get { return Get_Property<Si55xxReferenceConfig>(Reference_Key); }
         set { bool success = Set_Property(Reference_Key, value); }
      }
      /// <summary>The config view's external-reference choice (a plain setting, not saved: nothing in the plan reads it).</summary>
      [System.Xml.Serialization.XmlIgnore]
      public object Ext_REF_Freq_Hz { get; set; }

      public Si55xxPackageID Package {
         get { return Get_Property<Si55xxPackageID>("Package"); }
         set {
            if (Set_Property("Package", value)) {
               // If Design is null, the negated null-conditional gives null and '?? false' turns
               // it into false. The block therefore runs only when Set_Property reports success, a
               // design is attached, and that design is neither constructing nor deserializing.
               if (!Design?.Is_Constructing_Or_Deserializing ?? false) {
                  // Inputs are rebuilt and max frequencies reset before the recalculation request,
                  // so the recalculation sees the state for the new package.
                  Initialize_Property_Defaults();
                  Initialize_Frequency_Plan_Max_Frequencies();
                  Design.OnFreqPlanNeedsCalc(nameof(Package));
               }
            }
         }
      }
      public Si55xxPLLConfigDictionary PLLs {
         get { return Get_Property<Si55xxPLLConfigDictionary>(PLLs_Key); }
         set { Set_Property(PLLs_Key, value); }
      }
      public Si55xxTopologyConfig Topology {
         get { return Get_Property<Si55xxTopologyConfig>("Topology"); }
         set { bool success = Set_Property("Topology", value); }
      }
      public Si55xxOutputGroupDictionary Output_Groups {
         get { return Get_Property<Si55xxOutputGroupDictionary>("Output_Groups"); }
         set { Set_Property("Output_Groups", value); }
      }
      public Si55xxPhaseDelayConfig Phase_Delay {
         get { return Get_Property<Si55xxPhaseDelayConfig>(Phase_Delay_Key); }
         set { bool success = Set_Property(Phase_Delay_Key, value); }
      }
      public Si55xxDCOConfig DCO {
         get { return Get_Property<Si55xxDCOConfig>(DCO_Key); }
         set { Set_Property(DCO_Key, value); }
      }
      public Si55xxPHRDConfig PHRD {
         get { return Get_Property<Si55xxPHRDConfig>("PHRD"); }
         set { bool success = Set_Property("PHRD", value); }
      }
      public Si55xxMiscConfig Misc {
         get { return Get_Property<Si55xxMiscConfig>(Misc_Key); }
         set { Set_Property(Misc_Key, value); }
      }
      public Si55xxHostInterfaceConfig Host {
         get { return Get_Property<Si55xxHostInterfaceConfig>("Host"); }
         set { bool success = Set_Property("Host", value); }
      }
      public Si55xxGPIOConfig GPIO {
         get { return Get_Property<Si55xxGPIOConfig>("GPIO"); }
         set { bool success = Set_Property("GPIO", value); }
      }
      public Si55xxFirmwareConfig FW {
         get { return Get_Property<Si55xxFirmwareConfig>("FW"); }
         set { bool success = Set_Property("FW", value); }
      }
      public IEnumerable<Si55xxInputConfig> Inputs_Big_Test {
         get {
            for (int I = 0; I < 3; ++I) {
               foreach (Si55xxInputConfig input in Inputs) {
                  yield return input;
               }
            }
         }
      }
      /// <summary>Checks whether this configuration is valid</summary>
      /// <returns>result of checking the general validity of this design config</returns>
      public override DesignCheckResult Check(Boolean ignore_incomplete_data_entry) {
         //Check device config:
         DesignCheckResult result = new DesignCheckResult();
         // Designs flagged Is_FOTF_Franken_Design get an empty result, which skips the
         // sub-configuration checks as well.
         if (Design.Is_FOTF_Franken_Design) return result;

         // Only sub-configurations that implement IDesignCheck are checked here, in the fixed
         // order given by Data_Properties.
         result.Add_Range( ignore_incomplete_data_entry, Data_Properties<IDesignCheck>() );
         //PLLs with inputs & identification:
         List<Si55xxPLLID> plls_checked = new List<Si55xxPLLID>(); //Hold checked PLLs to avoid double-checking below
         if (!ignore_incomplete_data_entry) {
            if (!Design.Meta.Assigned_Inputs(Si55xxPLLID.R, true).Any()) {
               DesignCheckIssue issue = result.Add_Error(PlanCalc.Exact, "Design includes no assigned inputs for PLL R");
               plls_checked.Add(Si55xxPLLID.R);
            }
         }
         // PLL A must have assigned inputs only when the topology is triple-loop; the error text
         // ends with the lowercased triple-loop label.
         if (!ignore_incomplete_data_entry && Topology.Triple_Loop) {
            if (!Design.Meta.Assigned_Inputs(Si55xxPLLID.A, true).Any()) {
               result.Add_Error(PlanCalc.Exact, "Design includes no assigned inputs for PLL A " + Topology.Triple_Loop_Label.ToLower());
               plls_checked.Add(Si55xxPLLID.A);
            }
         }
         if (!ignore_incomplete_data_entry) {
            foreach (Si55xxPLLConfig pll in Design.Config.PLLs.Values) {
               if (!plls_checked.Contains(pll.ID)) {
                  // Reports a PLL for which Assigned_Inputs(true) finds entries but
                  // Assigned_Inputs(false) finds none. The output check below follows the same
                  // pattern and runs for every PLL, including R and A.
                  if (pll.Assigned_Inputs(true).Any()) {
                     if (!pll.Assigned_Inputs(false).Any()) {
                        result.Add_Error(PlanCalc.Exact, "Design includes timing inputs clocked by PLL {0} but includes no assigned inputs for that PLL", pll.User_Name);
                     }
                  }
               }
               if (pll.Assigned_Outputs(true).Any()) {
                  if (!pll.Assigned_Outputs(false).Any()) {
                     result.Add_Error(PlanCalc.Exact, "Design includes timing outputs clocked by PLL {0} but includes no assigned outputs for that PLL", pll.User_Name);
                  }
               }
            }
         }
         //Number of needed output dividers:
         IEnumerable<string> sharing = from div in Design.Meta.Dividers_Needing_Assignment_To_Output() select Si55xxUtils.Long_Label(div);
         if (!ignore_incomplete_data_entry) {
            if (sharing.Any()) {
               DesignCheckIssue issue = result.Add_Error(PlanCalc.Exact, "Design requires dividers {0} be shared by multiple outputs", String.Join(", ", sharing));
            }
         }
         //Input-Output connections
         IEnumerable<Si55xxInputConfig> inputs = Design.Config.Inputs.Items.Where(input => input.Is_ZDB);
         // A ZDB output counts only when its supply group Mode is nonzero.
         IEnumerable<Si55xxOutputConfig> outputs = Design.Config.Outputs.Items.Where(output => output.Is_ZDB && output.Supply_Group.Mode != 0);
         foreach (Si55xxPLLConfig pll in Design.Config.PLLs.Values) {
            //Loop must have an input & output assigned to it(except in a special case):
            bool ignore_pll_since_problem_reported = false;
            // An input is counted for a PLL only when that PLL is the first one PLLs_Assigned_To
            // returns.
            IEnumerable<Si55xxInputConfig> inputs_pll = inputs.Where(input => input.PLLs_Assigned_To().FirstOrDefault() == pll);
            IEnumerable<Si55xxOutputConfig> outputs_pll = outputs.Where(output => output.PLL_Config == pll);
            // Too many inputs is reported before too many outputs, so each PLL gets at most one of
            // these two errors. Either one also skips the compatibility check below for that PLL.
            if (inputs_pll.Count() > 1) {
               DesignCheckIssue issue = result.Add_Error(PlanCalc.Exact, $"Loop {pll.User_Name} has {inputs_pll.Count()} inputs assigned to it {String.Join(", ", inputs_pll.Select(input => input.Name))}");
               ignore_pll_since_problem_reported = true;
            } else if (outputs_pll.Count() > 1) {
               result.Add_Error(PlanCalc.Exact, $"Loop {pll.User_Name} has {outputs_pll.Count()} ZDB outputs assigned to it {String.Join(", ", outputs_pll.Select(output => output.Name))}");
               ignore_pll_since_problem_reported = true;
            } else {
               // One output and no input names the output, while no output and one input names the
               // input. A loop with neither is accepted, and both missing-partner errors are
               // suppressed when incomplete entry is ignored.
               if ((outputs_pll.Count() == 1) && (inputs_pll.Count() == 0)) {
                  if (!ignore_incomplete_data_entry) {
                     Si55xxOutputConfig output = outputs_pll.First();
                     DesignCheckIssue issue = result.Add_Error(PlanCalc.Exact, $"{output.Name} assigned to loop {pll.User_Name} which does not have an input assigned to it");
                  }
               } else if ((outputs_pll.Count() == 0) && (inputs_pll.Count() == 1)) {
                  if (!ignore_incomplete_data_entry) {
                     Si55xxInputConfig input = inputs_pll.First();
                     result.Add_Error(PlanCalc.Exact, $"{input.Name} assigned to loop {pll.User_Name} which does not have an output assigned to it");
                  }
               }
            }
            //Input must be [compatible with] output it is assigned to
            if (!ignore_pll_since_problem_reported && ((pll.ZDB_Input != null))) {
               if (pll.ZDB_Output != null) {
                  // A CMOS input needs an LVCMOS output and a differential input needs a
                  // differential output; passing both tests moves on to the next PLL. For example,
                  // a differential input with an LVCMOS output fails the second test and falls
                  // through to the Inexact error.
                  if (!pll.ZDB_Input.Is_Buffer_Mode_CMOS || pll.ZDB_Output.Format.Is_LVCMOS) {
                     if (!pll.ZDB_Input.Is_Buffer_Mode_Differential || pll.ZDB_Output.Format.Is_Differential) {
                        continue;
                     }
                  }
                  result.Add_Error(PlanCalc.Inexact, pll.User_Name + " assigned input " + pll.ZDB_Input.Name + " is [assigned same clock buffer mode family as| compatible with] assigned output " + pll.ZDB_Output.Name);
               }
            }
         }
         //Output groups/ clock outputs [meta]
         if (!ignore_incomplete_data_entry) {
            // The output divider topology check from Meta is added only when incomplete entry is
            // not ignored.
            result.Add( Design.Meta.Check_Output_Divider_Topology() );
         }
         //SYSCLK/1PPS outputs must not use more than one divider
         IEnumerable<Si55xxOutputConfig> special_outputs = Design.Meta.Assigned_Outputs().Where(output => output.One_PPS.Is_SYSCLK_Or_1PPS);
         // Counts the distinct non-null dividers used by SYSCLK/1PPS outputs, whatever the ignore
         // flag is. Two special outputs on one divider give 1 and pass, while two on different
         // dividers give 2 and raise the error.
         if (special_outputs.Select(output => output.Divider).Distinct().Where(div => div != null).Count() > 1) {
            result.Add_Error(PlanCalc.Exact, "At most 1 special(est) output is allowed to share a divider");
         }
         //SYSCLK outputs require a 1PPS output:
         bool sysclk_without_1pps_reported = false;
         // A SYSCLK output without a 1PPS output is an error. The flag then suppresses the 1 Hz
         // warning below, which would report the same missing 1PPS output.
         if (!ignore_incomplete_data_entry) {
            if (special_outputs.Any(output => output.One_PPS.Is_SYSCLK)) {
               if (!special_outputs.Any(output => output.One_PPS.Is_1PPS)) {
                  result.Add_Error(PlanCalc.Exact, "Require 1 non-SYSCLK/SYSREF special output when 1 special output is SYSCLK/SYSREF ");
                  sysclk_without_1pps_reported = true;
               }
            }
         }
         //1 Hz outputs:
         if (!ignore_incomplete_data_entry && !sysclk_without_1pps_reported) {
            // Warns when some assigned output is set to exactly 1.0 Hz but no assigned output is
            // marked 1PPS; outputs with a null frequency never match.
            if (Design.Meta.Assigned_Outputs().Any(output => output.Frequency != null && output.Frequency == 1d)) {
               if (!Design.Meta.Assigned_Outputs().Any(output => output.One_PPS.Is_1PPS)) {
                  result.Add_Warning(PlanCalc.Inexact, "1PPS is setup as a special clock; this may not function as needed");
               }
            }
         }
         //Dual-reference
         if (Topology.Dual_Reference == true) {
            // The indexers expect PLL entries for A and R to exist. The warning fires when A has a
            // 1PPS input and R has any assigned input whose holdover reference type is not OCXO.
            if (Design.Config.PLLs[Si55xxPLLID.A].Has_1PPS_Input) {
               if (Design.Config.PLLs[Si55xxPLLID.R].Assigned_Inputs(false).Where(input => input.Holdover_Reference_Type != Si55xxHoldoverReferenceType.OCXO).Any()) {
                  result.Add_Warning(PlanCalc.Inexact, "1PPS as a typical/functional input works better driving PLL A in dual-loop designs");
               }
            }
         }
         return result;
      }
      /// <summary>Returns the child configurations of the given type</summary>
      private IEnumerable<T> Data_Properties<T>() where T : class {
         // This order sets both the check order and the write order. OfType drops children that do
         // not implement T, and null properties as well.
         return new object[] { FW, Topology, Reference, Inputs, PHRD, Outputs, DCO, PLLs, Phase_Delay, this.Misc, Host, GPIO }.OfType<T>();
      }
      /// <summary>Writes this configuration's definitions to the frequency plan dictionary</summary>
      /// <param name="py_design">The calc/chart productions object we will make calls on</param>
      internal void Write(PyCBProDictionary py_design) {
         //Write definition variables:
         foreach (PyCBProEngine.IDefineConfig defineable in this.Data_Properties<PyCBProEngine.IDefineConfig>()) {
            // Sub-configuration definitions are written before the group masks and clock lists
            // that follow.
            defineable.Write(py_design);
         }
         //Output Groups
         for (int oe_group = 0; oe_group < Design.Meta.Num_OE_Groups; oe_group++) {  //Check every output group
            // Each output whose Set_OE_Select returns true for the group sets the bit at its
            // Index. For example, outputs 0 and 3 in group 1 give mask 9, written as OGRP1. C#
            // uses only the low six bits of a ulong shift count, so the mask distinguishes indexes
            // 0 to 63.
            UInt64 mask = 0;
            foreach (Si55xxOutputConfig output in Outputs) {
               if (output.Set_OE_Select(oe_group)) {
                  mask = mask | (1UL << output.Index);
               }
            }
            py_design.Set(String.Format("OGRP{0}", oe_group), mask);
         }
         //PHC_Groups
         if (Design.Meta.Supports_PHC_Selects) {
            // PHC groups are numbered from 1, so group 0 never gets a PHCG entry; none are written
            // unless the device supports PHC selects.
            for (int phc_group = 1; phc_group < Design.Meta.Num_PHC_Groups; phc_group++) {  //Check every output group
               UInt64 mask = 0;
               foreach (Si55xxOutputConfig output in Outputs) {
                  if (output.Set_PHC_Select(phc_group)) {
                     mask = mask | (1UL << output.Index);
                  }
               }
               py_design.Set(String.Format("PHCG{0}", phc_group), mask);
            }
         }
         //Clock Type Indicies
         IEnumerable<Int32> one_pps_clocks = Design.Meta.One_PPS_Clocks().Select(output_index => output_index.Index);
         if (one_pps_clocks.Any()) {
            py_design.Set("ONE_PPS", String.Join(", ", one_pps_clocks));
         }
         IEnumerable<Int32> sysclk_clocks = Design.Meta.SYSCLKs().Select(output_index => output_index.Index);
         if (sysclk_clocks.Any()) {
            py_design.Set("SYSCLKS", String.Join(", ", sysclk_clocks));
         }
         IEnumerable<Int32> sysref_clocks = Design.Meta.SYSREFs().Select(output_index => output_index.Index);
         if (sysref_clocks.Any()) {
            py_design.Set("SYSREFS", String.Join(", ", sysref_clocks));
         }
         IEnumerable<Int32> dclk_clocks = Design.Meta.DCLKs().Select(output_index => output_index.Index);
         if (dclk_clocks.Any()) {
            py_design.Set("DCLKS", String.Join(", ", dclk_clocks));
         }
         //Firmware version
         if (Design.Die_Revision_For_Write < Si55xxDieRevision.Revision_E3) {
            py_design.Set(Si55xxStrings.ClockRevision_Key, new RationalFraction(14));
         }
      }
      /// <summary>Rebuilds the input list and synchronizes the per-PLL input entries with it</summary>
      internal void Initialize_Property_Defaults() {
         // Is_Constructing is set for the rebuild and then set to false at the end, not restored
         // to whatever it held before.
         Design.Is_Constructing = true;
         //Input/PLL associations:
         Inputs = new Si55xxDesignClockInputConfigList(Design, Design.Config.Inputs);
         foreach (Si55xxPLLConfig pll in Design.Config.PLLs.Values) {
            // Adds a PLL input entry for each input name the PLL lacks.
            foreach (Si55xxInputConfig input in Inputs) {
               if (!pll.Inputs.ContainsKey(input.Name)) {
                  pll.Inputs[input.Name] = new Si55xxInputClockPLLConfig(input, pll);
               }
            }
            // Keys are copied to a list first, so the PLL's input collection is not changed while
            // its keys are being enumerated. A key is removed when the rebuilt input list returns
            // null for that name.
            List<String> keys_to_remove = pll.Inputs.Keys.ToList();
            foreach (String remove_key in keys_to_remove) {
               if (Inputs[remove_key] == null) {
                  bool success = pll.Inputs.Remove(remove_key);
               }
            }
         }
         Design.Is_Constructing = false;
      }
      #region Helpers
      /// <summary>Called when the package changes; sets max frequencies</summary>
      internal void Initialize_Frequency_Plan_Max_Frequencies() {
         // Max frequency setup is handled entirely by the output group dictionary.
         Output_Groups.Initialize_Frequency_Plan_Max_Frequencies();
      }
      /// <summary>Sets the default package</summary>
      private void Initialize_Default_Menu_Options() {
         // The default goes through the Package setter, so the setter's change handling and its
         // guard apply here too.
         Package = Si55xxPackageID.QFN72;
      }
      #endregion Helpers
   }
}
