using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using Com.ValmeRix.Timing.Misc;

namespace A
{
    public static class BasicTypeEx
    {
        ///<summary> Tests if enumerated bit is set</summary>
        public static bool HasBits(object x, object bits)
        {
            Type xType = x.GetType();
            Type underlyingType = Enum.GetUnderlyingType(xType);

            // Only int, long and byte enums are handled. Other underlying types fall through to
            // the exception.
            if (underlyingType == typeof(int))
            {
                // Every requested bit must be set. A bits value of 0 therefore always returns
                // true.
                return ((int)x & (int)bits) == (int)bits;
            }
            
            if (underlyingType == typeof(long))
            {
                return ((long)x & (long)bits) == (long)bits;
            }

            if (underlyingType == typeof(byte))
            {
                return ((byte)x & (byte)bits) == (byte)bits;
            }

            throw new Exception(LN.H(4906) + xType.ToString());
        }

        /// <summary> Sets \ clears a bit on an enumerated type. This works on all enumerated types regardless of the actual type.
        ///           Only works if the type passed as bits can be converted to the same type as the enumerated (i.e.: INT->INT, LONG->LONG, byte->byte) </summary>
        ///  <param name="set"> true -> sets the bits, false-> Clears the bits (OR if true, AND NOT if false)  </param>
        public static T SetBits<T>(this System.Enum type, T bits, bool set)
        {
            Type underlyingType = Enum.GetUnderlyingType(type.GetType());
            // Both operands are converted to the enum's underlying type so that the dynamic | and
            // & operators resolve on matching integer types.
            var val1 = System.Convert.ChangeType(type, underlyingType); 
            var val2 = System.Convert.ChangeType(bits, underlyingType);

            if (set)
                val1 = (dynamic)val1 | val2;
            else
                val1 = (dynamic)val1 & ~(dynamic)val2;

            // The cast back to T only succeeds when T can be converted from the underlying type,
            // for example the same enum type.
            return (T)(dynamic)val1;  // convert back to enumerated type
        }

        /// <summary> Sets the specified bit </summary>
        /// <param name="self"> The type to do the operation on.  See SetBits method for more information</param>
        /// <param name="bits"> The bit to set </param>
        public static T SetFlag<T>(this System.Enum self, T bits)
        {
            return self.SetBits(bits, true);
        }

        /// <summary> Clears the specified bit </summary>
        /// <param name="self"> The type to do the operation on.  See SetBits method for more information</param>
        /// <param name="bits"> The bit to clear </param>
        public static T ClearFlag<T>(this System.Enum self, T bits)
        {
            return self.SetBits(bits, false);
        }

        /// <summary> Converts a byte array into a string of hex bytes </summary>
        public static string ToHexString(HexFormat format, params byte[] b)
        {
            if (b == null || b.Length == 0)
                return LN.H(4969);

            return ToHexString(format, b.Length, b);
        }

        /// <summary> Converts a vector of nullable bytes into a string of hex bytes
        /// <param name="c"> Vector containing the bytes.  </param>  
        /// </summary>
        public static string ToHexString(HexFormat format, params byte?[] c)
        {
            if (c == null || c.Length == 0)
                return LN.H(4969);

            return ToHexString(format, c.Length, c);
        }


        /// <summary> Converts an array of bytes of length byteLength (starting at 0) into string
        /// <param name="format"> The separator format</param> 
        /// <param name="byteLength"> The amount of bytes returned.  </param>   
        /// <param name="bytes"> Vector containing the bytes.  </param>   
        /// </summary>
        public static string ToHexString(HexFormat format, int byteLength, params byte[] bytes)
        {
            // byteLength is converted to an inclusive end index. A byteLength of 0 gives end -1,
            // so the loop does not run.
            return ToHexString(format, 0, byteLength - 1, bytes);
        }

        /// <summary> Converts an array of nullable bytes of length byteLength (starting at 0) into string
        /// <param name="format"> The separator format</param> 
        /// <param name="byteLength"> The amount of bytes returned.  </param>   
        /// <param name="bytes"> Vector containing the bytes.  </param>   
        /// </summary>
        public static string ToHexString(HexFormat format, int byteLength, params byte?[] bytes)
        {
            return ToHexString(format, 0, byteLength - 1, bytes);
        }


        /// <summary> Converts an array of bytes from start to end (inclusive). format specifies the separator.
        ///     Note, little endian is assumed (0x01 is the first byte)   </summary>
        /// <param name="format"> The separator format</param> 
        /// <param name="end"> End byte index.  Can't be less than start  </param>   
        /// <param name="bytes"> Vector containing the bytes.  </param>   
        public static string ToHexString(HexFormat format, int start, int end, params byte[] bytes)
        {
            //to prevent exceptions
            if (bytes == null || bytes.Length == 0)
                return LN.H(4969);

            OV outStr = new OV();

            if (format == HexFormat.None)
                outStr.T(LN.H(4984));
            
            // The pad width is the number of decimal digits in end. Example: end 255 gives 3. This
            // width is used to zero-pad the index at the start of each MultiLine row.
            int lenForZeroPadding = 0;
            if (format == HexFormat.MultiLine)
                lenForZeroPadding = 1 + (int)Math.Floor(Math.Log10(end));

            // start and end are inclusive indices into bytes, and end must be below bytes.Length.
            for (int i = start; i <= end; i++)
            {
                if (format == HexFormat.MultiLine)  //pad with zero
                    outStr.T(LN.H(4989) + lenForZeroPadding.ToString() + LN.H(4994), i);

                if (format == HexFormat.CoderDash || format == HexFormat.CoderCommaSeparatedList)  
                    outStr.T(LN.H(4984));

                if (HexFormat.ASCIIDump == format)   //ascii format
                    outStr.T(BasicTypeEx.ToAsciiString(new byte[] { bytes[i] }));
                else
                    outStr.T(bytes[i].ToString(LN.H(4999)));

                if (format == HexFormat.DashUpper || format == HexFormat.CoderDash) //add the dash except for last
                {
                    // The separator goes only between bytes, so no separator trails the last byte.
                    if (i != end)
                        outStr.T(LN.H(942));
                }
                if (format == HexFormat.CoderCommaSeparatedList && i != end)
                    outStr.T(LN.H(5004));

                if (format == HexFormat.MultiLine && i != end)
                    outStr.T(Environment.NewLine); //Line feed
            }

            return outStr.ToString();
        }

        /// <summary> Converts an array of nullable bytes from start to end (inclusive). format specifies the separator.
        ///     Note, little endian is assumed (0x01 is the first byte)   </summary>
        /// <param name="c"> vector containing the bytes to print.  </param>   
        public static string ToHexString(HexFormat format, int start, int end, params byte?[] c)
        {
            //to prevent exceptions
            if (c == null || c.Length == 0)
                return LN.H(4969);

            OV outStr = new OV();

            if (format == HexFormat.None)
                outStr.T(LN.H(4984));
            int lenForZeroPadding = 0;
            if (format == HexFormat.MultiLine)
                lenForZeroPadding = 1 + (int)Math.Floor(Math.Log10(end));

            for (int i = start; i <= end; i++)
            {
                if (format == HexFormat.MultiLine)  //pad with zero
                    outStr.T(LN.H(4989) + lenForZeroPadding.ToString() + LN.H(4994), i);

                if (format == HexFormat.CoderDash)
                    outStr.T(LN.H(4984));

                if (HexFormat.ASCIIDump == format)   //ascii format
                    outStr.T(BasicTypeEx.ToAsciiString(new byte?[] { c[i] }));
                else if (!c[i].HasValue)
                    outStr.T(LN.H(5007));
                else
                    outStr.T(c[i].Value.ToString(LN.H(4999)));

                if (format == HexFormat.DashUpper || format == HexFormat.CoderDash) //add the dash except for last
                {
                    if (i != end)
                        outStr.T(LN.H(942));
                }

                if (format == HexFormat.MultiLine && i != end)
                    outStr.T(Environment.NewLine);
            }

            return outStr.ToString();
        }

