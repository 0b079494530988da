/*
 * A static toolbox of unrelated helpers: it launches processes, turns exception chains into text,
 * reads caller stack frames, parses numbers, booleans and enums, rounds values to steps, walks
 * files and assemblies, reads embedded resources and converts firmware images. Some helpers build
 * on others in a chain. GetExceptionMessages calls GetDistinctMessages, which calls
 * GetMessageWithLoaderErrors for each inner exception. The three ConvertImage overloads each hand
 * a temporary file down to the next one, ending at an extracted tool that ExtractResourceIfNewer
 * writes via GetResourceStream. The only shared state is the repository flags set once by the
 * static constructor and the numbered-name cache used by CompareNumberedNames.
 */
namespace A
{
    using System;
    using mscoree;
    using System.Text;
    using Free.Misc;
    using System.Linq;
    using System.Reflection;
    using System.Diagnostics;
    using System.Collections;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Globalization;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Text.RegularExpressions;
    using Com.ValmeRix.Timing.Misc;
    using ArgumentException = System.ArgumentException;


    /// <summary>
    /// Every member is static, so the repository flags and the numbered-name cache are shared by
    /// the whole AppDomain. Its region blocks are independent of each other apart from the call
    /// chains noted on each method.
    /// </summary>
    public static class GeneralUtils
    {
        public static Boolean Flag1;
        public static Boolean Flag2;
        public static String Note;

        /// <summary>
        /// IsTrueText compares trimmed, lowercased input against these four texts. The last two are
        /// the same strings FormatOnOffLower(true) and FormatYesNoLower(true) return, so that
        /// output reads back as true.
        /// </summary>
        public static readonly IEnumerable<String> TrueTexts = new String[] { IIL.ZZ(3626), IIL.ZZ(8691), IIL.ZZ(39637), IIL.ZZ(39611) };

        /// <summary>
        /// Maps each name ever passed to GetNumberedName to its parsed prefix and number. Nothing
        /// in this class removes entries, so it grows with every distinct name compared.
        /// </summary>
        private static ZGL<String, NumberedName> numberedNameCache = new ZGL<String, NumberedName>();
        /// <summary>
        /// Built once and reused by GetNumberedName. Its match results supply the prefix and the
        /// number of a name.
        /// </summary>
        private static Regex numberedNameRegex = new Regex(IIL.ZZ(39971));

        /// <summary>
        /// Runs once, before the first use of any member. It sets the defaults first, so
        /// Repo_Top_Dir stays "" and both flags stay false when the executing assembly's location
        /// matches neither pattern.
        /// </summary>
        static GeneralUtils() {
            Is_Running_From_Build_Server = false;
            Repo_Top_Dir = "";
            Is_Running_From_Repo = false;
            String location = Assembly.GetExecutingAssembly().Location;
            // The repository pattern is tried first and returns on success, so
            // Is_Running_From_Build_Server is set only when this pattern fails and the second one
            // matches.
            Match repoMatch = Regex.Match(location, IIL.ZZ(40004));
            if (repoMatch.Success) {
                Is_Running_From_Repo = true;
                Repo_Top_Dir = repoMatch.Result(IIL.ZZ(4883));
                return;
            }
            // A build-server location also counts as running from the repository. Both flags
            // become true, and the top directory comes from the same result template as above.
            Match buildServerMatch = Regex.Match(location, IIL.ZZ(40055));
            if (buildServerMatch.Success) {
                Is_Running_From_Repo = true;
                Is_Running_From_Build_Server = true;
                Repo_Top_Dir = buildServerMatch.Result(IIL.ZZ(4883));
            }
        }

        /// <summary>
        /// Set only by the static constructor. It stays "" unless the assembly location matched one
        /// of its two patterns.
        /// </summary>
        public static String Repo_Top_Dir { get; private set; }

        public static Boolean Is_Running_From_Repo { get; private set; }

        /// <summary>
        /// Asks Assembly.GetEntryAssembly on each read instead of caching the answer. It tests the
        /// entry assembly's path, not the executing one the static constructor looks at.
        /// </summary>
        public static Boolean EntryAssemblyPathMatches {
            get {
                return System.Reflection.Assembly.GetEntryAssembly().Location.Contains(IIL.ZZ(36854));
            }
        }

        public static Boolean Is_Running_From_Build_Server { get; private set; }

        #region PROCESSES

        /// <summary>
        /// The three arguments fill a template through HYL.GZ, and the resulting single string is
        /// what Process.Start receives. Unused arguments default to "".
        /// </summary>
        public static void StartFormatted(String arg0, String arg1 = "", String arg2 = "") {
            Process.Start(HYL.GZ(IIL.ZZ(36879), new object[] { arg0, arg1, arg2 }));
        }

        /// <summary>
        /// All arguments are wrapped by QuoteArguments into one command-line string. With no
        /// arguments the process starts with an empty argument string.
        /// </summary>
        public static void StartProcessWithArguments(String fileName, params String[] arguments) {
            Process.Start(fileName, QuoteArguments(arguments));
        }

        public static void StartProcess(String fileName, String arguments = "") {
            Process.Start(fileName, arguments);
        }

        /// <summary>
        /// Blocks until the child exits. The argument array goes through QuoteArguments before
        /// RunAndWait.
        /// </summary>
        public static int RunAndWaitWithArguments(String fileName, params String[] arguments) {
            return RunAndWait(fileName, QuoteArguments(arguments));
        }

        /// <summary>
        /// UseShellExecute is false, so fileName must name an executable rather than a document.
        /// CreateNoWindow keeps a console child hidden.
        /// </summary>
        public static int RunAndWait(String fileName, String arguments = "") {
            int exitCode = RunAndWait(new ProcessStartInfo(fileName, arguments) { CreateNoWindow = true, UseShellExecute = false });
            return exitCode;
        }

        /// <summary>
        /// WaitForExit blocks the calling thread with no timeout. ExitCode is read before Close,
        /// because Close releases the process information that ExitCode needs.
        /// </summary>
        public static int RunAndWait(ProcessStartInfo startInfo) {
            using (Process process = Process.Start(startInfo)) {
                process.WaitForExit();
                int exitCode = process.ExitCode;
                process.Close();
                return exitCode;
            }
        }

        /// <summary>
        /// The Verb is only honoured when UseShellExecute is true, which is why this start info
        /// differs from RunAndWait's.
        /// </summary>
        public static void StartElevated(String fileName) {
            Process.Start(new ProcessStartInfo { FileName = fileName, UseShellExecute = true, Verb = IIL.ZZ(36936) });
        }

        /// <summary>
        /// No arguments gives "" rather than an empty wrapped pair. Otherwise the joined arguments
        /// get one piece in front and one at the end, with a joiner between each pair of arguments.
        /// </summary>
        public static String QuoteArguments(params String[] arguments) {
            if (arguments.Length != 0) {
                return IIL.ZZ(13146) + String.Join(IIL.ZZ(36945), arguments) + IIL.ZZ(568);
            }
            return "";
        }

        /// <summary>
        /// Any failure to start is caught. The flattened exception text from GetExceptionMessages
        /// is passed to EPK.IZ, and the caller only sees false.
        /// </summary>
        public static Boolean TryStart(String fileName) {
            try {
                Process.Start(fileName);
                return true;
            } catch (Exception ex) {
                EPK.IZ(IIL.ZZ(36952), new object[] { GetExceptionMessages(ex) });
                return false;
            }
        }

