namespace Free.Misc
{
	/// <summary>The stream a process's line came from: WZ standard output, ZZ standard error.</summary>
	public enum OML
	{
		WZ,
		ZZ,
	}

	/// <summary>Receives each line a process writes (ProcessRunner).</summary>
	public delegate void GML(OML stream, string data);
}

namespace Free.Misc
{
	/// <summary>What an option of the argument definitions takes.</summary>
	public enum OptionValueEnum
	{
		Unknown,
		Mandatory,
		RequiredValue,
		OptionalValue,
		CategorisedValue,
	}
}

namespace Free.Misc
{
	/// <summary>Whether a selection may take an item more than once: WZ without repetition, ZZ with.</summary>
	public enum VUL
	{
		WZ,
		ZZ,
	}

	/// <summary>
	/// A collection of selections (combinations, permutations): GZ how many there are, BZ the kind,
	/// RZ the number of items chosen from, YZ the number chosen.
	/// </summary>
	public interface WPL<T> : System.Collections.Generic.IEnumerable<System.Collections.Generic.IList<T>>
	{
		long GZ { get; }
		VUL BZ { get; }
		int RZ { get; }
		int YZ { get; }
	}
}

namespace Free.Misc
{
	/// <summary>The arguments known to a command line and their values.</summary>
	public interface IArgument
	{
		ArgumentDefinition[] GetArguments();
		ArgumentValue this[ArgumentDefinition arg] { get; set; }
	}

	/// <summary>Finds an argument's definition by its short or long name.</summary>
	public interface LUL
	{
		ArgumentDefinition getArgumentDefinition(char arg, bool match_case);
		ArgumentDefinition getArgumentDefinition(string arg, bool match_case);
	}

	/// <summary>The base of a program's usage text (Usage builds its items itself).</summary>
	public class UsageBuilder
	{
	}
}
