/*
 * The abstract base for a design built around one device. It keeps its settings in the inherited
 * property store under the string keys declared here, which subclasses and change notifications
 * share. Set_Value_Silent lets a subclass write the store without raising a change, for values
 * that must not trigger listeners, while On_Timing_Interconnect_Changed passes a named change on
 * as a normal property change.
 */
using System;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Data
{
    [Serializable]
    public abstract class SingleDeviceDesign : NotifyPropertyChanged
    {
        protected SingleDeviceDesign()
        {
        }

        /// <summary>
        /// These keys name entries in the property store and are also the names used when a change
        /// is announced.
        /// </summary>
        public static readonly string Setting_Overrides_Key = "Setting_Overrides";
        public static readonly string Config_Key = "Config";
        public static readonly string Part_ID_Key = "Part_ID";
        public static readonly string Notes_Key = "Notes";
        /// <summary>The profile count's key on the design's profiles (DesignProfiles.Num_Profiles_Key).</summary>
        public static readonly string Num_Profiles_Key = "Desired_Profiles";
        public static readonly string OPN_ID_Key = "OPN_ID";
        public static readonly string OPN_Revision_Key = "OPN_Revision";
        public static readonly string Check_Result_Key = "Check_Result";
        public static readonly string Planner_Config_Key = "Planner_Config";
        public static readonly string Power_Est_Assumptions_Key = "Power_Est_Assumptions";
        public static readonly string Device_Revision_Key = "Device_Revision";
        public static readonly string User_Scratch_Key = "User_Scratch";
        public static readonly string User_Scratch_Padding_Key = "User_Scratch_Padding";
        public static readonly string Applications_Key = "Applications";
        public static readonly string Functions_Key = "Functions";

        /// <summary>Stores a value under its key without raising a change.</summary>
        protected void Set_Value_Silent<T>(string key, T value)
        {
            // This writes the dictionary directly, so no change event is raised and any existing
            // entry under the key is replaced.
            Property_Values[key] = value;
        }

        public static string Phase_Noise_Estimate_Key = "Phase_Noise_Estimate";

        /// <summary>
        /// These messages are shown in place of a phase noise estimate when the design check could
        /// not run.
        /// </summary>
        public static string No_Freq_Plan_String = "(Failed to run design check.  No attempt to calculate phase noise estimate.)";
        public static string Error_Calculating_Freq_Plan_String = "(Failed to run design check.  No attempt to calculate phase noise estimate.)";

        /// <summary>A change of how the design's clocks are connected (the Si5332 configs' name), told as a property change.</summary>
        public void On_Timing_Interconnect_Changed(string property) { OnPropertyChanged(property); }
    }
}
