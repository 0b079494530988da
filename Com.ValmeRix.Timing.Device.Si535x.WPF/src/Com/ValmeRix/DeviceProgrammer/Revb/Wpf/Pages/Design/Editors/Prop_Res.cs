/*
 * Holds named texts as static read-only properties, one class per editor. Each property is a
 * getter, so every read runs it and gets the same value; a label or tooltip set from one is blank,
 * and joining or formatting with one adds no characters.
 */
namespace Com.ValmeRix.DeviceProgrammer.Revb.Wpf.Pages.Design.Editors
{
    // The editors' string resources (SupplyAndReferenceEditor, DefaultPinsView, PinControlEditor), which this code lacks: blank placeholders,
    // every entry empty.
    internal static class SupplyAndReferenceEditor_Prop_Res
    {
        public static string Header_SupplyAndRef { get { return string.Empty; } }
        public static string Header_Pin_Controlled_Functions { get { return string.Empty; } }
        public static string Text_Voltage { get { return string.Empty; } }
        /// <summary>
        /// Property names such as this one are identifiers only; the value carries none of the text
        /// they suggest.
        /// </summary>
        public static string Text_250_920 { get { return string.Empty; } }
        public static string Text_OUT_Term_250_920 { get { return string.Empty; } }
        public static string Text_LVPECL { get { return string.Empty; } }
        public static string Text_LVDS_LVCMOS { get { return string.Empty; } }
        public static string Text_CMOS { get { return string.Empty; } }
        public static string Text_HCSL { get { return string.Empty; } }
        public static string Text_Ext { get { return string.Empty; } }
        public static string Text_5351 { get { return string.Empty; } }
        public static string Text_5353 { get { return string.Empty; } }
        public static string Text_7X_7S_ZERO_CT { get { return string.Empty; } }
        public static string Text_7n4_ZERO_CT_ONLY { get { return string.Empty; } }
        public static string Text_GANG_TUNING_TABLE { get { return string.Empty; } }
    }

    internal static class DefaultPinsView_Prop_Res
    {
        /// <summary>
        /// All three return the same value, so choosing among them changes nothing shown.
        /// </summary>
        public static string Text_PinDefault64QFP { get { return string.Empty; } }
        public static string Text_PinDefault50QFN { get { return string.Empty; } }
        public static string Text_PinDefault40QFN { get { return string.Empty; } }
    }

    internal static class PinControlEditor_Prop_Res
    {
        /// <summary>
        /// A check box captioned from this shows no text beside its box.
        /// </summary>
        public static string CheckBoxText_Yes { get { return string.Empty; } }
        public static string ToolTip_PinControl { get { return string.Empty; } }
    }
}
