using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Com.ValmeRix.Timing.Lab;

namespace A
{
	/// <summary>
	/// The elements of an array variable of a lab project (exported: a variable's value is written as its type).
	/// </summary>
	[Serializable, VM]
	public class THK : List<object>
	{
		public THK()
		{
		}

		public THK(System.Collections.IEnumerable items)
		{
			AddRange(items.Cast<object>());
		}
	}

	/// <summary>
	/// Script methods that print to the console.
	/// </summary>
	public static class PMK
	{
		[NCK]
		public static void print(object value, params object[] data)
		{
			Console.WriteLine(string.Join(" ", new[] { value }.Concat(data).Select(_ => Convert.ToString(_))));
		}
	}

	/// <summary>
	/// Script methods that write to the Lab log.
	/// </summary>
	public static class UMK
	{
		[NCK]
		public static void comment(string text)
		{
			Com.ValmeRix.Timing.Lab.Logger.Info((object)text);
		}

		public static void IZ(string text)
		{
			Com.ValmeRix.Timing.Lab.Logger.Info((object)text);
		}

		public static void DZ(string format, params object[] args)
		{
			Com.ValmeRix.Timing.Lab.Logger.Info(format, args);
		}

		public static void QZ(string text)
		{
			Com.ValmeRix.Timing.Lab.Logger.Warn((object)text);
		}

		/// <summary>Logs a message of a severity; the log channel and a dialog both log it.</summary>
		public static void SZ(MessageChannel channel, MessageSeverity severity, string format, params object[] args)
		{
			if (severity == MessageSeverity.Information)
				Com.ValmeRix.Timing.Lab.Logger.Info(format, args);
			else
				Com.ValmeRix.Timing.Lab.Logger.Warn(format, args);
		}

		/// <summary>Starts a log file that keeps the messages of the severity and above.</summary>
		public static void RZ(string path, MessageSeverity severity)
		{
			Com.ValmeRix.Timing.Lab.Logger.StartDiskLogging(path, severity == MessageSeverity.Information ? Com.ValmeRix.Timing.Lab.LogLevel.Info : Com.ValmeRix.Timing.Lab.LogLevel.Warn);
		}
	}

	/// <summary>
	/// A script method as the script UI lists it.
	/// </summary>
	public class LCK
	{
		public readonly MethodInfo Method;

		public LCK(MethodInfo method)
		{
			Method = method;
		}

		public string Name
		{
			get { return Method.Name; }
		}

		public ParameterInfo[] Parameters
		{
			get { return Method.GetParameters(); }
		}

		public override string ToString()
		{
			return Method.DeclaringType.Name + "." + Method.Name;
		}
	}
}
