using System;

namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
	/// <summary>
	/// Marks the classes that make up a saved Si512x design (its config, clocks, pins and plan).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Struct, Inherited = false)]
	public sealed class DesignAttribute : Attribute
	{
	}
}