        /// <summary> Converts an array of bytes into a string.  Note, little endian is assumed (0x01 is the first byte) </summary>       
        /// <param name="bytes">  The array of bytes to convert to string  </param>  
        /// <returns>A string containing the hex representations of the bytes in the array.</returns>
        public static string ToHexString(params byte[] bytes)
        {
            return ToHexString(HexFormat.Coder, bytes);
        }

        /// <summary> Converts a list of nullable bytes into a string.  Note, little endian is assumed (0x01 is the first byte). </summary>       
        /// <param name="bytes">  The list of bytes to convert to string  </param>  
        /// <returns>A string containing the hex representations of the bytes in the array.</returns>
        public static string ToHexString(params byte?[] bytes)
        {
            return ToHexString(HexFormat.Coder, bytes);
        }
        
        /// <summary> Converts an array of bytes of byteLength (starting at 0) into string.  Note, little endian is assumed (0x01 is the first byte) </summary>       
        /// <param name="byteLength">  The amount of bytes returned.  </param>   
        /// <param name="bytes">  The array of bytes to convert to string  </param>  
        /// <returns>A string containing the hex representations of the bytes in the array.</returns>
        public static string ToHexString(int byteLength, params byte[] bytes)
        {
            return ToHexString(HexFormat.Coder, byteLength, bytes);
        }

        /// <summary> Converts an array of bytes from start to end (inclusive).
        ///     Note, little endian is assumed (0x01 is the first byte)   </summary>
        /// <param name="bytes"> Vector containing the bytes.  </param>   
        public static string ToHexString(int start, int end, params byte[] bytes)
        {
            return ToHexString(HexFormat.Coder, start, end, bytes);
        }


        /// <summary> Converts an object into a little endian byte array.  Object must be of type byte, sbyte, ushort, short, uint, int, ulong, or long. </summary>      
        public static byte[] ToBytes(object o)
        {
            //byte
            if (o is byte || o is sbyte)
                return new byte[] { o is sbyte ? unchecked((byte)(sbyte)o) : (byte)(o) };

            //uint16
            if (o is ushort || o is short)
            {
                // The unboxing cast must match the boxed type exactly. A boxed short or int does
                // not unbox to ushort or uint, so signed values are unboxed as their own type
                // first and then reinterpreted.
                ushort temp = o is short ? unchecked((ushort)(short)o) : (ushort)(o);
                return BasicTypeEx.UInt16ToBytes(temp);
            }

            //uint32
            if (o is uint || o is int)
            {
                uint temp = o is int ? unchecked((uint)(int)o) : (uint)(o);
                return BasicTypeEx.UInt32ToBytes(temp);
            }


            //uint64
            if (o is ulong || o is long)
            {
                ulong temp = o is long ? unchecked((ulong)(long)o) : (ulong)(o);
                return BasicTypeEx.UInt64ToBytes(temp);
            }

            throw new IO(LN.H(5012), o.GetType());
        }

        public static string ToHexString(object o)
        {
            if (null == o)
                return BasicTypeEx.ToHexString((byte[])null);

            if (o is byte[])
                return BasicTypeEx.ToHexString((byte[])o);

            // List<byte> and other IList<byte> values are copied to an array and printed the same
            // way as a byte[].
            if (o is IList<byte>)
            {
                //vector<byte>
                return BasicTypeEx.ToHexString(((IList<byte>)o).ToArray());
            }

            return BasicTypeEx.ToHexString(BasicTypeEx.ToBytes(o));
        }

        /// <summary> Combines the bytes of the list into a HexDump </summary>
        public static string ToHexDump(IEnumerable<byte> data)
        {
            if (data == null)
                return LN.H(4969);

            Hex_Data w = new Hex_Data();

            w.Add((uint)0, data.ToArray());

            return w.To_String(Hex_Data.Format.HexDump);            
        }




        /// <summary>   Is a character a printable ascii character</summary>
        public static bool IsPrintable(byte c)
        {
            return c >= 0x20 && c <= 0x7e;
        }

        /// <summary> Converts an array of bytes into an ascii string like a hex dump, replacing non-printable characters</summary>   
        public static string ToAsciiString(params byte[] c)
        {
            OV outStr = new OV();

            for (int i = 0; i < c.Length; i++)
            {
                if (BasicTypeEx.IsPrintable(c[i]))
                    outStr.T(Encoding.ASCII.GetString(c, i, 1));
                else
                    outStr.T(LN.H(3439));
            }

            return outStr.ToString();
        }

        /// <summary> Converts a byte to a string as if it was an ascii character</summary>   
        public static string ByteToAscii(byte b)
        {
            return Encoding.ASCII.GetString(new byte[] { b }); ;
        }

        /// <summary> Converts a character to a byte</summary>   
        public static byte AsciiToByte(string s)
        {
            if (s.Length != 1)
                throw new ArgumentException(LN.H(5107));

            return Encoding.ASCII.GetBytes(s)[0];
        }

        /// <summary> Converts a list of nullable bytes to a string as if they were ascii characters</summary>   
        public static string ToAsciiString(params byte?[] c)
        {
            OV outStr = new OV();
            for (int i = 0; i < c.Length; i++)
            {
                if (!c[i].HasValue)
                    outStr.T(LN.H(942));
                else if (c[i] >= 32 && c[i] <= 126)
                    outStr.T(BasicTypeEx.ByteToAscii(c[i].Value));
                else
                    outStr.T(LN.H(3439));
            }
            return outStr.ToString();
        }


        /// <summary>Returns the maximum positive number of a signed number of nbrOfBits, ie: 1->0, 2->1, 3->3, 8->127, 16 ->32767</summary>
        public static long MaxSigned(int nbrOfBits)
        {
            // Math.Pow is exact for these powers of two. Example: 8 bits gives 127.
            return (long)(Math.Pow(2, nbrOfBits - 1)) - 1;
        }

        /// <summary>Returns the most negative number of a signed number nbrOfBits, ie: 1->-1, 2->-2, 3->-4, 8-> -128</summary>
        public static long MinSigned(int nbrOfBits)
        {
            // Example: 8 bits gives -128. With 64 bits the value is -2^63, which is exactly
            // long.MinValue.
            return (-1L) * (long)(Math.Pow(2, nbrOfBits - 1));
        }

        /// <summary> Returns the maximum positive number of an unsigned with nbrOfBits of width </summary>
        /// <example> MaxUnsigned(8) = 0xff </example>
        public static UInt64 MaxUnsigned(int nbrOfBits)
        {
            var temp = Math.Pow(2, nbrOfBits);
            // This check must come before the shift, because a 64-bit shift in C# uses only the
            // low six bits of the count. 1UL << 64 would give 1, so the result would be 0 instead
            // of all ones.
            if (nbrOfBits == 64)
                return UInt64.MaxValue;
            if (nbrOfBits > 64)
                throw new ArgumentException(LN.H(5174));
            return ((1UL << nbrOfBits) - 1);
        }

