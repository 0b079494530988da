using System.Net;

namespace Com.ValmeRix.Timing.Core
{
    /// <summary>Downloads: the web client goes through the system's proxy (Free.WPF.WebClientWrapper).</summary>
    public static class XLoader
    {
        public static WebClient CreateWebClient()
        {
            return Free.WPF.WebClientWrapper.Get();
        }
    }
}
