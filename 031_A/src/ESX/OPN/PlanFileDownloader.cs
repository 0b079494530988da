using System.Collections.Generic;
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.OPN;

namespace ESX.OPN
{
    /// <summary>
    /// The name callers give A.XTZ, with its option and result members under their callers' names.
    /// </summary>
    public class PlanFileDownloader : XTZ
    {
        public enum RequestMode { SaveFiles = XTZ.PTZ.WZ, TemporaryFiles = XTZ.PTZ.ZZ }

        public class RequestParams : XTZ.MTZ
        {
            public ISingleDeviceDesignWithPlan DesignFile { get { return WZ; } set { WZ = value; } }
            public string OPN_Grade { get { return ZZ; } set { ZZ = value; } }
            public string OPN { get { return AZ; } set { AZ = value; } }
            public byte OPN_Revision { get { return FZ; } set { FZ = value; } }
            public string Device_Revision { get { return KZ; } set { KZ = value; } }
            public RequestMode Mode { get { return (RequestMode)LZ; } set { LZ = (XTZ.PTZ)value; } }
            public string Dest_Dir { get { return OZ; } set { OZ = value; } }
        }

        public class Results
        {
            public readonly XTZ.UTZ Plan;
            public Results(XTZ.UTZ plan) { Plan = plan; }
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
