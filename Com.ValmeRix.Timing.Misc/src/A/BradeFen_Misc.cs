/*
 * Provides logging, bit-field packing and several small helpers. EPK is a static log hub: each
 * message becomes an SPK entry, is raised on its WZ event, then goes to every sink in AZ whose
 * threshold in ZZ lets the level through. IPK writes to the console, DPK to Trace, and QPK to a
 * file that EPK.JZ opens. XPK packs struct members tagged with UPK offset and length attributes
 * into a ulong and unpacks them again, and MPK runs that round trip on a sample. The other types
 * hold shared regexes, a console expression loop, colours per log level, per-label output file
 * paths, an inclusive integer range and a search for files under a fixed set of folders.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Runtime.InteropServices;

using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Newtonsoft.Json;


namespace A
{
    /// <summary>
    /// Twelve regexes built once when the type is first used and shared by all callers; QZ and MZ
    /// ignore case.
    /// </summary>
    class OPK
    {
        internal static Regex IZ = new Regex(IIL.ZZ(2034));
        internal static Regex DZ = new Regex(IIL.ZZ(2129));
        internal static Regex QZ = new Regex(IIL.ZZ(2162), RegexOptions.IgnoreCase);
        internal static Regex SZ = new Regex(IIL.ZZ(2183));
        internal static Regex JZ = new Regex(IIL.ZZ(2367));
        internal static Regex EZ = new Regex(IIL.ZZ(2613));
        internal static Regex HZ = new Regex(IIL.ZZ(2618));
        internal static Regex CZ = new Regex(IIL.ZZ(2659));
        internal static Regex MZ = new Regex(IIL.ZZ(2716), RegexOptions.IgnoreCase);
        internal static Regex UZ = new Regex(IIL.ZZ(2930));
        internal static Regex PZ = new Regex(IIL.ZZ(3174));
        internal static Regex XZ = new Regex(IIL.ZZ(3231));
    }

    public class GPK
    {
        public GPK()
        {
        }

        /// <summary>
        /// Read-evaluate-print loop. Each console line is stored on the shell and lower-cased, then
        /// compared to the command strings: one ends the loop, one clears the screen, and anything
        /// else is evaluated through shell.DZ(). Lines that fail evaluation print only the
        /// exception message, so the loop keeps running after a bad expression.
        /// </summary>
        static void WZ(string[] args)
        {
            ExpressionShell shell = new ExpressionShell(false);
            // Function calls made while evaluating are routed to ZZ below, which supplies their
            // results.
            shell.OZ += new StatusEventHandler(ZZ);

            do {
                shell.IZ = Console.ReadLine();

                string command = shell.IZ.ToLower();
                if (command != IIL.ZZ(3238))
                {
                    if (command == IIL.ZZ(3247))
                    {
                        Console.Clear();
                    }
                    else
                    {
                        try
                        {
                            Console.WriteLine(shell.DZ());
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    }
                }
            } while (shell.IZ.ToLower() != IIL.ZZ(3238));
        }

        /// <summary>
        /// Answers function calls by name: two names get fixed results, one gets its arguments
        /// concatenated, and one calls back into the sender. A name matching none of them leaves
        /// args.KZ unchanged.
        /// </summary>
        static void ZZ(object sender, FunctionCallEventArgs args)
        {
            object[] values = args.LZ();
            string name = args.FZ;

            if (name == IIL.ZZ(3254))
            {
                args.KZ = IIL.ZZ(3306);
            }
            else if (name == IIL.ZZ(3265))
            {
                args.KZ = IIL.ZZ(3345);
            }
            else if (name == IIL.ZZ(3280))
            {
                string text = "";
                // Each value's ToString() is appended in argument order with no separator; with no
                // arguments the result is an empty string.
                foreach (object value in values)
                {
                    text += value.ToString();
                }
                args.KZ = text;
            }
            else if (name == IIL.ZZ(3293))
            {
                (sender as KPK).UZ(values[0]?.ToString() ?? "", values[1]);
            }
        }
    }

      /// <summary>
      /// Pairs a log level with the foreground (ZZ) and background (AZ) colours used for it.
      /// </summary>
      public class BPK
    {

        public Com.ValmeRix.Timing.Logging.LogLevel WZ;
        public Color ZZ;
        public Color AZ;
    }

    /// <summary>
    /// Lookup from each log level to its colours, keyed through the ZGL base indexer. The
    /// constructor sets five levels; any other level gets whatever the base holds for a missing
    /// key.
    /// </summary>
    public class RPK : ZGL<Com.ValmeRix.Timing.Logging.LogLevel, BPK>
    {

        public RPK()
        {
            OZ(Com.ValmeRix.Timing.Logging.LogLevel.Debug, Color.Black, Color.White);
            OZ(Com.ValmeRix.Timing.Logging.LogLevel.Error, Color.White, Color.Red);
            OZ(Com.ValmeRix.Timing.Logging.LogLevel.Info, Color.Black, Color.White);
            OZ(Com.ValmeRix.Timing.Logging.LogLevel.Success, Color.White, Color.Green);
            OZ(Com.ValmeRix.Timing.Logging.LogLevel.Warning, Color.Black, Color.Yellow);
        }

        /// <summary>
        /// Stores through the indexer, so calling again for a level already present replaces its
        /// colours.
        /// </summary>
        public void OZ(Com.ValmeRix.Timing.Logging.LogLevel level, Color foreground, Color background)
        {
            BPK colors = new BPK();

            colors.WZ = level;
            colors.ZZ = foreground;
            colors.AZ = background;

            (this as ZGL<Com.ValmeRix.Timing.Logging.LogLevel, BPK>)[level] = colors;
        }

    }

    public class YPK
    {
        /// <summary>
        /// Root of the system drive (for example C:\ when the system folder is on C:) joined with
        /// one fixed folder name; every YPK folder sits below it.
        /// </summary>
        public static string Top_Folder { get; private set; } = Path.Combine(Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.System)), IIL.ZZ(3406));

        /// <summary>
        /// Chooses a unique output file for a label and opens a writer on it. The folder is
        /// Top_Folder joined with the label, and it is passed to FileAndStreamHelpers.RZ before the
        /// file name is built.
        /// </summary>
        public YPK(
            string label,
            string prefix = "",
            Com.ValmeRix.Timing.Misc.LineOutputFormat format = Com.ValmeRix.Timing.Misc.LineOutputFormat.CSV)
        {
            Label = label;
            Format = format;

            var folder = Path.Combine(Top_Folder, label);
            FileAndStreamHelpers.RZ(folder);

            var extension = ELL.TA(format);

            // The separator is added only for a non-empty prefix, so with no prefix the name
            // starts straight with the BAL.BZ() part.
            if (!string.IsNullOrEmpty(prefix))
            {
                prefix += IIL.ZZ(942);
            }

            // The new Guid makes the path differ for each instance, even when label, prefix and
            // the BAL.BZ() part match.
            Pathname = Path.Combine(folder, prefix + BAL.BZ() + IIL.ZZ(942) + Guid.NewGuid().ToString() + IIL.ZZ(3439) + extension);
            Writer = new ELL(Pathname, format);
        }

        string label;
        public string Label
        {
            get { return label; }
            private set { label = value; }
        }

        Com.ValmeRix.Timing.Misc.LineOutputFormat format;
        public Com.ValmeRix.Timing.Misc.LineOutputFormat Format
        {
            get { return format; }
            private set { format = value; }
        }

        string pathname;
        public string Pathname
        {
            get { return pathname; }
            private set { pathname = value; }
        }

        ELL writer;
        public ELL Writer
        {
            get { return writer; }
            private set { writer = value; }
        }

    }


    /// <summary>
    /// Console sink: prints either the bare message or the full formatted entry. Its BZ has nothing
    /// to flush.
    /// </summary>
    public class IPK : TPK
    {
        bool messageOnly = false;
        public bool Message_Only
        {
            get { return messageOnly; }
            set { messageOnly = value; }
        }

        public void OZ(SPK entry)
        {
            Console.WriteLine(Message_Only ? entry.Message : entry.ToString());
        }

        void TPK.BZ()
        {
        }
    }


    /// <summary>
    /// Trace sink, with the same choice between the message and the full entry as IPK.
    /// </summary>
    public class DPK : TPK
    {
        bool messageOnly = false;
        public bool Message_Only
        {
            get { return messageOnly; }
            set { messageOnly = value; }
        }

        public void OZ(SPK entry)
        {
            var message = Message_Only ? entry.Message : entry.ToString();

            // Any exception from Trace output is swallowed, so logging never fails because of a
            // listener.
            try
            {
                System.Diagnostics.Trace.WriteLine(message);
            }
            catch
            {
                // Don't make noise if no listeners
            }
        }

        void TPK.BZ()
        {
        }
    }


    /// <summary>
    /// File sink. All writes, flushes and disposal lock on this instance, so entries logged from
    /// several threads do not interleave within a line.
    /// </summary>
    public class QPK : TPK, IDisposable
    {
       
      bool            messageOnly = false;
        public bool     Message_Only
        {
            get { return messageOnly; }
            set { messageOnly = value; }
        }

        /// <summary>
        /// A relative fileName is placed in the user's Personal folder; a rooted one is used as it
        /// is, because Path.Combine returns a rooted second argument unchanged. append true adds to
        /// an existing file, while false creates or truncates it. autoFlush must not be null, since
        /// .Value is read.
        /// </summary>
        public          QPK(
            string fileName,
          bool  append,
          bool? autoFlush = false)

        {
            this.fileName  = fileName;
            path       = Path.Combine(folder, fileName);

            writer = append ? File.AppendText(path) : File.CreateText(path);
            writer.AutoFlush = autoFlush.Value;
        }

        private readonly
        string fileName;
        /// <summary>
        /// Field initializers run before the constructor body, so folder is already set when the
        /// path is combined.
        /// </summary>
        string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        public void OZ(SPK entry)
        {
            lock (this)
            {
                if (Message_Only)
                {

                    writer.WriteLine(entry.Message);
                    return;
                }

                writer.WriteLine(entry.ToString());
            }
        }


        string       path;
        StreamWriter writer;

        /// <summary>
        /// With AutoFlush off, lines stay buffered until this is called or the writer is disposed.
        /// </summary>
        public void BZ()
        {
            lock (this)
            {
                writer.Flush();
            }
        }

        /// <summary>
        /// Disposal goes through the interface only; after it, further writes hit a disposed
        /// StreamWriter and throw.
        /// </summary>
        void IDisposable.Dispose()
        {
            lock (this)
            {
                writer.Dispose();
            }
        }
    }


    /// <summary>
    /// One log entry. Every constructor chains to the parameterless one, so the thread id and local
    /// timestamp are those of the moment the entry was created, and the level is Debug unless set
    /// later.
    /// </summary>
    public class SPK : EventArgs
    {

        public SPK()
        {
            Thread_Id = Thread.CurrentThread.ManagedThreadId;
            Timestamp = DateTime.Now;
            Level     = Com.ValmeRix.Timing.Logging.LogLevel.Debug;
        }

        /// <summary>
        /// The message is built once here from the format and arguments, not when the entry is
        /// printed.
        /// </summary>
        public SPK(string format, params object[] args)
            : this()
        {
            Message = HYL.GZ(format, args);
        }

        // Have a message with a leveler
        public SPK(Com.ValmeRix.Timing.Logging.LogLevel level, string format, params object[] args)
            : this(format, args)
        {
            Level = level;
        }

        Com.ValmeRix.Timing.Logging.LogLevel level;
        public             Com.ValmeRix.Timing.Logging.LogLevel Level
        {
            get { return level; }
            set { level = value; }
        }

        DateTime timestamp;
        public DateTime Timestamp
        {
            get { return timestamp; }
            set { timestamp = value; }
        }

        string message;
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        int threadId;
        public int Thread_Id
        {
            get { return threadId; }
            set { threadId = value; }
        }

        public override string ToString()
        {
            // Timestamp, thread id, level and message, joined by the same separator; the
            // Message_Only sinks print only the last of these.
            return BAL.RZ(Timestamp) + IIL.ZZ(3451) + Thread_Id.ToString() + IIL.ZZ(3451) + Level.ToString() + IIL.ZZ(3451) + Message;
        }
    }

    /// <summary>
    /// Static logging hub. It holds the threshold per sink (ZZ), the sink per target (AZ) and the
    /// level colours (FZ), and every public call ends in MZ.
    /// </summary>
    public static class EPK
    {

        static public event EventHandler<SPK> WZ;

        /// <summary>
        /// Static field initializers run before this body, so both dictionaries exist here. Console
        /// and trace start with threshold Off and the file target starts at Info with no sink until
        /// JZ opens one.
        /// </summary>
        static EPK()
        {
            ZZ[JPK.ZZ] = Com.ValmeRix.Timing.Logging.LogLevel.Off;
            ZZ[JPK.WZ] = Com.ValmeRix.Timing.Logging.LogLevel.Off;
            ZZ[JPK.AZ] = Com.ValmeRix.Timing.Logging.LogLevel.Info;

            AZ[JPK.ZZ] = new IPK();
            AZ[JPK.WZ] = new DPK();
            AZ[JPK.AZ] = null;
        }

        public static Dictionary<JPK, Com.ValmeRix.Timing.Logging.LogLevel> ZZ = new Dictionary<JPK, Com.ValmeRix.Timing.Logging.LogLevel>();
        static public Dictionary<JPK, TPK> AZ = new Dictionary<JPK, TPK>();

        static public RPK FZ = new RPK();

        /// <summary>
        /// When true, a sink receives only entries whose level equals its threshold instead of that
        /// level and above.
        /// </summary>
        static bool logOnlySetLevel;
        static public bool Log_Only_Set_Level
        {
            get { return logOnlySetLevel; }
            set { logOnlySetLevel = value; }
        }

        static public void LZ(Com.ValmeRix.Timing.Logging.LogLevel level, object value)
        {
            MZ(level, value);
        }

        static public void LZ(Com.ValmeRix.Timing.Logging.LogLevel level, string format, params object[] args)
        {
            CZ(level, format, args);
        }

        [Conditional("DEBUG")]
        static public void OZ(object value)
        {
            MZ(Com.ValmeRix.Timing.Logging.LogLevel.Debug, value);
        }

        [Conditional("DEBUG")]
        static public void OZ(string format, params object[] args)
        {
            CZ(Com.ValmeRix.Timing.Logging.LogLevel.Debug, format, args);
        }

        [Conditional("DEBUG")]
        static public void GZ(Exception ex)
        {
            MZ(Com.ValmeRix.Timing.Logging.LogLevel.Debug, IBL.WA(ex));
        }

        /// <summary>
        /// The body is empty, so this overload logs nothing.
        /// </summary>
        [Conditional("DEBUG")]
        static public void GZ(Exception ex, string format, params object[] args)
        {
        }

        static public void BZ(object value)
        {
            MZ(Com.ValmeRix.Timing.Logging.LogLevel.Info, value);
        }

        static public void BZ(string format, params object[] args)
        {
            CZ(Com.ValmeRix.Timing.Logging.LogLevel.Info, format, args);
        }

        static public void RZ(object value)
        {
            MZ(Com.ValmeRix.Timing.Logging.LogLevel.Success, value);
        }

        static public void RZ(string format, params object[] args)
        {
            CZ(Com.ValmeRix.Timing.Logging.LogLevel.Success, format, args);
        }

        static public void YZ(object value)
        {
            MZ(Com.ValmeRix.Timing.Logging.LogLevel.Warning, value);
        }

        static public void YZ(string format, params object[] args)
        {
            CZ(Com.ValmeRix.Timing.Logging.LogLevel.Warning, format, args);
        }

        static public void IZ(object value)
        {
            MZ(Com.ValmeRix.Timing.Logging.LogLevel.Error, value);
        }

        static public void IZ(string format, params object[] args)
        {
            CZ(Com.ValmeRix.Timing.Logging.LogLevel.Error, format, args);
        }

        /// <summary>
        /// Logs the formatted exception at Error, then adds any loader details through SZ.
        /// </summary>
        static public void DZ(Exception ex)
        {
            MZ(Com.ValmeRix.Timing.Logging.LogLevel.Error, IBL.WA(ex));
            SZ(ex);
        }

        /// <summary>
        /// The caller's message is logged first, at Error, followed by the exception.
        /// </summary>
        static public void DZ(Exception ex, string format, params object[] args)
        {
            IZ(format, args);
            DZ(ex);
        }

        static public void QZ()
        {
            QZ(Com.ValmeRix.Timing.Logging.LogLevel.Info);
        }

        static public void QZ(Com.ValmeRix.Timing.Logging.LogLevel level)
        {
            LZ(level, IIL.ZZ(3454), HRL.WZ());
        }

        /// <summary>
        /// Does something only for ReflectionTypeLoadException: it logs each loader exception's
        /// message and, for missing files, the fusion log when one is present. Any other exception
        /// type produces no output.
        /// </summary>
        static public void SZ(Exception ex)
        {
            var loadException = ex as ReflectionTypeLoadException;
            if (loadException != null)
            {
                IZ(IIL.ZZ(3497));

                foreach (var loaderException in loadException.LoaderExceptions)
                {
                    IZ(IIL.ZZ(3554), loaderException.Message);
                    if (loaderException is FileNotFoundException)
                    {
                        var notFound = loaderException as FileNotFoundException;
                        if (!String.IsNullOrEmpty(notFound.FusionLog))
                        {
                            IZ(IIL.ZZ(3565));
                            IZ(IIL.ZZ(3554), notFound.FusionLog);
                        }
                    }
                }
            }
        }

        static public void JZ(string fileName, bool append, bool? autoFlush = false)
        {
            // Opening a new file flushes and closes the previous writer before replacing it.
            var previous = EPK.AZ[JPK.AZ];
            // Clearing the slot first means a message logged while the old writer is disposed
            // finds null and skips the file target, since MZ checks for null.
            EPK.AZ[JPK.AZ] = null;
            (previous as IDisposable)?.Dispose();
            // If the QPK constructor throws, the file target stays null and file logging stops
            // until JZ succeeds.
            EPK.AZ[JPK.AZ] = new QPK(fileName, append, autoFlush);
        }

        /// <summary>
        /// Flushes the file sink if one is open; with none it does nothing.
        /// </summary>
        static public void EZ()
        {
            if (AZ[JPK.AZ] != null)
            {
                AZ[JPK.AZ].BZ();
            }
        }

        /// <summary>
        /// Writes the entry to the file sink, if any, and always to the console. It bypasses the
        /// thresholds and the WZ event, and the console gets only the message.
        /// </summary>
        static public void HZ(string format, params object[] args)
        {
            var entry = new SPK(format, args);
            entry.Level = Com.ValmeRix.Timing.Logging.LogLevel.Info;

            var fileLogger = AZ[JPK.AZ];
            if (fileLogger != null)
            {
                fileLogger.OZ(entry);
            }

            Console.WriteLine(entry.Message);
        }

        static private void CZ(Com.ValmeRix.Timing.Logging.LogLevel level, string format, params object[] args)
        {
            MZ(level, HYL.GZ(format, args));
        }

        /// <summary>
        /// Central dispatch. A null value becomes a fixed placeholder text, subscribers are told
        /// first, then each target is tested against its threshold.
        /// </summary>
        static private void MZ(Com.ValmeRix.Timing.Logging.LogLevel level, object value)
        {
            var entry = new SPK();
            entry.Message = value?.ToString() ?? IIL.ZZ(3590);
            entry.Level = level;

            UZ(entry);

            // && binds tighter than ||, so this reads (threshold <= level and not exact-only) or
            // threshold == level. For example, with threshold Info and exact-only off, a Warning
            // passes only if Warning's enum value is not below Info's.
            foreach (var target in AZ.Keys)
            {
                // Every key in AZ must also be in ZZ, or the lookup throws KeyNotFoundException.
                if (EPK.ZZ[target] <= level && !Log_Only_Set_Level ||
                    EPK.ZZ[target] == level)
                {
                    if (AZ[target] != null)
                    {
                        AZ[target].OZ(entry);
                    }
                }
            }
        }

        static void UZ(SPK entry)
        {
            // Copying the delegate to a local first keeps an unsubscribe on another thread from
            // making it null between the check and the call.
            EventHandler<SPK> handler = WZ;

            if (handler != null)
            {
                handler(null, entry);
            }
        }

    }


    public static class HPK
    {

        /// <summary>
        /// Returns the enum member's first attribute of type TAttribute, ignoring inheritance, or
        /// null when that member has none.
        /// </summary>
        public static TAttribute WZ<TAttribute>(this Enum value)
               where TAttribute : Attribute
        {
            // The first member declared with the value is used (an alias can print as a later one); a
            // combined flags value with no single member throws.
            var attributes = value.GetType().GetFields().First(f => f.IsLiteral && f.GetValue(null).Equals(value)).GetCustomAttributes(typeof(TAttribute), false);
            if (attributes.Length == 0)
            {
                return null;
            }

            return (TAttribute)attributes[0];
        }
    }


     public static partial class XPK
    {

        /// <summary>
        /// Packs every field or property that has a UPK attribute into one ulong: the value is cut
        /// to Length low bits, then shifted left by Offset. Fields that overlap are ORed together,
        /// and bools count as 1 or 0.
        /// </summary>
        public static ulong WZ(this PPK value)
        {
            ulong result = 0;

            foreach (MemberInfo member in value.GetType().GetMembers())
            {
                var bitField = member.GetCustomAttribute(typeof(UPK)) as UPK;

                if (bitField != null)
                {
                    ulong mask = 0;
                    byte bit = 0;
                    // Builds a mask of Length low bits; for Length 4 this gives binary 1111, so a
                    // value of 23 packs as 7.
                    while (bit < bitField.Length)
                    {
                        mask = mask | ((ulong)1 << bit);
                        bit++;
                    }

                    var property = member as System.Reflection.PropertyInfo;
                    object memberValue;
                    if (property != null)
                    {
                        memberValue = property.GetValue(value, null);
                    }
                    else
                    {
                        System.Reflection.FieldInfo field = member as System.Reflection.FieldInfo;
                        if (field != null)
                        {
                            memberValue = field.GetValue(value);
                        }
                        else
                        {
                            throw new System.Exception(IIL.ZZ(3603));
                        }
                    }

                    ulong number = Convert.ToUInt64(memberValue);
                    result = result | ((number & mask) << bitField.Offset);
                }
            }

            return result;
        }

        /// <summary>
        /// Reverse of WZ: for each tagged member it takes Length bits starting at Offset and
        /// converts them to the member's type, so any nonzero bits become true for a bool.
        /// </summary>
        public static T ZZ<T>(ulong value)
            where T : struct
        {
            // The struct is boxed once, and every reflection write below goes into that same box;
            // setting a field on a copy of the struct would be lost.
            object instance = Activator.CreateInstance<T>();

            foreach (MemberInfo member in instance.GetType().GetMembers())
            {
                var bitField = member.GetCustomAttribute(typeof(UPK)) as UPK;

                if (bitField != null)
                {
                    ulong mask = (ulong)Math.Pow(2, bitField.Length) - 1;
                    ulong bits = (value >> bitField.Offset) & mask;

                    var property = member as System.Reflection.PropertyInfo;
                    if (property != null)
                    {
                        var converted = Convert.ChangeType(bits, property.PropertyType);
                        property.SetValue(instance, converted, null);
                    }
                    else
                    {
                        System.Reflection.FieldInfo field = member as System.Reflection.FieldInfo;
                        if (field != null)
                        {
                            var converted = Convert.ChangeType(bits, field.FieldType);
                            field.SetValue(instance, converted);
                        }
                        else
                        {
                            throw new System.Exception(IIL.ZZ(3603));
                        }
                    }
                }
            }

            return (T)instance;
        }

        /// <summary>
        /// Renders the low width bits of the packed value, most significant first, choosing one
        /// string for a set bit and another for a clear one. Bits above width are not shown.
        /// </summary>
        public static string AZ(this PPK value, int width)
        {
            StringBuilder builder = new StringBuilder(width);

            ulong packed = XPK.WZ(value);
            for (int bit = width - 1; bit >= 0; bit--)
                builder.Append(((ulong)packed & ((ulong)1 << bit)) > 0 ? IIL.ZZ(3626) : IIL.ZZ(472));

            return builder.ToString();
        }

        public static byte[] FZ(this PPK value)
        {
            return VXK.AA(XPK.WZ(value));
        }

        public static class MPK
        {
            public static void WZ()
            {
                Console.WriteLine(IIL.ZZ(3629));
                // The sample packs as 1 (Bit1) + 0 (Bit2) + 2<<2 = 8 (AZ) + 7<<4 = 112 (FZ) +
                // 187<<8 = 47872 (KZ), which totals 47993, the value read back below.
                CPK sample = new CPK();
                sample.Bit1 = true;
                sample.Bit2 = 0;
                sample.AZ = 2;
                sample.FZ = 7;
                sample.KZ = 187;

                // write to uint64 / hex string/ byte array
                ulong packed = XPK.WZ(sample);
                Console.WriteLine(IIL.ZZ(3668), packed);

                byte[] bytes = XPK.FZ(sample);

                Console.WriteLine(IIL.ZZ(3701), VXK.KZ(bytes));

                string bits = XPK.AZ(sample, 16);
                Console.WriteLine(IIL.ZZ(3724), bits);

                Console.WriteLine();

                // read from uint64
                Console.WriteLine(IIL.ZZ(3747));
                // 47993 unpacks to the same fields as the sample above: Bit1 true, Bit2 0, AZ 2,
                // FZ 7, KZ 187.
                CPK read = XPK.ZZ<CPK>(47993);
                Console.WriteLine(string.Format(IIL.ZZ(3802), read.Bit1));
                Console.WriteLine(string.Format(IIL.ZZ(3835), read.Bit2));
                Console.WriteLine(string.Format(IIL.ZZ(3872), read.AZ));
                Console.WriteLine(string.Format(IIL.ZZ(3909), read.FZ));
                Console.WriteLine(string.Format(IIL.ZZ(3946), read.KZ));

                Console.WriteLine();

                // write a number to hex string
                Console.WriteLine(IIL.ZZ(3983));
                // 41932 is 0xA3CC, so KZ is 0xA3 (163), FZ is 12, AZ is 3, and both single bits
                // are clear.
                CPK hex = XPK.ZZ<CPK>(41932);
                Console.WriteLine(IIL.ZZ(4024), hex.KZ.ToString(IIL.ZZ(4071)));

                Console.WriteLine(IIL.ZZ(3668), XPK.WZ(hex));

                Console.WriteLine(IIL.ZZ(3724), XPK.AZ(hex, 8));
            }

            /// <summary>
            /// Sample layout for a 16-bit word: bits 0 and 1 are single flags, bits 2–3, 4–7 and
            /// 8–15 are the byte fields.
            /// </summary>
            public struct             CPK : PPK
            {
              bool bit1;
                [UPK((byte)0, (byte)1)]
                public bool Bit1
                {
                    get { return bit1; }
                    set { bit1 = value; }
                }

                byte bit2;
                [UPK((byte)1, (byte)1)]
                public byte Bit2
                {
                    get { return bit2; }
                    set { bit2 = value; }
                }

                [UPK((byte)2, (byte)2)]
                public byte AZ;
                [UPK((byte)4, (byte)4)]
                public byte FZ;
                [UPK((byte)8, (byte)8)]
                public byte KZ;
            }
        }

        [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
        public sealed class UPK : Attribute
        {
            /// <summary>Creates an instance for attribute by offset and length.</summary>
            /// <param name="offset">Specifies the offset of a bit field member.</param>
            /// <param name="length">Specifies the number of bits used in a bit field.</param>
            public UPK(byte offset, byte length)
            {
                Offset = offset;
                Length = length;
            }

            /// <summary>Retrieves the offset of the bit field in the structure.</summary>
            public byte Offset { get; private set; }

            /// <summary>Retrieves the length of the bit field in the structure.</summary>
            public byte Length { get; private set; }
        }
    }



    /// <summary>
    /// Integer range with both ends included; AZ is its length, so 3..7 gives 5 and an end one
    /// below the start gives 0.
    /// </summary>
    public class VPK
    {
        public int WZ;
        public int ZZ;

        public VPK()
        {
        }

        public VPK(int start, int end)
        {
            this.WZ = start;
            this.ZZ = end;
        }

        public int AZ => this.ZZ - this.WZ + 1;
    }


    public static class NPK
    {
        private static string[] searchFolders = new[]
        {
            IIL.ZZ(4271),
            IIL.ZZ(4352),
            IIL.ZZ(4405),
            IIL.ZZ(4476),
        };
        /// <summary>
        /// Wraps the name between two fixed strings.
        /// </summary>
        public static string ZZ(string name)
        {
            return IIL.ZZ(4074) + name + IIL.ZZ(4191);
        }

        /// <summary>
        /// Searches each folder in searchFolders after expanding environment variables, skipping
        /// paths that expand to one already seen and folders that do not exist. Each matching file
        /// found recursively becomes an XAL, and the list is sorted by ZZ in descending order.
        /// </summary>
        public static List<XAL> AZ()
        {
            var seen = new HashSet<string>();
            var installs = new List<XAL>();

            foreach (var searchFolder in searchFolders)
            {
                try
                {
                    var expanded = Environment.ExpandEnvironmentVariables(searchFolder);

                    if (seen.Contains(expanded))
                        continue;

                    seen.Add(expanded);

                    if (!Directory.Exists(expanded))
                        continue;

                    foreach (var file in Directory
                            .EnumerateFiles(expanded, IIL.ZZ(4200), SearchOption.AllDirectories)
                        )
                    {
                        // A file whose XAL construction throws is logged at Error and skipped; the
                        // rest of the folder is still searched.
                        try
                        {
                            installs.Add(new XAL(file));
                        }
                        catch (Exception ex)
                        {
                            EPK.IZ(IIL.ZZ(4241), ex.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    EPK.IZ(IIL.ZZ(4256), ex.Message);
                }
            }

            return installs
                .OrderByDescending(x => x.ZZ)
                .ToList();

        }
    }

}