        /// <summary> converts a byte to a T/F </summary>
        public static bool ToBool(byte b)
        {
            if (b == 0)
                return false;

            if (b == 1)
                return true;

            throw new Exception(LN.H(5229));
        }

        /// <summary> Builds a UInt32 by joining up to four bytes in big endian format.  0x01 0x02 0x03 0x04 -> uint(0x01020304) </summary>
        public static UInt32 ToUInt32(params byte[] b)
        {
            var littleEndian = BasicTypeEx.ToLittleEndian(4, b);
            if (littleEndian == null)
                return 0;

            return BitConverter.ToUInt32(littleEndian, 0);
        }

        public static UInt64 ToUInt64(string stringBytes)
        {
            return BasicTypeEx.ToUInt64(BasicTypeEx.HexStringToBytes(stringBytes, false, false));
        }

        /// <summary> Builds a UInt64 by joining up to eight bytes in big endian format.  0x01 0x02 -> ulong(0x0102) </summary>
        public static UInt64 ToUInt64(params byte[] b)
        {
            var littleEndian = BasicTypeEx.ToLittleEndian(8, b);
            if (littleEndian == null)
                return 0;

            return BitConverter.ToUInt64(littleEndian, 0);
        }

        public static UInt32 ToUInt32(string stringBytes)
        {
            return BasicTypeEx.ToUInt32(BasicTypeEx.HexStringToBytes(stringBytes, false, false));
        }

        /// <summary> Builds a UInt16 by joining two bytes in big endian format.  0x01 0x02 -> uint(0x0102) </summary>
        public static UInt16 ToUInt16(params byte[] b)
        {          
            var littleEndian = BasicTypeEx.ToLittleEndian(2, b);
            if (littleEndian == null)
                return 0;

            return BitConverter.ToUInt16(littleEndian, 0);
        }

        /// <summary> Builds a UInt16 like ToUInt16 but expects two parameters</summary>
        public static UInt16 ToUInt16(byte first, byte second)
        {
            //convert to little endian from big endian by flipping them
            return BitConverter.ToUInt16(new byte[] { second, first }, 0);
        }


        /// <summary> Builds a UInt16 by joining two bytes in big endian format.  0x01 0x02 -> uint(0x0102) </summary>
        public static UInt16 ToUInt16(string stringBytes)
        {
            return BasicTypeEx.ToUInt16(BasicTypeEx.HexStringToBytes(stringBytes, false, false));
        }

        public static sbyte ToSByte(byte unsigned)
        {
            return (sbyte)unsigned;
        }
       
        /// <summary> Builds a signed short from two bytes in big endian format </summary>
        public static Int16 ToInt16(byte first, byte second)
        {
            return BitConverter.ToInt16(new byte[] { second, first }, 0);
        }


        public static Int16 ToInt16(byte[] theBytes)
        {    
            return BasicTypeEx.ToInt16(theBytes[0], theBytes[1]);
        }


        public static Int16 ToInt16(string stringBytes)
        {
            return BasicTypeEx.ToInt16(BasicTypeEx.HexStringToBytes(stringBytes, false, false));
        }


        /// <summary> Converts four bytes starting at loc into a float </summary>
        public static float ToSingle(byte[] data, int loc = 0)
        {
            var temp = BitConverter.ToSingle(VT.U<byte>(data), loc);
            return temp;

        }

        public static byte ToByte(sbyte signed)
        {
            unchecked
            {
                return (byte)signed;
            }
        }

        /// <summary>
        ///  Converts a signed short into a little endian byte array
        /// </summary>
        public static byte[] Int16ToBytes(short signed)
        {
            unchecked
            {
                return VT.U<byte>(BitConverter.GetBytes(signed));
            }
        }

        /// <summary> Converts a number into a little endian byte array of the given length </summary>
        /// <param name="length">length is in bytes of the destination (1, 2, 4 or 8). </param>
        public static Byte[] ToSizedBytes(int length, UInt64 Data)
        {
            switch (length)
            {
                case 1:
                    return new Byte[] { (Byte)Data };
                case 2:
                    {
                        UInt16 temp = (UInt16)Data;
                        return BasicTypeEx.UInt16ToBytes(temp);
                    }
                case 4:
                    {
                        UInt32 temp = (UInt32)Data;
                        return BasicTypeEx.UInt32ToBytes(temp);
                    }

                case 8:
                    return BasicTypeEx.UInt64ToBytes(Data);
                case 3:
                default:
                    throw new ArgumentException(LN.H(5284));
            }
        }

        /// <summary>
        ///  Converts an unsigned short into a little endian byte array
        /// </summary>
        public static Byte[] UInt16ToBytes(UInt16 unsigned)
        {
            unchecked
            {
                return VT.U<byte>(BitConverter.GetBytes(unsigned));
            }
        }

        /// <summary>   
        /// Converts an int into a little endian byte array
        /// </summary>
        public static Byte[] Int32ToBytes(int unsigned)
        {
            unchecked
            {
                return VT.U<byte>(BitConverter.GetBytes(unsigned));
            }
        }

        /// <summary>   
        /// Converts the lower three bytes of an uint into a byte array, most significant byte first
        /// </summary>
        public static Byte[] UInt24ToBytes(UInt32 unsigned)
        {
            unchecked
            {
                Byte[] temp = BitConverter.GetBytes(unsigned);
                // Only the low three bytes are kept, most significant first. Example: 0x00123456
                // gives {0x12, 0x34, 0x56}.
                return new Byte[] { temp[2], temp[1], temp[0] };
            }
        }

        /// <summary>
        ///  Converts an unsigned int (32) into a little endian byte array
        /// </summary>
        public static Byte[] UInt32ToBytes(UInt32 unsigned)
        {
            unchecked
            {
                return VT.U<byte>(BitConverter.GetBytes(unsigned));
            }
        }


        /// <summary>
        ///  Converts an unsigned long (64-bit) into a little endian byte array
        /// </summary>
        public static Byte[] UInt64ToBytes(UInt64 unsigned)
        {
            unchecked
            {
                return VT.U<byte>(BitConverter.GetBytes(unsigned));
            }
        }

        public static Byte[] UInt64ToBytes(UInt64 unsigned, int byteShort)
        {
            unchecked
            {
                // Only the first byteShort little endian bytes are kept, which are the low-order
                // bytes.
                return VT.U<byte>(BitConverter.GetBytes(unsigned).Take(byteShort));
            }
        }

        /// <summary>
        ///  Converts a signed long (64-bit) into a little endian byte array
        /// </summary>
        public static Byte[] Int64ToBytes(Int64 signed)
        {
            unchecked
            {
                return VT.U<byte>(BitConverter.GetBytes(signed));
            }
        }

        /// <summary>
        ///  Converts a float (32-bit) into a little endian byte array
        /// </summary>
        public static Byte[] SingleToBytes(float signed)
        {
            unchecked
            {
                return VT.U<byte>(BitConverter.GetBytes(signed));
            }
        }

        /// <summary> Converts a hex string into a signed int </summary>
        public static Int32 ToInt32(string stringBytes)
        {
            return BasicTypeEx.ToInt32(BasicTypeEx.HexStringToBytes(stringBytes, false, false));
        }

