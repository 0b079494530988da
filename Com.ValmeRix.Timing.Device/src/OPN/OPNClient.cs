using System.Threading.Tasks;
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.OPN
{
    /// <summary>
    /// The wizards' name for the OPN service manager (ESX.OPN.OPNManager), which the phase-noise
    /// wizard uses too: the same login, progress, revision list and order submission, under the names the wizards call.
    /// </summary>
    public class OPNClient : ESX.OPN.OPNManager
    {
        public class Preferences : ManagerOptions
        {
            public ServerType Server_Type { get { return ServerEnvironment; } set { ServerEnvironment = value; } }
        }

        public class GetDeviceRevisionsCallParams
        {
            public ISingleDeviceDesignWithPlan Plan;
            public string Device_Grade;
        }

        public class SubmitOPNCallParams
        {
            public OPNUserEnteredInformation Service_Info;
            public ISingleDeviceDesignWithPlan Plan;
            public string Device_Grade;
            public string Device_Revision;
            public bool Is_For_Third_Party;
            public OrderType OPN_Type;
            public byte OPN_Revision;
            public string OPN_ID;
            /// <summary>Full keeps the OPN's files in Archive_Folder; XML (the default) keeps none.</summary>
            public OPNFileGenerator.ERPC_PlanType Archive_Type;
            public string Archive_Folder;
        }

        /// <summary>A phase-noise (no OPN) request: AZ the user's information, WZ the design, KZ for a third party, ZZ the device revision, IZ the outputs.</summary>
        public class SubmitNoOPNCallParams : SubmitNoOPNOrderResults
        {
            public OPNUserEnteredInformation AZ { get { return UserEnteredInfo; } set { UserEnteredInfo = value; } }
            public ISingleDeviceDesignWithPlan WZ { get { return DesignFile; } set { DesignFile = value; } }
            public bool KZ { get { return Order_Is_For_Third_Party; } set { Order_Is_For_Third_Party = value; } }
            public string ZZ { get { return Device_Revision; } set { Device_Revision = value; } }
            public string[] IZ { get { return Outputs; } set { Outputs = value; } }
        }

        public OPNClient(Preferences prefs) : base(prefs)
        {
        }

        /// <summary>Set once the design's files are being sent, so that the wizard keeps the client until the send ends.</summary>
        public bool Upload_Started { get; set; }

        /// <summary>Asks the running request to stop (Cancelled).</summary>
        public bool FZ { get { return Cancelled; } set { Cancelled = value; } }

        public Task<LoginResultCode> Login_Async(string email, string password)
        {
            return LoginAsync(email, password);
        }

        public Task<DeviceRevisionInfo[]> Get_Device_Revisions_Async(GetDeviceRevisionsCallParams p)
        {
            return GetDeviceRevisionListAsync(new DownloadResults { DesignFile = p.Plan, OPN_Grade = p.Device_Grade });
        }

        public Task Send_OPN_Async(SubmitOPNCallParams p)
        {
            return SubmitOPNOrderAsync(new SubmitOPNOrderResults
            {
                UserEnteredInfo = p.Service_Info,
                DesignFile = p.Plan,
                OPN_Grade = p.Device_Grade,
                Device_Revision = p.Device_Revision,
                Order_Is_For_Third_Party = p.Is_For_Third_Party,
                OrderType = p.OPN_Type,
                OPN_Revision = p.OPN_Revision,
                OPN = p.OPN_ID,
                Download_Mode = OPNFileGenerator.Download_Mode(p.Archive_Type),
                Dest_Dir = p.Archive_Folder,
            });
        }

        /// <summary>Sends a phase-noise (no OPN) request.</summary>
        public Task JZ(SubmitNoOPNCallParams request)
        {
            return SubmitNoOPNCustomOrderAsync(request);
        }
    }
}
