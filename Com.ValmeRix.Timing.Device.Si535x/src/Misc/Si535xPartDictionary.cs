using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
    /// <summary>
    /// The Si535x parts: two inputs (named as Si535xDesignMeta.Input_Name names them) and the eight
    /// outputs CLK0 to CLK7, each on its own driver.
    /// </summary>
    public class Si535xPartDictionary : PartDictionary<Si535xPart>
    {
        internal Si535xPartDictionary()
        {
            Add(PartID.Si5350A, "Si5350A");
            Add(PartID.Si5350B, "Si5350B");
            Add(PartID.Si5350C, "Si5350C");
            Add(PartID.Si5351A, "Si5351A");
            Add(PartID.Si5351B, "Si5351B");
            Add(PartID.Si5351C, "Si5351C");
            Add(PartID.Si5352A, "Si5352A");
            Add(PartID.Si5352B, "Si5352B");
            Add(PartID.Si5354A, "Si5354A");
            Add(PartID.Si5354B, "Si5354B");
        }

        private void Add(PartID id, string name)
        {
            this[id] = new Si535xPart()
            {
                ID = id,
                Name = name,
                Num_PLLs = 2,
                Num_User_PLLs = 2,
                Inputs = new ClockInputList("CLK0", "CLK1"),
                Outputs = new ClockOutputList("CLK0", 0, "CLK1", 1, "CLK2", 2, "CLK3", 3, "CLK4", 4, "CLK5", 5, "CLK6", 6, "CLK7", 7),
                Supported_By_Wizard = true,
                Show_In_Wizard = true,
                // The limits the plan checks (Si535xFreqPlan.ValidateInput/ValidateOutput): a phase
                // detector of 10 to 40 MHz behind a prescaler of up to 8 (Frequency10MHz to
                // DefaultScaledReference), outputs from LowFrequencyLimit to Frequency200MHz. Written
                // as numbers: the part list is built before those globals are set.
                Freq_In_Ranges = A.FrequencyRangeList.OZ(10.0E6, 320.0E6),
                Freq_Out_Ranges = A.FrequencyRangeList.OZ(2500.0, 200.0E6),
            };
        }
    }
}
