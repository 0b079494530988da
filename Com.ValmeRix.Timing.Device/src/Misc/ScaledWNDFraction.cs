using Free;
using System;
using Com.ValmeRix.Timing.Misc;
using System.Numerics;

namespace Com.ValmeRix.Timing.Device.Misc
{
	/// <summary>
	/// Splits a rational value, scaled and offset, into an integer field and a residue over a
	/// denominator. For value 7/3, scaler 2 and min 1, value times scaler is 14/3; subtracting 1
	/// gives 11/3, so Int is 3, Res is 2 and Den is 3.
	/// </summary>
	public class ScaledWNDFraction
	{
		public readonly    BigInteger 	Int;
		public readonly    BigInteger 	Res;
		public readonly    BigInteger 	Den;
		public readonly    int		Encode_Scaler;
		public readonly    int		Encode_Min;
		public readonly    RationalFraction Value;

		public                         ScaledWNDFraction(int scaler, int min, RationalFraction value)
		{
			// The scaler must be positive, and value is compared with null through
			// RationalFraction.Eq before any parts are taken.
			if(scaler <= 0) { throw new ArgumentException(); }
			if(RationalFraction.Eq(value, null)) { throw new ArgumentNullException(); }

			Value = value;
			Encode_Scaler = scaler;
			Encode_Min = min;
			BigInteger dp_num = value.Integer_Part();
			RationalFraction f = value.Fraction_Part();

			Int = new BigRational(((dp_num * f.D) + f.N)*Encode_Scaler, f.D).Substract(new BigRational(Encode_Min)).GetWholePart();
			// Res is the numerator left over after scaling the fractional part only, since min is
			// a whole number and does not change it.
			Res = BigInteger.Remainder(f.N * Encode_Scaler, (f.D));
			Den = f.D;
		}
		public override string		ToString ()
			{ return Value + ", s: " + Encode_Scaler + ", min: " + Encode_Min + ", int: " + Int + ", res: " + Res + ", den: " + Den; }
	}
}