        /// <summary>
        /// Kill ends the process at once. Finally blocks, finalizers and exit handlers of this
        /// process do not run.
        /// </summary>
        public static void KillCurrentProcess() {
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Null or empty paths throw before any shell call. A path the shell cannot resolve makes
        /// ILCreateFromPath return zero, and the method then returns quietly without opening
        /// anything.
        /// </summary>
        public static void ShowInExplorer(String path) {
            if (String.IsNullOrEmpty(path)) {
                throw new ArgumentNullException(IIL.ZZ(37001));
            }
            // Made absolute first, so a relative path is resolved against the current directory
            // before the shell sees it.
            path = System.IO.Path.GetFullPath(path);
            IntPtr itemList = NativeMethods.ILCreateFromPath(path);
            // The item list is owned here. ILFree in the finally block releases it even when
            // ThrowExceptionForHR raises an exception for a failing HRESULT.
            if (itemList != IntPtr.Zero) {
                try {
                    // With a count of zero the shell treats itemList as the item itself and opens
                    // its parent folder with that item selected.
                    Marshal.ThrowExceptionForHR(NativeMethods.SHOpenFolderAndSelectItems(itemList, 0u, IntPtr.Zero, 0u));
                } finally {
                    NativeMethods.ILFree(itemList);
                }
            }
        }

        public static Boolean IsDebuggerAttached() {
            return Debugger.IsAttached;
        }

        #endregion

        #region EXCEPTIONS

        /// <summary>
        /// Flattens the whole InnerException chain into one string. With no usable messages it
        /// returns a fixed text. When the first message starts with the IIL.ZZ(37065) text it is
        /// dropped, and the rest go to QGL.LZ with IIL.ZZ(16642).
        /// </summary>
        public static String GetExceptionMessages(Exception exception) {
            List<String> messages = GetDistinctMessages(exception);
            if (messages.Count == 0) {
                return IIL.ZZ(37018);
            }
            // Only the outermost message is checked for this prefix. Later messages keep theirs.
            if (messages[0].StartsWith(IIL.ZZ(37065))) {
                messages.RemoveAt(0);
            }
            return QGL.LZ((IEnumerable)messages, IIL.ZZ(16642));
        }

        /// <summary>
        /// Walks from the outer exception inward, so the list keeps outer-first order. A null
        /// exception gives an empty list.
        /// </summary>
        public static List<String> GetDistinctMessages(Exception exception) {
            List<String> messages = new List<String>();
            while (exception != null) {
                String message = GetMessageWithLoaderErrors(exception);
                message = Regex.Replace(message, IIL.ZZ(37162), "");
                if (!String.IsNullOrEmpty(message)) {
                    // A message is skipped when any kept message already contains it, ignoring
                    // case. For example, an outer message that quotes its inner exception's text
                    // keeps the inner one out, while two unrelated messages are both kept.
                    if (!messages.Any(existing => existing.ToLower().Contains(message.ToLower()))) {
                        messages.Add(message);
                    }
                }
                exception = exception.InnerException;
            }
            return messages;
        }

        /// <summary>
        /// Only the InnerException is tested for ReflectionTypeLoadException, not the exception
        /// itself. A type-load failure thrown directly gets just its own Message.
        /// </summary>
        public static String GetMessageWithLoaderErrors(Exception exception) {
            MGL text = new MGL();
            text.OZ(exception.Message);
            // When present, each loader exception's message is appended after the outer message,
            // with IIL.ZZ(16642) placed between entries but not before the first one.
            ReflectionTypeLoadException loadException = exception.InnerException as ReflectionTypeLoadException;
            if (loadException != null) {
                text.OZ(IIL.ZZ(37287));
                int count = 0;
                foreach (Exception loaderException in loadException.LoaderExceptions) {
                    if (count++ > 0) {
                        text.OZ(IIL.ZZ(16642));
                    }
                    text.OZ(IIL.ZZ(37350), new object[] { loaderException.Message });
                    System.IO.FileNotFoundException notFound = loaderException as System.IO.FileNotFoundException;
                    if (notFound != null && !String.IsNullOrEmpty(notFound.FusionLog)) {
                        // The fusion log is handed to EPK.IZ and is not part of the returned text.
                        EPK.IZ(IIL.ZZ(37355), new object[] { notFound.FusionLog });
                    }
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// A do-while, so the exception must not be null. Each level of the InnerException chain
        /// adds its message and its stack trace.
        /// </summary>
        public static String GetExceptionDetails(Exception exception) {
            StringBuilder text = new StringBuilder();
            String messageIndent = "";
            String stackIndent = "";
            // Both indents grow by one step per inner level, so deeper exceptions appear further
            // indented. A missing stack trace is replaced by the IIL.ZZ(37362) text.
            do {
                text.Append(messageIndent + IIL.ZZ(4733) + exception.Message + Environment.NewLine);
                String stackTrace;
                if (String.IsNullOrEmpty(exception.StackTrace)) {
                    stackTrace = IIL.ZZ(37362);
                } else {
                    stackTrace = exception.StackTrace;
                }
                text.Append(HYL.QZ(stackTrace, stackIndent + IIL.ZZ(4733)) + Environment.NewLine);
                messageIndent += IIL.ZZ(28063);
                stackIndent += IIL.ZZ(37395);
                exception = exception.InnerException;
            } while (exception != null);
            return text.ToString();
        }

        /// <summary>
        /// Matches only the exact ThreadAbortException type anywhere in the InnerException chain.
        /// The exception passed in must not be null.
        /// </summary>
        public static Boolean IsThreadAbort(Exception exception) {
            while (true) {
                if (exception.GetType() == typeof(ThreadAbortException)) {
                    return true;
                }
                if (exception.InnerException == null) {
                    return false;
                }
                exception = exception.InnerException;
            }
        }

        public static String PrefixExceptionMessage(String prefix, Exception exception) {
            return prefix + IIL.ZZ(13963) + GetExceptionMessages(exception);
        }

        #endregion

        #region CALLER

        /// <summary>
        /// Frame 0 is this method itself. NoInlining keeps that frame present, so frame indices
        /// passed by callers stay stable. A frame index past the end of the stack ends in a
        /// wrapping ApplicationException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Type GetCallerType(int frameIndex) {
            try {
                return new StackTrace().GetFrame(frameIndex).GetMethod().ReflectedType;
            } catch (Exception ex) {
                throw new ApplicationException(IIL.ZZ(37402), ex);
            }
        }

        /// <summary>
        /// Passes 3, counting frame 0 as GetCallerType(int), frame 1 as this method and frame 2 as
        /// its direct caller. So the type returned is the one whose method called that caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Type GetCallerType() {
            return GetCallerType(3);
        }

        /// <summary>
        /// Also passes 3, counting this method as frame 1. The assembly is taken from the type
        /// found that many frames up.
        /// </summary>
        public static Assembly GetCallerAssembly() {
            return Assembly.GetAssembly(GetCallerType(3));
        }

        public static System.IO.FileInfo GetCallerAssemblyFile() {
            return new System.IO.FileInfo(GetCallerAssembly().Location);
        }

        /// <summary>
        /// Returns a fixed text when the index runs past the stack. Otherwise it returns the
        /// declaring type and method, plus a line number when one is known.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String GetCallerLocation(int frameIndex) {
            StackFrame frame = new StackTrace().GetFrame(frameIndex);
            if (frame == null) {
                return IIL.ZZ(37493);
            }
            StringBuilder text = new StringBuilder();
            MethodBase method = frame.GetMethod();
            if (method != null) {
                text.Append(method.DeclaringType.ToString() + IIL.ZZ(37510) + method.ToString());
            }
            // GetFileLineNumber returns 0 when no debug symbols are available, and the line part
            // is then left out.
            int line = frame.GetFileLineNumber();
            if (line != 0) {
                text.Append(IIL.ZZ(37515) + line.ToString());
            }
            return text.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String GetCallerLocation() {
            return GetCallerLocation(3);
        }

        #endregion

        /// <summary>
        /// Unlike Truncate(String, int) below, this overload takes the length first and keeps
        /// maxLength − 3 characters before the IIL.ZZ(32441) marker. Text of exactly maxLength is
        /// unchanged, and text longer than maxLength keeps its first maxLength − 3 characters.
        /// </summary>
        public static String Truncate(int maxLength, String text) {
            if (text.Length > maxLength) {
                text = text.Substring(0, maxLength - 3) + IIL.ZZ(32441);
            }
            return text;
        }

        /// <summary>
        /// Bounds come in inclusive pairs, for example ('a','c','x','z') gives a, b, c, x, y, z. An
        /// empty or odd-length array throws ArgumentException.
        /// </summary>
        public static List<char> CharRanges(params char[] bounds) {
            if (bounds.Length == 0) {
                throw new ArgumentException(IIL.ZZ(37530));
            }
            if (bounds.Length % 2 != 0) {
                throw new ArgumentException(IIL.ZZ(37609));
            }
            List<char> chars = new List<char>();
            for (int i = 0; i < bounds.Length; i += 2) {
                char first = bounds[i];
                // The counter is an int so the loop can end even when last is the highest char
                // value. A pair whose first bound is above its last adds nothing.
                for (int c = first, last = bounds[i + 1]; c <= last; c++) {
                    chars.Add((char)c);
                }
            }
            return chars;
        }

        /// <summary>
        /// Two regex rewrites are applied in turn to Type.ToString(), and the second one works on
        /// the result of the first.
        /// </summary>
        public static String GetTypeDisplayName(Type type) {
            return Regex.Replace(Regex.Replace(type.ToString(), IIL.ZZ(37724), IIL.ZZ(37775)), IIL.ZZ(4728), IIL.ZZ(3439));
        }

        /// <summary>
        /// With distinctTargets true, handlers are counted by unique target, so one object
        /// subscribed through several methods counts once.
        /// </summary>
        public static int CountSubscribers(Boolean distinctTargets, params Delegate[] handlers) {
            if (distinctTargets) {
                Hashtable targets = new Hashtable();
                foreach (Delegate handler in handlers) {
                    if (handler != null) {
                        foreach (Delegate subscriber in handler.GetInvocationList()) {
                            // Static handlers have no Target and are keyed by their method
                            // instead. The key is a hash code, so two targets that share a hash
                            // count as one.
                            targets[subscriber.Target != null ? subscriber.Target.GetHashCode() : subscriber.Method.GetHashCode()] = null;
                        }
                    }
                }
                return targets.Count;
            }
            // Without distinctTargets every invocation-list entry counts, so a handler subscribed
            // twice counts twice. Null handlers are skipped.
            int count = 0;
            foreach (EventHandler handler in handlers) {
                if (handler != null) {
                    count += handler.GetInvocationList().Length;
                }
            }
            return count;
        }

        /// <summary>
        /// Reads a field-like event's backing delegate by looking up an instance field named after
        /// the event on the event's declaring type. Returns null when there are no subscribers. Any
        /// lookup or cast failure becomes an Exception naming the type and event, without the
        /// original as inner exception.
        /// </summary>
        public static Delegate GetEventDelegate(Type type, String eventName, Object instance) {
            try {
                Object value = type.GetEvent(eventName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy).DeclaringType.GetField(eventName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(instance);
                if (value == null) {
                    return null;
                }
                return (Delegate)value;
            } catch {
                throw new Exception(HYL.GZ(IIL.ZZ(37782), new object[] { type, eventName }));
            }
        }

        /// <summary>
        /// Two nulls are equal, and one null is unequal to anything. Otherwise first.Equals(second)
        /// decides, so the first object's Equals override is the one used.
        /// </summary>
        public static Boolean AreEqual(Object first, Object second) {
            if (first == null && second != null) {
                return false;
            }
            if (first != null && second == null) {
                return false;
            }
            if (first == null && second == null) {
                return true;
            }
            return first.Equals(second);
        }

        /// <summary>
        /// Lists are equal only with the same count and element-wise Equals in the same order. Two
        /// null lists are equal.
        /// </summary>
        public static Boolean ListsEqual(IList first, IList second) {
            if (first == null && second == null) {
                return true;
            }
            if (first == null || second == null) {
                return false;
            }
            if (first.Count != second.Count) {
                return false;
            }
            for (int i = 0; i < first.Count; i++) {
                if (!first[i].Equals(second[i])) {
                    return false;
                }
            }
            return true;
        }

        #region TIME ZONE

        public static String GetTimeZoneName() {
            return GetTimeZoneName(TimeZone.CurrentTimeZone);
        }

        public static String GetTimeZoneName(DateTime time) {
            return GetTimeZoneName(TimeZone.CurrentTimeZone, time);
        }

        public static String GetTimeZoneName(TimeZone zone) {
            return GetTimeZoneName(zone, DateTime.Now);
        }

        /// <summary>
        /// The name depends on whether the given time falls in daylight saving time, so the same
        /// zone yields different names in winter and summer.
        /// </summary>
        public static String GetTimeZoneName(TimeZone zone, DateTime time) {
            if (!zone.IsDaylightSavingTime(time)) {
                return zone.StandardName;
            }
            return zone.DaylightName;
        }

        #endregion

        #region PARSING

        /// <summary>
        /// Uses the current culture with NumberStyles.Any. Null, empty or unparsable text gives
        /// null rather than an exception.
        /// </summary>
        public static double? ParseDouble(String text) {
            double value;
            if (!double.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture.NumberFormat, out value)) {
                return null;
            }
            return value;
        }

        /// <summary>
        /// When the prefix pattern matches, the number is parsed with invariant culture and
        /// multiplied by the ZZ field of the Units.SKL looked up from the second match result. Any
        /// failure in that step gives null. Text not matching the pattern falls back to a plain
        /// invariant parse.
        /// </summary>
        public static double? ParseWithPrefix(String text) {
            Match match = Regex.Match(text, IIL.ZZ(37835));
            if (match.Success) {
                try {
                    double number = double.Parse(match.Result(IIL.ZZ(4883)), NumberStyles.Any, CultureInfo.InvariantCulture.NumberFormat);
                    Units.SKL prefix = Units.ZZ.BZ(match.Result(IIL.ZZ(4888)));
                    return number * prefix.ZZ;
                } catch {
                    return null;
                }
            }
            double value;
            if (!double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture.NumberFormat, out value)) {
                return null;
            }
            return value;
        }

        /// <summary>
        /// The true pattern is tested first, so text matching both patterns counts as true. Text
        /// matching neither gives null. Both tests ignore case.
        /// </summary>
        public static Boolean? ParseBoolean(String text) {
            if (Regex.IsMatch(text, IIL.ZZ(37888), RegexOptions.IgnoreCase)) {
                return true;
            }
            if (Regex.IsMatch(text, IIL.ZZ(37925), RegexOptions.IgnoreCase)) {
                return false;
            }
            return null;
        }

        /// <summary>
        /// When the power pattern matches, the base and the integer exponent are replaced in the
        /// text by Math.Pow's result. The surrounding text before and after the match is kept, and
        /// the rebuilt text then goes through the same cleanup as ParseLenientDouble's first two
        /// steps.
        /// </summary>
        public static double? ParsePowerExpression(String text) {
            Match match = Regex.Match(text, IIL.ZZ(37962));
            if (match.Success) {
                String before = match.Result(IIL.ZZ(19514));
                // If the base text fails ParseDouble, .Value throws InvalidOperationException. A
                // non-integer exponent makes int.Parse throw. So a malformed power expression
                // throws instead of returning null.
                double baseValue = ParseDouble(match.Result(IIL.ZZ(4883))).Value;
                int exponent = int.Parse(match.Result(IIL.ZZ(4888)));
                String after = match.Result(IIL.ZZ(4811));
                text = before + Math.Pow(baseValue, exponent).ToString() + after;
            }
            // These two replacements run on every input, matched or not, before the final
            // culture-aware parse.
            text = Regex.Replace(text, IIL.ZZ(3231), "");
            text = Regex.Replace(text, IIL.ZZ(38009), IIL.ZZ(38014));
            return ParseDouble(text);
        }

        /// <summary>
        /// Applies three rewrites in a fixed order before ParseDouble. Each rewrite sees the output
        /// of the previous one.
        /// </summary>
        public static double? ParseLenientDouble(String text) {
            text = Regex.Replace(text, IIL.ZZ(3231), "");
            text = Regex.Replace(text, IIL.ZZ(38009), IIL.ZZ(38014));
            text = Regex.Replace(text, IIL.ZZ(38019), IIL.ZZ(38048));
            return ParseDouble(text);
        }

        /// <summary>
        /// Formats the value with a fixed format and reads the exponent from the text with a regex.
        /// Text the regex cannot match raises AGL with the value.
        /// </summary>
        public static int GetExponent(double value) {
            Match match = Regex.Match(value.ToString(IIL.ZZ(27901)), IIL.ZZ(38059));
            if (!match.Success) {
                throw new AGL(IIL.ZZ(38084), new object[] { value });
            }
            return int.Parse(match.Result(IIL.ZZ(4883)));
        }

        #endregion

        /// <summary>
        /// Collects every declared enum value for which VXK.WZ accepts the pair (value, flag), in
        /// Enum.GetValues order.
        /// </summary>
        public static T[] GetFlags<T>(T value) where T : struct {
            PelsaRel<T> flags = new PelsaRel<T>();
            foreach (T flag in GetEnumValues<T>()) {
                if (VXK.WZ((object)value, (object)flag)) {
                    flags.Add(new T[] { flag });
                }
            }
            return flags.ToArray();
        }

        #region VERSION

        /// <summary>
        /// Removes the parts of Version.ToString() that match the pattern. ToTrimmedString and both
        /// version formatters rely on this one rule.
        /// </summary>
        public static String TrimVersion(Version version) {
            return Regex.Replace(version.ToString(), IIL.ZZ(38169), "");
        }

        public static String ToTrimmedString(this Version version) {
            return TrimVersion(version);
        }

        /// <summary>
        /// Version and date combine in four ways. With neither the result is "". With only a date
        /// it is the date text, without the prefix. With only a version it is the prefix plus the
        /// trimmed version. With both, the date is added between two separator pieces after the
        /// version.
        /// </summary>
        public static String FormatVersionInfo(Version version, DateTime? date, String prefix) {
            String dateText = null;
            if (date.HasValue) {
                dateText = date.Value.ToString(IIL.ZZ(24340));
            }
            if (version == null) {
                if (dateText == null) {
                    return "";
                }
                return dateText;
            }
            if (dateText == null) {
                return prefix + TrimVersion(version);
            }
            return prefix + TrimVersion(version) + IIL.ZZ(38210) + dateText + IIL.ZZ(851);
        }

        public static String FormatVersionInfo(Version version, DateTime? date) {
            return FormatVersionInfo(version, date, "");
        }

        /// <summary>
        /// Uses the assembly file's last write time as the date, so the result changes whenever the
        /// file is rewritten.
        /// </summary>
        public static String FormatVersionInfo(Assembly assembly) {
            return FormatVersionInfo(assembly.GetName().Version, System.IO.File.GetLastWriteTime(assembly.Location));
        }

        #endregion

        /// <summary>
        /// Negative numbers use the absolute value of their last digits, for example −21 takes the
        /// same branch as 21.
        /// </summary>
        public static String GetOrdinalSuffix(int number) {
            int lastTwo = Math.Abs(number % 100);
            // 11, 12 and 13, and likewise 111 to 113, return the same suffix as the default case
            // before the last-digit switch is reached. So 112 does not get the suffix for 2.
            if (lastTwo >= 11 && lastTwo <= 13) {
                return IIL.ZZ(38230);
            }
            switch (Math.Abs(number % 10)) {
            case 1:
                return IIL.ZZ(38215);
            case 2:
                return IIL.ZZ(38220);
            case 3:
                return IIL.ZZ(38225);
            default:
                return IIL.ZZ(38230);
            }
        }

        public static String ToOrdinal(int number) {
            return number.ToString() + GetOrdinalSuffix(number);
        }

        #region CLONING

        /// <summary>
        /// Round-trips the value through the string produced by UYL&lt;T&gt;.EZ and read back by
        /// CZ, so only what that serializer carries survives the copy.
        /// </summary>
        public static T CloneBySerializer<T>(T value) {
            UYL<T> serializer = new UYL<T>(true);
            String serialized = serializer.EZ(value);
            return serializer.CZ(serialized);
        }

        /// <summary>
        /// BinaryFormatter needs every object in the graph to be serializable, and otherwise throws
        /// SerializationException.
        /// </summary>
        public static T DeepClone<T>(T value) {
            BinaryFormatter formatter = new BinaryFormatter();
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream()) {
                formatter.Serialize(stream, value);
                // The stream must be rewound after writing, or Deserialize would start reading at
                // the end and fail.
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// The copy is made with the parameterless constructor that the new() constraint requires,
        /// and then the public fields and read-write properties are copied onto it.
        /// </summary>
        public static T ShallowCopy<T>(T source) where T : new() {
            T copy = Activator.CreateInstance<T>();
            CopyMembers(source, copy);
            return copy;
        }

        /// <summary>
        /// Members come from the source's runtime type, not the declared type, and only public
        /// members are visited. Values are read from source and written to target by member name
        /// through ReflectionHelper.
        /// </summary>
        public static void CopyMembers(Object source, Object target) {
            foreach (MemberInfo member in source.GetType().GetMembers()) {
                PropertyInfo property = member as PropertyInfo;
                // A property is skipped unless it is both readable and writable. Read-only and
                // write-only properties are left as the constructor set them on the target.
                if (property != null && (!property.CanWrite || !property.CanRead)) {
                    continue;
                }
                if (member.MemberType != MemberTypes.Field && member.MemberType != MemberTypes.Property) {
                    continue;
                }
                ReflectionHelper.SetMemberValue(target, member.Name, ReflectionHelper.GetValue(source, member.Name));
            }
        }

        /// <summary>
        /// Null values and value types come back unchanged. Only reference values in mode IXK.ZZ
        /// are cloned, and such a value must implement ICloneable or AGL is thrown.
        /// </summary>
        public static T CloneIfRequired<T>(IXK mode, T value) {
            if ((object)value == null) {
                return value;
            }
            if (mode == IXK.ZZ && !value.GetType().IsValueType) {
                ICloneable cloneable = (object)value as ICloneable;
                if (cloneable == null) {
                    throw new AGL(IIL.ZZ(38235), new object[] { value.GetType() });
                }
                return (T)cloneable.Clone();
            }
            return value;
        }

        #endregion

        /// <summary>
        /// Takes the text first, unlike Truncate(int, String), and keeps maxLength − 4 characters
        /// before the IIL.ZZ(38389) marker. Text no longer than maxLength is returned as is.
        /// </summary>
        public static String Truncate(String text, int maxLength) {
            if (text.Length <= maxLength) {
                return text;
            }
            return text.Substring(0, maxLength - 4) + IIL.ZZ(38389);
        }

        public static String FormatBool(Boolean value) {
            if (!value) {
                return IIL.ZZ(38398);
            }
            return IIL.ZZ(38405);
        }

        public static ArrayList MakeArrayList(params Object[] items) {
            ArrayList list = new ArrayList(items.Length);
            list.AddRange(items);
            return list;
        }

        public static List<T> MakeList<T>(params T[] items) {
            List<T> list = new List<T>(items.Length);
            list.AddRange(items);
            return list;
        }

        /// <summary>
        /// Names with the same parsed prefix are ordered by their number, so a number 2 sorts
        /// before 10 even where a plain text comparison would not. Names without a number keep the
        /// whole name as prefix and the number −32768.
        /// </summary>
        public static int CompareNumberedNames(String first, String second) {
            NumberedName firstName = GetNumberedName(first);
            NumberedName secondName = GetNumberedName(second);
            // Prefixes are compared with ordinal !=. When they differ, the whole original strings
            // are compared with culture-aware String.CompareTo, not the prefixes alone.
            if (firstName.Prefix != secondName.Prefix) {
                return first.CompareTo(second);
            }
            return firstName.Number.CompareTo(secondName.Number);
        }

        /// <summary>
        /// Enumerates every index tuple like an odometer, with the last position changing fastest.
        /// For sizes [2,3] it gives [0,0],[0,1],[0,2],[1,0],[1,1],[1,2]. An empty list gives one
        /// empty combination.
        /// </summary>
        public static PelsaRel<int[]> GetAllCombinations(IList<int> sizes) {
            int[] counters = new int[sizes.Count];
            PelsaRel<int[]> combinations = new PelsaRel<int[]>();
            Boolean done = false;
            while (!done) {
                done = true;
                combinations.Add(new int[][] { (int[])counters.Clone() });
                for (int i = sizes.Count - 1; i >= 0; i--) {
                    // The counter is incremented before the test. When it was already at its last
                    // index it wraps to 0 and the carry moves left, and the loop ends once every
                    // position has wrapped.
                    if (counters[i]++ >= sizes[i] - 1) {
                        counters[i] = 0;
                    } else {
                        done = false;
                        break;
                    }
                }
            }
            return combinations;
        }

        #region FILES

        public static IEnumerable<System.IO.FileInfo> FindFiles(String directory, String pattern) {
            return FindFiles(directory, pattern, RegexOptions.None);
        }

        /// <summary>
        /// The regex is matched against the file's Name only, not its full path.
        /// </summary>
        public static IEnumerable<System.IO.FileInfo> FindFiles(String directory, String pattern, RegexOptions options) {
            Regex regex = new Regex(pattern, options);
            // Each call builds the Regex once, and the resulting filter closure reuses it for
            // every file in every subdirectory.
            return FindFiles(directory, new FileFilter(candidate => regex.IsMatch(candidate.Name)));
        }

        /// <summary>
        /// An iterator, so the checks on an empty or missing directory only throw when enumeration
        /// starts. Files of a directory come before those of its subdirectories, each subdirectory
        /// being searched depth-first in turn.
        /// </summary>
        public static IEnumerable<System.IO.FileInfo> FindFiles(String directory, FileFilter filter) {
            if (String.IsNullOrEmpty(directory)) {
                throw new ArgumentException(IIL.ZZ(40116));
            }
            if (!System.IO.Directory.Exists(directory)) {
                throw new AGL(IIL.ZZ(40139), new object[] { directory });
            }
            // GetFilesIn lists the whole directory eagerly before any file is filtered or yielded.
            foreach (System.IO.FileInfo file in GetFilesIn(directory).Where(candidate => filter(candidate))) {
                yield return file;
            }
            foreach (String subDirectory in System.IO.Directory.GetDirectories(directory)) {
                foreach (System.IO.FileInfo file in FindFiles(subDirectory, filter)) {
                    yield return file;
                }
            }
        }

        /// <summary>
        /// Lists only the files directly in the directory. Subdirectories are not entered.
        /// </summary>
        public static PelsaRel<System.IO.FileInfo> GetFilesIn(String directory) {
            PelsaRel<System.IO.FileInfo> files = new PelsaRel<System.IO.FileInfo>();
            foreach (String path in System.IO.Directory.GetFiles(directory)) {
                files.Add(new System.IO.FileInfo[] { new System.IO.FileInfo(path) });
            }
            return files;
        }

        #endregion

        /// <summary>
        /// Treats letters as a bijective base-26 number. For "AB": 0×26+1 = 1, then 1×26+2 = 28.
        /// Characters outside A–Z are not rejected and simply add their offset from 'A'.
        /// </summary>
        public static int ColumnLettersToNumber(String letters) {
            if (String.IsNullOrEmpty(letters)) {
                throw new ArgumentNullException(IIL.ZZ(38414));
            }
            char[] chars = letters.ToUpperInvariant().ToCharArray();
            int number = 0;
            for (int i = 0; i < chars.Length; i++) {
                number *= 26;
                number += chars[i] - 'A' + 1;
            }
            return number;
        }

        /// <summary>
        /// The inverse of ColumnLettersToNumber. Zero or negative numbers give "".
        /// </summary>
        public static String ColumnNumberToLetters(int number) {
            int remaining = number;
            String letters = "";
            while (remaining > 0) {
                int offset = (remaining - 1) % 26;
                letters = Convert.ToChar('A' + offset).ToString() + letters;
                // Subtracting the offset and then dividing gives the digit to the left. For 28,
                // the offset is 1 (B) and the remainder 1 gives A, so the result is "AB". For 26,
                // the offset is 25 (Z) and the remainder is 0, so the result is "Z".
                remaining = (remaining - offset) / 26;
            }
            return letters;
        }

        /// <summary>
        /// Parameter names come from the frame's method, and values are paired with them by
        /// position.
        /// </summary>
        public static String FormatCall(StackFrame frame, Boolean showTypes, Boolean showClass, params Object[] values) {
            MGL text = new MGL();
            if (showClass) {
                text.OZ(IIL.ZZ(38431), new object[] { frame.GetMethod().DeclaringType.Name });
            }
            MethodBase method = frame.GetMethod();
            text.OZ(method.Name + IIL.ZZ(431));
            ParameterInfo[] parameters = method.GetParameters();
            for (int i = 0; i < parameters.Length; i++) {
                if (showTypes) {
                    text.OZ(IIL.ZZ(38438), new object[] { parameters[i].ParameterType.Name });
                }
                text.OZ(parameters[i].Name);
                // Extra values beyond the parameter count are ignored. Parameters with no value
                // are shown by name only.
                if (i < values.Length) {
                    text.OZ(IIL.ZZ(38445), new object[] { values[i] });
                }
                if (i != parameters.Length - 1) {
                    text.OZ(IIL.ZZ(12178));
                }
            }
            text.OZ(IIL.ZZ(428));
            return text.ToString();
        }

        /// <summary>
        /// Parts are separated by ',', and each part is either a single integer or a range that
        /// adds every number from its first to its last bound inclusive.
        /// </summary>
        public static PelsaRel<int> ParseIntList(String text) {
            PelsaRel<int> numbers = new PelsaRel<int>();
            text = Regex.Replace(text, IIL.ZZ(38456), "");
            // Input that is empty after the stripping step returns null, not an empty list, so
            // callers must check for null.
            if (text == "") {
                return null;
            }
            foreach (String part in text.Split(new char[] { ',' })) {
                if (Regex.IsMatch(part, IIL.ZZ(34274))) {
                    numbers.Add(new int[] { int.Parse(part) });
                } else {
                    Match range = Regex.Match(part, IIL.ZZ(38461));
                    if (!range.Success) {
                        throw new AGL(IIL.ZZ(38488), new object[] { part, text });
                    }
                    int first = int.Parse(range.Result(IIL.ZZ(4883)));
                    int last = int.Parse(range.Result(IIL.ZZ(4888)));
                    // A range written high-to-low, such as first 7 and last 5, throws AGL instead
                    // of counting down.
                    if (last < first) {
                        throw new AGL(IIL.ZZ(38539), new object[] { last, first, part });
                    }
                    for (int n = first; n <= last; n++) {
                        numbers.Add(new int[] { n });
                    }
                }
            }
            return numbers;
        }

        /// <summary>
        /// Reports the symmetric difference using ICollection.Contains. For {1,2} against {2,3}, 1
        /// is reported as only in the first and 3 as only in the second. A repeated item is
        /// reported once per occurrence.
        /// </summary>
        public static MultiLineText CompareCollections<T>(String firstName, ICollection<T> first, String secondName, ICollection<T> second) {
            MultiLineText differences = new MultiLineText();
            foreach (T item in first) {
                if (!second.Contains(item)) {
                    differences.WA(IIL.ZZ(38636), new object[] { item, firstName, secondName });
                }
            }
            foreach (T item in second) {
                if (!first.Contains(item)) {
                    differences.WA(IIL.ZZ(38636), new object[] { item, secondName, firstName });
                }
            }
            return differences;
        }

        /// <summary>
        /// The action runs on a thread-pool thread with nothing catching around it, so an exception
        /// escaping it is unhandled on that thread.
        /// </summary>
        public static void RunInBackground(Action action) {
            ThreadPool.QueueUserWorkItem(state => action());
        }

        /// <summary>
        /// A non-generic IDictionary gives its Values. A generic dictionary gets the IIL.ZZ(38681)
        /// member invoked through reflection. Any other collection is returned as is.
        /// </summary>
        public static IEnumerable GetDictionaryValues(IEnumerable collection) {
            if (collection is IDictionary) {
                return ((IDictionary)collection).Values;
            }
            foreach (Type implemented in collection.GetType().GetInterfaces()) {
                if (implemented.IsGenericType && implemented.GetGenericTypeDefinition() == typeof(IDictionary<,>)) {
                    return (IEnumerable)implemented.GetMethod(IIL.ZZ(38681)).Invoke(collection, new object[0]);
                }
            }
            return collection;
        }

        #region APP DOMAINS

        /// <summary>
        /// Enumerates the process's AppDomains through the COM runtime host. It returns the first
        /// one whose FriendlyName matches exactly, or null when the enumeration ends without a
        /// match.
        /// </summary>
        public static AppDomain FindAppDomain(String friendlyName) {
            IntPtr enumHandle = IntPtr.Zero;
            ICorRuntimeHost host = (CorRuntimeHost)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid(IIL.ZZ(38702))));
            try {
                host.EnumDomains(out enumHandle);
                while (true) {
                    Object domain = null;
                    host.NextDomain(enumHandle, out domain);
                    if (domain == null) {
                        return null;
                    }
                    AppDomain appDomain = (AppDomain)domain;
                    if (appDomain.FriendlyName.Equals(friendlyName)) {
                        return appDomain;
                    }
                }
            } finally {
                // Runs on both the found and the not-found paths, so the enumeration handle and
                // the COM host are always released.
                host.CloseEnum(enumHandle);
                Marshal.ReleaseComObject(host);
            }
        }

