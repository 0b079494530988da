using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace A
{
	/// <summary>
	/// The token patterns of the expression evaluator, tried in ExpressionEvaluator.ParseToken's order: blanks,
	/// an opening parenthesis, a function call, a variable, a unary operator, a hex integer, a
	/// boolean, a date, a time span, a number, a quoted string and a binary operator.
	/// </summary>
	internal static class ExpressionTokenPatterns
	{
		internal static readonly Regex QX = new Regex(@"\s+");
		internal static readonly Regex MX = new Regex(@"\(");
		internal static readonly Regex EX = new Regex(@"[A-Za-z_]\w*\s*\(");
		internal static readonly Regex HX = new Regex(@"\$(?<name>[A-Za-z_]\w*)");
		internal static readonly Regex SX = new Regex(@"(?<![\w\)""])[-!]");
		internal static readonly Regex P = new Regex(@"0[xX][0-9a-fA-F]{1,8}\b");
		internal static readonly Regex W = new Regex(@"\b(?:true|false)\b", RegexOptions.IgnoreCase);
		internal static readonly Regex AX = new Regex(@"#(?<date>[^#:]+(?:\s[^#]*)?)#");
		internal static readonly Regex KX = new Regex(@"#(?:(?<days>\d+)\.)?(?<hours>\d+):(?<minutes>\d+)(?::(?<seconds>\d+))?(?:\.(?<milliseconds>\d+))?#");
		internal static readonly Regex I = new Regex(@"\d*\.?\d+(?:[eE][-+]?\d+)?");
		internal static readonly Regex YX = new Regex(@"""(?<text>(?:[^""\\]|\\.)*)""");
		internal static readonly Regex XX = new Regex(@"==|!=|<=|>=|&&|\|\||[-+*/%^<>]");
	}

	/// <summary>
	/// A function call in an expression, name(arguments): each argument is evaluated as an
	/// expression of its own, then the handlers (T) are asked for the value, the first to set one
	/// giving it.
	/// </summary>
	internal class FunctionCall : IExpressionPart
	{
		private StatusEventHandler handlers;
		internal Hashtable U = new Hashtable();

		public FunctionCall(string text)
		{
			I = text;
		}

		public string I { get; set; }

		public event StatusEventHandler T
		{
			add { handlers += value; }
			remove { handlers -= value; }
		}

		public object P()
		{
			int open = I.IndexOf('(');
			string name = I.Substring(0, open).Trim();
			string inner = I.Substring(open + 1, I.LastIndexOf(')') - open - 1);
			var arguments = new List<object>();
			foreach (string text in Split_Arguments(inner))
			{
				var argument = new ExpressionEvaluator(text);
				if (handlers != null) argument.T += handlers;
				argument.U = U;
				arguments.Add(argument.P());
			}
			var call = new FunctionCallEventArgs(name, arguments.ToArray());
			if (handlers != null)
			{
				foreach (StatusEventHandler handler in handlers.GetInvocationList())
				{
					handler(this, call);
					if (call.KZ != null) return call.KZ;
				}
			}
			throw new ArgumentException("Function not defined: " + name);
		}

		/// <summary>The arguments split at the commas that stand outside parentheses and quotes.</summary>
		private static IEnumerable<string> Split_Arguments(string text)
		{
			if (text.Trim().Length == 0) yield break;
			int depth = 0, start = 0;
			bool quoted = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '"' && (i == 0 || text[i - 1] != '\\')) quoted = !quoted;
				if (quoted) continue;
				if (c == '(') depth++;
				else if (c == ')') depth--;
				else if (c == ',' && depth == 0)
				{
					yield return text.Substring(start, i - start);
					start = i + 1;
				}
			}
			yield return text.Substring(start);
		}
	}

	/// <summary>ExpressionEvaluator under the name its function handlers see it: UZ sets a variable.</summary>
	public class KPK : ExpressionEvaluator
	{
		public KPK(bool E = false) : base(E) { }

		public void UZ(string name, object value) { KX(name, value); }
	}

	/// <summary>The expression shell: IZ the text typed, DZ evaluates it, OZ the function handlers.</summary>
	public class ExpressionShell : KPK
	{
		public ExpressionShell(bool E = false) : base(E) { }

		public string IZ { get { return I; } set { I = value; } }

		public object DZ() { return P(); }

		public event StatusEventHandler OZ
		{
			add { T += value; }
			remove { T -= value; }
		}
	}
}
