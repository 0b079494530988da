using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.Misc
{
	/// <summary>
	/// The shared capabilities a build grants beyond the customer's (M_IDX): the settings and
	/// register-map exports of parts without a customer name map. None is granted here, so the
	/// check stays in force.
	/// </summary>
	public enum M_IDX
	{
		CIDX_TIM_DSPLL_EXPORT_REGS,
	}

	public static class SiShare
	{
		static readonly HashSet<M_IDX> granted = new HashSet<M_IDX>();

		public static bool Has(M_IDX index)
		{
			return granted.Contains(index);
		}
	}
}
