using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>Starting other programs and documents, and the messages of an exception chain.</summary>
    public static class ProcessUtilities
    {
        public static string Exception_Messages(Exception ex) { return A.GeneralUtils.GetExceptionMessages(ex); }

        /// <summary>Opens a file, folder or URL with the program the shell associates with it.</summary>
        public static Process Start_Process(string path)
        {
            return Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }

        /// <summary>Starts a program that goes on running after this one exits.</summary>
        public static Process Launch_Independent_Process(string program_path, string arguments)
        {
            return Process.Start(new ProcessStartInfo(program_path, arguments ?? "") { UseShellExecute = true, WorkingDirectory = Path.GetDirectoryName(program_path) });
        }

        public static Process Launch_Independent_Process(string program_path, params string[] arguments)
        {
            return Launch_Independent_Process(program_path, string.Join(" ", (arguments ?? new string[0]).Select(a => a.Contains(" ") ? "\"" + a + "\"" : a)));
        }
    }

    /// <summary>The running program's file, folder and arguments.</summary>
    public static class IO_Utilities
    {
        public static string EXE_Path
        {
            get { Assembly a = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly(); return a.Location; }
        }

        public static string EXE_Filename { get { return Path.GetFileName(EXE_Path); } }

        public static string EXE_Directory { get { return Path.GetDirectoryName(EXE_Path); } }

        /// <summary>The command line's arguments, without the program's own name.</summary>
        public static string[] Command_Line_Args { get { return Environment.GetCommandLineArgs().Skip(1).ToArray(); } }
    }

    /// <summary>Reference identity of two objects.</summary>
    public static class RefIs
    {
        public static bool Equal(object first, object second) { return ReferenceEquals(first, second); }
    }

    /// <summary>Debug output: written to the debug listeners, never shown to the user.</summary>
    public class Dbg
    {
        public static readonly Dbg Instance = new Dbg();

        public static void WriteLine(string format, params object[] args)
        {
            Debug.WriteLine(args == null || args.Length == 0 ? format : string.Format(format, args));
        }

        public static void Show_Error(Exception ex, string message)
        {
            WriteLine("{0}: {1}", message, A.GeneralUtils.GetExceptionMessages(ex));
        }

        /// <summary>Does nothing: a place to set a breakpoint on a value.</summary>
        public static void Nop(object value) { }

        /// <summary>Writes the message with the name of the calling method.</summary>
        public void executing(string message)
        {
            MethodBase caller = new StackFrame(1).GetMethod();
            WriteLine("{0}.{1}: {2}", caller == null ? "" : caller.DeclaringType.Name, caller == null ? "" : caller.Name, message);
        }
    }
}

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>A type's nullability and an enum value's display label, as the enum editors ask for them.</summary>
    public static class TypeLabelExtensions
    {
        public static bool Is_Nullable_Type(this Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
        }

        public static string Get_Enum_Description(this DisplayLabelAttributeSource source, object value)
        {
            return A.ReflectionHelper.DisplayText(source, value);
        }
    }

    /// <summary>A setting's value forced by the rest of the design, with the reason shown to the user.</summary>
    public interface IFixedValue
    {
        string Reason { get; }
    }
}

namespace A
{
    /// <summary>A forced setting value of any type (what the Si55xx FixedValue of T is to the lock display).</summary>
    public interface INK : Com.ValmeRix.Timing.Misc.IFixedValue
    {
    }
}
