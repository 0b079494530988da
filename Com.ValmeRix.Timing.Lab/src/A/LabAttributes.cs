using Com.ValmeRix.Timing.Lab;

namespace A
{
	/// <summary>
	/// The short names under which the lab files mark script members; each is the Lab attribute of
	/// the same job.
	/// </summary>
	public class PCKAttribute : LabUserContextProviderAttribute
	{
	}

	public class NCKAttribute : LabShortNameAttribute
	{
	}

	public class UCKAttribute : LabUserContextAttribute
	{
	}

	public class VCKAttribute : LabInputFileAttribute
	{
		public VCKAttribute(FileDirection direction) : base(direction == FileDirection.Input ? ParamType.InputFile : ParamType.OutputFile)
		{
		}
	}

	public class XCKAttribute : LabParameterAttribute
	{
		public XCKAttribute(FileDirection direction) : base(direction == FileDirection.Input ? ParamType.InputFile : ParamType.OutputFile)
		{
		}
	}

	public class MCKAttribute : LabOutputFileAttribute
	{
		public MCKAttribute(FileDirection direction) : base(direction == FileDirection.Input ? ParamType.InputFile : ParamType.OutputFile)
		{
		}
	}
}
