using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using A;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans;

namespace Com.ValmeRix.Timing.Device.Misc
{
    // The other names under which the FOTF pieces call the same members, and the small helpers
    // they share.
    public partial class Si538xFOTF
    {
        private Si538xPLLConfig Create_PLL_Config_From_Design(Si538xDesign design) => AddPll(design);

        private Si538xClockOutputConfig Create_Config_From_Design(Si538xDesign design) => FindOutput(design);

        private Si538xClockOutputConfig New_Node_Output(Si538xDesign design) => FindOutput(design);

        private Si538xDCOForDivider New_Node_N_Divider(Si538xDesign design, int n_index) => FindDivider(design, n_index);

        /// <summary>The Fvco search of PLL targets (Compute_Fvco) and of N divider targets (Setup_Design_With_FOTF).</summary>
        private void Determine_Fvco_Ranges() => Compute_Fvco();

        private void Determine_N_Divider_Fvco_Ranges() => Setup_Design_With_FOTF();

        /// <summary>Whether a plan file targets the PLL.</summary>
        private bool Is_Using_PLL(int pll_i) => Plan_Files.ContainsKey((EditTargetID)pll_i);

        private bool PLL_Set_For_Fvco_Determine(int pll_i) => Is_Using_PLL(pll_i);

        /// <summary>Whether every plan has its design.</summary>
        private bool Get_Plan_Designs(IEnumerable<AltPlan> plans) => plans.All(p => p.Design != null);

        // The run's progress, to the log.
        private void Report_State(string format, params object[] args) => LogMessage(format, args);

        private void Progress_Message(string format, params object[] args) => LogMessage(format, args);

        private void Log_Block(string title) => LogMessage("{0}", title);

        /// <summary>
        /// The reference report of the base design: its detailed text.
        /// </summary>
        private void Generate_Base_Reports()
        {
            File.WriteAllText(Run_Folder_Prefix + "_BASE.txt", Base_Design.ToDetailedString(Design_Text_Report_Options_Used));
        }

        /// <summary>The control explanation's lines at the top of a sheet.</summary>
        private void Write_Control_Explanation(ELL sheet, IList<AltPlan> plans)
        {
            foreach (var line in Get_Control_Explanation(plans)) sheet.BA("{0}", line);
        }

        /// <summary>Lines of text into a sheet.</summary>
        private void Write_Lines(ELL sheet, IEnumerable<string> lines)
        {
            foreach (var line in lines) sheet.BA("{0}", line);
        }

        /// <summary>Register writes into a sheet, one address and value a row.</summary>
        private void Write_Registers(ELL sheet, IEnumerable<RegisterScriptWrite> writes)
        {
            foreach (var write in writes) sheet.XZ(write.WZ, write.ZZ);
        }

        private static List<RegisterScriptWrite> Writes(List<Com.ValmeRix.Timing.Device.IO.RegisterAddrValuePair> registers)
        {
            return registers.Select(r => new RegisterScriptWrite(r.Address, r.Value)).ToList();
        }

        /// <summary>
        /// An N divider target has no settings of its own that stay the same over its plans: the
        /// code states none.
        /// </summary>
        private List<RegisterScriptWrite> Get_Fixed_N_Divider_Settings(Si538xDesign design, int n_index, IEnumerable<DesignComparer.SettingInfo> settings)
        {
            return new List<RegisterScriptWrite>();
        }

        /// <summary>
        /// The writes of the settings that differ between the plans of an N divider target, at the
        /// base design's values.
        /// </summary>
        private List<RegisterScriptWrite> Get_Variable_N_Divider_Settings(Si538xDesign design, int n_index, IEnumerable<DesignComparer.SettingInfo> settings)
        {
            return Setting_Writes(design, settings.Where(s => s.Varies));
        }

        /// <summary>
        /// The writes of the settings that differ between the plans of a PLL target and belong to
        /// that PLL or to none, at the base design's values.
        /// </summary>
        private List<RegisterScriptWrite> Get_Variable_PLL_Settings(Si538xDesign design, int pll_index, IEnumerable<DesignComparer.SettingInfo> settings)
        {
            return Setting_Writes(design, settings.Where(s => s.Varies && (Si538xUtils.PLL_Index_For_Setting_Name(s.Name) ?? pll_index) == pll_index));
        }

        private static List<RegisterScriptWrite> Setting_Writes(Si538xDesign design, IEnumerable<DesignComparer.SettingInfo> settings)
        {
            return settings.SelectMany(s => design.Registers_For_Setting(s.Name, s.Values[0] ?? 0)).ToList();
        }

        /// <summary>Changes the named settings, which a clock input's re-enable looks for.</summary>
        private class InputSettingNames
        {
            public string Los_Disable_Name;
            public string Enable_Name;
            public bool Matches(DesignComparer.SettingInfo setting) => setting.Name == Los_Disable_Name || setting.Name == Enable_Name;
        }

        private partial class PlanSampler
        {
            public bool Verify_FOTF_Combination(AltPlan plan) => Is_Sampled(plan);
            public bool Get_Fvco_From_Testing(AltPlan plan) => Is_Sampled(plan);
        }

        /// <summary>The plans tried when the PLLs' shared Fvco is looked for.</summary>
        private class FvcoTester : PlanSampler
        {
            public FvcoTester(Si538xFOTF owner, IEnumerable<EditTarget> targets, int steps) : base(owner, targets, steps) { }
        }

        private sealed partial class c
        {
            internal Si538xDesign VA(AltPlan plan) => plan.Design;
            // The registers and settings that the report lists: those that differ between the plans.
            internal bool WF(DesignComparer.RegisterInfo register) => register.Varies;
            internal bool ZF(DesignComparer.RegisterInfo register) => register.Varies;
            internal bool AF(DesignComparer.SettingInfo setting) => setting.Varies;
        }

        /// <summary>The FOTF tool's debug output switches: none is switched on.</summary>
        private static class DebugSettings
        {
            public enum Option { ShowTones }
            public static bool IsEnabled(Option option, DebugLevel level) => false;
        }

        private enum DebugLevel { Basic }

        /// <summary>The FOTF tool's messages, a resource that isn't shipped: its blank placeholder.</summary>
        private static class Messages
        {
            public static readonly string Message_FOTF_Mixed_Edit_Types = "";
            public static readonly string Message_FOTF_N_Divider_Undefined = "";
            public static readonly string Message_FOTF_Not_Enough_Arguments = "";
            public static readonly string Message_FOTF_Output_Folder_Not_Found = "";
            public static readonly string Message_FOTF_PLL_Spurs_Die_Rev_Not_Supported = "";
            public static readonly string Message_FOTF_Part_Not_Supported = "";
            public static readonly string Message_FOTF_Plans_Not_Defined = "";
        }

        /// <summary>A message for the user, from a format and its arguments.</summary>
        private class MessageException : FormattedException
        {
            public MessageException(string format, params object[] args) : base(format, args) { }
        }

        /// <summary>A plan file that does not fit the part.</summary>
        private class XLogicException : Exception
        {
            public XLogicException(string message) : base(message) { }
        }
    }
}