        /// <summary> Converts an array of up to four big endian bytes into a signed int </summary>
        public static Int32 ToInt32(byte[] stringBytes)
        {
            // An empty or null array leads to a null buffer here, which BitConverter does not
            // accept. The ToUInt* forms check for null and return 0 instead.
            return BitConverter.ToInt32(BasicTypeEx.ToLittleEndian(4, stringBytes), 0);
        }

        /// <summary> Converts a hex string into a signed long </summary>
        public static Int64 ToInt64(string stringBytes)
        {
            return BasicTypeEx.ToInt64(BasicTypeEx.HexStringToBytes(stringBytes, false, false));
        }

        /// <summary> Converts an array of up to eight big endian bytes into a signed long </summary>
        public static Int64 ToInt64(byte[] stringBytes)
        {
            return BitConverter.ToInt64(BasicTypeEx.ToLittleEndian(8, stringBytes), 0);
        }

        /// <summary> Tests if a given value fits into a signed number of numOfBits </summary>
        public static bool FitsInSigned(long value, int numOfBits)
        {
            // Widths below 2 always fail, even for a value of 0.
            if (numOfBits < 2)
                return false;
            else if (value > 0)
            {
                return value <= BasicTypeEx.MaxSigned(numOfBits);
            }
            else if (value < 0)
            {
                return value >= BasicTypeEx.MinSigned(numOfBits);
            }

            // Zero fits in any width of 2 or more bits.
            return true;  //value doesn't exceed the range
        }

        /// <summary> Returns a UInt32 mask with the bits from startPosition to endPosition (inclusive) set</summary>
        /// <param name="endPosition"> Bit Field end </param>
        /// <param name="startPosition"> Bit Field start </param>
        public static UInt32 BitMask32(int endPosition, int startPosition)
        {
            if (endPosition >= 32)
                throw new ArgumentException(LN.H(5359));
            else if (endPosition < startPosition)
                throw new ArgumentException(LN.H(5404));
            else
                return (UInt32)(Math.Pow(2, (endPosition) - startPosition + 1) - 1.0) << startPosition;
        }

        /// <summary> Returns a UInt32 mask with just one bit set</summary>
        public static UInt32 BitMask32(int commonPosition)
        {
            return BasicTypeEx.BitMask32(commonPosition, commonPosition);
        }

        /// <summary> Returns a UInt64 mask with the bits from startPosition to endPosition (inclusive) set</summary>
        /// <param name="endPosition"> Bit Field end </param>
        /// <param name="startPosition"> Bit Field start </param>
        public static UInt64 BitMask64(int endPosition, int startPosition)
        {
            if (endPosition >= 64)
                throw new ArgumentException(LN.H(5359));
            else if (endPosition < startPosition)
                throw new ArgumentException(LN.H(5404));
            else
                return (BasicTypeEx.MaxUnsigned((endPosition) - startPosition + 1) << startPosition);
        }

        /// <summary> Returns a UInt64 mask with just one bit set</summary>
        public static UInt64 BitMask64(int commonPosition)
        {
            return BasicTypeEx.BitMask64(commonPosition, commonPosition);
        }



        //for two bytes can return up to 2^16
        public static UInt16 BitMask16(int endPosition, int startPosition)
        {
            if (endPosition >= 16)
                throw new ArgumentException(LN.H(5359));
            else if (endPosition < startPosition)
                throw new ArgumentException(LN.H(5404));
            else
                return  (ushort)((UInt16)(Math.Pow(2, (endPosition) - startPosition + 1) - 1.0) << startPosition);
        }

        //for two bytes can return up to 2^16
        public static UInt16 BitMask16(int commonPosition)
        {
            return BasicTypeEx.BitMask16(commonPosition, commonPosition);
        }

        public static byte BitMask8(int index)
        {
            // Indices 0 to 7 give 0x01 to 0x80. Larger indices do not fit in a byte after the
            // cast.
            return (byte)(Math.Pow(2, index));
        }
        public static byte BitMask8(int endPosition, int startPosition)
        {
            if (endPosition >= 8)
                throw new ArgumentException(LN.H(5359));

            // The 32-bit mask is narrowed to a byte. The end check above guarantees no set bits
            // are lost.
            return (byte)BasicTypeEx.BitMask32(endPosition, startPosition);
        }


        public static Boolean TestBit(byte b, int offset)
        {
            return IsBitSet(b, offset);
        }
        public static Boolean TestBit(byte[] b, int offset)
        {
            return IsBitSet(b, offset);
        }

        /// <summary> Reverses the array of bytes 0x01 0x02 -> 0x02 0x01</summary>
        public static byte[] Reverse(byte[] data)
        {
            if (data == null)
                return data;

            byte[] outData = new byte[data.Length];
            int j = data.Length;

            for (int i = 0; i < data.Length; i++)
            {
                // j starts at the length and is pre-decremented, so the first input byte goes to
                // the last slot.
                outData[--j] = data[i];
            }

            return outData;
        }

        /// <summary> Checks if a bit is set at an offset (uint)   </summary>
        public static Boolean IsBitSet(uint regValue, int offset)
        {
            // BitMask32 rejects offsets of 32 or more, so offsets outside the register throw
            // instead of returning false.
            return (regValue & BasicTypeEx.BitMask32(offset)) != 0 ? true : false;
        }

        /// <summary> Checks if a bit is set at an offset (uint64)   </summary>
        public static Boolean IsBitSet(ulong regValue, int offset)
        {
            return (regValue & BasicTypeEx.BitMask64(offset)) != 0 ? true : false;
        }

        /// <summary> Counts how many bits set in the mask</summary>
        public static int CountSetBits(ulong mask)
        {
            int count = 0;
            // Shifting right until the value is 0 ends the loop after at most 64 passes, and
            // sooner for small masks.
            for (; mask != 0; mask >>= 1)
            {
                if ((mask & 1) == 1)
                    count++;
            }
            return count;
        }

        /// <summary> Checks if a bit is set at an offset of the bytes joined into a UInt32</summary>
        public static Boolean IsBitSet(byte[] inBytes, int offset)
        {
            // The bytes are joined big endian into a UInt32, so bit 0 is the least significant bit
            // of the last byte.
            return BasicTypeEx.IsBitSet(ToUInt32(inBytes), offset); //convert 
        }

        /// <summary> Sets the n bit (0->63) on the inData element and returns the result </summary>
        /// <param name="bitNumber">Number of the bit to set (0->63)</param>
        public static ulong SetBit(byte bitNumber, UInt64 inData)
        {
            if (bitNumber > 63)
                throw new ArgumentOutOfRangeException(LN.H(5475));

            // Powers of two up to 2^63 are exact in double, so the cast gives exactly one set bit.
            UInt64 tempBit = ((UInt64)(Math.Pow(2, bitNumber)));
            return (inData | tempBit);
        }

        public static UInt32 SetBit(byte bitNumber, UInt32 inData)
        {
            if (bitNumber > 31)
                throw new ArgumentOutOfRangeException(LN.H(5475));

            UInt32 tempBit = ((UInt32)(Math.Pow(2, bitNumber)));
            return (inData | tempBit);
        }

