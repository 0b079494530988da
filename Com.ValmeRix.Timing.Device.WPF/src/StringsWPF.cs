// The OPN wizard's string resources are not part of the source: both tables ship as blank placeholders, so
// every entry reads as an empty string.
namespace Com.ValmeRix.Timing.Device.WPF
{
    /// <summary>The strings that the OPN wizard reads by name (StringsWPF.X).</summary>
    internal static class StringsWPF
    {
        internal static readonly string Device_Revision_Spaced_Colon = string.Empty;
        internal static readonly string Downloading_Device_Revisions_Information = string.Empty;
        internal static readonly string ERROR_Engineering_Mode_Check_Failed = string.Empty;
        internal static readonly string ERROR_Has_No_Available_Revisions = string.Empty;
        internal static readonly string ERROR_Html_Head = string.Empty;
        internal static readonly string ERROR_Html_Tail = string.Empty;
        internal static readonly string ERROR_No_Revisions_Available = string.Empty;
        internal static readonly string Error_Getting_Device_Revisions_Title = string.Empty;
        internal static readonly string FOR_DEVELOPER_ONLY = string.Empty;
        internal static readonly string Misc_Block_P = string.Empty;
        internal static readonly string Misc_Continue = string.Empty;
        internal static readonly string Misc_NO_MSG = string.Empty;
        internal static readonly string OPN_Wizard_Window_Title = string.Empty;
        internal static readonly string SUCCESS_Off_Net_Processed_Completed = string.Empty;
        internal static readonly string Service_Wizard_Archiving_OPN = string.Empty;
        internal static readonly string Service_Wizard_Bad_Grade = string.Empty;
        internal static readonly string Service_Wizard_Bad_HTML1 = string.Empty;
        internal static readonly string Service_Wizard_Bad_HTML2 = string.Empty;
        internal static readonly string Service_Wizard_Cancelled = string.Empty;
        internal static readonly string Service_Wizard_Errors_Generating = string.Empty;
        internal static readonly string Service_Wizard_Generating_OPN = string.Empty;
        internal static readonly string Service_Wizard_Go_Back_To = string.Empty;
        internal static readonly string Service_Wizard_Invalid_Page_ID = string.Empty;
        internal static readonly string Writing_Device_Design_please_wait = string.Empty;
    }
}

namespace Com.ValmeRix.Timing.Device.WPF.OPN
{
    /// <summary>
    /// The service messages' table as the OPN wizard reads it (Service.X; in the wizard's namespace, so that
    /// the name is not taken for the namespace Com.ValmeRix.Timing.Device.WPF.Service).
    /// </summary>
    internal static class Service
    {
        internal static readonly string with_other_services_Msg_Phrase = string.Empty;
    }
}
