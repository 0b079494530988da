// Stand-in for the USB bridge driver wrapper's own exception type (namespace SiUsbXp), which the
// four-state-regulator EVB throws when a regulator voltage is not in its table.
namespace SiUsbXp
{
	public class ArgumentException : System.ArgumentException
	{
		public ArgumentException(string message) : base(message) { }
	}
}
