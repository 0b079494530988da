using System.Linq;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.Misc
{
    /// <summary>
    /// The Si533x parts that Si533xGlobals describes; each part's inputs and outputs are the ones
    /// listed in Si533xGlobals.Input_Info and Output_Info.
    /// </summary>
    public class Si533xPartDictionary : PartDictionary<Si533xPart>
    {
        internal Si533xPartDictionary()
        {
            Add(PartID.Si53330, "Si53330");
            Add(PartID.Si53332, "Si53332");
            Add(PartID.Si53334, "Si53334");
            Add(PartID.Si53335, "Si53335");
            Add(PartID.Si53336, "Si53336");
        }

        private void Add(PartID id, string name)
        {
            var inputs = Si533xGlobals.Input_Info.ContainsKey(id) ? Si533xGlobals.Input_Info[id].Select(i => i.Name).ToArray() : new string[0];
            var outputs = Si533xGlobals.Output_Info.ContainsKey(id) ? Si533xGlobals.Output_Info[id].SelectMany(o => new object[] { o.Name, o.Index }).ToArray() : new object[0];
            Add(id, new Si533xPart()
            {
                ID = id,
                Name = name,
                Inputs = new ClockInputList(inputs),
                Outputs = new ClockOutputList(outputs),
            });
        }
    }
}