        /// <summary>
        /// Uses the same host enumeration as FindAppDomain but collects every domain in enumeration
        /// order. NextDomain returning null marks the end.
        /// </summary>
        public static IList<AppDomain> GetAppDomains() {
            IList<AppDomain> domains = new List<AppDomain>();
            IntPtr enumHandle = IntPtr.Zero;
            ICorRuntimeHost host = (CorRuntimeHost)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid(IIL.ZZ(38702))));
            try {
                host.EnumDomains(out enumHandle);
                while (true) {
                    Object domain = null;
                    host.NextDomain(enumHandle, out domain);
                    if (domain == null) {
                        break;
                    }
                    domains.Add((AppDomain)domain);
                }
                return domains;
            } finally {
                host.CloseEnum(enumHandle);
                Marshal.ReleaseComObject(host);
            }
        }

        #endregion

        /// <summary>
        /// The third parameter is never read. The action runs iterations times, so zero or negative
        /// counts time nothing. A per-iteration average is only added when more than one iteration
        /// ran.
        /// </summary>
        public static void Benchmark(String name, int iterations, int unused, Action action) {
            EPK.BZ(IIL.ZZ(38775), new object[] { name });
            StopwatchEx stopwatch = new StopwatchEx(true);
            for (int i = 1; i <= iterations; i++) {
                action();
            }
            stopwatch.Stop();
            MGL report = new MGL();
            report.OZ(IIL.ZZ(38794), new object[] { name, stopwatch.Elapsed });
            // For example, 4 iterations over 200 ms report an average of 50 ms.
            if (iterations > 1) {
                report.OZ(IIL.ZZ(38815), new object[] { stopwatch.Elapsed.TotalMilliseconds / iterations });
            }
            EPK.BZ(report.ToString(), new object[0]);
        }

        /// <summary>
        /// Tries three ways in turn to set the culture on CultureInfo's statics: two pairs of
        /// non-public static fields, then a pair of public static properties. A later way is tried
        /// only when the earlier one throws, and Exception is thrown when all three fail.
        /// </summary>
        public static void ForceCulture(CultureInfo culture) {
            Type cultureType = typeof(CultureInfo);
            try {
                cultureType.InvokeMember(IIL.ZZ(38856), BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.SetField, null, culture, new object[] { culture });
                cultureType.InvokeMember(IIL.ZZ(38897), BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.SetField, null, culture, new object[] { culture });
            } catch {
                // If the first member of an earlier pair was set before the second one threw, that
                // change stays in place while this fallback runs.
                try {
                    cultureType.InvokeMember(IIL.ZZ(38942), BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.SetField, null, culture, new object[] { culture });
                    cultureType.InvokeMember(IIL.ZZ(38983), BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.SetField, null, culture, new object[] { culture });
                } catch {
                    try {
                        cultureType.InvokeMember(IIL.ZZ(39028), BindingFlags.Static | BindingFlags.Public | BindingFlags.SetProperty, null, culture, new object[] { culture });
                        cultureType.InvokeMember(IIL.ZZ(39083), BindingFlags.Static | BindingFlags.Public | BindingFlags.SetProperty, null, culture, new object[] { culture });
                    } catch {
                        throw new Exception(IIL.ZZ(39142));
                    }
                }
            }
        }

        /// <summary>
        /// Builds the specific culture named by IIL.ZZ(39201) and forces it through ForceCulture.
        /// </summary>
        public static void ForceDefaultCulture() {
            ForceCulture(CultureInfo.CreateSpecificCulture(IIL.ZZ(39201)));
        }

        public static void Swap<T>(ref T first, ref T second) {
            T temp = first;
            first = second;
            second = temp;
        }

        /// <summary>
        /// The file goes beside the entry assembly, or beside the calling assembly when there is no
        /// entry assembly. It is written only when it is missing or older than the assembly file
        /// that holds the resource.
        /// </summary>
        public static String ExtractResourceIfNewer(Assembly assembly, String resourceName, String fileName) {
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry == null) {
                entry = Assembly.GetCallingAssembly();
            }
            String path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(entry.Location), fileName);
            Boolean stale = false;
            Boolean extract = !System.IO.File.Exists(path);
            if (!extract) {
                // stale is true only when a file already exists. That decides below whether a
                // failed extraction can fall back to the older copy.
                extract = stale = System.IO.File.GetLastWriteTime(path) < System.IO.File.GetLastWriteTime(assembly.Location);
            }
            if (extract) {
                try {
                    ExtractResource(assembly, resourceName, path);
                } catch (Exception ex) {
                    // With an older copy on disk, the failure goes to EPK.YZ and that copy's path
                    // is still returned. With no copy at all, AGL is thrown with the original
                    // exception.
                    if (stale) {
                        EPK.YZ(IIL.ZZ(39212), new object[] { path });
                    } else {
                        throw new AGL(ex, IIL.ZZ(39255), new object[] { fileName, path });
                    }
                }
            }
            return path;
        }

        #region IMAGE CONVERSION

        /// <summary>
        /// The tool is extracted under the same name it has as a resource. The input path comes
        /// first, then processor-specific arguments, then the output arguments.
        /// </summary>
        public static void ConvertImage(ProcessorID processor, String inputPath, String outputPath) {
            String tool = ExtractResourceIfNewer(Assembly.GetExecutingAssembly(), IIL.ZZ(39380), IIL.ZZ(39380));
            MultiLineText arguments = new MultiLineText();
            arguments.Add(new String[] { inputPath });
            // Processor values 0–2 pass with no extra arguments. Above that only Gecko is
            // accepted, and any other value throws NotSupportedException before the tool runs.
            if ((uint)processor > 2u) {
                if (processor == ProcessorID.Gecko) {
                    arguments.AA(new object[] { IIL.ZZ(39405), IIL.ZZ(39410) });
                } else {
                    throw new NotSupportedException();
                }
            }
            arguments.AA(new object[] { IIL.ZZ(39419), outputPath });
            String commandLine = QuoteArguments(arguments.ToArray());
            // Blocks on the task. A non-zero exit code becomes an Exception built from the tool's
            // standard output.
            Task<ProcessResult> run = ProcessRunner.RunAsync(tool, commandLine, (ProcessOutputCallback)null);
            run.Wait();
            if (run.Result.Process.ExitCode != 0) {
                throw new Exception(QGL.LZ((IEnumerable)run.Result.StandardOutput, IIL.ZZ(15602)));
            }
        }

        /// <summary>
        /// For the Binary format the tool writes straight to outputPath. Any other format goes
        /// through a temporary file, which GFL.ZZ then turns into the requested format at
        /// outputPath.
        /// </summary>
        public static void ConvertImage(ProcessorID processor, String inputPath, FirmwareImage.Format format, String outputPath) {
            String binaryPath = "";
            try {
                binaryPath = format == FirmwareImage.Format.Binary ? outputPath : System.IO.Path.GetTempFileName();
                ConvertImage(processor, inputPath, binaryPath);
                if (format != FirmwareImage.Format.Binary) {
                    GFL.ZZ(FirmwareImage.Format.Binary, binaryPath, format, outputPath);
                }
            } finally {
                // The output file itself is never passed to FileAndStreamHelpers.GZ. Only a
                // separate temporary file is, even when conversion failed.
                if (binaryPath != outputPath && !String.IsNullOrEmpty(binaryPath)) {
                    FileAndStreamHelpers.GZ(binaryPath, true);
                }
            }
        }

        /// <summary>
        /// The image is written as Intel hex to a temporary file, which feeds the path-based
        /// overload. That file is passed to FileAndStreamHelpers.GZ afterwards whether or not
        /// conversion succeeded.
        /// </summary>
        public static void ConvertImage(ProcessorID processor, FirmwareImage image, FirmwareImage.Format format, String outputPath) {
            String hexPath = System.IO.Path.GetTempFileName();
            try {
                image.DZ(FirmwareImage.Format.IntelHex, hexPath);
                ConvertImage(processor, hexPath, format, outputPath);
            } finally {
                FileAndStreamHelpers.GZ(hexPath, true);
            }
        }

        #endregion

        /// <summary>
        /// The match ignores case, and text without a match gives null. The captured group must fit
        /// an int or int.Parse throws.
        /// </summary>
        public static int? ParseIndex(String text) {
            Match match = Regex.Match(text, IIL.ZZ(39424), RegexOptions.IgnoreCase);
            if (match.Success) {
                return int.Parse(match.Result(IIL.ZZ(4883)));
            }
            return null;
        }

        /// <summary>
        /// The digit count is twice the byte count, for example 2 bytes gives 4. It is written into
        /// the format string that HYL.GZ applies to the value.
        /// </summary>
        public static String ToHex(int byteCount, uint value) {
            int digits = byteCount * 2;
            return HYL.GZ(IIL.ZZ(20994) + digits.ToString() + IIL.ZZ(16669), new object[] { value });
        }

        /// <summary>
        /// A caller that explicitly passes a null array gets an empty sequence instead of null.
        /// </summary>
        public static IEnumerable<T> Sequence<T>(params T[] items) {
            IEnumerable<T> sequence = items;
            return sequence ?? Enumerable.Empty<T>();
        }

        /// <summary>
        /// Splits a half-open range [start, end) into inclusive chunks. For start 0, end 10 and
        /// chunk size 4 it gives (0,3), (4,7), (8,9). It always yields at least one chunk, even
        /// when start is not below end.
        /// </summary>
        public static IEnumerable<VPK> SplitIntoChunks(int start, int end, int chunkSize) {
            int last = end - 1;
            for (int first = start; ; first += chunkSize) {
                Boolean isLast = false;
                int chunkEnd = first + chunkSize - 1;
                // The chunk that reaches or passes the last index is cut to it and ends the
                // sequence.
                if (chunkEnd >= last) {
                    chunkEnd = last;
                    isLast = true;
                }
                yield return new VPK(first, chunkEnd);
                if (isLast) {
                    yield break;
                }
            }
        }

        /// <summary>
        /// Walks references breadth-first from the entry assembly, yielding each assembly as it
        /// loads. The filter sees only a reference's simple name, and the entry assembly is never
        /// filtered.
        /// </summary>
        public static IEnumerable<Assembly> GetReferencedAssemblies(Func<String, Boolean> filter = null) {
            List<String> seen = new List<String>();
            Queue<AssemblyName> pending = new Queue<AssemblyName>();
            pending.Enqueue(Assembly.GetEntryAssembly().GetName());
            while (pending.Count > 0) {
                AssemblyName name = pending.Dequeue();
                String key = name.ToString();
                // The key is the full assembly name, so two versions of one assembly are both
                // visited, while a name already queued twice is loaded only once.
                if (seen.Contains(key)) {
                    continue;
                }
                seen.Add(key);
                Assembly assembly = Assembly.Load(name);
                if (assembly != null) {
                    yield return assembly;
                    foreach (AssemblyName reference in assembly.GetReferencedAssemblies()) {
                        if (filter == null || filter(reference.Name)) {
                            pending.Enqueue(reference);
                        }
                    }
                    foreach (Type type in assembly.GetTypes()) {
                        foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
                            DllImportAttribute import = (DllImportAttribute)Attribute.GetCustomAttribute(method, typeof(DllImportAttribute));
                            // The names of native libraries imported by static methods go into the
                            // same seen list as assembly keys.
                            if (import != null && !seen.Contains(import.Value)) {
                                seen.Add(import.Value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An item that is both a T and an ICollection yields itself and then its T elements.
        /// Flattening is one level deep, and nulls at either level are skipped.
        /// </summary>
        public static IEnumerable<T> OfTypeFlattened<T>(params Object[] items) {
            foreach (Object item in items) {
                if (item == null) {
                    continue;
                }
                if (item is T) {
                    yield return (T)item;
                }
                // Only ICollection is checked, so an IEnumerable that is not an ICollection is not
                // flattened.
                ICollection collection = item as ICollection;
                if (collection != null) {
                    foreach (Object element in collection) {
                        if (element is T) {
                            yield return (T)element;
                        }
                    }
                }
            }
        }

        public static uint ComputeChecksum(byte[] data) {
            return Crc32.Compute(data);
        }

        /// <summary>
        /// Parses each name once and then serves it from numberedNameCache.
        /// </summary>
        private static NumberedName GetNumberedName(String name) {
            if (!numberedNameCache.ContainsKey(name)) {
                NumberedName parsed = new NumberedName();
                Match match = numberedNameRegex.Match(name);
                if (match.Success) {
                    parsed.Prefix = match.Result(IIL.ZZ(4883));
                    parsed.Number = int.Parse(match.Result(IIL.ZZ(4888)));
                } else {
                    parsed.Prefix = name;
                    // Names without a number get −32768, so among equal prefixes they sort before
                    // any parsed number.
                    parsed.Number = -32768;
                }
                numberedNameCache[name] = parsed;
                return parsed;
            }
            return numberedNameCache[name];
        }

        #region ENUMS

        /// <summary>
        /// Enum.GetValues returns values sorted by their unsigned magnitude, not in declaration
        /// order.
        /// </summary>
        public static IEnumerable<T> GetEnumValues<T>() where T : struct {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        /// <summary>
        /// from is always included and to only when inclusive is set. Values outside that span, by
        /// CompareTo, are skipped.
        /// </summary>
        public static IEnumerable<T> GetEnumRange<T>(T from, T to, Boolean inclusive) where T : struct, IComparable {
            foreach (T value in GetEnumValues<T>()) {
                if (value.CompareTo(from) < 0) {
                    continue;
                }
                int comparison = value.CompareTo(to);
                if (comparison < 0 || (inclusive && comparison == 0)) {
                    yield return value;
                }
            }
        }

        public static int EnumCount<T>() where T : struct {
            return Enum.GetValues(typeof(T)).Length;
        }

        public static T ParseEnum<T>(String text) where T : struct {
            return ParseEnum<T>(true, text);
        }

        public static T? TryParseEnum<T>(String text) where T : struct {
            return TryParseEnum<T>(true, text);
        }

        /// <summary>
        /// caseSensitive is inverted to match Enum.TryParse's ignoreCase flag. Enum.TryParse also
        /// accepts numeric text, even for values not declared in T, so such text does not throw
        /// here.
        /// </summary>
        public static T ParseEnum<T>(Boolean caseSensitive, String text) where T : struct {
            T value;
            if (!Enum.TryParse<T>(text, !caseSensitive, out value)) {
                throw new AGL(IIL.ZZ(39449), new object[] { text, typeof(T) });
            }
            return value;
        }

        public static T? TryParseEnum<T>(Boolean caseSensitive, String text) where T : struct {
            T value;
            if (Enum.TryParse<T>(text, !caseSensitive, out value)) {
                return value;
            }
            return null;
        }

        /// <summary>
        /// An iterator, so a strict failure only throws while enumerating. Non-strict mode turns
        /// null into "", whose single empty part fails to parse and yields nothing.
        /// </summary>
        public static IEnumerable<T> ParseEnumList<T>(String text, char separator, Boolean caseSensitive, Boolean strict) where T : struct {
            if (!strict) {
                text = text ?? String.Empty;
            }
            foreach (String part in text.Split(new char[] { separator })) {
                T value;
                if (Enum.TryParse<T>(part, !caseSensitive, out value)) {
                    yield return value;
                } else if (strict) {
                    throw new ArgumentException(String.Format(IIL.ZZ(40188), part, typeof(T)));
                }
            }
        }

        public static String ToDisplayName(Object value) {
            return Regex.Replace(value.ToString(), IIL.ZZ(39494), IIL.ZZ(39523)).Replace(IIL.ZZ(39534), IIL.ZZ(4733));
        }

        /// <summary>
        /// Null, or a value not declared in T after PZL.FZ conversion, gives null instead of an
        /// exception.
        /// </summary>
        public static T? ToEnum<T>(Object value) where T : struct {
            if (value == null) {
                return null;
            }
            value = PZL.FZ(value, typeof(T).UnderlyingSystemType);
            if (!Enum.IsDefined(typeof(T), value)) {
                return null;
            }
            try {
                return (T?)Enum.ToObject(typeof(T), value);
            } catch {
                return null;
            }
        }

        /// <summary>
        /// Null or whitespace-only text is false. Other text is trimmed and lowercased before the
        /// lookup.
        /// </summary>
        public static Boolean IsTrueText(String text) {
            return !String.IsNullOrWhiteSpace(text) && TrueTexts.Contains(text.Trim().ToLower());
        }

        /// <summary>
        /// A null from ToEnum makes .Value throw, and that case, like any conversion failure,
        /// becomes AGL naming the value and the enum type.
        /// </summary>
        public static T ConvertToEnum<T>(Object value) where T : struct {
            try {
                T? converted = ToEnum<T>(value);
                return converted.Value;
            } catch {
                throw new AGL(IIL.ZZ(39537), new object[] { value, typeof(T).ToString() });
            }
        }

        #endregion

        #region BOOLEAN TEXT

        public static String FormatYesNo(Boolean value) {
            if (!value) {
                return IIL.ZZ(39594);
            }
            return IIL.ZZ(39599);
        }

        public static String FormatYesNoLower(Boolean value) {
            if (!value) {
                return IIL.ZZ(39606);
            }
            return IIL.ZZ(39611);
        }

        public static String FormatOnOff(Boolean value) {
            if (!value) {
                return IIL.ZZ(39618);
            }
            return IIL.ZZ(39625);
        }

        public static String FormatOnOffLower(Boolean value) {
            if (!value) {
                return IIL.ZZ(39630);
            }
            return IIL.ZZ(39637);
        }

        public static String FormatEnabled(Boolean value) {
            if (!value) {
                return IIL.ZZ(39642);
            }
            return IIL.ZZ(39659);
        }

        #endregion

        #region ROUNDING

        /// <summary>
        /// Midpoints round away from zero, so 2.5 gives 3 and −2.5 gives −3, unlike Math.Round's
        /// default which gives 2 and −2.
        /// </summary>
        public static double Round(double value) {
            return Math.Round(value, 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// A digits value of −1 stands for 10 digits. Other values go to Math.Round, which only
        /// accepts 0 to 15.
        /// </summary>
        public static double Round(double value, int digits) {
            if (digits == -1) {
                digits = 10;
            }
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }

        public static double? Round(double? value, int digits) {
            if (!value.HasValue) {
                return null;
            }
            return Round(value.Value, digits);
        }

        public static double RoundDigits(double value, int digits) {
            return double.Parse(Units.BZ(value, digits));
        }

        /// <summary>
        /// Snaps away from zero to a multiple of step: 7 with step 5 gives 10, and −7 gives −10.
        /// Exact multiples are returned unchanged, and a step of zero or below throws.
        /// </summary>
        public static double RoundOutwardToMultiple(double value, int step) {
            if (step <= 0) {
                throw new Exception(IIL.ZZ(39674));
            }
            if (value % step == 0d) {
                return value;
            }
            double lower = Math.Floor(value / step) * step;
            if (value > 0d) {
                return lower + step;
            }
            return lower;
        }

        /// <summary>
        /// Snaps toward zero: 7 with step 5 gives 5, and −7 gives −10 + 5 = −5.
        /// </summary>
        public static double RoundInwardToMultiple(double value, int step) {
            if (step <= 0) {
                throw new Exception(IIL.ZZ(39674));
            }
            if (value % step == 0d) {
                return value;
            }
            double lower = Math.Floor(value / step) * step;
            if (value < 0d) {
                return lower + step;
            }
            return lower;
        }

        /// <summary>
        /// Picks inward or outward per sign so that the minimum always moves down and the maximum
        /// always moves up. For −7 to 7 with step 5, the result is WZ −10 and ZZ 10, so the range
        /// only ever widens.
        /// </summary>
        public static GXK AlignRange(double minimum, double maximum, int step) {
            GXK range = new GXK();
            range.WZ = minimum > 0d ? RoundInwardToMultiple(minimum, step) : RoundOutwardToMultiple(minimum, step);
            range.ZZ = maximum > 0d ? RoundOutwardToMultiple(maximum, step) : RoundInwardToMultiple(maximum, step);
            return range;
        }

        /// <summary>
        /// Values already on a step, judged at 7 digits, are kept. Otherwise the nearer of the
        /// neighbouring steps wins, and an exact tie goes up.
        /// </summary>
        public static double RoundToStep(double value, double step) {
            if (IsWhole(value / step, 7)) {
                return value;
            }
            double up = StepFrom(value, step, YXK.WZ);
            double down = StepFrom(value, step, YXK.ZZ);
            // For 0.7 with step 0.25, up is 0.75 and down is 0.5. 0.05 is not larger than 0.2, so
            // 0.75 is returned.
            if (up - value > value - down) {
                return down;
            }
            return up;
        }

        public static double RoundValue(double value, int digits, Units.UnitID unit) {
            return Units.DZ(value, digits, unit);
        }

        public static double RoundValue(double value, int digits, Units.PrefixID prefix) {
            return Units.DZ(value, digits, prefix);
        }

        public static double RoundValue(double value, int digits) {
            return Units.DZ(value, digits);
        }

        public static double RoundValue(double value, Units.UnitID unit) {
            return Units.DZ(value, unit);
        }

        /// <summary>
        /// Floors before the cast, so −1.5 gives −2 where a plain cast would give −1.
        /// </summary>
        public static int FloorToInt(double value) {
            return (int)Math.Floor(value);
        }

        /// <summary>
        /// Null, NaN and either infinity all fail. An empty argument list is true.
        /// </summary>
        public static Boolean AreAllFinite(params double?[] values) {
            foreach (double? value in values) {
                if (!value.HasValue || double.IsNaN(value.Value) || double.IsInfinity(value.Value)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The tolerance is relative, 1e-15 of the larger magnitude, so two zeros are equal but
        /// zero is never nearly equal to a tiny non-zero value.
        /// </summary>
        public static Boolean NearlyEqual(double first, double second) {
            double tolerance = Math.Max(Math.Abs(first), Math.Abs(second)) * 1e-15;
            return Math.Abs(first - second) <= tolerance;
        }

        public static double RemoveRoundingNoise(double value) {
            return RoundDigits(value, 15);
        }

        /// <summary>
        /// Returns the next step strictly beyond value in the given direction, where YXK.WZ is the
        /// direction the Boolean overload uses for up. Zero returns ±step directly.
        /// </summary>
        public static double StepFrom(double value, double step, YXK direction) {
            if (value == 0d) {
                if (direction == YXK.WZ) {
                    return step;
                }
                return -step;
            }
            double magnitude = Math.Abs(value);
            double result;
            if (direction == YXK.WZ && value > 0d || direction == YXK.ZZ && value < 0d) {
                // Moving away from zero: for 0.7 with step 0.25 up, ceil(2.8) = 3 gives 0.75. For
                // 0.75 exactly, 0.75 is not beyond it, so the count goes to 4 and gives 1.0.
                int count = (int)Math.Ceiling(magnitude / step);
                result = RoundDigits(count * step, 8);
                if (result <= magnitude) {
                    result = (count + 1) * step;
                }
            } else {
                // Moving toward zero uses the floor count and steps back one when that lands on or
                // past value. For −0.7 going up, the magnitude becomes 0.5 and the result −0.5.
                int count = (int)Math.Floor(magnitude / step);
                result = RoundDigits(count * step, 8);
                if (result >= magnitude) {
                    result = (count - 1) * step;
                }
            }
            result = RoundDigits(result, 8);
            // The work is done on the magnitude, and the sign of the input is restored last.
            if (value > 0d) {
                return result;
            }
            return -result;
        }

        public static double StepFrom(double value, double step, Boolean up) {
            return StepFrom(value, step, up ? YXK.WZ : YXK.ZZ);
        }

        /// <summary>
        /// NaN and infinities are not whole, because their remainder by 1 is NaN.
        /// </summary>
        public static Boolean IsWhole(double value) {
            return value % 1d == 0d;
        }

        /// <summary>
        /// Rounds away from zero first, then decides from the text form, which must not contain
        /// IIL.ZZ(3439).
        /// </summary>
        public static Boolean IsWhole(double value, int digits) {
            return !Round(value, digits).ToString().Contains(IIL.ZZ(3439));
        }

        public static T Ceiling<T>(double value) {
            return PZL.FZ<T>((object)Math.Ceiling(value));
        }

        public static int Ceiling(double value) {
            return Ceiling<int>(value);
        }

        public static int CountDigits(double value) {
            return Regex.Replace(value.ToString(), IIL.ZZ(39737), "").Length;
        }

        public static Boolean IsFinite(double value) {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }

        #endregion

        /// <summary>
        /// A type whose name contains IIL.ZZ(39752) counts as true without looking further. Any
        /// other type is judged by IsClass alone.
        /// </summary>
        public static Boolean IsNullableOrClass(Type type) {
            if (!type.ToString().Contains(IIL.ZZ(39752))) {
                return type.IsClass;
            }
            return true;
        }

        /// <summary>
        /// Arguments alternate key, value, each converted through PZL.FZ. An odd count throws. A
        /// repeated key makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public static Dictionary<TKey, TValue> MakeDictionary<TKey, TValue>(params Object[] pairs) {
            if (pairs.Length % 2 != 0) {
                throw new Exception(IIL.ZZ(39787));
            }
            Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();
            for (int i = 0; i < pairs.Length; i += 2) {
                dictionary.Add(PZL.FZ<TKey>(pairs[i]), PZL.FZ<TValue>(pairs[i + 1]));
            }
            return dictionary;
        }

        public static Dictionary<String, String> MakeStringDictionary(params Object[] pairs) {
            return MakeDictionary<String, String>(pairs);
        }

        /// <summary>
        /// The arguments are the reverse of Type.IsAssignableFrom's: true when a value of type can
        /// be stored in target.
        /// </summary>
        public static Boolean IsAssignableTo(Type type, Type target) {
            return target.IsAssignableFrom(type);
        }

        #region RESOURCES

        /// <summary>
        /// Resolved against the assembly that calls this method, not GeneralUtils' own, unlike
        /// FL_Read_Resource_Text below.
        /// </summary>
        public static String ReadResourceText(String name) {
            return FileAndStreamHelpers.XZ(GetResourceStream(Assembly.GetCallingAssembly(), name), false);
        }

        public static byte[] ReadResourceBytes(String name) {
            return FileAndStreamHelpers.VZ(GetResourceStream(Assembly.GetCallingAssembly(), name), false);
        }

        public static System.IO.Stream GetResourceStream(String name) {
            return GetResourceStream(Assembly.GetCallingAssembly(), name);
        }

        /// <summary>
        /// Tries the assembly name as prefix, then shorter prefixes made by the trimming regex. A
        /// trimmed prefix is tried only if it still contains IIL.ZZ(3439), and AGL is thrown when
        /// every try fails.
        /// </summary>
        public static System.IO.Stream GetResourceStream(Assembly assembly, String name) {
            String prefix = assembly.GetName().Name;
            do {
                String resourceName = prefix + IIL.ZZ(39852) + name;
                try {
                    System.IO.Stream stream = assembly.GetManifestResourceStream(resourceName);
                    if (stream != null) {
                        return stream;
                    }
                } catch {
                }
                // The full assembly name is always tried once, because the loop is a do-while.
                // Exceptions from a lookup count as not found and do not stop the search.
                prefix = Regex.Replace(prefix, IIL.ZZ(39875), "");
            } while (prefix.Contains(IIL.ZZ(3439)));
            throw new AGL(IIL.ZZ(39898), new object[] { name, assembly.GetName().Name });
        }

        public static void ExtractResource(String name, String path) {
            ExtractResource(Assembly.GetCallingAssembly(), name, path);
        }

        /// <summary>
        /// The resource stream is disposed once FileAndStreamHelpers.MZ returns or throws.
        /// </summary>
        public static void ExtractResource(Assembly assembly, String name, String path) {
            using (System.IO.Stream stream = GetResourceStream(assembly, name)) {
                FileAndStreamHelpers.MZ(stream, path, false);
            }
        }

        #endregion

        #region DISPOSAL

        /// <summary>
        /// Null entries are skipped. A Dispose that throws stops the loop, so later items are not
        /// disposed.
        /// </summary>
        public static void DisposeAll(params IDisposable[] items) {
            foreach (IDisposable item in items) {
                if (item != null) {
                    item.Dispose();
                }
            }
        }

        /// <summary>
        /// Collecting after the disposal lets objects released by those calls be reclaimed before
        /// the method returns.
        /// </summary>
        public static void DisposeAllAndCollect(params IDisposable[] items) {
            DisposeAll(items);
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Runs two full passes, so objects kept alive only until their finalizers ran in the first
        /// pass are reclaimed in the second.
        /// </summary>
        public static void ForceGarbageCollection() {
            GC.Collect(2);
            GC.WaitForPendingFinalizers();
            GC.Collect(2);
            GC.WaitForPendingFinalizers();
        }

        #endregion

        /// <summary>
        /// One cache entry of numberedNameCache: the name's prefix, and its number or −32768 when
        /// it has none.
        /// </summary>
        private class NumberedName {
            public String Prefix;
            public int Number;
        }

        /// <summary>
        /// The predicate FindFiles applies to each file. True keeps the file.
        /// </summary>
        public delegate Boolean FileFilter(System.IO.FileInfo file_info);

        /// <summary>
        /// Shell entry points used only by ShowInExplorer. The Unicode entry point is bound
        /// explicitly, so paths are passed as UTF-16.
        /// </summary>
        private static class NativeMethods {
            [DllImport("shell32.dll", EntryPoint = "ILFree", ExactSpelling = true)]
            public static extern void ILFree(IntPtr itemList);

            [DllImport("shell32.dll", EntryPoint = "ILCreateFromPathW", ExactSpelling = true, CharSet = CharSet.Unicode)]
            public static extern IntPtr ILCreateFromPath(String path);

            /// <summary>
            /// Returns an HRESULT that ShowInExplorer hands to Marshal.ThrowExceptionForHR.
            /// </summary>
            [DllImport("shell32.dll", EntryPoint = "SHOpenFolderAndSelectItems", ExactSpelling = true)]
            public static extern int SHOpenFolderAndSelectItems(IntPtr folder, uint count, IntPtr items, uint flags);
        }

        // The Si538x register map's names (as GC_Utils).
        public static List<T> Enum_Values<T>() where T : struct { return GetEnumValues<T>().ToList(); }
        /// <summary>
        /// Same text as FormatYesNo.
        /// </summary>
        public static String Bool_To_Str(Boolean value) { return FormatYesNo(value); }
        /// <summary>
        /// Forwards the format and arguments unchanged to Log.Info.
        /// </summary>
        public static void Log(String format, params Object[] args) { Com.ValmeRix.Timing.Misc.Log.Info(format, args); }

        /// <summary>A file, or else a resource of this library, by its name.</summary>
        public static System.IO.Stream FL_Read_Stream(String name) {
            // File.Exists resolves a relative name against the current directory. A name that is
            // not a file falls back to a resource of this library, which throws AGL if it is
            // missing too. The caller owns and must dispose the returned stream.
            return System.IO.File.Exists(name) ? System.IO.File.OpenRead(name) : GetResourceStream(typeof(GeneralUtils).Assembly, name);
        }

        /// <summary>
        /// Always searches GeneralUtils' own assembly. GetResourceStream(String) would search the
        /// caller's assembly instead.
        /// </summary>
        public static System.IO.Stream Get_Embedded_Resource_Stream(String name) {
            return GetResourceStream(typeof(GeneralUtils).Assembly, name);
        }

        /// <summary>
        /// Reads from this library's resources, while ReadResourceText reads from the calling
        /// assembly's resources.
        /// </summary>
        public static String FL_Read_Resource_Text(String name) {
            return FileAndStreamHelpers.XZ(GetResourceStream(typeof(GeneralUtils).Assembly, name), false);
        }
    }
}
