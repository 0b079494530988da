// The device UI's string resources are not part of the source: both tables ship as blank placeholders, so
// every entry reads as an empty string.
namespace Com.ValmeRix.Timing.Device.WPF
{
    /// <summary>The strings that this assembly's pages read by name (Strings.X from the Device.WPF namespaces).</summary>
    internal static class Strings
    {
        internal static readonly string HW_Bool_False = string.Empty;
        internal static readonly string HW_Bool_True = string.Empty;
        internal static readonly string NVMType_NVM = string.Empty;
        internal static readonly string PyBank_None = string.Empty;
        internal static readonly string _30821 = string.Empty;
        internal static readonly string _30860 = string.Empty;
        internal static readonly string _30994 = string.Empty;
        internal static readonly string _31085 = string.Empty;
        internal static readonly string _31186 = string.Empty;
        internal static readonly string _31215 = string.Empty;
        internal static readonly string _31324 = string.Empty;
        internal static readonly string _31361 = string.Empty;
        internal static readonly string _31533 = string.Empty;
        internal static readonly string _31717 = string.Empty;
        internal static readonly string _31728 = string.Empty;
        internal static readonly string _31751 = string.Empty;
        internal static readonly string _31766 = string.Empty;
        internal static readonly string _31785 = string.Empty;
        internal static readonly string _31810 = string.Empty;
        internal static readonly string _31994 = string.Empty;
        internal static readonly string _32015 = string.Empty;
        internal static readonly string _32040 = string.Empty;
        internal static readonly string _3335 = string.Empty;
    }
}

namespace Com.ValmeRix.Timing.Device.WPF
{
    /// <summary>The captions that the combo editors read from the resource table (Resource_Strings.X).</summary>
    internal static class Resource_Strings
    {
        internal static readonly string Device_Grade = string.Empty;
    }
}

namespace Com.ValmeRix.Timing.Device.Strings
{
    /// <summary>The same table as the obfuscated pages import it (using Com.ValmeRix.Timing.Device.Strings).</summary>
    internal static class Strings
    {
        internal static readonly string EstimatedPowerPrefs_ThetaJA_Mode = string.Empty;
        internal static readonly string EstimatedPowerPrefs_ThetaJA_Value = string.Empty;
        internal static readonly string SettingsEditorControlPrefs_Respect_Hide_In_GUI = string.Empty;
        internal static readonly string SettingsEditorControlPrefs_Respect_Readonly = string.Empty;
        internal static readonly string SettingsEditorControlPrefs_Toggle_Off_Shows_Reset = string.Empty;
        internal static readonly string tokReplaceMe = string.Empty;
    }
}
