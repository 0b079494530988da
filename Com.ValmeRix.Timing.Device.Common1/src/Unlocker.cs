namespace Com.ValmeRix.Timing.Device.Common1.IO
{
	/// <summary>
	/// The object CommonEVB1.Set_Voltage_Regulators_Enable makes and drops before switching the
	/// regulators. Nothing in the code says what it unlocks, so it does nothing here.
	/// </summary>
	public class Unlocker
	{
		public Unlocker(bool unlock)
		{
		}
	}
}
