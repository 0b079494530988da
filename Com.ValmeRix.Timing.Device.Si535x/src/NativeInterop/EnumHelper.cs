using System;
using System.Globalization;

namespace NativeInterop
{
   /// <summary>
   /// Flag tests of the Si535x part's flag enums, and the bit arithmetic of its signed register
   /// fields (two's complement in a given number of bits).
   /// </summary>
   internal static class EnumHelper
   {
      internal static bool HasFlag<T>(T flags, T flag) where T : struct
      {
         return ((Enum)(object)flags).HasFlag((Enum)(object)flag);
      }

      /// <summary>
      /// flags with the flag cleared.
      /// </summary>
      internal static T ClearFlag<T>(T flags, T flag) where T : struct
      {
         long value = Convert.ToInt64(flags) & ~Convert.ToInt64(flag);
         return (T)Enum.ToObject(typeof(T), value);
      }

      // The flag tests and edits above under the names the Si535x design code calls them by.
      internal static bool Has<T>(this T flags, T flag) where T : struct, Enum { return HasFlag(flags, flag); }
      internal static bool Contains<T>(this T flags, T flag) where T : struct, Enum { return HasFlag(flags, flag); }
      internal static T UNSET<T>(this T flags, T flag) where T : struct, Enum { return ClearFlag(flags, flag); }
      internal static T SET<T>(this T flags, T flag) where T : struct, Enum { return (T)Enum.ToObject(typeof(T), Convert.ToInt64(flags) | Convert.ToInt64(flag)); }
      internal static T Turn<T>(this T flags, T flag, bool on) where T : struct, Enum { return on ? SET(flags, flag) : UNSET(flags, flag); }

      /// <summary>
      /// The byte written in hexadecimal (with or without a leading 0x).
      /// </summary>
      internal static byte ParseHexByte(string hex)
      {
         string text = hex.Trim();
         if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            text = text.Substring(2);
         return byte.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
      }

      /// <summary>
      /// Whether bit number bit (0 the lowest) is set.
      /// </summary>
      internal static bool IsBitSet(byte flags, int bit)
      {
         return ((flags >> bit) & 1) != 0;
      }

      internal static long MaxValueForBits(int bits)
      {
         return (1L << (bits - 1)) - 1;
      }

      internal static long MinValueForBits(int bits)
      {
         return -(1L << (bits - 1));
      }

      internal static bool FitsInBits(long value, int bits)
      {
         return value >= MinValueForBits(bits) && value <= MaxValueForBits(bits);
      }

      /// <summary>
      /// The value's two's complement in the given number of bits.
      /// </summary>
      internal static long ToBits(long value, int bits)
      {
         return value & ((1L << bits) - 1);
      }
   }
}
