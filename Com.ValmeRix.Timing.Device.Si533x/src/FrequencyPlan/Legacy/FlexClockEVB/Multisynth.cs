using System;
//For use on nonintunit u10012c_145 port PLL synthesizer setting 02/08/2010


namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
	/// <summary>
	/// Convert a RationalFraction to ID registers
	/// </summary>
	public class Multisynth
	{
		private static long _constant2Billion;
		private static long _constant125Million;

		//For use on nonintunit u10012c_145 port PLL synthesizer setting 02/08/2010
		public class IDRegisters
		{
			public ulong intreg;
			public ulong resreg;
			public ulong nreg;
			public override string ToString()
			{
				return "intreg="+intreg+" , resreg="+resreg+" , nreg="+nreg;
			}
		};


		//For use on nonintunit u10012c_145 port PLL synthesizer setting 02/08/2010
		public static IDRegisters GetRegisterValues(LegacyRationalFraction number)
		{
			// The value is w + n/d, stored as 128 times the value minus 512. The remainder goes
			// over nreg = d. For example, 10 1/4 (w=10, n=1, d=4) gives intreg = floor(1312/4) -
			// 512 = 816, resreg = 1312 % 4 = 0 and nreg = 4.
			IDRegisters ider= new IDRegisters();
			ulong w= number.w;
			ulong n= number.n;
			ulong d= number.d;

			ider.intreg= (ulong)Math.Floor((w*d+n)*128.0/d)-512;
			ider.resreg= (ulong)Math.Floor((w*d+n)*128.0) % d;
			ider.nreg= d;

			return ider;
		}
		//For use on nonintunit u10012c_145 port PLL synthesizer setting 02/08/2010
		public static LegacyRationalFraction GetFractionalValue(IDRegisters reg)
		{
			// All-zero registers decode to 0. Other values reverse GetRegisterValues: (intreg +
			// 512 + resreg/nreg) / 128.
			if (reg.intreg==0)
			{
				if (reg.nreg==0 && reg.resreg==0)
				{
					return new LegacyRationalFraction(0);
				}
			}
			return (new LegacyRationalFraction(reg.intreg+512) + (new LegacyRationalFraction(reg.resreg) / (new LegacyRationalFraction(reg.nreg)))) / new LegacyRationalFraction(128);
		}
		//For use on nonintunit u10012c_145 port PLL synthesizer setting 02/08/2010
		public static ulong ConvertToIntDivReg(LegacyRationalFraction f)
		{
			ulong w= f.w;
			ulong n= f.n;
			ulong d= f.d;

			return (ulong)Math.Floor((w*d+n)*128.0/d)-512;
		}
		//For use on nonintunit u10012c_145 port PLL synthesizer setting 02/08/2010
		public static ulong ConvertToNumeratorReg(LegacyRationalFraction f)
		{
			ulong w= f.w;
			ulong n= f.n;
			ulong d= f.d;

			return (ulong)Math.Floor((w*d+n)*128.0) % d;
		}
		//For use on nonintunit u10012c_145 port PLL synthesizer setting 02/08/2010
		public static ulong ConvertToDenominatorReg(LegacyRationalFraction f)
		{
			return f.d;
		}
	}
}
