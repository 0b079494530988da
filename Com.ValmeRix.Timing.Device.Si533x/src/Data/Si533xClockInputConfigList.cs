/*
 * Keeps a design's clock input settings as a list, checks them, creates default entries and writes
 * every entry to a device connection. Check takes the base class result and adds errors for three
 * cases: zero-delay mode with certain input pins in single-profile designs, no enabled inputs, and
 * a crystal mixed with other input types across profiles. Default fills in an entry's Profile from
 * its name for two part IDs.
 */
namespace Com.ValmeRix.Timing.Device.Si533x.Data
{
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Si533x.IO;
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;

    [Serializable]
    public class Si533xClockInputConfigList : DesignClockInputConfigList<Si533xClockInputConfig, Si533xDesign>
    {
        public Si533xClockInputConfigList()
        {
        }

        public Si533xClockInputConfigList(Si533xDesign design) : base(design)
        {
        }

        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            // The base class checks run first, and the errors found here are added to the same
            // result.
            var archive = base.Check(ignore_incomplete_data_entry);
            if (!base.Design.Meta.Is_Multiprofile)
            {
                // In a single-profile design only the first entry is checked against the first
                // profile's ZDM setting.
                Si533xClockInputConfig config = base[0];
                if (((config.Input_Pin == Si533xClockInputPin.IN4) || (config.Input_Pin == Si533xClockInputPin.IN5_6)) && base.Design.Config.Misc.Profiles[0].Enable_ZDM)
                {
                    archive.Add_Error<object>(PlanCalc.None, "Si533xClockInputConfigList_25", new object[0]);
                }
            }
            // Skipped when the design has no frequency-plan inputs and outputs, or when the caller
            // asks to ignore incomplete data entry.
            if (!base.Design.Has_No_Freq_Plan_Inputs_And_Outputs && ((base.Num_Enabled == 0) && !ignore_incomplete_data_entry))
            {
                DesignCheckIssue local1 = archive.Add_Error<object>(PlanCalc.None, "Si533xClockInputConfigList_1", new object[0]);
            }
            if (base.Design.Meta.Is_Multiprofile)
            {
                // Only entries whose Index is below the profile count are counted, so with 2
                // profiles only indexes 0 and 1 are used.
                var inputModes = (from c in (from t0 in this.Where<Si533xClockInputConfig>(delegate (Si533xClockInputConfig t1) {
                                                return t1.Index < base.Design.Config.Misc.Number_Of_Profiles;
                    }) select t0.Input_Type).Distinct<Si533xClockInputModeID>() select c).ToArray<Si533xClockInputModeID>();
                // An error when Xtal appears together with at least one other distinct input type.
                if (inputModes.Any<Si533xClockInputModeID>(delegate (Si533xClockInputModeID t1) {
                    return t1 == Si533xClockInputModeID.Xtal;
                }) && ((from t1 in inputModes.Distinct<Si533xClockInputModeID>() select t1).Count<Si533xClockInputModeID>() > 1))
                {
                    DesignCheckIssue local2 = archive.Add_Error<object>(PlanCalc.None, "Si533xClockInputConfigList_32", new object[0]);
                }
            }
            return archive;
        }

        protected override Si533xClockInputConfig Default(int index, string name)
        {
            Si533xClockInputConfig config = new Si533xClockInputConfig(base.Design, index, name);
            if ((base.Design.Part_ID == PartID.Si5338) || (base.Design.Part_ID == PartID.Si5339))
            {
                // For example, the name "Profile3" gives Profile "3", and a name with no match
                // gives "0".
                Regex regex = new Regex(@"Profile(\d+)");
                Match match = regex.Match(name);
                config.Profile = match.Success ? match.Groups[1].Value : "0";
            }
            return config;
        }

        public void Write(Si533xEasyDUT edut)
        {
            int num = base.Design.Config.Misc.Current_Profile;
            // Each entry writes its own settings to the device, in list order.
            foreach (Si533xClockInputConfig local1 in base.Items)
            {
                local1.Write(edut);
            }
        }
    }
}
