namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    /// <summary>
    /// The names PTPModuleConfig keys its settings by: the words of its grid categories (as the
    /// settings' Category attributes spell them: "Input Frequencies", "SyncE", "Clock", ...) and
    /// the properties whose changes and conditional defaults it follows. Timestamping_Mode,
    /// Register_Count and the network settings' Enable_9558, Servo_Lock and AutoLearnBaseLatencies
    /// name no property the settings declare, as the code's own "PortDS.type" key doesn't.
    /// </summary>
    internal static class Utils
    {
        public const string Input = "Input";
        public const string Output = "Output";
        public const string Frequencies = "Frequencies";
        public const string Settings = "Settings";
        public const string Sync_E = "SyncE";
        public const string Profiles = "Profile Settings";
        public const string Clock = "Clock";
        public const string Oscillator = "Oscillator";
        public const string Clock_Description = "Clock Description";
        public const string Telecom_Settings = "Telecom Settings";

        public const string Network_Config = "Network_Config";
        public const string Clock_Role = "Clock_Role";
        public const string Clock_Profile = "Clock_Profile";
        public const string Transfer_Mode = "Transfer_Mode";
        public const string Connection_Rate = "PTP_Network_Protocol";
        public const string Delay_Measurement_Method = "Delay_Method";
        public const string Log_Sync_Interval = "Sync_Message_Interval";
        public const string Log_Min_Delay_Req_Interval = "Delay_Request_Message_Interval";
        public const string Timestamping_Mode = "Timestamping_Mode";
        public const string Prop_Cond_Dict = "Prop_Condition_Dict";
    }

    internal static class UtilsExt
    {
        public const string PLL_Category = "PLLs";
        public const string Register_Count = "Register_Count";
    }

    internal static class Names
    {
        internal static class PTPModuleConfig_Network_Config
        {
            public const string Enable_9558 = "Enable_9558";
            public const string Servo_Lock = "Servo_Lock";
            public const string AutoLearnBaseLatencies = "AutoLearnBaseLatencies";
        }
    }
}
