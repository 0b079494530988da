namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Generic
{
    /// <summary>
    /// The keys under which the generic API call's preferences store their values (the classes' own
    /// *_Key fields are never assigned): each is its property's name.
    /// </summary>
    internal static class MetaToken
    {
        public const string Num_Tx_Bytes_Key = "Num_Tx_Bytes";
        public const string Num_Rx_Bytes_Key = "Num_Rx_Bytes";
        public const string Tx_Data_Key = "Tx_Data";
    }
}
