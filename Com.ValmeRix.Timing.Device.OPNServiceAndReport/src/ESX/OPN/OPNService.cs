using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.Device.OPNServiceAndReport.HI5ServiceReference;

namespace ESX.OPN
{
    /// <summary>
    /// The OPN web service as the manager sees it: one client per server environment, each call
    /// carrying the service password.
    /// </summary>
    public class OPNService
    {
        /// <summary>
        /// The endpoint of each environment. Endpoint_Override, when set, replaces both; it points
        /// runs and tests at a service on this machine.
        /// </summary>
        public static string Production_Url = "https://opn.valmerix.example/HI5Service.svc";
        public static string Development_Url = "https://opn-dev.valmerix.example/HI5Service.svc";
        public static string Endpoint_Override = Environment.GetEnvironmentVariable("OPN_SERVICE_URL");
        public static string Service_Password = "";

        public OPNService(ServerType server)
        {
            Server = server;
        }

        public ServerType Server { get; private set; }

        public string Url
        {
            get
            {
                if (!string.IsNullOrEmpty(Endpoint_Override))
                    return Endpoint_Override;
                return Server == ServerType.Production ? Production_Url : Development_Url;
            }
        }

        HI5ServiceContractClient Create_Client()
        {
            Uri uri = new Uri(Url);
            BasicHttpBinding binding = new BasicHttpBinding(uri.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None);
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binding.SendTimeout = TimeSpan.FromMinutes(10);
            return new HI5ServiceContractClient(binding, new EndpointAddress(uri));
        }

        /// <summary>
        /// One client per call, made on a worker thread with the contract's plain operation; it is
        /// closed on success and aborted on failure, and the failure reaches the caller.
        /// </summary>
        Task<T> Call<T>(IProtectedRequestBase request, Func<HI5ServiceContractClient, T> call)
        {
            if (request != null)
                request.Service_Password = Service_Password;
            return Task.Run(() =>
            {
                HI5ServiceContractClient client = Create_Client();
                try
                {
                    T result = call(client);
                    client.Close();
                    return result;
                }
                catch
                {
                    client.Abort();
                    throw;
                }
            });
        }

        Task Call(IProtectedRequestBase request, Action<HI5ServiceContractClient> call)
        {
            return Call<bool>(request, client => { call(client); return true; });
        }

        public Task<AccountInfoResponse> GetAccountInfoAsync(AccountInfoRequest request)
        {
            return Call(request, client => client.Account_Info(request));
        }

        public Task<DeviceRevisionInfo[]> GetDeviceRevisionListAsync2(DeviceRevisionListRequest2 request)
        {
            return Call(request, client => client.Device_Revisions2(request));
        }

        /// <summary>
        /// Asks for an ID under which plan files are kept.
        /// </summary>
        public Task<string> GetPlanFileAsync()
        {
            return Call<string>(null, client => client.Request_OPN_ID(Service_Password));
        }

        public Task<string> ReserveOPNIDAsync(ReserveOPNIDRequest request)
        {
            return Call(request, client => client.Reserve_OPN_ID(request));
        }

        public Task UploadFileAsync(UploadFileRequest request)
        {
            return Call(request, client => client.Upload_File(request));
        }

        public Task SubmitOPNOrderAsync(SubmitOPNRequest request)
        {
            return Call(request, client => client.Submit_OPN(request));
        }

        public Task SubmitPhaseNoiseOrderAsync(SubmitPhaseNoiseRequest request)
        {
            return Call(request, client => client.Submit_Phase_Noise_Request(request));
        }
    }
}
