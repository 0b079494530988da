using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Com.ValmeRix.Timing.Misc;

namespace A
{
	/// <summary>
	/// The command-line parser of CommandLineProgram: every public field or property of the options
	/// object is an option named after it ("no_header" is --no-header). A bool, or a member marked
	/// [QP], is a switch; any other option takes a value, as --name=value or --name value. What is
	/// not an option is handed back, in order; "--" ends the options.
	/// </summary>
	public class QW
	{
		public readonly YW OX = new YW();

		/// <summary>Parser settings that CommandLineProgram.ConfigureParser sets.</summary>
		public DP NX = DP.H;
		public FP IX = FP.E;
		public ZP DX = ZP.H;
		public NP GX = NP.H;
		/// <summary>BX: accept options that name no member (they are passed over).</summary>
		public bool BX;
		/// <summary>CX: match option names with their letter case.</summary>
		public bool CX;

		/// <summary>Raised for each argument that cannot be taken.</summary>
		public event Action<QW, UW> O;

		/// <summary>The options defined.</summary>
		public IEnumerable<EW> MX() { return OX; }

		/// <summary>
		/// Sets the option members from args and returns the arguments that are no options.
		/// </summary>
		public string[] SM(string[] args)
		{
			var rest = new List<string>();
			bool options_ended = false;
			for (int i = 0; i < args.Length; i++)
			{
				string arg = args[i];
				if (options_ended || arg.Length < 2 || arg[0] != '-' || IsNumber(arg))
				{
					rest.Add(arg);
					continue;
				}
				if (arg == "--")
				{
					options_ended = true;
					continue;
				}
				string name = arg.TrimStart('-');
				string value = null;
				int eq = name.IndexOf('=');
				if (eq >= 0)
				{
					value = name.Substring(eq + 1);
					name = name.Substring(0, eq);
				}
				EW option = OX.Find(name, CX);
				if (option == null)
				{
					if (!BX)
						Error("Unknown option " + arg);
					continue;
				}
				if (option.Is_Switch)
				{
					option.Set(value == null ? (object)true : value);
					continue;
				}
				if (value == null)
				{
					if (i + 1 >= args.Length)
					{
						Error("Option " + arg + " needs a value");
						continue;
					}
					value = args[++i];
				}
				try
				{
					option.Set(value);
				}
				catch (Exception e)
				{
					Error("Option " + arg + ": '" + value + "' is not a valid value (" + e.Message + ")");
				}
			}
			return rest.ToArray();
		}

		static bool IsNumber(string arg)
		{
			double d;
			return double.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d);
		}

