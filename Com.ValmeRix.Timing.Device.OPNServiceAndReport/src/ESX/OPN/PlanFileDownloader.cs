using System.Collections.Generic;
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.OPN;

namespace ESX.OPN
{
    /// <summary>
    /// The name callers give A.PlanFileWriter, with its option and result members under their callers' names.
    /// </summary>
    public class PlanFileDownloader : PlanFileWriter
    {
        public enum RequestMode { SaveFiles = PlanFileWriter.FileDestination.WZ, TemporaryFiles = PlanFileWriter.FileDestination.ZZ }

        public class RequestParams : PlanFileWriter.WriteRequest
        {
            public ISingleDeviceDesignWithPlan DesignFile { get { return Design; } set { Design = value; } }
            public string OPN_Grade { get { return Grade; } set { Grade = value; } }
            public string OPN { get { return Part_Number; } set { Part_Number = value; } }
            public byte OPN_Revision { get { return Part_Revision; } set { Part_Revision = value; } }
            public string Device_Revision { get { return Die_Revision; } set { Die_Revision = value; } }
            public RequestMode Mode { get { return (RequestMode)Destination; } set { Destination = (PlanFileWriter.FileDestination)value; } }
            public string Dest_Dir { get { return Folder; } set { Folder = value; } }
        }

        public class Results
        {
            public readonly PlanFileWriter.WrittenPlan Plan;
            public Results(PlanFileWriter.WrittenPlan plan) { Plan = plan; }
            public string OPN { get { return Plan.OPN; } }
            public Dictionary<FileID, string> Files { get { return Plan.Paths; } }
            public string Folder { get { return Plan.Folder; } }
        }

        public PlanFileDownloader(RequestParams options) : base(options)
        {
        }

        public Results Download()
        {
            return new Results(Write_Files());
        }
    }
}
