using System;

namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
	/// <summary>
	/// The present user's rights, as the setting-override rows ask them. Editing the production-line overrides is an
	/// engineering privilege: the feature locks' check (TimingAPI.Has_Privilege), which stays in force.
	/// </summary>
	public static class Ops
	{
		public class User
		{
			public bool Can_Edit_Prodline()
			{
				return TimingAPI.Has_Privilege( Privilege.Engineering );
			}
		}

		public static User Current_User { get; } = new User();
	}

	public static class BitWidthExtensions
	{
		/// <summary>The largest value a field of this many bits holds: 4 gives 15.</summary>
		public static ulong Max_Legal_Value( this int num_bits )
		{
			return num_bits >= 64 ? ulong.MaxValue : ( 1UL << num_bits ) - 1;
		}
	}
}
