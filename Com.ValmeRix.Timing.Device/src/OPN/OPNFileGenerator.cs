using Com.ValmeRix.Timing.Device.Data;
using ESX.OPN;

namespace Com.ValmeRix.Timing.Device.OPN
{
    /// <summary>
    /// Writes an OPN's files (production-test file, design copy and reports) into the OPN's folder under the
    /// archive folder, without the server: the plan file downloader (ESX.OPN.PlanFileDownloader) saving its
    /// files, under the names the OPN wizard gives it.
    /// </summary>
    public class OPNFileGenerator
    {
        /// <summary>
        /// What an order keeps: XML (the default) sends the plan and keeps no file; Full keeps every file of
        /// the OPN in the archive folder.
        /// </summary>
        public enum ERPC_PlanType { XML, Full }

        public class Params
        {
            public ISingleDeviceDesignWithPlan Plan;
            public ERPC_PlanType Archive_Type;
            public string Archive_Folder;
            public string Device_Revision;
            public string OPN_ID;
            public byte OPN_Revision;
            public string Device_Grade;
        }

        public class Result
        {
            /// <summary>The folder that holds the OPN's files.</summary>
            public string OPN_Folder;
        }

        readonly Params p;

        public OPNFileGenerator(Params p)
        {
            this.p = p;
        }

        /// <summary>The download mode that keeps the files of the archive type.</summary>
        public static PlanFileDownloader.RequestMode Download_Mode(ERPC_PlanType type)
        {
            return type == ERPC_PlanType.Full ? PlanFileDownloader.RequestMode.SaveFiles : PlanFileDownloader.RequestMode.TemporaryFiles;
        }

        /// <summary>Stamps the OPN, revision, grade and device revision on the design and writes its files.</summary>
        public Result Generate()
        {
            var downloader = new PlanFileDownloader(new PlanFileDownloader.RequestParams
            {
                DesignFile = p.Plan,
                Mode = Download_Mode(p.Archive_Type),
                Dest_Dir = p.Archive_Folder,
                Device_Revision = p.Device_Revision,
                OPN = p.OPN_ID,
                OPN_Revision = p.OPN_Revision,
                OPN_Grade = p.Device_Grade,
            });
            return new Result { OPN_Folder = downloader.Download().Folder };
        }
    }

    /// <summary>The OPN name service as the wizard's no-upload mode reaches it.</summary>
    public static class Site
    {
        /// <summary>Asks the OPN service of the server for a new OPN ID (OPNService.GetPlanFileAsync, Request_OPN_ID).</summary>
        public class OPN_Acquirer_Proxy
        {
            readonly OPNService service;

            public OPN_Acquirer_Proxy(ServerType server)
            {
                service = new OPNService(server);
            }

            public System.Threading.Tasks.Task<string> Acquire_OPNAsync()
            {
                return service.GetPlanFileAsync();
            }
        }
    }
}
