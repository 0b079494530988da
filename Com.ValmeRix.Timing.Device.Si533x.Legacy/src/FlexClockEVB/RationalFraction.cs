using System;
using System.Collections.Generic;
using System.Collections;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
   // Class that provides mathematical operations on fractional numbers.
   // Input can be any decimal number.  Internally, every number is converted to a w + n/d form where
   // w is the whole portion and n/d is the fractional part.  All math operations are performed on this format.
   // Once a result is computed, it is simplified by reducing the fractional portion by dividing both n and d by their
   // greatest common divisor.  The whole part is updated accordingly.
   public partial class LegacyRationalFraction
   {
      // whole portion x.0.  Negative values are not supported.
      public UInt64 w;
      // numerator portion 0.x
      public UInt64 n;
      // denominator
      public UInt64 d;

      // Default to 0/1 (0)
      public LegacyRationalFraction()
      {
         w = 0;
         n = 0;
         d = 1;
      }

      // Copy constructor
      public LegacyRationalFraction(LegacyRationalFraction f)
      {
         w = f.w;
         n = f.n;
         d = f.d;
      }

      // Convert a number to LegacyRationalFraction form.  Negative numbers ar enot allowed
      public LegacyRationalFraction(decimal number)
      {
         if (number < 0)
            throw new ArgumentOutOfRangeException("number", "Rational Fractions only support positive numbers");

         // Builds through Rationalize and copies the parts so that every decimal input is stored
         // already reduced.
         LegacyRationalFraction result = Rationalize(number);
         w = result.w;
         n = result.n;
         d = result.d;
      }

      public LegacyRationalFraction(Double number)
         : this((Decimal)number)
      {
      }

      public LegacyRationalFraction(Int64 number)
         : this((Decimal)number)
      {
      }

      public LegacyRationalFraction(UInt64 number)
         : this((Decimal)number)
      { }

      // A whole number converts without loss.
      public static implicit operator LegacyRationalFraction(Int64 number)
      {
         return new LegacyRationalFraction(number);
      }

      public object Clone()
      {
         LegacyRationalFraction f2 = new LegacyRationalFraction();
         f2.d = d;
         f2.n = n;
         f2.w = w;
         return (object)f2;
      }

      // convert a LegacyRationalFraction back to a double.  May have rounding error
      public double ConvertToDouble()
      {
         // The improper numerator w*d + n is computed in UInt64 before conversion, so it can
         // overflow for large parts.
         double doubleVal = (double)((w * d) + n) / (double)d;
         return doubleVal;
      }

      // convert a LegacyRationalFraction back to a decimal.  May have rounding error
      public decimal ConvertToDecimal()
      {
         decimal decimalVal = ((w * d) + n) / (decimal)d;
         return decimalVal;
      }

      // Divide n and d by their greatest common divisor.  Also combine it into the whole part
      public void SimplifyMyself()
      {
         // When n equals d the fraction is exactly one, so it is folded into w as 1 and the
         // fraction reset to 0/1 instead of dividing by the GCD.
         if (n != d)
         {
            // GCD(0, d) returns d, so a zero numerator reduces the denominator to 1, which keeps
            // zero in the canonical 0/1 form that IsWholeNumber and Equals expect.
            UInt64 maxGcd = GCD(n, d);
            n = n / maxGcd;
            d = d / maxGcd;

            // After reduction n may still be an improper fraction (n >= d), as produced by the
            // operators; the quotient moves into w. Example: 7/2 reduces to 7/2, div = 3, w grows
            // by 3 and n becomes 1.
            UInt64 div = n / d;
            w += div;
            if(n >= d)
               n = n - div * d;
         }
         else
         {
            n = 0;
            d = 1;
            w += 1;
         }
      }

      // Determines whether this LegacyRationalFraction is equal another.  Used when searching Hashmaps.
      public override bool Equals(object obj)
      {
         // Unlike ==, this compares stored fields without simplifying, so unreduced forms of the
         // same value are not equal; a non-LegacyRationalFraction argument throws InvalidCastException.
         LegacyRationalFraction rhs = (LegacyRationalFraction)obj;
         if ((rhs.d == d) && (rhs.w == w) && (rhs.n == n))
            return true;
         return false;
      }

      // Computes the hashcode for this LegacyRationalFraction Number.  Used when working with Maps and sets.
      public override int GetHashCode()
      {
         // Combines the stored fields, matching Equals, which compares the same fields.
         return (w.GetHashCode() ^ (n.GetHashCode() * 31) ^ (d.GetHashCode() * 17));
      }

      // Convert a decimal number to a LegacyRationalFraction.
      public static LegacyRationalFraction Rationalize(decimal number)
      {
         LegacyRationalFraction temp = new LegacyRationalFraction();

         // get the whole part
         temp.w = (ulong)Math.Floor((double)number);

         // subtract the whole part
         decimal remainder = number - temp.w;

         // find out how many decimal places remain
         // i.e.how many decimal places of precision we have
         String numberString = remainder.ToString();
         int decimalPos = numberString.IndexOf(".");
         // numDecPlaces counts every character after the point; with no point, IndexOf returns -1
         // and the count becomes the whole string length, so a zero remainder "0" gives d = 10 and
         // n = 0.
         int numDecPlaces = numberString.Length - (decimalPos + 1);

         // d = 10 ^ numDecPlaces
         temp.d = NormDenom(Math.Pow(10.0D, numDecPlaces));

         // Must round off all digits, otherwise remainder may end up slightly greater than the exact value and cause
         // the gcd function to diverge.  gcd(x.4, x.40) should be 10.  gcd(x.40, x.4) diverges.
         int precisionDigits = temp.d.ToString().Length - 1;

         // n = d * remainder
         temp.n = NormDenom((double)(Math.Round(remainder, precisionDigits) * temp.d));
         // The raw decimal fraction, such as 25/100, is reduced here to 1/4.
         temp.SimplifyMyself();
         return temp;
      }

      /// <summary>
      /// Clamps a double to a value representable as a UInt64 denominator or numerator.
      /// </summary>
      private static UInt64 NormDenom(double x)
      {
         double maxVal = (Math.Pow(2, 63) - 1);

         // Scales by powers of ten until the value fits below 2^63 so the cast to ulong stays in
         // range; precision beyond that point is lost.
         while (x > maxVal)
         {
            x /= 10.0D;
         }

         return ((ulong)x);
      }

      // Reduce a rational fraction by reducing n and d by their gcd
      public static LegacyRationalFraction Simplify(LegacyRationalFraction f)
      {
         LegacyRationalFraction temp = new LegacyRationalFraction(f);
         temp.SimplifyMyself();
         return temp;
      }

      // Convert a simplified rationalFraction back to non-simplified form by multiplying
      // n by w. w = 0.
      public static LegacyRationalFraction Unsimplify(LegacyRationalFraction f)
      {
         LegacyRationalFraction u = new LegacyRationalFraction();
         // Folds the whole part into the numerator so the value reads as a single improper
         // fraction over the same denominator. Example: 2 1/3 becomes 7/3.
         u.n = (f.w * f.d) + f.n;
         u.d = f.d;
         u.w = 0;
         return u;
      }

      // Greatest common divisor.  euclidian algorithm.
      public static Int64 GCD(Int64 a, Int64 b)
      {
         // Signs are dropped first so the remainder loop works on non-negative values; the result
         // for (0, 0) is 0.
         a = Math.Abs(a);
         b = Math.Abs(b);

         while (a != 0 && b != 0)
         {
            if (a > b)
               a = a % b;
            else
               b = b % a;
         }

         if (a == 0)
            return b;
         else
            return a;
      }
 
      // Unsigned version of GCD
      private static UInt64 GCD(UInt64 a, UInt64 b)
      {
         // Euclid's algorithm by remainder; when one argument is zero the other is returned.
         while (a != 0 && b != 0)
         {
            if (a > b)
               a = a % b;
            else
               b = b % a;
         }

         if (a == 0)
            return b;
         else
            return a;
      }

      // Returns whether this Rational Fraction has a decimal part
      public bool IsWholeNumber()
      {
         // True only for the canonical form 0/1; an unsimplified fraction such as 2/2 still
         // returns false.
         return (n == 0) && (d == 1);
      }

      // overloaded operators.  Converts all RationalFractions to simplified form and
      // performs the operation, converting the result back to simplified form.

      // RF / RF
      public static LegacyRationalFraction operator /(LegacyRationalFraction f1, LegacyRationalFraction f2)
      {
         // Dividing by a zero value leaves d = 0 before SimplifyMyself runs.
         LegacyRationalFraction t = new LegacyRationalFraction();
         t.w = 0;
         // Both operands are flattened to improper numerators: (w1*d1 + n1)/d1 divided by (w2*d2 +
         // n2)/d2 gives d2*(w1*d1 + n1) over d1*(w2*d2 + n2). Example: 1 1/2 / 3/4 gives 4*3 over
         // 2*3 = 12/6, which simplifies to 2.
         t.n = (f2.d * ((f1.w * f1.d) + f1.n));
         t.d = (f1.d * ((f2.w * f2.d) + f2.n));
         t.SimplifyMyself();
         return t;
      }

      // RF / dec
      public static LegacyRationalFraction operator /(LegacyRationalFraction f, decimal d)
      {
         return (f / LegacyRationalFraction.Rationalize(d));
      }
 
      // dec / RF
      public static LegacyRationalFraction operator /(decimal d, LegacyRationalFraction f)
      {
         return (LegacyRationalFraction.Rationalize(d) / f);
      }

      // Alternative names
      public static LegacyRationalFraction divide(LegacyRationalFraction f1, LegacyRationalFraction f2)
      {
         return (f1 / f2);
      }

      // RF * RF
      public static LegacyRationalFraction operator *(LegacyRationalFraction f1, LegacyRationalFraction f2)
      {
         LegacyRationalFraction t = new LegacyRationalFraction();
         // Products of the full improper numerators and of the denominators are kept in UInt64
         // arithmetic with no overflow check, so large denominators can wrap.
         t.n = ((f1.w * f1.d) + f1.n) * ((f2.w * f2.d) + f2.n);
         t.d = f1.d * f2.d;
         t.SimplifyMyself();
         return t;
      }
      public static LegacyRationalFraction operator *(LegacyRationalFraction f, int d)
      {
         return (f * new LegacyRationalFraction(d));
      }
      public static LegacyRationalFraction operator *(int d, LegacyRationalFraction f)
      {
         return (f * d);
      }
      /// <summary>
      /// Multiplying by a double yields a double, not an exact fraction.
      /// </summary>
      public static double operator *(LegacyRationalFraction f, double d)
      {
         return (f.ConvertToDouble() * d);
      }
      public static double operator *(double d, LegacyRationalFraction f)
      {
         return (f * d);
      }

      //Alternative names
      public static LegacyRationalFraction multiply(LegacyRationalFraction f1, LegacyRationalFraction f2)
      {
         return (f1 * f2);
      }
      public static LegacyRationalFraction add(LegacyRationalFraction f1, LegacyRationalFraction f2)
      {
         return (f1 + f2);
      }
      public static LegacyRationalFraction subtract(LegacyRationalFraction f1, LegacyRationalFraction f2)
      {
         return (f1 - f2);
      }

      // RF + RF
      public static LegacyRationalFraction operator +(LegacyRationalFraction f1, LegacyRationalFraction f2)
      {
         LegacyRationalFraction t = new LegacyRationalFraction();
         // Whole parts add directly and fractions use the cross-multiplied numerator;
         // SimplifyMyself then carries any excess fraction into w.
         t.w = f1.w + f2.w;
         t.n = (f1.n * f2.d) + (f2.n * f1.d);
         t.d = f1.d * f2.d;
         t.SimplifyMyself();
         return t;
      }

      // RF + long
      public static LegacyRationalFraction operator +(LegacyRationalFraction f, Int64 l)
      {
         return (new LegacyRationalFraction(f + new LegacyRationalFraction(l)));
      }

      // long + RF
      public static LegacyRationalFraction operator +(Int64 l, LegacyRationalFraction f)
      {
         return (new LegacyRationalFraction(f + new LegacyRationalFraction(l)));
      }

      // RF + 1
      public static LegacyRationalFraction operator ++(LegacyRationalFraction f)
      {
         return (new LegacyRationalFraction(f + 1));
      }
      
      // RF - RF
      public static LegacyRationalFraction operator -(LegacyRationalFraction f1, LegacyRationalFraction f2)
      {
         LegacyRationalFraction t = new LegacyRationalFraction();
         t.d = f1.d * f2.d;
         // Both values are brought to the common denominator d1*d2 so their numerators can be
         // compared and subtracted as unsigned integers.
         UInt64 n1 = (f1.d * f1.w + f1.n) * f2.d;
         UInt64 n2 = (f2.d * f2.w + f2.n) * f1.d;
         // A negative result cannot be stored in unsigned fields, so the call throws instead of
         // wrapping.
         if (n2 > n1)
            throw new ArgumentOutOfRangeException("n2", "The second number must not greater than the first.  Negative numbers are unsupported.");
         t.n = (n1 - n2);
         t.SimplifyMyself();
         return t;
      }

      public static bool IsWhole(LegacyRationalFraction f)
      {
         LegacyRationalFraction t = new LegacyRationalFraction(f);
         t.SimplifyMyself();
         // Works on a copy, so the argument is not changed by simplification.
         return (t.n == 0);
      }

      public static bool operator <(LegacyRationalFraction f1, LegacyRationalFraction f2)
      {
         LegacyRationalFraction f3 = new LegacyRationalFraction(f1);
         f3.SimplifyMyself();

         LegacyRationalFraction f4 = new LegacyRationalFraction(f2);
         f4.SimplifyMyself();

         // Simplified values with equal whole parts are ordered by cross-multiplied fractional
         // parts, which avoids division. Example: 1/3 < 1/2 because 1*2 < 1*3.
         if (f3.w == f4.w)
            return ((f3.n * f4.d) < (f4.n * f3.d));
         else
            return (f3.w < f4.w);
      }

      public static bool operator <=(LegacyRationalFraction f1, LegacyRationalFraction f2)
      {
         // Equality is decided on simplified copies, so 2/4 and 1/2 count as equal here.
         if (f1 == f2)
            return true;
         else
            return (f1 < f2);
      }

      public static bool operator >=(LegacyRationalFraction f1, LegacyRationalFraction f2)
      {
         return !(f1 < f2);
      }

      public static bool operator >(LegacyRationalFraction f1, LegacyRationalFraction f2)
      {
         return !(f1 <= f2);
      }

      // RF <= double
      public static bool operator <=(LegacyRationalFraction f1, double d1)
      {
         // Comparisons with a double go through floating point, so very close values may compare
         // differently than exact LegacyRationalFraction comparisons.
         double dd = (f1.w * f1.d + f1.n) / (double)f1.d;
         return (dd <= d1);
      }

      // RF < double
      public static bool operator <(LegacyRationalFraction f1, double d1)
      {
         double dd = (f1.w * f1.d + f1.n) / (double)f1.d;
         return (dd < d1);
      }

      // RF >= double
      public static bool operator >=(LegacyRationalFraction f1, double d1)
      {
         double dd = (f1.w * f1.d + f1.n) / (double)f1.d;
         return (dd >= d1);
      }

      // RF > double
      public static bool operator >(LegacyRationalFraction f1, double d1)
      {
         double dd = (f1.w * f1.d + f1.n) / (double)f1.d;
         return (dd > d1);
      }

      // double <= RF
      public static bool operator <=(double d1, LegacyRationalFraction f1)
      {
         double dd = (f1.w * f1.d + f1.n) / (double)f1.d;
         return (d1 <= dd);
      }

      // double < RF
      public static bool operator <(double d1, LegacyRationalFraction f1)
      {
         double dd = (f1.w * f1.d + f1.n) / (double)f1.d;
         return (d1 < dd);
      }

      // double >= RF
      public static bool operator >=(double d1, LegacyRationalFraction f1)
      {
         double dd = (f1.w * f1.d + f1.n) / (double)f1.d;
         return (d1 >= dd);
      }

      // double > RF
      public static bool operator >(double d1, LegacyRationalFraction f1)
      {
         double dd = (f1.w * f1.d + f1.n) / (double)f1.d;
         return (d1 > dd);
      }

      // RF == RF
      public static bool operator ==(LegacyRationalFraction f1, LegacyRationalFraction f2)
      {
         // Copies are simplified so the operands themselves are never modified.
         LegacyRationalFraction f3 = new LegacyRationalFraction(f1);
         f3.SimplifyMyself();
         LegacyRationalFraction f4 = new LegacyRationalFraction(f2);
         f4.SimplifyMyself();
         return ((f3.w == f4.w) && (f3.n == f4.n) && (f3.d == f4.d));
      }
      
      // RF != RF
      public static bool operator !=(LegacyRationalFraction f1, LegacyRationalFraction f2)
      {
         return !(f1 == f2);
      }
      
      // Alternative Names
      public static bool greaterThan(LegacyRationalFraction f1, LegacyRationalFraction f2)
      {
         return (f1 > f2);
      }
      
      // Alternative Names
      public static bool lessThan(LegacyRationalFraction f1, LegacyRationalFraction f2)
      {
         return (f1 < f2);
      }

      // Greatest common divisor of two RationalFractions by repeated subtraction
      public static LegacyRationalFraction GCD(LegacyRationalFraction f1, LegacyRationalFraction f2)
      {
         // Subtractive Euclid on fractions: each step subtracts the smaller from the larger until
         // one is zero. If f1 is zero, f2 is returned unchanged.
         LegacyRationalFraction zero = new LegacyRationalFraction(0);
         if (f1 == zero)
            return f2;

         while (f2 != zero)
         {
            // Because the subtraction is only reached when f1 > f2 or f1 <= f2, it never goes
            // negative and never throws.
            if (f1 > f2)
               f1 -= f2;
            else
               f2 -= f1;
         }
         return f1;
      }

      // Convert to a string in the form w + n/d i.e. z "1 1/2"
      public override string ToString()
      {
         if (n != 0)
         {
            if (w == 0)
               return (n.ToString() + " / " + d.ToString());
            else
               return (w.ToString() + " " + n.ToString() + " / " + d.ToString());
         }
         else
            return (w.ToString());
      }

      // Comparing class that sorts lists of these.
      private class AscendingComparer : IComparer
      {
         public AscendingComparer()
         {
         }

         public int Compare(object first, object second)
         {
            // Nulls sort before every value in ascending order.
            if (first == null && second == null)
            {
               return 0;
            }
            else if (first == null)
            {
               return -1;
            }
            else if (second == null)
            {
               return 1;
            }
            else
            {
               if ((LegacyRationalFraction)first < (LegacyRationalFraction)second)
                  return -1;
               else if ((LegacyRationalFraction)first == (LegacyRationalFraction)second)
                  return 0;
               else
                  return 1;
            }
         }
      }

      public static IComparer AscendingSorter
      {
         get { return new AscendingComparer(); }
      }

      // Comparing class that sorts lists of these.
      private class DescendingComparer : IComparer
      {
         public DescendingComparer()
         {
         }

         public int Compare(object first, object second)
         {
            // Nulls sort after every value in descending order.
            if (first == null && second == null)
            {
               return 0;
            }
            else if (first == null)
            {
               return 1;
            }
            else if (second == null)
            {
               return -1;
            }
            else
            {
               if ((LegacyRationalFraction)first < (LegacyRationalFraction)second)
                  return 1;
               else if ((LegacyRationalFraction)first == (LegacyRationalFraction)second)
                  return 0;
               else
                  return -1;
            }
         }
      }

      public static IComparer DescendingSorter
      {
         get { return new DescendingComparer(); }
      }
   }
}
