
namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    // Inside the namespace, so that this alias doesn't clash with the global namespace A.
    using A = Com.ValmeRix.Timing.EJA.U7;

	public class Si538xPTPDevice
	{
		public readonly A.PTPPort Port;
		/// <summary>
		/// The port is kept as given and cannot be replaced afterwards.
		/// </summary>
		public Si538xPTPDevice(A.PTPPort port)
		{
			Port = port;
		}
		public Si538xPTPDevice(int port_number) : this (new A.PTPPort (port_number))
		{
		}
	}
}
