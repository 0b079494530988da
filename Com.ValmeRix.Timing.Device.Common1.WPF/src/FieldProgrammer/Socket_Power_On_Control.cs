namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer
{
    /// <summary>
    /// The socket power row of the field programmer's configuration: the height its grid row takes
    /// while shown.
    /// </summary>
    public static class Socket_Power_On_Control
    {
        public const string socket_power_settle_and_progress_UI_time = "Auto";
    }
}
