namespace Com.ValmeRix.Timing.Device.Si538x.PTP
{
    /// <summary>
    /// Profile ID enum.  To be embedded in firmware and in ClockConnection_Dev200 interface, 
    /// as well as to identify user-selected profile in UI.
    /// </summary>
    [System.Serializable]
    public enum PTPProfileID
    {
        //
        //	Note: Enum values used by firmware.
        //
        Telecom,
        /// <summary>
        /// Firmware uses these values implicitly, Telecom being 0, so reordering would change what
        /// the device sees.
        /// </summary>
        Video,
        Power,
        Industrial,
        // The profiles the PTP stack GUI offers (its profile combo box): values of their own.
        Stack,
        General,
        BroadcastAndSync,
        AES67
    }
}
