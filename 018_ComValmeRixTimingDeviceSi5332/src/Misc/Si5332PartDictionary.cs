using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
    /// <summary>
    /// The Si5332 parts of Si5332Globals' tables. Each output's driver is the position of its
    /// setting base name among the twelve that Si5332Globals.OutputMap uses, in its row order; the
    /// inputs are the three that Si5332Globals.PLL_Inputs lists.
    /// </summary>
    public class Si5332PartDictionary : PartDictionary<Si5332Part>
    {
        internal Si5332PartDictionary()
        {
            Add(PartID.Si5332F, "Si5332F", new ClockOutputList("OUT0", 0, "OUT1", 1, "OUT2", 2, "OUT3", 3, "OUT4", 4, "OUT5", 5, "OUT6", 6, "OUT7", 7, "OUT8", 8, "OUT9", 9, "OUT10", 10, "OUT11", 11));
            Add(PartID.Si5321, "Si5321", new ClockOutputList("OUT0", 0, "OUT1", 1, "OUT2", 2, "OUT3", 3, "OUT4", 4, "OUT5", 5, "OUT6", 6, "OUT7", 7, "OUT8", 8, "OUT9", 9, "OUT10", 10, "OUT11", 11));
            Add(PartID.Si5332E, "Si5332E", new ClockOutputList("OUT0", 0, "OUT1", 1, "OUT2", 3, "OUT3", 4, "OUT4", 6, "OUT5", 7, "OUT6", 9, "OUT7", 10));
            Add(PartID.Si5332J, "Si5332J", new ClockOutputList("OUT0", 0, "OUT1", 1, "OUT2", 3, "OUT3", 4, "OUT4", 6, "OUT5", 7, "OUT6", 9, "OUT7", 10));
            Add(PartID.Si5332A, "Si5332A", new ClockOutputList("OUT0", 0, "OUT1", 1, "OUT2", 3, "OUT3", 4, "OUT4", 6, "OUT5", 7, "OUT6", 9, "OUT7", 10));
            Add(PartID.Si5320, "Si5320", new ClockOutputList("OUT0", 0, "OUT1", 1, "OUT2", 3, "OUT3", 4, "OUT4", 6, "OUT5", 7, "OUT6", 9, "OUT7", 10));
            Add(PartID.Si5322, "Si5322", new ClockOutputList("OUT0", 0, "OUT1", 1, "OUT2", 3, "OUT3", 4, "OUT4", 6, "OUT5", 7, "OUT6", 9, "OUT7", 10));
            Add(PartID.Si5332B, "Si5332B", new ClockOutputList("OUT0", 0, "OUT1", 1, "OUT2", 3, "OUT3", 4, "OUT4", 6, "OUT5", 7, "OUT6", 9, "OUT7", 10));
            Add(PartID.Si5332D, "Si5332D", new ClockOutputList("OUT0", 0, "OUT1", 1, "OUT2", 3, "OUT3", 6, "OUT4", 9, "OUT5", 10));
            Add(PartID.Si5332I, "Si5332I", new ClockOutputList("OUT0", 0, "OUT1", 1, "OUT2", 3, "OUT3", 6, "OUT4", 9, "OUT5", 10));
            Add(PartID.Si5332_NQFP32, "Si5332", new ClockOutputList("OUT0", 0, "OUT1", 1, "OUT2", 3, "OUT3", 6, "OUT4", 9, "OUT5", 10));
            Add(PartID.Si5324, "Si5324", new ClockOutputList("OUT0", 0, "OUT1", 1, "OUT2", 3, "OUT3", 6, "OUT4", 9, "OUT5", 10));
            Add(PartID.Si5332H, "Si5332H", new ClockOutputList("OUT0", 0, "OUT1", 1, "OUT2", 3, "OUT3", 6, "OUT4", 9, "OUT5", 10));
        }

        private void Add(PartID id, string name, ClockOutputList outputs)
        {
            this[id] = new Si5332Part()
            {
                ID = id,
                Name = name,
                Num_PLLs = 1,
                Num_User_PLLs = 1,
                Inputs = new ClockInputList(Si5332Globals.PLL_Inputs()),
                Outputs = outputs,
                Supported_By_Wizard = true,
                Show_In_Wizard = true,
            };
        }
    }
}
