/*
 * Computes a 32-bit cyclic redundancy check, either incrementally through the HashAlgorithm
 * pipeline or in one call through the static Compute overloads. Both paths build a 256-entry
 * lookup table from the polynomial and fold the bytes through CalculateHash, starting from the
 * seed. The result is the bitwise complement of the running value. The table for the default
 * polynomial is cached in a static field after its first use.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Free.Misc
{
	public sealed class Crc32 : HashAlgorithm
	{
		public static uint Polynomial;

		public static uint Seed;

		private static uint[] defaultTable = null;

		private readonly uint seed;

		private readonly uint[] table;

		private uint hash;

		public Crc32()
			: this(3988292384u, uint.MaxValue)
		{
		}

		public Crc32(uint polynomial, uint seed)
		{
			if (!BitConverter.IsLittleEndian)
			{
				throw new PlatformNotSupportedException(UPL.ZZ(6025));
			}
			table = InitializeTable(polynomial);
			// Keeps the seed so Initialize can reset the running value between hashes.
			this.seed = (hash = seed);
		}

		public override void Initialize()
		{
			hash = seed;
		}

		protected override void HashCore(byte[] array, int ibStart, int cbSize)
		{
			hash = CalculateHash(table, hash, array, ibStart, cbSize);
		}

		protected override byte[] HashFinal()
		{
			// Complements the running value and writes it most significant byte first.
			byte[] array = UInt32ToBigEndianBytes(~hash);
			HashValue = array;
			return array;
		}

		public override int HashSize => 32;

		public static uint Compute(byte[] buffer)
		{
			return Compute(uint.MaxValue, buffer);
		}

		public static uint Compute(uint seed, byte[] buffer)
		{
			return Compute(3988292384u, seed, buffer);
		}

		public static uint Compute(uint polynomial, uint seed, byte[] buffer)
		{
			return ~CalculateHash(InitializeTable(polynomial), seed, buffer, 0, buffer.Length);
		}

		private static uint[] InitializeTable(uint polynomial)
		{
			if (polynomial == 3988292384u && defaultTable != null)
			{
				return defaultTable;
			}
			uint[] array = new uint[256];
			for (int i = 0; i < 256; i++)
			{
				uint num = (uint)i;
				for (int j = 0; j < 8; j++)
				{
					// Shifts right eight times, XORing in the polynomial whenever the bit shifted
					// out is set, which gives the table entry for byte i.
					num = (((num & 1) != 1) ? (num >>= 1) : ((num >> 1) ^ polynomial));
				}
				array[i] = num;
			}
			if (polynomial == 3988292384u)
			{
				defaultTable = array;
			}
			return array;
		}

		private static uint CalculateHash(uint[] table, uint seed, IList<byte> buffer, int start, int size)
		{
			uint num = seed;
			for (int i = start; i < start + size; i++)
			{
				// Indexes the table by the input byte XOR the low byte of the running value, then
				// XORs that entry with the value shifted right by eight.
				num = (num >> 8) ^ table[(byte)(buffer[i] ^ ((int)num & 0xFF))];
			}
			return num;
		}

		private static byte[] UInt32ToBigEndianBytes(uint value)
		{
			byte[] bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}
			return bytes;
		}
	}
}
