using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.LimitedDesign;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PTPModule.Data;

namespace Com.ValmeRix.Timing.Device.PTPModule.Misc
{
    /// <summary>
    /// Part family service of the PTP timing modules: designs without register map, planner or
    /// device API.
    /// </summary>
    public class PTPModulePartFamilyService : LimitedPartFamilyService
    {
        public PTPModulePartFamilyService()
        {
        }

        public static void Register()
        {
            PartFamilyServices.Register<PTPModulePartFamilyService>();
        }

        public override PartFamilyID Part_Family_ID { get { return PartFamilyID.PTPModule; } }

        public override string Label { get { return TimingDeviceGlobals.PTP_Module_Family_Label; } }

        public override string Lead_Part_Name { get { return PartID.M88.ToString(); } }

        public override Type Design_Type { get { return typeof(PTPModuleDesign); } }

        public override IList<BundledProject> Bundled_Projects { get { return new List<BundledProject>(); } }

        public override ISingleDeviceDesign Create_New_Design(PartID part_id)
        {
            return new PTPModuleDesign(part_id);
        }

        public override IEnumerable<Part> Get_Parts()
        {
            return PTPModuleGlobals.Parts.Values;
        }
    }
}
