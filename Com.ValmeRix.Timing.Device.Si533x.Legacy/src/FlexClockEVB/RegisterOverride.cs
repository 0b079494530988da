/*
 * Holds one register override: an address, the data to write, the earlier data it replaces and a
 * comment. All are set once in the constructor and only read back through the getters.
 */
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    public class RegisterOverride
    {
        protected int _addr;
        protected int _data;
        protected int _olddata;
        protected string _comment;

        /// <summary>
        /// Stores each argument unchanged, with no range or null check on any of them.
        /// </summary>
        public RegisterOverride(int addr, int data, int olddata, string comment)
        {
            _addr = addr;
            _data = data;
            _comment = comment;
            _olddata = olddata;
        }
        public int GetAddr()
        {
            return _addr;
        }
        public int GetData()
        {
            return _data;
        }
        public string GetComment()
        {
            return _comment;
        }

        public int GetOldData()
        {
            return _olddata;
        }

    }

}//namespace
