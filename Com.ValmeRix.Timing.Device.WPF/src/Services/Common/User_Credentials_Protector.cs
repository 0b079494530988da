using System;
using System.Security.Cryptography;
using System.Text;

namespace Com.ValmeRix.Timing.Device.WPF.Services.Common
{
	/// <summary>
	/// Keeps the service login in the prefs (ServicePrefs.User_Credentials) encrypted for the current Windows user
	/// (DPAPI); nothing is kept unless the user asks to remember it.
	/// </summary>
	public static class User_Credentials_Protector
	{
		public static byte[] Encrypt_Credentials(string login, string password, bool remember)
		{
			if (!remember) return null;
			byte[] plain = Encoding.UTF8.GetBytes((login ?? "") + "\0" + (password ?? ""));
			return ProtectedData.Protect(plain, null, DataProtectionScope.CurrentUser);
		}

		/// <summary>The login and password kept, empty when none is (or it can't be read by this user).</summary>
		public static Tuple<string, string> Decrypt_Credentials(byte[] credentials)
		{
			if (credentials == null) return Tuple.Create("", "");
			try
			{
				string[] parts = Encoding.UTF8.GetString(ProtectedData.Unprotect(credentials, null, DataProtectionScope.CurrentUser)).Split('\0');
				return Tuple.Create(parts[0], parts.Length > 1 ? parts[1] : "");
			}
			catch (CryptographicException)
			{
				return Tuple.Create("", "");
			}
		}
	}
}
