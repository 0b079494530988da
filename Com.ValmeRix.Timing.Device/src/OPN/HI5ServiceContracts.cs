using System;

namespace Com.ValmeRix.Timing.Device.OPN
{
	/// <summary>
	/// Asks the OPN service who the login belongs to.
	/// </summary>
	[Serializable]
	public class AccountInfoRequest : ProtectedRequestBase
	{
	}

	/// <summary>
	/// The service's answer to AccountInfoRequest: the login result and, when valid, the account.
	/// </summary>
	[Serializable]
	public class AccountInfoResponse
	{
		public LoginResultCode Login_Result { get; set; }
		public string Name { get; set; }
		public string Email { get; set; }
		public string Title { get; set; }
		public string Company { get; set; }
	}

	/// <summary>
	/// Asks for the device revisions that may be ordered for one part code.
	/// </summary>
	[Serializable]
	public class DeviceRevisionListRequest2 : ProtectedRequestBase
	{
		public string Part_Code { get; set; }
	}

	[Serializable]
	public class DeviceRevisionInfo
	{
		public string Revision { get; set; }
		public DeviceRevisionAvailability Availability { get; set; }
	}
}
