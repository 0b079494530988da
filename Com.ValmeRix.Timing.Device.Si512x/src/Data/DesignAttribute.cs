using System;

namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
	/// <summary>
	/// Marks the classes that make up a saved Si512x design (its config, clocks, pins and plan): the
	/// family's name of the exported-type mark (A.VM) that takes them into the project file's serializer.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Struct, Inherited = false)]
	public sealed class DesignAttribute : A.VM
	{
	}
}
