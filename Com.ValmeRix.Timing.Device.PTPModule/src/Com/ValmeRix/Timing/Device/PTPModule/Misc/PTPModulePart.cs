using System;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.PTPModule.Misc
{
    /// <summary>
    /// A PTP timing module part; every instance belongs to the PTP module family.
    /// </summary>
    public class PTPModulePart : Part
    {
        public PTPModulePart()
        {
            Family_ID = PartFamilyID.PTPModule;
        }
    }

    public class PTPModulePartDictionary : PartDictionary<PTPModulePart>
    {
        /// <summary>
        /// One part per module board (MxxBoardType); the part's name is its ID.
        /// </summary>
        public PTPModulePartDictionary()
        {
            foreach (PartID id in new[] { PartID.M88, PartID.M68, PartID.M64 })
            {
                this[id] = new PTPModulePart
                {
                    ID = id,
                    Name = id.ToString(),
                    Inputs = new ClockInputList(new string[0]),
                    Outputs = new ClockOutputList(new object[0]),
                    Application_Ids = new TimingApplicationIDList(),
                    Function_Ids = new TimingFunctionIDList(TimingFunctionID.PTPModule),
                };
            }
        }
    }
}
