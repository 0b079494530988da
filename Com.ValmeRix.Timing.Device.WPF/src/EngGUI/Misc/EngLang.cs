using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc
{
    /// <summary>
    /// The EVB GUI's message texts. Their string table is not shipped: each reads the localized text
    /// of its key (Lang), which is empty.
    /// </summary>
    public static class EngLang
    {
        public static string DUT_DONT_KNOW_ID => Lang.Get("EngLang.DUT_DONT_KNOW_ID");
        public static string HEADING_DUT_DONT_KNOW_ID => Lang.Get("EngLang.HEADING_DUT_DONT_KNOW_ID");
        public static string ERR_IN_SET_DUT_ID_STATE => Lang.Get("EngLang.ERR_IN_SET_DUT_ID_STATE");
    }
}
