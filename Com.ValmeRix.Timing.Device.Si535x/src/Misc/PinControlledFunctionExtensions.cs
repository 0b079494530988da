namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
	/// <summary>
	/// Whether a set of pin functions holds a function (PinControlledFunction is a flags set).
	/// </summary>
	public static class PinControlledFunctionExtensions
	{
		public static bool Contains(this PinControlledFunction functions, PinControlledFunction function)
		{
			return (functions & function) == function;
		}
	}
}
