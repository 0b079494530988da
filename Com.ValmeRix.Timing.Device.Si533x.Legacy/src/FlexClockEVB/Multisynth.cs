/*
 * Converts a divider ratio held as a RationalFraction (whole part w plus n/d) into three register
 * values and back. intreg is floor(128 × ratio) − 512, resreg is the remainder of 128 × (w·d + n)
 * divided by d, and nreg is d.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{
	public class Multisynth
	{
		static long DIVIDER_MAXIMUM;
		static long DIVIDER_MINIMUM;
		public class IDRegisters
		{
			public ulong intreg;
			public ulong resreg;
			public ulong nreg;

			public override string ToString()
			{
				return "Int Reg:" + intreg.ToString() + ", Res Reg: " + resreg.ToString() + ", N Reg: " + nreg.ToString();
			}
		}

		/// <summary>
		/// For 10.5 (w 10, n 1, d 2): intreg = 21 × 128 / 2 − 512 = 832, resreg = 2688 mod 2 = 0,
		/// and nreg = 2.
		/// </summary>
		public static IDRegisters GetRegisterValues(RationalFraction number)
		{
			ulong w = number.w;
			ulong n = number.n;
			ulong d = number.d;

			ulong iDReg = (ulong)Math.Floor((w * (d) + n) * 128d / (d)) - 512;
			ulong resReg = (ulong)Math.Floor((w * (d) + n) * 128d) % (d);
			ulong nReg = d;

			IDRegisters reg = new IDRegisters();
			reg.intreg = iDReg;
			reg.resreg = resReg;
			reg.nreg = nReg;

			return reg;
		}

		public static RationalFraction GetFractionalValue(IDRegisters reg)
		{
			// All-zero registers return 0 instead of dividing by nreg = 0. Otherwise (832 + 512 +
			// 0/2) / 128 gives back 10.5.
			if ((reg.intreg == 0) && (reg.nreg == 0) && (reg.resreg == 0))
				return new RationalFraction(0);
			return ((new RationalFraction(reg.intreg + 512) + new RationalFraction(reg.resreg) / new RationalFraction(reg.nreg)) / new RationalFraction(128));
		}

		/// <summary>
		/// Each helper from here computes one field of GetRegisterValues on its own.
		/// </summary>
		public static ulong ConvertToIntDivReg(RationalFraction f)
		{
			ulong w = f.w;
			ulong n = f.n;
			ulong d = f.d;

			return (ulong)Math.Floor((w * (d) + n) * 128d / (d)) - 512;
		}

		public static ulong ConvertToNumeratorReg(RationalFraction f)
		{
			ulong w = f.w;
			ulong n = f.n;
			ulong d = f.d;

			return (ulong)Math.Floor((w * (d) + n) * 128d) % (d);
		}

		public static ulong ConvertToDenominatorReg(RationalFraction f)
		{
			return (f.d);
		}
	}
}
