/*
 * Holds a chip type fixed at construction and a connection flag; the four-argument constructor
 * chains to the one-argument one and then replaces the false flag that constructor set.
 */
namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    public class FlexClkPin
    {
        public FlexClkPin(ChipTypeOption chipType)
        {
            _ChipType = chipType;
            _IsConnected = false;
        }

        public FlexClkPin(bool connected,  ChipTypeOption chipType, string serialNumber, int i2cAddress):this(chipType)
        {
            _IsConnected = connected;
        }

        public void LoadFreqPlanFile(string pathAndFileName)
        {

        }

        public ChipTypeOption ChipType { get { return _ChipType; } }
         

        private ChipTypeOption _ChipType;
        private bool _IsConnected;
       
    }
}
