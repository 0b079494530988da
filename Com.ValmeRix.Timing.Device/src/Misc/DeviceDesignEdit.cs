/*
 * Describes how one named clock in a device design is to be edited: its configuration mode and
 * frequency expression, plus, for the PLL variant, the PLLs it is assigned to. ToString builds a
 * one-line summary of each, and the PLL version extends the base text.
 */
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.Misc
{
    public class ClockEdit : IClockEdit, IDesignEdit
    {
        public string Clock_Name { get; set; }
        public ClockConfigMode Mode { get; set; }
        public string Freq_Expression { get; set; }

        public override string ToString()
        {
            // The mode is always shown; the frequency expression is added only when the mode is
            // not NotDefined.
            var result = Clock_Name + " (" + Mode.ToString();
            if (Mode != ClockConfigMode.NotDefined) result = result + ", " + Freq_Expression;
            return result;
        }
    }

    public class ClockEditForPLL<TPLLID> : ClockEdit where TPLLID : struct
    {
        public TPLLID[] PLLs_Assigned_To;

        public override string ToString()
        {
            var result = base.ToString();
            // PLL IDs are added, comma-joined, only when the mode is defined and the array holds
            // at least one entry.
            if (Mode != ClockConfigMode.NotDefined)
            {
                if (PLLs_Assigned_To != null && PLLs_Assigned_To.Length > 0)
                {
                    result = result + ", " + PLLs_Assigned_To.Join(",");
                }
            }
            return result;
        }
    }
}
