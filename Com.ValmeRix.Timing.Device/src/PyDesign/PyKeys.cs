namespace Com.ValmeRix.Timing.Device.PyDesign
{
	/// <summary>Names of the design properties the engine's detail views bind to (each the property's own name).</summary>
	public static class PyKeys
	{
		public static readonly string Enable_Detail = "Enable";
		public static readonly string Auto_Set_Rate = "Auto_Set_Rate";
		public static readonly string Rate_Detail = "Rate";
	}
}
