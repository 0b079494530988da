using System;

namespace Com.ValmeRix.Timing.Core
{
    /// <summary>
    /// The feature-unlock password of the password control. The form of the maker's unlock keys
    /// is not rebuilt, so the lock stays in force: no password unlocks a feature and the API takes
    /// none.
    /// </summary>
    public static class DataConversion
    {
        [Flags]
        public enum FeatureTypes
        {
            None = 0,
            // The engineering data the app's preferences show once a password unlocks it (none does here).
            Engineering_Data = 1,
        }

        /// <summary>True when the text is well-formed base64 (the form a key is typed in).</summary>
        public static bool Is_Base64_Encoded_String_Valid(string text)
        {
            if (string.IsNullOrWhiteSpace(text) || text.Trim().Length % 4 != 0)
                return false;
            try { Convert.FromBase64String(text.Trim()); return true; }
            catch (FormatException) { return false; }
        }

        public static FeatureTypes Get_Features_From_Password(string password) { return FeatureTypes.None; }

        public static string Get_Features_Description(string password) { return Get_Features_From_Password(password).ToString(); }

        /// <summary>Refused: no password is taken.</summary>
        public static bool Set_Password_In_API(string password) { return false; }
    }
}
