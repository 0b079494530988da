using System;
using Com.ValmeRix.Timing.Device.OPN;

namespace Com.ValmeRix.Timing.Device.WPF.OPN
{
    /// <summary>
    /// The request-information page's view of the four OPN request forms (for myself or someone else,
    /// production or samples): the one shown is bound to the prefs' information and tells whether it is complete.
    /// </summary>
    public interface IOPNRequest_Control
    {
        bool Is_Valid { get; }
        void Bind(OPNUserEnteredInformation data, Action check_is_valid_callback);
        void Clear();
    }
}