        /// <summary> Sets bit bitNumber  (assumes little endian)  bit 0 = 0x1 bit 7 = 0x80 and so forth</summary>
        public static byte SetBit(byte bitNumber, byte inData)
        {
            if (bitNumber > 7)
                throw new ArgumentOutOfRangeException(LN.H(5475));

            return (byte)BasicTypeEx.SetBit(bitNumber, (UInt64)inData);
        }

        /// <summary> Sets bit bitNumber (byte ref version) (assumes little endian)  bit 0 = 0x1 bit 7 = 0x80 and so forth</summary>
        public static void SetBit(byte bitNumber, ref byte inData)
        {
            if (bitNumber > 7)
                throw new ArgumentOutOfRangeException(LN.H(5475));

            inData = BasicTypeEx.SetBit(bitNumber, inData);
        }

        /// <summary> Clears bit bitNumber  (assumes little endian)  bit 0 = 0x1 bit 7 = 0x80 and so forth on ulong type</summary>
        public static UInt64 ClearBit(byte bitNumber, UInt64 inData)
        {
            if (bitNumber > 63)
                throw new ArgumentOutOfRangeException(LN.H(5475));

            UInt64 tempBit = ((UInt64)(Math.Pow(2, bitNumber)));
            return (inData & ~tempBit);
        }

        /// <summary> Clears bit bitNumber  (assumes little endian)  bit 0 = 0x1 bit 7 = 0x80 and so forth</summary>
        public static byte ClearBit(byte bitNumber, byte inData)
        {
            // This has no own bounds check. Bit numbers 8 to 63 pass the 64-bit check, and the
            // byte cast then returns the input unchanged.
            return (byte)BasicTypeEx.ClearBit(bitNumber, (UInt64)inData);
        }

        /// <summary> Clears bit bitNumber (byte ref version) (assumes little endian)  bit 0 = 0x1 bit 7 = 0x80 and so forth</summary>
        public static void ClearBit(byte bitNumber, ref byte inData)
        {
            if (bitNumber > 7)
                throw new ArgumentOutOfRangeException(LN.H(5475));

            inData = BasicTypeEx.ClearBit(bitNumber, inData);
        }


        /// <summary> Sets (set equals true) or Clears (set equals false) bit bitNumber (byte ref version) (assumes little endian)  bit 0 = 0x1 bit 7 = 0x80 and so forth</summary>
        public static void WriteBit(byte bitNumber, ref byte inData, bool set)
        {
            if (bitNumber > 7)
                throw new ArgumentOutOfRangeException(LN.H(5475));

            inData = BasicTypeEx.WriteBit(bitNumber, inData, set);
        }

        /// <summary> Sets (set equals true) or Clears (set equals false) bit bitNumber (byte) (assumes little endian)  bit 0 = 0x1 bit 7 = 0x80 and so forth</summary>
        public static byte WriteBit(byte bitNumber, byte inData, bool set)
        {
            if (bitNumber > 7)
                throw new ArgumentOutOfRangeException(LN.H(5475));

            return (byte)BasicTypeEx.WriteBit(bitNumber, (UInt64)inData, set);
        }

        /// <summary> Sets (set equals true) or Clears (set equals false) bit bitNumber (ulong)</summary>
        public static UInt64 WriteBit(byte bitNumber, UInt64 inData, bool set)
        {
            if (set)
                return BasicTypeEx.SetBit(bitNumber, inData);
            else
                return BasicTypeEx.ClearBit(bitNumber, inData);
        }


        /// <summary> Sets (Logic1) or Clears (otherwise) bit </summary>
        public static UInt64 WriteBit(byte bitNumber, UInt64 inData, SignalState b)
        {
            return WriteBit(bitNumber, inData, b == SignalState.Logic1);
        }

        /// <summary> Sets (Logic1) or Clears (otherwise) bit </summary>
        public static byte WriteBit(byte bitNumber, byte inData, SignalState b)
        {
            return WriteBit(bitNumber, inData, b == SignalState.Logic1);
        }


        /// <summary> Pads big endian bytes at the front up to length and reverses them into an eight byte little endian buffer</summary>
        private static byte[] ToLittleEndian(int length, params byte[] data)
        {
            // A null or empty input returns null, and callers such as ToUInt32 turn that into 0.
            // Input longer than length throws rather than being truncated.
            if (data == null || data.Length == 0)
                return null;
            else if (data.Length > length)
                throw new IO(LN.H(5492), length, data.Length.ToString());


            // Short input is left-padded with zero bytes, since it is treated as the low end of a
            // big endian number. Example: length 4, {0x12, 0x34} becomes {0, 0, 0x12, 0x34}.
            if (data.Length < length)
            {
                byte[] bytes = new byte[length];
                data.CopyTo(bytes, length - data.Length);
                data = bytes;
            }

            // The output is always 8 bytes, so BitConverter.ToUInt64 and ToInt64 can read it for
            // any length. The bytes beyond length stay 0.
            byte[] outData = new byte[8];
            int k = length - 1;
            int j = 0;  //output reverses the first byte with the last byte
            while (j < length)
            {
                // This reverses the big endian input into little endian order. Example: length 2,
                // {0x01, 0x02} becomes {0x02, 0x01, 0, 0, 0, 0, 0, 0}.
                outData[k--] = data[j++];
            }
            return outData;
        }

        /// <summary>
        /// Removes all common hex number identification characters from the input string
        /// </summary>
        /// <param name="padToComplete">Pads strings of odd length with a leading character to complete a byte</param>  
        /// <param name="returnEmptyStringOnEmptyValue">Returns an empty string instead of throwing when no bytes are left</param>  
        public static string StripHexSpecifiers(string stringInBytes, bool padToComplete, bool returnEmptyStringOnEmptyValue)
        {
            //remove them!
            var temp = stringInBytes;
            // The first replacement keeps a capture group. The later ones remove their matches
            // outright.
            temp = Regex.Replace(temp, LN.H(5583), LN.H(4883));
            temp = Regex.Replace(temp, LN.H(5610), "");
            temp = Regex.Replace(temp, LN.H(5623), "");
            temp = Regex.Replace(temp, LN.H(5640), "");

            //check if missing bytes
            if (temp == "" || temp == LN.H(4969))
            {
                if (returnEmptyStringOnEmptyValue)
                    return "";
                else
                    throw new VJ(LN.H(5661));
            }

            //non-hex characters
            if (!Regex.IsMatch(temp, LN.H(5694)))
                throw new VJ(LN.H(5727) + stringInBytes + LN.H(706));

            if (padToComplete)
            {
                // An odd digit count gets one leading character so the digits still split into
                // whole bytes.
                if (temp.Length % 2 != 0)
                    temp = LN.H(472) + temp;
            }
            //everything is ok

            return temp;
        }

        /// <summary> Removes all common hex number identification characters from the input string - No padding, throws if empty</summary>
        public static string StripHexSpecifiers(string s)
        {
            return BasicTypeEx.StripHexSpecifiers(s, false, false);
        }

        /// <summary> Converts a one byte hex string into a byte </summary>
        public static byte ParseHexByte(string stringBytes)
        {
            byte[] temp = BasicTypeEx.HexStringToBytes(stringBytes, false, false);

            if (temp.Length != 1)
                throw new VJ(LN.H(5786));

            return temp[0];
        }

