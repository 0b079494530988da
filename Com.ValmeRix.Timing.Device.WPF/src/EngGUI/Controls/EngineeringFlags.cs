namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
    /// <summary>The engineering switches the status indicators read.</summary>
    public enum EngineeringFlag
    {
        _STOP_PUBLIC_ACCSESS_TO_ENGINEERNG_SETTINGS
    }

    /// <summary>
    /// The engineering switches' state. Nothing in the code sets a switch, so none is set; the
    /// engineering names follow the feature locks (TimingAPI), which stay locked.
    /// </summary>
    public static class EngineeringFlags
    {
        public static bool HasFlag(EngineeringFlag flag)
        {
            return false;
        }

        public static bool Engineering_Setting_Names_Enable => Com.ValmeRix.Timing.WPF.TimingAPI.Engineering_Setting_Names_Enable;
    }
}
