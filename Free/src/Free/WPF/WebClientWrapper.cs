using System.Net;

namespace Free.WPF
{
    /// <summary>A web client that goes through the system's proxy with the user's credentials.</summary>
    public class WebClientWrapper : WebClient
    {
        public static WebClientWrapper Get()
        {
            var client = new WebClientWrapper();
            client.Proxy = WebRequest.GetSystemWebProxy();
            client.Proxy.Credentials = CredentialCache.DefaultCredentials;
            return client;
        }
    }
}
