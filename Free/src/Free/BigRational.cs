/*
 * Holds exact rational numbers as a BigInteger numerator and a positive denominator that every
 * constructor reduces by their greatest common divisor. All arithmetic builds an unreduced result
 * and passes it to the two-argument constructor, which restores the invariant. Because the form is
 * unique, field-wise Equals and cross-multiplied Compare always agree. Conversions in take doubles
 * and decimals exactly, and conversions out to integers truncate toward zero.
 */
using System;
using System.Globalization;
using System.Numerics;

namespace Free
{
	/// <summary>
	/// An exact fraction of two big integers, always kept in lowest terms with a positive
	/// denominator. RationalFraction wraps it for XML serialization.
	/// </summary>
	[Serializable]
	public struct BigRational : IComparable, IComparable<BigRational>, IEquatable<BigRational>
	{
		/// <summary>A check on a numerator and denominator pair (RationalFraction.Normalize).</summary>
		public delegate bool PortionMask(BigInteger numerator, BigInteger denominator);

		public static readonly string DecimalPoint = CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;

		private BigInteger numerator;
		private BigInteger denominator_minus_one; // so that default(BigRational) is 0/1

		public BigInteger Numerator { get { return numerator; } }
		/// <summary>
		/// Adds one back to the stored field, so a default struct reads as 0/1.
		/// </summary>
		public BigInteger Denominator { get { return denominator_minus_one + BigInteger.One; } }
		public int Sign { get { return numerator.Sign; } }

		public static BigRational Zero { get { return new BigRational(BigInteger.Zero); } }
		public static BigRational One { get { return new BigRational(BigInteger.One); } }

		public BigRational(BigInteger numerator)
		{
			this.numerator = numerator;
			denominator_minus_one = BigInteger.Zero;
		}

		public BigRational(long numerator) : this((BigInteger)numerator)
		{
		}

		/// <summary>
		/// A zero denominator throws DivideByZeroException, and a negative one moves its sign to
		/// the numerator. For example, 6 over -4 becomes -6/4 and then -3/2 after dividing by the
		/// GCD 2, while 0/5 reduces to 0/1.
		/// </summary>
		public BigRational(BigInteger numerator, BigInteger denominator)
		{
			if (denominator.IsZero)
				throw new DivideByZeroException();
			if (denominator.Sign < 0)
			{
				numerator = -numerator;
				denominator = -denominator;
			}
			BigInteger gcd = BigInteger.GreatestCommonDivisor(numerator, denominator);
			if (!gcd.IsZero && !gcd.IsOne)
			{
				numerator /= gcd;
				denominator /= gcd;
			}
			this.numerator = numerator;
			denominator_minus_one = denominator - BigInteger.One;
		}

		/// <summary>whole + numerator/denominator, the fraction taking the sign of whole.</summary>
		public BigRational(BigInteger whole, BigInteger numerator, BigInteger denominator)
			: this(whole * denominator + (whole.Sign < 0 ? -numerator : numerator), denominator)
		{
		}

		/// <summary>
		/// Rebuilds the 96-bit integer from the first three ints, takes the sign from the top bit
		/// of the fourth and the power-of-ten scale from its bits 16 to 23. For example, 1.25m is
		/// 125 with scale 2, which gives 125/100 and then 5/4.
		/// </summary>
		public BigRational(decimal value)
		{
			int[] bits = decimal.GetBits(value);
			BigInteger n = new BigInteger((uint)bits[2]);
			n = (n << 32) + (uint)bits[1];
			n = (n << 32) + (uint)bits[0];
			if (bits[3] < 0)
				n = -n;
			int scale = (bits[3] >> 16) & 0xFF;
			this = new BigRational(n, BigInteger.Pow(10, scale));
		}

		/// <summary>
		/// Decodes the IEEE 754 fields: a zero exponent field marks a subnormal without the hidden
		/// bit, and 1075 removes both the bias and the 52 fraction bits. The result is the double's
		/// exact binary value, so 0.5 gives 2^52/2^53 = 1/2, while 0.1 gives a large power-of-two
		/// fraction rather than 1/10.
		/// </summary>
		public BigRational(double value)
		{
			if (double.IsNaN(value) || double.IsInfinity(value))
				throw new ArgumentException("value is not a finite number", "value");
			long bits = BitConverter.DoubleToInt64Bits(value);
			bool negative = bits < 0;
			int exponent = (int)((bits >> 52) & 0x7FF);
			long mantissa = bits & 0xFFFFFFFFFFFFFL;
			if (exponent == 0)
				exponent++;
			else
				mantissa |= 1L << 52;
			exponent -= 1075;
			BigInteger n = mantissa;
			BigInteger d = BigInteger.One;
			if (exponent > 0)
				n <<= exponent;
			else
				d <<= -exponent;
			this = new BigRational(negative ? -n : n, d);
		}

