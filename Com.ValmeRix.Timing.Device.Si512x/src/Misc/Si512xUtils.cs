using System;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Si512x.Misc
{
	public static class Si512xUtils
	{
		/// <summary>
		/// The three chained REFOUT dividers: the first from 2 to 32, the second from 1 to 2047, the
		/// third from 1 to 8; Total_Divider is their product.
		/// </summary>
		public class LongDivider
		{
			public int Divider_1;
			public int Divider_2;
			public int Divider_3;

			public int Total_Divider
			{
				get { return Divider_1 * Divider_2 * Divider_3; }
			}
		}

		public const int Divider_1_Min = 2, Divider_1_Max = 32;
		public const int Divider_2_Min = 1, Divider_2_Max = 2047;
		public const int Divider_3_Min = 1, Divider_3_Max = 8;

		/// <summary>
		/// The chain of the three dividers whose product is nearest the wanted divider; on a tie the
		/// smaller product wins.
		/// </summary>
		public static LongDivider Get_Closest_Ideal_Divider(int divider)
		{
			LongDivider best = null;
			long best_error = long.MaxValue;
			for (int d3 = Divider_3_Min; d3 <= Divider_3_Max; d3++)
			{
				for (int d1 = Divider_1_Min; d1 <= Divider_1_Max; d1++)
				{
					// The second stage nearest divider / (d1 * d3), kept in its range.
					long step = (long)d1 * d3;
					long lo = Math.Min(Math.Max(divider / step, Divider_2_Min), Divider_2_Max);
					for (long d2 = lo; d2 <= Math.Min(lo + 1, Divider_2_Max); d2++)
					{
						long total = step * d2;
						long error = Math.Abs(total - divider);
						if (error < best_error || (error == best_error && total < best.Total_Divider))
						{
							best_error = error;
							best = new LongDivider() { Divider_1 = d1, Divider_2 = (int)d2, Divider_3 = d3 };
						}
					}
				}
			}
			return best;
		}

		/// <summary>
		/// Whether the USB board is a Si512x CEVB, by its product string.
		/// </summary>
		public static bool Is_512x_EVB(USBXpressDevice usb_device)
		{
			// The product string is the bridge's description string; a simulated device has none.
			string product_string = usb_device.Strings?.Description;
			return product_string != null && (product_string.Contains("Si512") || product_string.Contains("512x"));
		}
	}
}