        /// <summary>Converts a decimal, hex, binary or floating point string into a 64-bit ulong</summary>
        public static UInt64 ParseUInt64(string numString)
        {
            // The patterns are tried in order: decimal, hex, binary, then floating point. Input
            // that matches an earlier form never reaches the later ones.
            numString = numString.Trim();
            try
            {
                //see if it's a normal decimal
                var match = Regex.Match(numString, LN.H(5879));
                if (match.Success)
                {
                    return UInt64.Parse(match.Result(LN.H(4883)));
                }

                //Hex string
                match = Regex.Match(numString, LN.H(5902));
                if (match.Success)
                {
                    // A hex match is only accepted when one of its marker groups captured
                    // something. A bare match without a marker falls through to the binary and
                    // floating point checks.
                    if (match.Result(LN.H(4883)).Length > 0 || match.Result(LN.H(5981)).Length > 0)
                        return BasicTypeEx.ToUInt64(match.Result(LN.H(4888)));
                }

                //binary string
                match = Regex.Match(numString, LN.H(5986));
                if (!match.Success)
                    match = Regex.Match(numString, LN.H(6013));

                if (match.Success)
                {
                    return BasicTypeEx.ParseBinary(match.Result(LN.H(4883)));
                }

                //floating point
                Double Value;
                if (Double.TryParse(numString, out Value))
                {
                    // Floating point input with a non-zero part reported by NumberHelpers.TX is rejected, not
                    // truncated.
                    if (NumberHelpers.TX(Value) != 0)
                    {
                        throw new Exception(LN.H(6038));
                    }

                    // The upper limit is the UInt64 maximum written as a double literal, which
                    // rounds to 2^64.
                    if (Value < 0.0 || Value > 18446744073709551615)
                    {
                        throw new Exception(LN.H(6067));
                    }

                    return (UInt64)Value;
                }


                throw new Exception(LN.H(6124));
            }
            catch (Exception ex)
            {
                // Every failure inside, including the messages above, is rethrown as IO carrying
                // the trimmed input and the inner message.
                throw new IO(LN.H(6197), numString, ex.Message);
            }
        }

        /// <summary> Converts a number string into one byte </summary>
        public static byte ParseByte(string strBytes)
        {
            UInt64 temp = BasicTypeEx.ParseUInt64(strBytes);
            if (temp > 0xff)
                throw new IO(LN.H(6242), strBytes);
            return (byte)temp;
        }

        /// <summary> Converts a hex byte string 0xffeedDEDdef21, ffeeDDEDdef21 -> an array of bytes {0xff, 0xEE, 0xDD, 0xED, 0xde, 0xf2, 0x01} </summary>
        /// <param name="returnEmptyOnEmptyValue"> Return an empty array instead of throwing when the string holds no bytes </param> 
        /// <param name="tagReturnOnAnyError"> Force a null return on any error </param> 
        public static byte[] HexStringToBytes(string stringBytes, bool returnEmptyOnEmptyValue, bool tagReturnOnAnyError)
        {
            try
            {
                // Padding is always on here, so odd-length input keeps its value. Example: "abc"
                // is read as 0x0a 0xbc.
                stringBytes = BasicTypeEx.StripHexSpecifiers(stringBytes, true, returnEmptyOnEmptyValue);

                //split it into 2's
                List<byte> result = new List<byte>();
                // Each match is expected to be a two-digit group from the padded string, and each
                // group becomes one byte.
                foreach (Match m in Regex.Matches(stringBytes, LN.H(6321)))
                {
                    result.Add(byte.Parse(m.Value, System.Globalization.NumberStyles.HexNumber));
                }

                return result.ToArray();
            }
            catch (Exception e)
            {
                // With tagReturnOnAnyError set, any parse failure returns null. Callers then have
                // to tell null apart from an empty array.
                if (tagReturnOnAnyError)
                    return null;

                // throw e restarts the stack trace at this line.
                throw e;
            }
        }

        /// <summary> Converts an ascii bit string (up to 64 bits) into a number </summary>
        public static UInt64 ParseBinary(string stringBits)
        {
            string temp = Regex.Replace(stringBits, LN.H(6332), "");

            if (!Regex.IsMatch(temp, LN.H(6345)))
            {
                throw new IO(LN.H(6360), stringBits);
            }

            // The limit applies after the separators are removed, so only the digits themselves
            // count toward 64.
            if (temp.Length > 64)
                throw new Exception(LN.H(6415));

            return Convert.ToUInt64(temp, 2);
        }

        /// <summary> Converts an ascii bit string into a byte </summary>
        public static byte ParseBinaryByte(string stringBits)
        {
            UInt64 temp = BasicTypeEx.ParseBinary(stringBits);

            if (temp > 0xff)
                throw new Exception(LN.H(6500));

            return (byte)temp;
        }

        /// <summary> Tests if the bytes are equal (or both are null)</summary>
        public static bool BytesEqual(byte[] lhs, byte[] rhs)
        {
            if (lhs == null && rhs == null)  //ok
            {
                return true;
            }
            else  //combine and test
            {
                // Arrays are compared through their hex text. One null and one empty array give
                // the same text, so they compare equal.
                return BasicTypeEx.ToHexString(lhs) == BasicTypeEx.ToHexString(rhs);
            }
        }

        /// <summary> Reads the bits from endPosition to startPosition as a signed number (endPosition holds the sign)</summary>
        public static Int64 ReadSigned(byte[] byteArray, int endPosition, int startPosition)
        {
            // Fields wider than 64 bits are rejected because the result is an Int64.
            Check(byteArray, 64, endPosition, startPosition);

            //The length of the field in bits
            int fieldLen = endPosition - startPosition + 1;
            // The magnitude is summed in a double. Fields of up to 53 bits are exact. Wider fields
            // can lose low bits in the sum before the cast back to Int64.
            double ret = 0;

            //start below the endPosition (sign bit)
            for (int i = endPosition - 1; i >= startPosition; i--)
            {
                int shiftIndex = 0;

                if (BasicTypeEx.GetBit(byteArray, i) == 1)
                {
                    shiftIndex = i - startPosition;
                    ret += Math.Pow(2, shiftIndex);
                }
            }

            if (BasicTypeEx.GetBit(byteArray, endPosition) == 1)  //test the sign of the last bit
                return (Int64)(ret - Math.Pow(2, (fieldLen - 1)));
            else
                return (Int64)((double)ret);
        }


        /// <summary> Converts BCD bytes (0x12 0x34 -> 1234) into an unsigned 64-bit number </summary>
        /// <param name="val"> the BCD bytes </param>
        public static UInt64 FromBcd(params byte[] val)
        {
            UInt64 hex = 0;

            foreach (var b in val)
            {
                var upper = (byte)(b >> 4);
                var lower = (byte)(b & 0xf);

                // Each byte contributes two decimal digits. Example: {0x12, 0x34} gives 12 then
                // 1234. Nibbles above 9 are not rejected and simply add their value.
                hex = hex * 100 + upper * 10UL + lower;
            }
            return hex;
        }

        private static void Check(byte[] byteArray, int endPositon, int startPosition)
        {
            Check(byteArray.Length, endPositon, startPosition);
        }


        private static void Check(int length, int endPositon, int startPosition)
        {
            // maxNbrOfBits is the highest valid bit index in the buffer. Example: 4 bytes allow
            // bit positions 0..31.
            var maxNbrOfBits = length * 8 - 1;
            if (endPositon > maxNbrOfBits)
                throw new Exception(LN.H(6603) + endPositon.ToString() + LN.H(6678) + length.ToString() + LN.H(6693));
            else if (startPosition > endPositon)
                throw new Exception(LN.H(6730));
        }