		/// <summary>
		/// BigInteger.Divide truncates toward zero, so -7/2 gives -3.
		/// </summary>
		public BigInteger GetWholePart()
		{
			return BigInteger.Divide(numerator, Denominator);
		}

		/// <summary>
		/// The remainder keeps the numerator's sign, so -7/2 gives -1/2 and whole plus fraction
		/// returns the value.
		/// </summary>
		public BigRational GetFractionPart()
		{
			return new BigRational(BigInteger.Remainder(numerator, Denominator), Denominator);
		}

		public BigRational Substract(BigRational other) { return this - other; }

		public static BigRational Abs(BigRational r) { return r.numerator.Sign < 0 ? new BigRational(-r.numerator, r.Denominator) : r; }
		public static BigRational Negate(BigRational r) { return new BigRational(-r.numerator, r.Denominator); }
		/// <summary>
		/// Inverting zero throws DivideByZeroException through the constructor.
		/// </summary>
		public static BigRational Invert(BigRational r) { return new BigRational(r.Denominator, r.numerator); }
		public static BigRational Add(BigRational x, BigRational y) { return x + y; }
		public static BigRational Subtract(BigRational x, BigRational y) { return x - y; }
		public static BigRational Multiply(BigRational x, BigRational y) { return x * y; }
		public static BigRational Divide(BigRational x, BigRational y) { return x / y; }

		/// <summary>
		/// Square-and-multiply over the exponent's bits, with a negative exponent inverting first.
		/// For exponent 5 (binary 101), result picks up v and then v^4, giving v^5.
		/// </summary>
		public static BigRational Pow(BigRational value, BigInteger exponent)
		{
			if (exponent.Sign < 0)
			{
				value = Invert(value);
				exponent = -exponent;
			}
			BigRational result = One;
			while (exponent.Sign > 0)
			{
				if (!exponent.IsEven)
					result *= value;
				value *= value;
				exponent >>= 1;
			}
			return result;
		}

		/// <summary>The whole quotient of dividend / divisor, truncated; remainder is what is left.</summary>
		public static BigRational Remainder(BigRational dividend, BigRational divisor, out BigRational remainder)
		{
			// Cross-multiplies to a common denominator so that q is a truncated integer division;
			// a zero divisor makes BigInteger.Divide throw. For 7/2 by 1/3: ad 21, bc 2, q 10,
			// remainder (21 - 20)/6 = 1/6.
			BigInteger ad = dividend.numerator * divisor.Denominator;
			BigInteger bc = divisor.numerator * dividend.Denominator;
			BigInteger q = BigInteger.Divide(ad, bc);
			remainder = new BigRational(ad - q * bc, dividend.Denominator * divisor.Denominator);
			return new BigRational(q);
		}

		public static BigInteger LeastCommonDenominator(BigRational x, BigRational y)
		{
			// Product over GCD; for 1/4 and 1/6 that is 24/2 = 12.
			return x.Denominator * y.Denominator / BigInteger.GreatestCommonDivisor(x.Denominator, y.Denominator);
		}

		/// <summary>The numerator, over denominator, nearest to value (halves away from zero).</summary>
		public static BigInteger Round(BigRational value, BigInteger denominator)
		{
			// Adding half a step before the truncating divide rounds halves away from zero. For
			// 5/4 over 2: (20 + 4)/8 = 3, meaning 3/2, and -5/4 gives -3.
			BigInteger scaled = value.numerator * denominator * 2;
			BigInteger twice_d = value.Denominator * 2;
			BigInteger q = BigInteger.Divide(scaled + (scaled.Sign < 0 ? -value.Denominator : value.Denominator), twice_d);
			return q;
		}

		public static int Compare(BigRational x, BigRational y)
		{
			// Cross-multiplication keeps the order only because both denominators are positive.
			return BigInteger.Compare(x.numerator * y.Denominator, y.numerator * x.Denominator);
		}

		// The short names that the base library's files use
		public static BigRational HM(BigRational x, BigRational y) { return x / y; }
		public static BigRational MM(BigRational x, BigRational y) { return x + y; }
		public static double KM(BigRational x) { return (double)x; }
		public static bool ZX(BigRational x, BigRational y) { return Compare(x, y) > 0; }
		public static BigRational YM(BigInteger x) { return new BigRational(x); }
		public static BigRational YM(double x) { return new BigRational(x); }

