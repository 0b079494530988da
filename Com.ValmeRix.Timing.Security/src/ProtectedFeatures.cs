namespace Com.ValmeRix.Timing.Security
{
    /// <summary>The features that a protected-features password may unlock.</summary>
    public enum Protected_Feature
    {
        /// <summary>Showing the engineering (internal) register and setting names.</summary>
        Engineering_Name,
    }

    /// <summary>
    /// The protected features' state. A feature's bit is set only while FeatureLocker has the factory
    /// features unlocked (A.ZRL.CZ): the check stays in force, and nothing here sets a bit.
    /// </summary>
    public static class Feature_Bit_Vector
    {
        public static bool Get_Bit(Protected_Feature feature)
        {
            return A.ZRL.CZ(A.WXK.Unlocked);
        }

        /// <summary>Whether the engineering names are shown now (the feature's bit and the user's choice).</summary>
        public static bool Engineering_Name_Enabled { get; set; }
    }

    /// <summary>Prefs that hold the protected-features password and apply it to the engineering names.</summary>
    public interface IKeyProvider
    {
        void Set_Engineering_Name_Enable_Disable();
    }

    /// <summary>The password's stored form in the prefs: its UTF-8 bytes.</summary>
    public static class PasswordBytesExtensions
    {
        public static string Convert_To_String(this byte[] bytes)
        {
            return System.Text.Encoding.UTF8.GetString(bytes);
        }

        public static byte[] Convert_To_Bytes(this string text)
        {
            return System.Text.Encoding.UTF8.GetBytes(text);
        }
    }
}