        //Checks that the width is not larger than max field width and the positions are within the buffer
        private static void Check(byte[] buffer, int maxFieldWidth, int end, int start)
        {
            Check(buffer.Length, maxFieldWidth, end, start);
        }


        //Checks that the width is not larger than max field width and the positions are within the buffer
        private static void Check(int length, int maxFieldWidth, int end, int start)
        {
            // The width check runs before the bounds check, so an over-wide field is reported as a
            // width error even when it also overruns the buffer.
            int fieldWidth = end - start + 1;
            if (fieldWidth > maxFieldWidth)
                throw new IO(LN.H(6841), maxFieldWidth, fieldWidth, end, (end - start + 1));
            Check(length, end, start);
        }

        /// <summary> Returns the bit at bitoffset as 1 or 0  </summary>
        public static byte GetBit(byte[] byteArray, int bitoffset)
        {
            // TA maps a bit offset within a buffer of this length to a byte index (E) and a bit
            // within that byte (H).
            TA offsetResolver = new TA(byteArray.Length, bitoffset);
            return (byte)((byteArray[offsetResolver.E] & BasicTypeEx.BitMask32(offsetResolver.H)) >> offsetResolver.H);
        }

        /// <summary> Writes signed 64-bit type in 'value' to bits in byteArray[] from end position to start position.  If the value doesn't fit, an error is thrown</summary>
        public static void WriteSigned(Int64 value, byte[] byteArray, int end, int start)
        {
            //Check The physical limits of the bit index
            BasicTypeEx.Check(byteArray, end, start);
            int bitWidth = end - start + 1;

            //confirm value fits
            if (!FitsInSigned(value, bitWidth))
                throw new Exception(TextFunctions.Format(LN.H(7097), value, bitWidth));

            // GetBytes gives little endian bytes. Reverse puts the most significant byte first,
            // which is the layout the bit writer indexes through TA.
            byte[] newBytes = BasicTypeEx.Reverse(System.BitConverter.GetBytes(value));

            // bitWidth bits are copied downward, from source bit bitWidth-1 into destination bit
            // end. The value's two's complement low bits therefore land in the field with the sign
            // at end.
            BasicTypeEx.WriteBits(byteArray, end, bitWidth, newBytes, bitWidth - 1);
        }

        public static void WriteSigned(sbyte value, ref byte byteArray, int end, int start)
        {
            // The byte is wrapped in a one-element array so the array-based writer can be used.
            // The result is then copied back through the ref parameter.
            byte[] temp = { (byte)byteArray };
            BasicTypeEx.WriteSigned(value, temp, end, start);
            byteArray = temp[0];
        }

        /// <summary> Converts a signed value into its bitwidth wide two's complement representation </summary>
        public static UInt64 ToUnsigned(Int64 value, int bitwidth)
        {
            byte[] data = new byte[8];
            // The field is written into bits bitwidth-1..0 of a zeroed 8 byte buffer. Bits above
            // the field stay 0, so the result has no sign extension. Example: -1 with width 4
            // gives 0xF.
            BasicTypeEx.WriteSigned(value, data, bitwidth - 1, 0);

            return BasicTypeEx.ToUInt64(data);
        }

        /// <summary> Converts a bitwidth wide two's complement value into a signed number </summary>
        public static Int64 ReadSigned(UInt64 value, int bitwidth)
        {
            // UInt64ToBytes puts the most significant byte first, the layout that TA bit
            // resolution expects. The field is read from bits bitwidth-1..0 of that layout.
            return ReadSigned(BasicTypeEx.UInt64ToBytes(value), bitwidth - 1, 0);
        }

        /// <summary> Copies the bytes of valArray into byteArray starting at index start </summary>
        public static void WriteBits(byte[] byteArray, int start, byte[] valArray)
        {
            // An empty source is accepted before the start index is checked, so any start passes
            // in that case.
            if (valArray.Length == 0)
                return;

            if (start < 0 || start >= byteArray.Length)
                throw new Exception(LN.H(7166));

            if (start + valArray.Length > byteArray.Length)
                throw new Exception(TextFunctions.Format(LN.H(7219), valArray.Length, start, byteArray.Length));

            int j = 0;
            for (int i = start; i < start + valArray.Length; i++)
            {
                byteArray[i] = valArray[j++];
            }
        }

        /// <summary> Copies len bits from val (going down from bit valArrayStartIdx) into byteArray (going down from bit ofs)</summary>
        public static void WriteBits(byte[] byteArray, int ofs, int len, byte[] val, int valArrayStartIdx)
        {
            int destCurrentBit = ofs;
            int srcCurrentBit = valArrayStartIdx;

            int i = 0;
            // Both bit cursors move down together, one bit per pass. len is the number of bits,
            // not bytes.
            while (i++ < len)
            {
                BasicTypeEx.PutBit(byteArray, destCurrentBit--, SelectBit(val, srcCurrentBit--));
            }
        }

        /// <summary> Writes value into the bits from start to stop of byteArray </summary>
        public static void WriteField(byte[] byteArray, int start, int stop, UInt64 value)
        {
            WriteUnsigned(value, byteArray, start, stop);
        }


        /// <summary> Writes val into the bits from end to start of innerRegValue and returns the result </summary>
        public static UInt64 WriteBits(UInt64 innerRegValue, int end, int start, UInt64 val)
        {
            BasicTypeEx.Check(64, end, start);

            int fieldWidth = end - start + 1;
            // The value must fit the field width before it is shifted. Otherwise its high bits
            // would spill over the bits above end.
            if (val > BasicTypeEx.MaxUnsigned(fieldWidth))
                throw new IO(LN.H(7097), innerRegValue, fieldWidth);

            var shifted = val << start;
            var mask = BasicTypeEx.BitMask64(end, start);
            // OR-ing the mask sets every field bit. AND-ing with (shifted | ~mask) keeps all bits
            // outside the field and leaves only the new value inside it. Example: register 0xFF,
            // field bits 3..0, val 0x2 gives (0xFF | 0xF) & (0x2 | ~0xF) = 0xF2.
            var result = (innerRegValue | mask) & (shifted | ~mask);  //clear the old value and replace it
            return result;
        }


        /// <summary> Reads the bits from endPosition to startPosition (inclusive) as an unsigned number</summary>
        public static UInt64 ReadBits(byte[] data, int endPosition, int startPosition)
        {
            //Check The physical limits of the bit index
            Check(data, endPosition, startPosition);
            UInt64 dest = 0;

            // Only set bits add their weight 2^(i - startPosition), so bit startPosition carries
            // weight 1.
            for (int i = endPosition; i >= startPosition; i--)
            {
                if (GetBit(data, i) == 1)
                {
                    int index = i - startPosition;
                    // Index 0 adds 1 directly. Larger weights come from Math.Pow, which is exact
                    // for powers of two up to 2^63.
                    dest += (index != 0) ? (UInt64)Math.Pow(2.0, index) : 1;
                }
            }
            return dest;
        }

