using System.Linq;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.Misc
{
    /// <summary>
    /// The Si533x parts that Si533xGlobals describes; each part's inputs and outputs are the ones
    /// its input and output info maps list. The maps are built here, because Si533xGlobals builds
    /// Parts before its own Input_Info and Output_Info.
    /// </summary>
    public class Si533xPartDictionary : PartDictionary<Si533xPart>
    {
        private readonly Si533xGlobals.InputInfoMap input_info = new Si533xGlobals.InputInfoMap();
        private readonly Si533xGlobals.OutputInfoMap output_info = new Si533xGlobals.OutputInfoMap();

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
            var inputs = input_info.ContainsKey(id) ? input_info[id].Select(i => i.Name).ToArray() : new string[0];
            var outputs = output_info.ContainsKey(id) ? output_info[id].SelectMany(o => new object[] { o.Name, o.Index }).ToArray() : new object[0];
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
