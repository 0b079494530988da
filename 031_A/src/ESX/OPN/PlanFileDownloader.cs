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
            public ISingleDeviceDesignWithPlan DesignFile { get { return WZ; } set { WZ = value; } }
            public string OPN_Grade { get { return ZZ; } set { ZZ = value; } }
            public string OPN { get { return AZ; } set { AZ = value; } }
            public byte OPN_Revision { get { return FZ; } set { FZ = value; } }
            public string Device_Revision { get { return KZ; } set { KZ = value; } }
            public RequestMode Mode { get { return (RequestMode)LZ; } set { LZ = (PlanFileWriter.FileDestination)value; } }
            public string Dest_Dir { get { return OZ; } set { OZ = value; } }
        }

        public class Results
        {
            public readonly PlanFileWriter.WrittenPlan Plan;
            public Results(PlanFileWriter.WrittenPlan plan) { Plan = plan; }
            public string OPN { get { return Plan.WZ; } }
            public Dictionary<FileID, string> Files { get { return Plan.ZZ; } }
            public string Folder { get { return Plan.AZ; } }
        }

        public PlanFileDownloader(RequestParams options) : base(options)
        {
        }

        public Results Download()
        {
            return new Results(AZ());
        }
    }
}