        /// <summary> Writes the UInt64 value into a byte array from start to end bit (inclusive). If the value doesn't fit, an error is thrown
        /// </summary>
        public static void WriteUnsigned(UInt64 value, byte[] data, int end, int start)
        {
            BasicTypeEx.Check(data, end, start);
            int len = end - start + 1;
            // A value wider than the field is rejected instead of being silently truncated.
            if (value > BasicTypeEx.MaxUnsigned(len))
                throw new Exception(TextFunctions.Format(LN.H(7097), value, len));


            // The bytes are reversed so that source bit indices resolve the same way as the
            // destination buffer, with byte 0 most significant.
            byte[] valueInLe = BasicTypeEx.Reverse(System.BitConverter.GetBytes(value));

            BasicTypeEx.WriteBits(data, end, len, valueInLe, len - 1);
        }

        /// <summary> Sets the bit at position to 1 or 0 </summary>
        public static void PutBit(byte[] buffer, int position, byte set1or0)
        {
            // Only 0 or 1 is accepted, because the value is inserted as a one-bit field.
            if (set1or0 > 1)
                throw new Exception(LN.H(7346));

            // Only the bit inside the resolved byte is touched. The other seven bits of that byte
            // are preserved.
            var resolver = new TA(buffer.Length, position);
            BasicTypeEx.InsertBits(ref buffer[resolver.E], set1or0, resolver.H, resolver.H);
        }


        public static byte SelectBit(byte[] byteArray, int bitoffset)
        {
            TA offsetResolver = new TA(byteArray.Length, bitoffset);
            return (byte)((byteArray[offsetResolver.E] & BasicTypeEx.BitMask8(offsetResolver.H)) >> offsetResolver.H);
        }

        public static byte HighNibble(byte bits)
        {
            return (byte)(bits >> 4);
        }

        public static byte LowNibble(byte bits)
        {
            return (byte)(bits & 0xf);
        }


        /// <summary> Returns the bits from ofsS down to ofsE of val, shifted down to bit 0 </summary>
        public static byte ExtractBits(byte val, int ofsS, int ofsE)
        {
            if (ofsS == 7 && ofsE == 0)
                return val;

            BasicTypeEx.CheckByteRange(ofsS, ofsE);
            // Example: val 0xB4, bits 5..2 gives 0xB4 >> 2 = 0x2D, kept to 4 bits = 0xD.
            return BasicTypeEx.KeepLowBits((byte)(val >> ofsE), ofsS - ofsE + 1);
        }

        /// <summary> Returns the smallest number of bytes (1, 2, 4 or 8) that holds the unsigned value </summary>
        public static int UnsignedByteSize(ulong ui64value)
        {
            UInt64[] sizes = { 1, 2, 4 };

            foreach (var v in sizes)
            {
                if (ui64value <= BasicTypeEx.MaxUnsigned((int)v * 8))
                    return (int)v;
            }

            return 8;
        }

        public static int BytesForBits(int length)
        {
            // Example: 9 bits need 2 bytes.
            return (int)Math.Ceiling(length / 8.0); ;
        }

        /// <summary> Returns the smallest number of bytes (1, 2, 4 or 8) that holds the signed value </summary>
        public static int SignedByteSize(long ui64value)
        {
            long[] sizes = { 1, 2, 4 };

            foreach (var v in sizes)
            {
                // Both bounds are tested, so negative values report the size that holds them.
                if (ui64value <= BasicTypeEx.MaxSigned((int)v * 8) && ui64value >= BasicTypeEx.MinSigned((int)v * 8))
                    return (int)v;
            }

            return 8;

        }

        /// <summary> Breaks a request for some i2c bytes up into smaller packets fitting within the aligned device</summary>
        /// <param name="alignment"> 4/2/1, etc </param> 
        /// <param name="addrOffset"> The start address </param>
        /// <param name="dataLen"> Number of bytes </param> 
        /// <returns> A list of packets to send. Returns 1 packet if everything fits, >1 if multiple requests</returns>
        public static List<AlignedPacket> SplitAligned(int alignment, uint addrOffset, int dataLen)
        {
            // Splits an access into packets that never cross an alignment boundary. Example:
            // alignment 4, address 6, length 7 gives packets (6, offset 0, 2 bytes), (8, offset 2,
            // 4 bytes), (12, offset 6, 1 byte). A zero dataLen still returns one packet with
            // ByteCount 0 at addrOffset.
            var res = new List<AlignedPacket>();

            AlignedPacket p = new AlignedPacket();
            p.Address = addrOffset;
            p.DataOffset = 0;

            for (int i = 0; i < dataLen; i++)  //only loop the dataLen
            {
                // The sum is taken in long and cast back to uint, so an address range running past
                // UInt32.MaxValue wraps to 0, and 0 counts as aligned.
                uint loc = (uint)((long)addrOffset + i);

                // ByteCount > 0 keeps an aligned start address from producing an empty first
                // packet. A new packet is opened only when a boundary is reached after at least
                // one byte has been collected.
                if (loc % alignment == 0 && p.ByteCount > 0)  //go over the alignment
                {
                    res.Add(p);
                    p = new AlignedPacket();
                    p.Address = loc;
                    // The byte at the boundary belongs to the new packet, so its count starts at 1
                    // rather than 0.
                    p.ByteCount = 1;
                    // DataOffset is the index of this packet's first byte in the caller's data
                    // buffer, not an address.
                    p.DataOffset = (int)i;
                }
                else
                {
                    p.ByteCount++;
                }
            }

            //Append the last one to the end of the list
            res.Add(p);

            return res;
        }

        /// <summary> Writes value into the bits from end to start of target </summary>
        private static void InsertBits(ref byte target, byte value, int end, int start)
        {
            // Shifting a byte goes through int and is narrowed back to byte by the compound
            // assignment, so bits above bit 7 are dropped.
            value <<= start;
            byte mask = BasicTypeEx.BitMask8(end, start);
            byte keep = (byte)(value | ~mask);
            // This is the byte version of the 64-bit field replace. Example: target 0xFF, value 0
            // at bit 3 gives mask 0x08, keep 0xF7, result 0xF7. The value must already fit the
            // field width, because bits shifted outside the mask survive in keep.
            target = (byte)((target | mask) & keep);
        }

        private static void CheckByteRange(int end, int start)
        {
            if (end < start)
                throw new Exception(LN.H(5404));

            if (end > 7 || end < 0)
                throw new Exception(LN.H(7379));

            if (start > 7 || start < 0)
                throw new Exception(LN.H(7436));
        }

        private static void CheckRange(int length, int start, int end)
        {
            if (start > end)
                throw new Exception(LN.H(7493));

            if (start < 0 || start >= length)
                throw new Exception(LN.H(7576));

            if (end < 0 || end >= length)
                throw new Exception(LN.H(7641));
        }

        /// <summary> Keeps only the lowest width bits of value </summary>
        private static byte KeepLowBits(byte value, int width)
        {
            // A width of 8 would ask for mask bits 7..8, and BitMask8 rejects that range. The
            // full-byte case is handled earlier in ExtractBits.
            return (byte)(value & ~BasicTypeEx.BitMask8(7, width));
        }

        public class AlignedPacket
        {
            public UInt32 Address;
            public int DataOffset;
            public int ByteCount;

            public override string ToString()
            {
                return TextFunctions.Format(LN.H(7702), Address, DataOffset, ByteCount);
            }

        }

        /// <summary> SetBits under the name the Si535x output feature editor uses. </summary>
        public static T SetFlags<T>(this System.Enum type, T bits, bool set)
        {
            return type.SetBits(bits, set);
        }
    }
}
