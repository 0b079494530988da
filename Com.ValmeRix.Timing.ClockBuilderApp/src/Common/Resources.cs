namespace Com.ValmeRix.Timing.ClockBuilderApp.Common
{
    /// <summary>
    /// The dashboard's texts (labels, tool tips, the part-name token of its notice, the design
    /// summary's attachment name). Their texts are not stated in the code: each is blank but the
    /// part-name token, which the dashboard's "neither service" notice holds (DashboardControl.xaml).
    /// </summary>
    internal static class Resources
    {
        internal static readonly string INSERT_PART_TOKEN = "%PART%";
        internal static readonly string OPN = "";
        internal static readonly string ORDER_REQUEST = "";
        internal static readonly string CHECK_AND_LINK_ALL_LABEL = "";
        internal static readonly string VALIDATE_AND_ACCEPT_LABEL = "";
        internal static readonly string WRITE_TO_EVB_TOOLTIP_INTRO = "";
        internal static readonly string WRITE_TO_EVB_TOOLTIP_CONCLUSION = "";
        internal static readonly string WRITE_TO_EVB_EXEC_TOOLTIP = "";
        internal static readonly string DESIGN_SUMMARY_ATTACHMENT_FILENAME = "";
        internal static readonly string DASHBOARD_RUN_FP = "";
        internal static readonly string DASHBOARD_RUN_EVB = "";
    }
}
