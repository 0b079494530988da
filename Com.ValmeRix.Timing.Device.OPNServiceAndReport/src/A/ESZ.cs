using Com.ValmeRix.Timing.Device.OPNServiceAndReport;
namespace A {
    /// <summary>
    /// The report client's short name for its string table.
    /// </summary>
    internal static class ESZ {
        internal static string ZZ(int offset) {
            return EncryptedStrings.Get(offset);
        }
    }
}