		public int CompareTo(BigRational other) { return Compare(this, other); }
		public int CompareTo(object obj)
		{
			// Null sorts before every value.
			if (obj == null)
				return 1;
			if (!(obj is BigRational))
				throw new ArgumentException("obj is not a BigRational");
			return Compare(this, (BigRational)obj);
		}
		public bool Equals(BigRational other) { return numerator == other.numerator && Denominator == other.Denominator; }
		public override bool Equals(object obj) { return obj is BigRational && Equals((BigRational)obj); }
		public override int GetHashCode() { return numerator.GetHashCode() ^ Denominator.GetHashCode(); }
		/// <summary>
		/// Always writes both parts, so 3 appears as "3/1".
		/// </summary>
		public override string ToString() { return numerator.ToString() + "/" + Denominator.ToString(); }

		/// <summary>
		/// Results pass through the reducing constructor; in operator /, a zero divisor makes the
		/// new denominator zero and throws DivideByZeroException.
		/// </summary>
		public static BigRational operator +(BigRational x, BigRational y) { return new BigRational(x.numerator * y.Denominator + y.numerator * x.Denominator, x.Denominator * y.Denominator); }
		public static BigRational operator -(BigRational x, BigRational y) { return new BigRational(x.numerator * y.Denominator - y.numerator * x.Denominator, x.Denominator * y.Denominator); }
		public static BigRational operator *(BigRational x, BigRational y) { return new BigRational(x.numerator * y.numerator, x.Denominator * y.Denominator); }
		public static BigRational operator /(BigRational x, BigRational y) { return new BigRational(x.numerator * y.Denominator, x.Denominator * y.numerator); }
		public static BigRational operator %(BigRational x, BigRational y) { BigRational r; Remainder(x, y, out r); return r; }
		public static BigRational operator -(BigRational x) { return Negate(x); }
		public static BigRational operator +(BigRational x) { return x; }
		public static bool operator ==(BigRational x, BigRational y) { return Compare(x, y) == 0; }
		public static bool operator !=(BigRational x, BigRational y) { return Compare(x, y) != 0; }
		public static bool operator <(BigRational x, BigRational y) { return Compare(x, y) < 0; }
		public static bool operator <=(BigRational x, BigRational y) { return Compare(x, y) <= 0; }
		public static bool operator >(BigRational x, BigRational y) { return Compare(x, y) > 0; }
		public static bool operator >=(BigRational x, BigRational y) { return Compare(x, y) >= 0; }

		public static implicit operator BigRational(int value) { return new BigRational((BigInteger)value); }
		public static implicit operator BigRational(long value) { return new BigRational((BigInteger)value); }
		public static implicit operator BigRational(ulong value) { return new BigRational((BigInteger)value); }
		public static implicit operator BigRational(BigInteger value) { return new BigRational(value); }
		public static explicit operator BigRational(double value) { return new BigRational(value); }
		public static explicit operator BigRational(decimal value) { return new BigRational(value); }

		public static explicit operator double(BigRational value)
		{
			// Scaled so that numerators and denominators beyond double's range still divide well.
			BigInteger n = value.numerator, d = value.Denominator;
			// BigInteger values past about 1024 bits convert to infinity, so both are shifted
			// right by the same amount. For example, a 200-byte value gives a shift of 1600 - 1000
			// = 600 bits.
			int shift = Math.Max(0, (int)Math.Max(BigInteger.Abs(n).ToByteArray().Length, d.ToByteArray().Length) * 8 - 1000);
			if (shift > 0)
			{
				n >>= shift;
				d >>= shift;
				// A denominator shifted to zero means the ratio exceeds double's range.
				if (d.IsZero)
					return n.Sign * double.PositiveInfinity;
			}
			return (double)n / (double)d;
		}
		public static explicit operator decimal(BigRational value)
		{
			// Converting a BigInteger beyond decimal's range to decimal throws OverflowException.
			return (decimal)value.numerator / (decimal)value.Denominator;
		}
		/// <summary>
		/// These casts truncate toward zero, and the narrowing casts from BigInteger throw
		/// OverflowException when the whole part does not fit.
		/// </summary>
		public static explicit operator BigInteger(BigRational value) { return value.GetWholePart(); }
		public static explicit operator long(BigRational value) { return (long)value.GetWholePart(); }
		public static explicit operator int(BigRational value) { return (int)value.GetWholePart(); }
		public static explicit operator ulong(BigRational value) { return (ulong)value.GetWholePart(); }
		public static explicit operator uint(BigRational value) { return (uint)value.GetWholePart(); }
		public static explicit operator ushort(BigRational value) { return (ushort)value.GetWholePart(); }
		public static explicit operator short(BigRational value) { return (short)value.GetWholePart(); }
		public static explicit operator byte(BigRational value) { return (byte)value.GetWholePart(); }
		public static explicit operator sbyte(BigRational value) { return (sbyte)value.GetWholePart(); }
		/// <summary>
		/// Passes through double, so the float result is the double result rounded again.
		/// </summary>
		public static explicit operator float(BigRational value) { return (float)(double)value; }
	}
}
