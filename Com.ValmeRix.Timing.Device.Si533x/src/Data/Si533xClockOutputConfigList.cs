/*
 * Holds a design's clock output settings, writes the first four to the device, and checks the list
 * for conflicts. Default builds each new output and, in multiprofile designs, reads a two-digit
 * profile from the clock name and derives a profile index from the position. Check adds frequency,
 * offset, per-profile and input-source rules to the base checks; the last two are skipped when
 * incomplete entry is ignored.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing.Device.Si533x.Data
{
    [VT]
    [Serializable()]
    public class Si533xClockOutputConfigList : DesignClockOutputConfigList<Si533xClockOutputConfig, Si533xDesign>
    {
        public Si533xClockOutputConfigList() { }

        public Si533xClockOutputConfigList(Si533xDesign design) : base(design) { }

        public void Write(Si533xEasyDUT edut)
        {
            edut.RA(57662);
            // Only outputs with index 0 to 3 are written, after the RA call, so with four outputs
            // per profile only profile 0 reaches the device here.
            Items.Where(x => x.Index < 4).ForEach(x => x.Write(edut));
        }

        public Si533xClockOutputConfig Find_By_User_Name(string username)
        {
            // Returns null when no output matches; with duplicate names the first in list order
            // wins.
            return Items.FirstOrDefault(x => x.User_Name == username);
        }

        protected override Si533xClockOutputConfig Default(int index, string clock_name)
        {
            Si533xClockOutputConfig ret = new Si533xClockOutputConfig(Design, index, clock_name);
            if (Design.Meta.Is_Multiprofile)
            {
                // Example: a name containing "_P02_" yields profile "02"; a name without that
                // pattern gets "xx". Index 5 gives Profile_Index 1, as outputs are grouped four
                // per profile.
                Regex rgx = new Regex(@"_P(\d\d)_");
                Match match = rgx.Match(clock_name);
                ret.Profile = match.Success ? match.Groups[1].Value : "xx";
                ret.Profile_Index = index / 4;
            }
            return ret;
        }

        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult ret = base.Check(ignore_incomplete_data_entry);
            check_single_distinct_frequency(ret);
            check_offset_io_behavior(ret);
            if (Design.Meta.Is_Multiprofile && !ignore_incomplete_data_entry)
            {
                for (int i = 0; i < Design.Config.Misc.Number_Of_Profiles; ++i)
                {
                    // Profile i covers indexes i*4 to i*4+3, e.g. profile 1 is 4 to 7; a profile
                    // with no outputs also fails, as All is true on an empty sequence.
                    if (Items.Where(x => x.Index >= i * 4 && x.Index < i * 4 + 4).All(x => x.Mode == ClockConfigMode.Disabled))
                        ret.Add_Error(PlanCalc.Plan, "All clocksin profile {0} is diabled", Si533xUtils.Get_Profile_String_From_Index(i));
                }
            }
            if (!ignore_incomplete_data_entry)
            {
                foreach (Si533xClockOutputConfig clock in Items.Where(x => x.Mode != ClockConfigMode.Disabled && x.Source == Si533xClockOutputSource.Input))
                {
                    if (clock.Format.Disabled_State != Si533xOutputDisabledStateID.AlwaysOn)
                        ret.Add_Error(PlanCalc.Device, "Clock '" + clock.User_Name + "' requires 'Always-On' for Disabled State.");
                }
            }
            return ret;
        }

        private void check_offset_io_behavior(DesignCheckResult result)
        {
            // Both conditions may be met by the same enabled output.
            if (Items.Any(x => x.Is_Offset_Enabled && x.Mode != ClockConfigMode.Disabled))
            {
                if (Items.Any(x => x.SS_NVM_Enabled && x.Mode != ClockConfigMode.Disabled))
                    result.Add_Error(PlanCalc.Plan, "Conflict with IO behavior : Requires all outputs be disabled when Output Offset is enabled");
            }
        }

        private void check_single_distinct_frequency(DesignCheckResult result)
        {
            // Two enabled SS_NVM outputs at different frequencies give a count of 2 and one error.
            var tmp = Items.Where(x => x.SS_NVM_Enabled && x.Mode != ClockConfigMode.Disabled).Select(x => x.Frequency).Distinct();
            if (tmp.Count() > 1)
                result.Add_Error(PlanCalc.Plan, "Only one frequency is supported. Four selected.");
        }
    }
}