		void Error(string message)
		{
			O?.Invoke(this, new UW(message));
		}
	}

	/// <summary>Naming style of the options: H is --name.</summary>
	public enum DP { E, H }

	/// <summary>How an option's value is written: E as --name=value or --name value.</summary>
	public enum FP { E, H }

	/// <summary>How the help lists the options: H one option a line.</summary>
	public enum ZP { E, H }

	/// <summary>What follows a parse error: H it is reported and the program does not run.</summary>
	public enum NP { E, H }

	/// <summary>A parse error; H is its message.</summary>
	public class UW : EventArgs
	{
		public readonly string H;
		public UW(string message) { H = message; }
	}

	/// <summary>
	/// One option: HX its name, MX its description, AX the name of its value in the help.
	/// </summary>
	public class EW
	{
		public string HX;
		public string MX = "";
		public string AX = "value";
		public readonly object Target;
		public readonly MemberInfo Member;

		public EW(object target, MemberInfo member, string description)
		{
			Target = target;
			Member = member;
			HX = member.Name.Replace('_', '-');
			MX = description ?? "";
		}

		public Type Value_Type
		{
			get { return Member is FieldInfo ? ((FieldInfo)Member).FieldType : ((PropertyInfo)Member).PropertyType; }
		}

		public bool Is_Switch
		{
			get { return Value_Type == typeof(bool) || Member.IsDefined(typeof(QP), true); }
		}

		public void Set(object value)
		{
			ZG.SetMemberValue(Target, Member.Name, BU.Q(value, Value_Type));
		}

		public override string ToString()
		{
			return "--" + HX + (Is_Switch ? "" : "=" + AX);
		}
	}

	/// <summary>The options of a parser.</summary>
	public class YW : IEnumerable<EW>
	{
		readonly List<EW> options = new List<EW>();

		/// <summary>Defines the option for member of target.</summary>
		public EW YX(object target, string member, string description)
		{
			MemberInfo info = ZG.GetMember(target, member);
			if (info == null)
				throw new IO("{0} has no member {1}", target.GetType(), member);
			EW option = Find(info.Name.Replace('_', '-'), true);
			if (option == null)
			{
				option = new EW(target, info, description);
				options.Add(option);
			}
			else if (!string.IsNullOrEmpty(description))
				option.MX = description;
			return option;
		}

		/// <summary>The option of that name ('-' and '_' alike), or null.</summary>
		public EW Find(string name, bool matchCase)
		{
			name = name.Replace('_', '-');
			StringComparison cmp = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			return options.FirstOrDefault(o => string.Equals(o.HX, name, cmp));
		}

		public IEnumerator<EW> GetEnumerator() { return options.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>Builds the parser over an options object.</summary>
	public static class LW
	{
		/// <summary>
		/// Every public instance field and writable property of options is an option, described by
		/// its [CP] attribute; the argument lists and descriptions of CommandLineProgramOptions
		/// are not options.
		/// </summary>
		public static QW E(object options)
		{
			QW parser = new Com.ValmeRix.Timing.Misc.CommandLineOptionParser();
			foreach (MemberInfo member in options.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public))
			{
				bool field = member is FieldInfo && !((FieldInfo)member).IsInitOnly;
				bool property = member is PropertyInfo && ((PropertyInfo)member).CanWrite && ((PropertyInfo)member).GetIndexParameters().Length == 0;
				if (!field && !property)
					continue;
				if (member.Name == "Args" || member.Name == "Original_Args" || member.Name == "Descriptions")
					continue;
				CP cp = (CP)Attribute.GetCustomAttribute(member, typeof(CP), true);
				parser.OX.YX(options, member.Name, cp == null ? "" : cp.Text.Trim());
			}
			return parser;
		}
	}

	/// <summary>Builds the help text of a command-line program.</summary>
	public class CW
	{
		readonly StringBuilder text = new StringBuilder();

		/// <summary>A labelled line, left out when value is empty.</summary>
		public void SX(string label, string value)
		{
			if (string.IsNullOrEmpty(value))
				return;
			text.AppendLine(string.IsNullOrEmpty(label) ? value : label + " " + value);
		}

		public void F(string line)
		{
			text.AppendLine(line);
		}

		/// <summary>One line an option, with its description indented below it.</summary>
		public void BX(IEnumerable<EW> options)
		{
			foreach (EW option in options)
			{
				text.AppendLine("  " + option);
				if (!string.IsNullOrEmpty(option.MX))
					text.AppendLine(TextFunctions.Indent(TextFunctions.WrapText(option.MX, 72), "      "));
			}
		}

		/// <summary>Ends the option list.</summary>
		public void I()
		{
			text.AppendLine();
		}

		public override string ToString()
		{
			return text.ToString();
		}
	}

	/// <summary>The running program: E its name, K its arguments, U its folder.</summary>
	public static class JU
	{
		public static string E
		{
			get { return Path.GetFileNameWithoutExtension(Environment.GetCommandLineArgs()[0]); }
		}

		public static string[] K
		{
			get { return Environment.GetCommandLineArgs().Skip(1).ToArray(); }
		}

		public static string U
		{
			get { return AppDomain.CurrentDomain.BaseDirectory; }
		}
	}

	/// <summary>Member access by name (ZG).</summary>
	public static class XE
	{
		public static T E<T>(object target, string member) { return ZG.GetMemberValue<T>(target, member); }
		public static void H(object target, string member, object value) { ZG.SetMemberValue(target, member, value); }
	}

	public static partial class QB
	{
		/// <summary>Every value of the enum.</summary>
		public static TEnum[] YM<TEnum>() where TEnum : struct { return (TEnum[])Enum.GetValues(typeof(TEnum)); }

		/// <summary>
		/// The enum values named in text, split at separator; ignoreCase as Enum.Parse, and with
		/// skipEmpty empty names are passed over.
		/// </summary>
		public static PelsaRel<TEnum> EH<TEnum>(string text, char separator, bool ignoreCase, bool skipEmpty) where TEnum : struct
		{
			var result = new PelsaRel<TEnum>();
			foreach (string part in text.Split(separator))
			{
				string name = part.Trim();
				if (name.Length == 0 && skipEmpty)
					continue;
				result.Add(Util.Parse<TEnum>(ignoreCase, name));
			}
			return result;
		}
	}
}
