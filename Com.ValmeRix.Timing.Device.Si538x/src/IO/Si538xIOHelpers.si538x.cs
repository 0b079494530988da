using System;
using System.Globalization;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    /// <summary>The enum and failure-text helpers the Si538x DUT reads its die revision and firmware type with.</summary>
    public static class Global_Static
    {
        /// <summary>The enum value of the byte; a byte that names no value throws.</summary>
        public static T Convert_Byte_To_Enum<T>(byte value) where T : struct
        {
            T? ret = Unsafe_Convert_Byte_To_Enum<T>(value);
            if (ret == null)
                throw new ArgumentException(string.Format("{0} is not a {1} value", value, typeof(T).Name));
            return ret.Value;
        }

        /// <summary>The enum value of the byte, null when the byte names no value.</summary>
        public static T? Unsafe_Convert_Byte_To_Enum<T>(byte value) where T : struct
        {
            object ret = Enum.ToObject(typeof(T), value);
            return Enum.IsDefined(typeof(T), ret) ? (T?)(T)ret : null;
        }

        /// <summary>The messages of the exception and its inner exceptions.</summary>
        public static string Failure_Details_For_Exception(Exception ex)
        {
            return ex.Full_Message();
        }
    }

    /// <summary>Logs an exception that the code catches and handles itself.</summary>
    public static class Trap
    {
        public static void trap(Exception ex, string message)
        {
            Log.Error(ex, "{0}", message);
        }
    }

    /// <summary>The program's name and clock as the DUT dump's header writes them.</summary>
    public static class Globals
    {
        public static string Application_Name { get { return AppInfo.Product_Name; } }

        public static class TimingDateTime
        {
            public static DateTime Now { get { return DateTime.Now; } }
        }
    }

    /// <summary>
    /// The user a mash-up design is created by. The system account gives one name only: it is the
    /// first name, and the last name stays blank.
    /// </summary>
    public class UserInfo
    {
        public string First = Environment.UserName;
        public string Last = "";
    }

    /// <summary>The extension forms the Si538x DUT dump and NVM burner call.</summary>
    public static class Si538xIOExtensions
    {
        // A.StringEncryption's, as the DUT dump encrypts and decrypts its saved text.
        public static string Encrypt(this string text, string password) { return A.StringEncryption.Encrypt(text, password); }
        public static string Decrypt(this string text, string password) { return A.StringEncryption.Decrypt(text, password); }

        /// <summary>
        /// A number in hex (0x, spaces allowed after it) or decimal; with the flags an empty text
        /// or one that does not parse gives 0 instead of throwing.
        /// </summary>
        public static ulong GetULong(this string text, bool return_zero_on_empty, bool return_zero_on_error)
        {
            text = (text ?? "").Trim();
            if (text.Length == 0 && return_zero_on_empty)
                return 0;
            try
            {
                return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                    ? Convert.ToUInt64(text.Substring(2).Trim(), 16)
                    : ulong.Parse(text, CultureInfo.InvariantCulture);
            }
            catch (Exception) when (return_zero_on_error)
            {
                return 0;
            }
        }

        public static string XUZ_Summarize(this Exception ex) { return ex.Summarize(); }
        public static string XUZ_ToStringAuto(this int value) { return value.ToString(CultureInfo.CurrentCulture); }
    }
}

namespace Com.ValmeRix.Timing.Device.Si538x.IO.Communications
{
    /// <summary>
    /// The arbiter between programs that share the boards, one master and its slaves. Nothing in
    /// this program registers a slave, so it is never all slaves.
    /// </summary>
    public class MasterSlaveArbiter
    {
        public static readonly MasterSlaveArbiter Arbiter = new MasterSlaveArbiter();

        public bool IsAllSlaves { get; set; }
    }
}
