/*
 * Finds the local host's first IPv4 address, or null if it has none, and creates a WebClient whose
 * User-Agent header is set to the string that H builds from a new LV.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace A
{
    public static class NetworkHelper
    {
        public static IPAddress E()
        {
            foreach (IPAddress address in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                if (address.AddressFamily == AddressFamily.InterNetwork)
                {
                    return address;
                }
            }
            return null;
        }

        public static string H() {
            LV info = new LV();
            // Takes LV's H with one substring replaced, then appends a separator and LV's W; a new
            // LV is created on every call.
            return info.H.Replace(LN.H(4733), LN.H(942)) + LN.H(933) + info.W;
        }

        public static WebClient K() {
            var wc = new WebClient();
            wc.Headers[HttpRequestHeader.UserAgent] = H();
            return wc;
        }
    }
}
