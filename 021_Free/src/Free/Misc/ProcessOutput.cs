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
