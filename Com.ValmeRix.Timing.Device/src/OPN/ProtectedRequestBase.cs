using System;

namespace Com.ValmeRix.Timing.Device.OPN
{
	/// <summary>
	/// A request to the OPN web service that carries the service password and the user's
	/// credentials.
	/// </summary>
	[Serializable]
	public class ProtectedRequestBase : IProtectedRequestBase
	{
		public ProtectedRequestBase()
		{
		}

		public string Service_Password { get; set; }
		public string User_Login { get; set; }
		public string User_Password { get; set; }
	}

	/// <summary>
	/// A protected request about one OPN: its string and revision.
	/// </summary>
	[Serializable]
	public class OPNKeyRequestBase : ProtectedRequestBase, IOPNKey
	{
		public OPNKeyRequestBase() : base()
		{
		}

		public string OPN { get; set; }
		public byte OPN_Revision { get; set; }
	}
}
