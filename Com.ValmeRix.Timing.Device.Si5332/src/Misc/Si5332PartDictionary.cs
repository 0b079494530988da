/*
 * Fills the part dictionary with thirteen parts in three output layouts. Each Add call builds a
 * Si5332Part with one PLL, one user PLL, an input list taken from Si5332Globals.PLL_Inputs and
 * both wizard flags set, and stores it under its PartID. Output lists pair a Literals entry with
 * an index: the twelve-output layout uses indexes 0 to 11, the eight-output layout skips 2, 5, 8
 * and 11, and the six-output layout keeps 0, 1, 3, 6, 9 and 10.
 */
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
    /// <summary>
    /// The Si5332 parts of Si5332Globals' tables. Each output has the name Si5332Globals.OutputMap gives
    /// it, and its driver is the position of its setting base name among the twelve that the map
    /// uses; the inputs are the three that Si5332Globals.PLL_Inputs lists.
    /// </summary>
    public class Si5332PartDictionary : PartDictionary<Si5332Part>
    {
        internal Si5332PartDictionary()
        {
            // The two twelve-output parts list the same twelve Literals entries with indexes 0 to
            // 11 in order, so each entry's index equals its position in the list.
            Add(PartID.Si5332F, "Si5332F", new ClockOutputList(Literals.B1249, 0, Literals.B1250, 1, Literals.B1251, 2, Literals.B1252, 3, Literals.B1253, 4, Literals.B7511, 5, Literals.B1254, 6, Literals.B1255, 7, Literals.B1256, 8, Literals.B1257, 9, Literals.B1258, 10, Literals.B1259, 11));
            Add(PartID.Si5321, "Si5321", new ClockOutputList(Literals.B1249, 0, Literals.B1250, 1, Literals.B1251, 2, Literals.B1252, 3, Literals.B1253, 4, Literals.B7511, 5, Literals.B1254, 6, Literals.B1255, 7, Literals.B1256, 8, Literals.B1257, 9, Literals.B1258, 10, Literals.B1259, 11));
            // Eight-output parts keep the first eight Literals entries but skip indexes 2, 5, 8
            // and 11. B1251 therefore maps to 3 here, against 2 above, and B1255 maps to 10.
            Add(PartID.Si5332E, "Si5332E", new ClockOutputList(Literals.B1249, 0, Literals.B1250, 1, Literals.B1251, 3, Literals.B1252, 4, Literals.B1253, 6, Literals.B7511, 7, Literals.B1254, 9, Literals.B1255, 10));
            Add(PartID.Si5332J, "Si5332J", new ClockOutputList(Literals.B1249, 0, Literals.B1250, 1, Literals.B1251, 3, Literals.B1252, 4, Literals.B1253, 6, Literals.B7511, 7, Literals.B1254, 9, Literals.B1255, 10));
            Add(PartID.Si5332A, "Si5332A", new ClockOutputList(Literals.B1249, 0, Literals.B1250, 1, Literals.B1251, 3, Literals.B1252, 4, Literals.B1253, 6, Literals.B7511, 7, Literals.B1254, 9, Literals.B1255, 10));
            Add(PartID.Si5320, "Si5320", new ClockOutputList(Literals.B1249, 0, Literals.B1250, 1, Literals.B1251, 3, Literals.B1252, 4, Literals.B1253, 6, Literals.B7511, 7, Literals.B1254, 9, Literals.B1255, 10));
            Add(PartID.Si5322, "Si5322", new ClockOutputList(Literals.B1249, 0, Literals.B1250, 1, Literals.B1251, 3, Literals.B1252, 4, Literals.B1253, 6, Literals.B7511, 7, Literals.B1254, 9, Literals.B1255, 10));
            Add(PartID.Si5332B, "Si5332B", new ClockOutputList(Literals.B1249, 0, Literals.B1250, 1, Literals.B1251, 3, Literals.B1252, 4, Literals.B1253, 6, Literals.B7511, 7, Literals.B1254, 9, Literals.B1255, 10));
            // Six-output parts keep the first six entries, with indexes 0, 1, 3, 6, 9 and 10.
            // B1252 thus gets 6, against 4 in the eight-output layout and 3 in the twelve-output
            // one.
            Add(PartID.Si5332D, "Si5332D", new ClockOutputList(Literals.B1249, 0, Literals.B1250, 1, Literals.B1251, 3, Literals.B1252, 6, Literals.B1253, 9, Literals.B7511, 10));
            Add(PartID.Si5332I, "Si5332I", new ClockOutputList(Literals.B1249, 0, Literals.B1250, 1, Literals.B1251, 3, Literals.B1252, 6, Literals.B1253, 9, Literals.B7511, 10));
            // PartID.Si5332_NQFP32 is registered under the plain name "Si5332", so its Name is not
            // the same as its enum member name.
            Add(PartID.Si5332_NQFP32, "Si5332", new ClockOutputList(Literals.B1249, 0, Literals.B1250, 1, Literals.B1251, 3, Literals.B1252, 6, Literals.B1253, 9, Literals.B7511, 10));
            Add(PartID.Si5324, "Si5324", new ClockOutputList(Literals.B1249, 0, Literals.B1250, 1, Literals.B1251, 3, Literals.B1252, 6, Literals.B1253, 9, Literals.B7511, 10));
            Add(PartID.Si5332H, "Si5332H", new ClockOutputList(Literals.B1249, 0, Literals.B1250, 1, Literals.B1251, 3, Literals.B1252, 6, Literals.B1253, 9, Literals.B7511, 10));
        }

        private void Add(PartID id, string name, ClockOutputList outputs)
        {
            // Stored through the indexer under id. Each call builds a new Si5332Part and a new
            // ClockInputList, so no two parts share an input list object.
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
