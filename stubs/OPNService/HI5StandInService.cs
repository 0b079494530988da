// Stand-in for the maker's OPN web service (HI5ServiceContract), which is not rebuilt. It keeps
// reservations, uploaded files and orders in memory and is hosted on this machine; the client
// reaches it through OPNService.Endpoint_Override (or the OPN_SERVICE_URL environment variable).
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.Device.OPNServiceAndReport.HI5ServiceReference;

namespace Com.ValmeRix.Timing.Device.OPNServiceAndReport.StandIn
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class HI5StandInService : HI5ServiceContract
    {
        /// <summary>Device revisions per part code, as the service would list them.</summary>
        public readonly Dictionary<string, DeviceRevisionInfo[]> Revisions = new Dictionary<string, DeviceRevisionInfo[]>();
        /// <summary>Files uploaded, by OPN, revision and file kind.</summary>
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public readonly List<SubmitOPNRequest> Orders = new List<SubmitOPNRequest>();
        public readonly List<SubmitPhaseNoiseRequest> Phase_Noise_Requests = new List<SubmitPhaseNoiseRequest>();
        int next_id;
        readonly object sync = new object();

        /// <summary>Hosts a new service at the address (for example http://localhost:8731/HI5).</summary>
        public static ServiceHost Start(Uri address, out HI5StandInService service)
        {
            service = new HI5StandInService();
            ServiceHost host = new ServiceHost(service, address);
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            host.AddServiceEndpoint(typeof(HI5ServiceContract), binding, "");
            host.Open();
            return host;
        }

        static string Key(string opn, byte revision, FileID kind) { return opn + "/" + revision + "/" + kind; }

        static LoginResultCode Login(IProtectedRequestBase request)
        {
            if (string.IsNullOrEmpty(request.User_Login) || !request.User_Login.Contains("@"))
                return LoginResultCode.UnknownEmail;
            return string.IsNullOrEmpty(request.User_Password) ? LoginResultCode.Invalid : LoginResultCode.Valid;
        }

        static void Require_Login(IProtectedRequestBase request)
        {
            LoginResultCode code = Login(request);
            if (code != LoginResultCode.Valid)
                throw new FaultException("Login refused: " + code);
        }

        public AccountInfoResponse Account_Info(AccountInfoRequest request)
        {
            LoginResultCode code = Login(request);
            AccountInfoResponse response = new AccountInfoResponse { Login_Result = code };
            if (code == LoginResultCode.Valid)
            {
                response.Email = request.User_Login;
                response.Name = request.User_Login.Substring(0, request.User_Login.IndexOf('@'));
            }
            return response;
        }

        public DeviceRevisionInfo[] Device_Revisions2(DeviceRevisionListRequest2 request)
        {
            Require_Login(request);
            DeviceRevisionInfo[] revisions;
            lock (sync)
                return Revisions.TryGetValue(request.Part_Code ?? "", out revisions) ? revisions : new DeviceRevisionInfo[0];
        }

        public string Request_OPN_ID(string password)
        {
            lock (sync)
                return (++next_id).ToString("D5");
        }

        public string Reserve_OPN_ID(ReserveOPNIDRequest request)
        {
            Require_Login(request);
            return Request_OPN_ID(request.Service_Password);
        }

        public void Reserve_New_Device_Rev_OPN(ReserveOPNIDRequest request, string userNameOverride)
        {
            Require_Login(request);
        }

        public void Upload_File(UploadFileRequest request)
        {
            Require_Login(request);
            if (request.File_Contents == null)
                throw new FaultException("No file contents.");
            lock (sync)
                Files[Key(request.OPN, request.OPN_Revision, request.File_Type)] = request.File_Contents;
        }

        /// <summary>An order is taken only after at least one file of its OPN and revision came in.</summary>
        public void Submit_OPN(SubmitOPNRequest request)
        {
            Require_Login(request);
            lock (sync)
            {
                string prefix = request.OPN + "/" + request.OPN_Revision + "/";
                if (!Files.Keys.Any(k => k.StartsWith(prefix)))
                    throw new FaultException("No files were uploaded for " + request.OPN + " revision " + request.OPN_Revision + ".");
                Orders.Add(request);
            }
        }

        public void Submit_New_Device_Rev_OPN(SubmitOPNRequest request, string userNameOverride)
        {
            Submit_OPN(request);
        }

        public void Submit_Phase_Noise_Request(SubmitPhaseNoiseRequest request)
        {
            Require_Login(request);
            if (request.Project_File_Contents == null || request.Project_File_Contents.Length == 0)
                throw new FaultException("No project file.");
            lock (sync)
                Phase_Noise_Requests.Add(request);
        }

        public string Echo_After_Delay(string message, int delayInSeconds)
        {
            Thread.Sleep(TimeSpan.FromSeconds(delayInSeconds));
            return message;
        }

        public Task<AccountInfoResponse> Account_InfoAsync(AccountInfoRequest request) { return Task.FromResult(Account_Info(request)); }
        public Task<DeviceRevisionInfo[]> Device_Revisions2Async(DeviceRevisionListRequest2 request) { return Task.FromResult(Device_Revisions2(request)); }
        public Task<string> Request_OPN_IDAsync(string password) { return Task.FromResult(Request_OPN_ID(password)); }
        public Task<string> Reserve_OPN_IDAsync(ReserveOPNIDRequest request) { return Task.FromResult(Reserve_OPN_ID(request)); }
        public Task Reserve_New_Device_Rev_OPNAsync(ReserveOPNIDRequest request, string userNameOverride) { Reserve_New_Device_Rev_OPN(request, userNameOverride); return Task.FromResult(0); }
        public Task Upload_FileAsync(UploadFileRequest request) { Upload_File(request); return Task.FromResult(0); }
        public Task Submit_OPNAsync(SubmitOPNRequest request) { Submit_OPN(request); return Task.FromResult(0); }
        public Task Submit_New_Device_Rev_OPNAsync(SubmitOPNRequest request, string userNameOverride) { Submit_New_Device_Rev_OPN(request, userNameOverride); return Task.FromResult(0); }
        public Task Submit_Phase_Noise_RequestAsync(SubmitPhaseNoiseRequest request) { Submit_Phase_Noise_Request(request); return Task.FromResult(0); }
        public Task<string> Echo_After_DelayAsync(string message, int delayInSeconds) { return Task.FromResult(Echo_After_Delay(message, delayInSeconds)); }
    }
}
