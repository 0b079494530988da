using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


using Com.ValmeRix.Timing.Misc;
using System.Text.RegularExpressions;
using System.Security.Cryptography;

namespace A
{
    /// <summary>Read and write of .bix binary image files</summary>
    public class Binary_File : ICloneable
    {
        /// <summary>Starting_Address and Ending_Address are storage locations of the first byte and last byte. Length is a count, such that Starting_Address is number zero byte in the Data array, and Ending_Address is the last byte. If Data contains 3 array bytes, where index 0 is stored at Starting_Address, then index 1 is stored at Starting_Address + 1, index 2 is stored at Starting_Address + 2, and Ending_Address = Starting_Address + Length - 1.</summary>
        [Serializable]
        public class Block : IComparable<Block>, ICloneable
        {
            /// <summary>Address of Data[0]</summary>
            public uint Starting_Address;

            /// <summary>A block has a explicitly defined maximum length. The value of a Data byte may be null (unknown).</summary>
            public byte?[] Data;

            public Block() { }

            public Block(uint starting_address, byte[] data) : this(starting_address, data, (uint)data.Length) { }

            public Block(uint starting_address, byte[] data, uint num_data)
            {
                // num_data may be smaller than the source, so only a prefix is copied; the new
                // Data array never shares storage with the caller's array.
                if (num_data > data.Length) throw new ArgumentException("Block num_data = " + num_data.ToString() + ", but the input byte array only contains " + data.Length.ToString() + " bytes");
                this.Starting_Address = starting_address;
                this.Data = new byte?[num_data];
                for (int i = 0; i < num_data; ++i)
                {
                    this.Data[i] = data[i];
                }
            }

            public Block(uint starting_address, byte?[] data, uint num_data)
            {
                if (num_data > data.Length) throw new ArgumentException("Block num_data = " + num_data.ToString() + ", but the input byte array only contains " + data.Length.ToString() + " bytes");
                this.Starting_Address = starting_address;
                this.Data = new byte?[num_data];
                for (int i = 0; i < num_data; ++i)
                {
                    this.Data[i] = data[i];
                }
            }

            /// <summary>
            /// Copies Data into a new array rather than sharing it, so later writes to either block
            /// do not affect the other.
            /// </summary>
            public Block(Block block) : this(block, block.Length) { }

            public Block(Block block, int num_data) : this(block.Starting_Address, block.Data, (uint)num_data) { }



            /// <summary>
            /// Both ends are inclusive, so 0x100 to 0x10F gives 16 bytes. An ending_address below
            /// starting_address wraps in uint arithmetic and asks for a huge array.
            /// </summary>
            public Block(uint starting_address, uint ending_address, byte fill_byte)
            {
                Starting_Address = starting_address;
                Data = new byte?[ending_address - starting_address + 1];
                for (int i = 0; i < Data.Length; ++i)
                {
                    Data[i] = fill_byte;
                }
            }


            public uint Ending_Address
            {
                get
                {
                    // An empty Data array gives Starting_Address - 1, which wraps to uint.MaxValue
                    // when Starting_Address is 0; callers should expect at least one byte in a
                    // block.
                    return Starting_Address + (uint)Length - 1;
                }
            }

            public bool Is_All_Nulls
            {
                get
                {
                    return Data.All(x => !x.HasValue);
                }
            }

            public byte? this[uint i]
            {
                get
                {
                    return Data[i];
                }
                set
                {
                    Data[i] = value;
                }
            }

            public byte? this[int i]
            {
                get
                {
                    return Data[i];
                }
                set
                {
                    Data[i] = value;
                }
            }

            /// <summary>The number of entries in the Data array. The ending address in this block is Starting_Address + Length - 1.</summary>
            public int Length
            {
                get { return Data.Length; }
            }

            /// <summary>Returns the data value at the requested address. If the address is outside the block storage range, then invalid is returned.</summary>
            public byte? Get_Byte(uint address)
            {
                if (address >= Starting_Address && address <= Ending_Address)
                {
                    // The subtraction is safe here because the range test above guarantees address
                    // >= Starting_Address, so the index is 0 to Length - 1.
                    return Data[address - Starting_Address];
                }
                else
                {
                    return null;
                }
            }

            public byte? Get_Byte(int address)
            {
                // A negative int reinterprets as a large uint, which falls outside any block below
                // 0x80000000 and yields null instead of throwing.
                return Get_Byte((uint)address);
            }

            /// <summary>
            /// Indexes are positions in Data, not addresses; a range running past Length throws
            /// IndexOutOfRangeException instead of returning null.
            /// </summary>
            public byte?[] Get_NNReadN_At_Index(int start_index, int num)
            {
                byte?[] return_value = new byte?[num];
                for (int i = 0; i < num; ++i)
                {
                    return_value[i] = this[i + start_index];
                }
                return return_value;
            }

            public byte[] Get_BytesReadN_At_Index(int start_index, int num, byte empty_byte)
            {
                byte[] return_value = new byte[num];
                for (int i = 0; i < num; ++i)
                {
                    return_value[i] = this[i + start_index].GetValueOrDefault(empty_byte);
                }
                return return_value;
            }

            public byte?[] Get_NNReadN(uint start_address, int num)
            {
                byte?[] return_value = new byte?[num];
                for (int i = 0; i < num; ++i)
                {
                    // Positions outside the block read as null, so the window may extend past
                    // either end of the block.
                    return_value[i] = Get_Byte((uint)(start_address + i));
                }
                return return_value;
            }

            public byte[] Get_BytesReadN(uint start_address, int num, byte empty_byte)
            {
                byte[] return_value = new byte[num];
                for (int i = 0; i < num; ++i)
                {
                    return_value[i] = Get_Byte((uint)(start_address + i)).GetValueOrDefault(empty_byte);
                }
                return return_value;
            }

            /// <summary>Read all of the data from start_address to ending_address, including addresses which are null or do not exist in this block.</summary>
            /// <param name="start_address">First address to return.</param>
            /// <param name="ending_address">Last address to return, inclusive.</param>
            /// <returns>byte? array with address ranging from start_address to ending_address. Block does not need to contain ending_address, and null values will be returned where the data does not exist in the block.</returns>
            public byte?[] Get_NNReadRange(uint start_address, uint ending_address)
            {
                // Inclusive range: 0x10 to 0x13 reads 4 bytes. An ending_address below
                // start_address wraps and gives a negative or huge count.
                return Get_NNReadN(start_address, (int)(ending_address - start_address) + 1);
            }

            /// <summary>Read all of the data from start_address to ending_address, with empty_byte used where the data is null or does not exist in this block.</summary>
            /// <param name="start_address">First address to return.</param>
            /// <param name="ending_address">Last address to return, inclusive.</param>
            /// <returns>byte array with address ranging from start_address to ending_address. Block does not need to contain ending_address, and empty_byte will be used for all addresses which do not exists in the block.</returns>
            public byte[] Get_BytesReadRange(uint start_address, uint ending_address, byte empty_byte)
            {
                return Get_BytesReadN(start_address, (int)(ending_address - start_address) + 1, empty_byte);
            }

            /// <summary>Write a value to the specified address. The specified address must already hold a value in this block.</summary>
            public void Set_Byte(uint address, byte value)
            {
                // Writing is refused when the stored value is null as well as when the address is
                // outside the block, so set bytes can only be changed, never filled in.
                if (Get_Byte(address) == null) throw new GeneralException("This address is not specified in the file: {0}.", address);
                Data[address - Starting_Address] = value;
            }


            /// <summary>Change the address that data is stored by adding delta. The present contents data is unaffected. So a Starting_Address = 0, Length = 16 can be changed to Starting_Address = 2048, Length = 16.</summary>
            public void Shift(long delta)
            {
                // The check is done in long so a negative delta larger than Starting_Address is
                // caught before the cast back to uint would wrap. Overflow past uint.MaxValue is
                // not checked.
                if ((long)Starting_Address + delta < 0) throw new GeneralException("{0} cannot be subtracted from Starting_Address of {1}. This operation is not supported because it would cause numeric underflow.", delta, Starting_Address);
                Starting_Address = (uint)(Starting_Address + delta);
            }

            /// <summary>Used by Sort for sorting this list of blocks by the starting address.</summary>
            public int CompareTo(Block other)
            {
                return Starting_Address.CompareTo(other.Starting_Address);
            }

            /// <summary>Sum the byte values of this block, counting each empty address as empty_value.</summary>
            public ulong Sum_Bytes(byte empty_value)
            {
                ulong sum = 0;
                // Each block contributes Length bytes, so a null counts as empty_value; for
                // example 3 bytes 0x01, null, 0x02 with empty_value 0xFF sum to 0x102.
                foreach (byte? this_byte in Data) sum += this_byte.GetValueOrDefault(empty_value);
                return sum;
            }

            /// <summary>Convert this block to a string containing hexadecimal data.</summary>
            public override string ToString()
            {
                return "{0} {1}".F(Starting_Address, Data.To_Hex());
            }

            /// <summary>Convert the Block.Data structure into a convenient List of addresses and data</summary>
            public List<Addr_Data> Get_AddressesData(Empty_Fill empty_fill)
            {
                List<Addr_Data> return_value = new List<Addr_Data>();
                for (int i = 0; i < Length; ++i)
                {
                    byte? value = this[i];
                    uint current_address = (uint)(Starting_Address + i);
                    if (value == null)
                    {
                        switch (empty_fill)
                        {
                            default: throw new Exception("Unexpected empty fill option.");
                            // Disregard drops the null address from the list, so the result may
                            // have gaps and fewer entries than Length.
                            case Empty_Fill.Disregard: continue;
                            case Empty_Fill.Exception: throw new GeneralException("Programming error. IBlock was supposed to only contain present values, but it contains empty addresses. This address has no value: {0}.", current_address);
                            case Empty_Fill.FillWithZeros: value = 0x00; break;
                            case Empty_Fill.FillWithOnes: value = 0xFF; break;
                        }
                    }
                    return_value.Add(new Addr_Data(current_address, value.Value));
                }
                return return_value;
            }

            object ICloneable.Clone()
            {
                return Clone();
            }
            public Block Clone()
            {
                // Data is copied into its own array, so the clone can be written without changing
                // this block.
                Block return_value = new Block
                {
                    Starting_Address = this.Starting_Address,
                    Data = (byte?[])this.Data.Clone()
                };
                return return_value;
            }
        }

        /// <summary>The entire file is a collection of structures.</summary>
        public readonly List<Block> Block_List = new List<Block>();

        public string Description;

        /// <summary>Empty list. Create blocks to add.</summary>
        public Binary_File() { }

        /// <summary>Add the specified blocks to this file.</summary>
        public Binary_File(IEnumerable<Block> blocks)
        {
            Block_List.AddRange(blocks);
            // Sort also throws if any two of the added blocks overlap.
            Sort();
        }

        /// <summary>Creates a new file and imports from filename. File format is auto detected.</summary>
        public Binary_File(String filename) { Import(filename, null, null); }

        /// <summary>Creates a new file and imports from filename. File format is auto detected if left null, otherwise it must match the file's contents.</summary>
        public Binary_File(Format? forced_file_format, String filename)
        {
            Import(filename, forced_file_format, null);
        }

        /// <summary>Creates a new file and imports from filename.</summary>
        public Binary_File(Line_Converter import_converter, String filename)
        {
            Import(filename, null, import_converter);
        }

        /// <summary>If exisiting, returns the format that the file was read with, otherwise returns null.</summary>
        public Format? Format_If_Read { get; private set; }

        /// <summary>Starting address of the first block.</summary>
        public uint First_Address
        {
            // Assumes at least one block and that Block_List is sorted; an empty list throws.
            get { return Block_List[0].Starting_Address; }
        }

        /// <summary>Ending address of the last block.</summary>
        public uint Last_Address
        {
            // This is the last block in list order, which is the highest address only after Sort.
            get { return Block_List.Last().Ending_Address; }
        }

        /// <summary>Number of bytes stored in all of the blocks.</summary>
        public int Count_Bytes
        {
            get { return Block_List.Sum(x => x.Length); }
        }

        /// <summary>Convert a format name into a member of the Format enum.</summary>
        static public Format Format_From_String(String filename)
        {
            // The three names are matched in any letter case before falling back to the enum
            // parse, which may give different rules for Cosmac and HexDump.
            if (filename.ToLower() == "srecord") return Format.SRecord;
            if (filename.ToLower() == "intelhex") return Format.IntelHex;
            if (filename.ToLower() == "binary") return Format.Binary;
            try
            {
                return Util.Parse<Format>(false, filename);
            }
            catch
            {
                throw new GeneralException("Unrecognized format name: {0}.", filename);
            }
        }

        /// <summary>Convert a member of the Format enum into a string.</summary>
        static public string To_String(Format format)
        {
            switch (format)
            {
                default: throw new GeneralException("Format is not recognized: {0}.", format);
                case Format.IntelHex: return "IntelHex";
                case Format.SRecord: return "SRecord";
                case Format.Binary: return "Binary";
                case Format.Cosmac: return "Cosmac";
                case Format.HexDump: return "HexDump";
            }
        }

        /// <summary> Calculate the file format, from filename, based on the file's extension. </summary>
        static public Format File_Format_From_Extension(String filename)
        {
            // Only the period is removed, so "image.srecord" maps to SRecord. An extension that
            // names no format throws.
            return Format_From_String(Path.GetExtension(filename).Replace(FCode.Period, ""));
        }

        /// <summary>Add a block from starting_address to ending_address, filled with fill_value.</summary>
        public void Add_Data(uint starting_address, uint ending_address, byte fill_value)
        {
            Block block = new Block(starting_address, ending_address, fill_value);
            // The Add_Data overloads append without sorting or overlap checks; call Sort before
            // relying on order or First_Address and Last_Address.
            Block_List.Add(block);
        }

        /// <summary>Add a block holding data, starting at starting_address.</summary>
        public void Add_Data(uint starting_address, byte[] data)
        {
            Block block = new Block(starting_address, data);
            Block_List.Add(block);
        }

        /// <summary>Add a block holding the first num_data bytes of data, starting at starting_address.</summary>
        public void Add_Data(uint starting_address, byte[] data, uint num_data)
        {
            Block block = new Block(starting_address, data, num_data);
            Block_List.Add(block);
        }

        /// <summary>Add a block holding the hex text data, starting at starting_address.</summary>
        public void Add_Data(uint starting_address, string hex_data)
        {
            Add_Data(starting_address, hex_data.Get_BPHex_Bytes(false, false));
        }

        /// <summary>Add all blocks of the specified files to this file.</summary>
        public void Add_Data(params Binary_File[] files)
        {
            foreach (Binary_File file in files)
            {
                // The blocks themselves are shared, not cloned, so later changes through either
                // file show in both.
                Block_List.AddRange(file.Block_List);
            }
        }

        /// <summary>Call this method to make sure that the order is sorted by starting_address.</summary>
        public void Sort()
        {
            Block_List.Sort();
            // Starts at -1 so a first block at address 0 passes the overlap test.
            long starting_address = -1;
            foreach (Block block in Block_List)
            {
                // After sorting, each block must start after the previous block's last byte;
                // adjacent blocks, such as one ending at 0x0F and the next starting at 0x10, are
                // allowed.
                if (block.Starting_Address <= starting_address) throw new GeneralException("Blocks may not overlap in the file. The error occurs at address {0}.", starting_address);
                // Computed in long, so a block ending at uint.MaxValue does not wrap.
                starting_address = block.Starting_Address + block.Length - 1;
            }
        }

        /// <summary>Exports the BIX data to one of several formats.</summary>
        public void Export(Format format, String filename)
        {
            // Make sure we have at least one entry.
            if (Block_List.Count == 0) throw new Exception("There must be at least 1 block in the file");

            // Sort the binary images based on the the starting address.
            Sort();

            // Create a hex file, then call the imagefile tool to
            // export it into the appropriate format.
            String tempfile1 = Path.GetTempFileName();
            String tempfile2 = "";
            try
            {
                // Write a temporary hex file.
                MessageList sb = new MessageList();
                foreach (Block block in Block_List)
                {
                    // ulong loop variable keeps i from wrapping when a block ends near
                    // uint.MaxValue.
                    for (ulong i = block.Starting_Address; i <= block.Ending_Address; i += 16)
                    {
                        ulong j = i + 16;
                        if (j > block.Ending_Address)
                        {
                            // j is clamped to the block end; otherwise the range reads past the
                            // block and pads with 255.
                            j = block.Ending_Address;
                        }
                        // The range i to i+16 is inclusive, so full lines hold 17 bytes and the
                        // next line repeats the byte at i+16. Null bytes are written as 0xFF.
                        byte[] b = block.Get_BytesReadRange((uint)i, (uint)j, 255);

                        sb.Append("@{0:X6} {1}", i, HexFormat.Compact.To_Hex(b));
                    }
                }
                tempfile2 = Path.GetTempFileName();
                StreamWriter sw = File.CreateText(tempfile2);
                for (int i = 0; i < sb.Length; ++i)
                {
                    // The hex text is written in the layout that ImageFile.Convert reads as
                    // Cosmac: a leading 0 on the first line, and a comma after every line except
                    // the last.
                    if (i == 0) sw.Write("0");

                    sw.Write((sb[i]));

                    if (i != (sb.Length - 1)) sw.Write(",");
                    sw.WriteLine();
                }
                sw.Close();

                try
                {
                    // Convert the temporary hex file to the desired format.
                    // The result will be placed in tempfile1.
                    ImageFile.Convert(Binary_File.Format.Cosmac, tempfile2, format, tempfile1);
                    // Checks that the converter produced output before the destination file is
                    // replaced.
                    if (!File.Exists(tempfile1) || new FileInfo(tempfile1).Length == 0) throw new GeneralException("Creation of temporary file failed.");

                    // The old destination is removed first because File.Move fails if the target
                    // exists.
                    FileX.Delete_File(filename, false);
                    // Copy the temporary result file to the final destination.
                    File.Move(tempfile1, filename);
                }
                finally
                {
                    // Runs after a successful move too; by then tempfile1 no longer exists, so the
                    // delete is called with its second argument set to true.
                    FileX.Delete_File(tempfile1, true);
                }
            }
            catch (Exception ex)
            {
                throw new GeneralException(ex, "Unable to export blocks to filename {0}.", filename);
            }
            finally
            {
                // tempfile2 stays empty if an error happens before it is created, so this delete
                // must tolerate an empty or missing name.
                FileX.Delete_File(tempfile2, true);
            }
        }

        /// <summary>Exports the BIX data to hex file.</summary>
        public void Export(string export_format_name, String filename)
        {
            Export(Format_From_String(export_format_name), filename);
        }

        /// <summary>A string containing the entire file contents in nice format.</summary>
        public override string ToString()
        {
            return To_String_As(ToStr.Full);
        }

        /// <summary>Convert all of the blocks to hex text and get as a string. If the text is to be written to a file, then you can just use the Export method instead.</summary>
        public string To_String_As(Format format)
        {
            // Export removes the destination before moving its result there, so using the empty
            // file from GetTempFileName as the target is fine.
            String tempfile1 = Path.GetTempFileName();
            try
            {
                Export(format, tempfile1);
                return File.ReadAllText(tempfile1);
            }
            finally
            {
                FileX.Delete_File(tempfile1, true);
            }
        }

        /// <summary> A string containing a pretty print of the block list. </summary>
        public string To_String_As(ToStr format)
        {
            if (Block_List.Count == 0) return "There are no blocks in this file." + Environment.NewLine;
            MString Result = new MString();

            int maximum_digits;
            string minimum_digits_format_sb;

            {
                // Calculate the maximum number of maximum_digits required to write
                // the address of the last item in this block list.
                uint address = Block_List.Last().Ending_Address;
                // The width of the highest address sets the padding for every address, so 0x1FFFF
                // gives five hex digits for all lines.
                maximum_digits = address.ToString("X").Length;
                minimum_digits_format_sb = "{0:X" + maximum_digits.ToString() + "}";
            }

            switch (format)
            {
                default: throw new Exception("Unexpected format.");

                case ToStr.Full:
                    foreach (Block block in Block_List)
                    {
                        // Arguments {1} and {2} are passed but only {0} and {3} appear in the
                        // format, and {3} gets a preformatted string.
                        Result.AddF(minimum_digits_format_sb + FCode.Blank + FCode.Blank + FCode.OB + "{3:P1}" + FCode.CB, block.Starting_Address, block.Data.To_Hex(), block.Length, ((double)block.Length).Format_Number("N0"));
                    }
                    break;

                case ToStr.Data:
                    foreach (Block block in Block_List)
                    {
                        for (int j = 0; j < block.Length; j++)
                        {
                            // Null bytes format as empty text, leaving the data column blank.
                            Result.AddF(minimum_digits_format_sb + FCode.Blank + FCode.Blank + "{1:X2}", block.Starting_Address + j, block.Data[j]);
                        }
                    }
                    break;

                case ToStr.Summary:
                    Result.AddF("Lowest Address: " + minimum_digits_format_sb, First_Address);
                    Result.AddF("Highest Address:" + minimum_digits_format_sb, Last_Address);
                    Result.AddF("Bytes in File: {0}", Count_Bytes);
                    break;

                case ToStr.HexDump:
                    {
                        string tempfile1 = Path.GetTempFileName();
                        try
                        {
                            Export(Format.HexDump, tempfile1);
                            return File.ReadAllText(tempfile1);
                        }
                        finally
                        {
                            FileX.Delete_File(tempfile1, true);
                        }
                    }
            }
            return Result.ToString();
        }

        /// <summary>Converts all of the blocks into a list of addresses and data.</summary>
        public List<Addr_Data> Get_Addresses_Data(Empty_Fill empty_fill, Block_Order order_by = Block_Order.InOrder)
        {
            List<Addr_Data> addresses_data = new List<Addr_Data>();

            // Gather the data from the blocks.
            foreach (Block block in Get_Ordered_Blocks(order_by)) addresses_data.AddRange(block.Get_AddressesData(empty_fill));
            return addresses_data;
        }



        /// <summary>Get a byte at a specific flash memory address. Returns null if the Image file doesn't specify the value at the address.</summary>
        public byte? Get_Byte(uint address)
        {
            foreach (Block data in Block_List)
            {
                byte? value = data.Get_Byte(address);
                // Returns the first block in list order that holds a value; a null in one block
                // does not hide a value at the same address in a later block.
                if (value != null) return value;
            }
            return null;
        }

        /// <summary>Is the byte at the specified address defined in this file.</summary>
        public bool Is_Address_Defined(uint address)
        {
            return Get_Byte(address) != null;
        }

        /// <summary>
        /// Read N bytes from addresses. It is the equivalent of: for i in [0, length-1], output[i] = Read_Byte(starting_address + i)
        /// </summary>
        public byte[] Get_BytesReadN(uint starting_address, int length, byte? empty_value)
        {
            // length must be at least 1; zero makes the ending address one below the start, which
            // is refused in Get_BytesReadRange, or wraps when starting_address is 0.
            return Get_BytesReadRange(starting_address, (uint)(starting_address + length - 1), empty_value);
        }

        /// <summary>
        /// Read N bytes from addresses. It is the equivalent of: for i in [0, ending_address-starting_address], output[i] = Read_Byte(starting_address + i)
        /// </summary>
        public byte[] Get_BytesReadRange(uint starting_address, uint ending_address, byte? empty_value)
        {
            if (ending_address < starting_address) throw new Exception("Ending_Address must be >= Starting_Address");
            // The output array is indexed by int, so ranges above int.MaxValue bytes cannot be
            // read.
            byte[] output = new byte[(int)(ending_address - starting_address) + 1];
            int j = 0;
            // ulong loop variable lets ending_address = uint.MaxValue finish without wrapping
            // forever.
            for (ulong address = starting_address; address <= ending_address; ++address)
            {
                uint address_as_int = (uint)address;
                byte? value = Get_Byte(address_as_int);
                if (value == null)
                {
                    // A null empty_value makes every gap an error instead of a fill.
                    if (empty_value == null) throw new GeneralException("This address is not specified in the file: {0}.", address_as_int);
                    value = empty_value;
                }
                output[j++] = value.Value;
            }
            return output;
        }
        
        /// <summary>Sum the byte values of all blocks, counting each empty address inside a block as empty_address.</summary>
        public ulong Sum_Bytes(byte empty_address)
        {
            ulong sum = 0;
            foreach (Block data in Block_List)
            {
                // Only addresses inside blocks count; addresses between blocks add nothing.
                sum += data.Sum_Bytes(empty_address);
            }
            return sum;
        }

        /// <summary>Sum the byte values from the start to end address, inclusive. If some of the address locations do not have an allocation storage location, they do not contribute to the sum.</summary>
        public ulong Sum_Bytes(uint start_address, uint end_address)
        {
            ulong sum = 0;
            // Each address is looked up across all blocks, so the cost grows with range length
            // times block count.
            for (ulong i = start_address; i <= end_address; ++i)
            {
                byte? value = Get_Byte((uint)i);
                if (value != null) sum += (ulong)value;
            }
            return sum;
        }

        /// <summary>Returns the 16 byte MD5 of the addresses and bytes in the file, excluding those addresses which are unused.</summary>
        public byte[] Get_MD5Hash()
        {
            List<byte> bytes = new List<byte>();
            foreach (Block data in Block_List)
            {
                uint address = data.Starting_Address;
                // The loop visits every byte of the block, from Starting_Address through
                // Ending_Address.
                while (address - data.Starting_Address < (uint)data.Length)
                {
                    byte? this_byte = data.Get_Byte(address);
                    if (this_byte != null)
                    {
                        // Each byte is hashed with its 4-byte address in machine byte order, so
                        // identical data at different addresses gives a different hash.
                        bytes.AddRange(BitConverter.GetBytes(address));
                        bytes.Add(this_byte.Value);
                    }
                    address++;
                }
            }
            MD5CryptoServiceProvider my_provider = new MD5CryptoServiceProvider();
            byte[] md5 = my_provider.ComputeHash(bytes.ToArray());
            return md5;
        }

        /// <summary>
        /// Set a byte in the file to the specified value. An exception is thrown if the address is not present
        /// in the file.
        /// </summary>
        public void Set_Byte(uint addr, byte b)
        {
            foreach (Block flashrange in Block_List)
            {
                if (flashrange.Get_Byte(addr) != null)
                {
                    flashrange.Set_Byte(addr, b);
                    return;
                }
            }
            throw new GeneralException("This address is not specified in the file: {0}.", addr);
        }

        public void Shift(long delta)
        {
            // Blocks are shifted one by one; if one throws, the earlier blocks stay shifted.
            foreach (Block block in Block_List) block.Shift(delta);
        }

        /// <summary>Make a duplicate copy of this BIX file. Any modifications to source or to destination will not affect each other.</summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>Make a duplicate copy of this BIX file. Any modifications to source or to destination will not affect each other.</summary>
        public Binary_File Clone()
        {
            Binary_File return_value = new Binary_File();
            foreach (Block block in Block_List)
            {
                return_value.Block_List.Add(block.Clone());
            }
            // Sort both orders the copy and throws if the source had overlapping blocks.
            return_value.Sort();

            return_value.Description = this.Description;
            return_value.Format_If_Read = this.Format_If_Read;
            return return_value;
        }

        /// <summary> Converts one specific type of text line into addresses and data. </summary>
        public abstract class Line_Converter
        {
            public abstract void Convert_String_To_Text_Preserving_Address_HEAP(String line, int line_count, Addresses_Data addresses_data_output);
        }

        /// <summary> Read Cosmac Hex files. </summary>
        public class Cosmac_Converter : Line_Converter
        {
            /// <summary>
            /// True when the previous line matched Zero_Line_Pattern; the next line must then carry
            /// its own address, otherwise it continues from the last address written.
            /// </summary>
            bool clipped_last_newline = true;
            public override void Convert_String_To_Text_Preserving_Address_HEAP(String line, int line_count, Addresses_Data addresses_data_output)
            {
                // Special case for the first line of the file.
                if (line_count == 1)
                {
                    // Check for regular hex format line.
                    Match each_line = System.Text.RegularExpressions.Regex.Match(line, Address_Data_Line_Pattern);
                    if (each_line.Success)
                    {
                        addresses_data_output.Set_Byte(each_line.Result("$address"), each_line.Result("$data"));
                        return;
                    }
                    // Check for special case of 0x00 on byte 1 of each file, for some reason.  Store & ignore future occurrences of this byte.
                    else if (System.Text.RegularExpressions.Regex.IsMatch(line, Zero_Line_Pattern))
                    {
                        // A first line matching Zero_Line_Pattern is skipped, and the line after
                        // it is read as an address line.
                        clipped_last_newline = true;
                        return;
                    }
                    else
                    {
                        throw new Exception("Invalid file format.");
                    }
                }

                else if (clipped_last_newline)
                {
                    Match each_line = System.Text.RegularExpressions.Regex.Match(line, Address_Data_Line_Pattern);
                    if (!each_line.Success) throw new Exception("Invalid file format.");
                    addresses_data_output.Set_Byte(each_line.Result("$address"), each_line.Result("$data"));
                }

                else
                {
                    Match each_line = System.Text.RegularExpressions.Regex.Match(line, Data_Line_Pattern);

                    if (!each_line.Success) throw new Exception("Invalid file format.");
                    // Data is placed at Start_Address, which Addresses_Data leaves just past the
                    // last byte written, so these lines continue the previous run.
                    addresses_data_output.Set_Byte(each_line.Result("$0"));
                }

                // Check for special case of 0x00 on byte 1 of each file, for some reason.  Store & ignore future occurrences of this byte.
                clipped_last_newline = System.Text.RegularExpressions.Regex.IsMatch(line, Zero_Line_Pattern);
            }
        }


        /// <summary> Result of comparing the bytes of two files. </summary>
        public class Compare_Result
        {
            public bool Is_Equal { get; internal set; }
            public int Num_Matches { get; internal set; }
            public int Num_Match_Address_But_Not_Data { get; internal set; }
            public int Num_Address_Mismatch { get; internal set; }
            public Binary_File Data1 { get; internal set; }
            public Binary_File Data2 { get; internal set; }
            public readonly MessageList error_log = new MessageList();   // Do not output errors to the event log because not all programs that compare files even use the event log.
            public readonly List<Compare_Line> result = new List<Compare_Line>();
            public uint Low_Address { get; internal set; }
            public uint High_Address { get; internal set; }

            /// <summary> Holds 1 line of comparison output</summary>
            public class Compare_Line
            {
                public uint Address { get; internal set; }      // In case something went wrong, this records the address where it hapened.
                public byte? Byte1 { get; internal set; }  // If == null then the data is not provided for this address.
                public byte? Byte2 { get; internal set; }
                public string Summary { get; internal set; } // A one line description of what happened when comparing the 2 bytes.

                public override string ToString()
                {
                    return Summary;
                }
            }
        }

        /// <summary>Fills in this file with the Data from the supplied file.</summary>
        private void Import(string filename, Format? read_format, Line_Converter converter)
        {
            if (!File.Exists(filename)) throw new GeneralException("Input file does not exist: {0}", filename);
            // A forced format and a converter cannot both be given; with neither, the format is
            // detected below.
            if (read_format != null && converter != null) throw new Exception("File read format must be either specified or unspecified, but may not be both");

            if (read_format == null && converter == null)
            {
                if (filename.ToLower().EndsWith(".nbin"))
                {
                    read_format = Format.Binary;
                }
                else
                {
                    StreamReader sr = null;
                    try
                    {
                        sr = File.OpenText(filename);
                        string line;
                        line = sr.ReadLine();
                        if (line == null) throw new GeneralException("Input file empty, or first line is null: {0}", filename);
                        // Detection looks only at the first line: any line starting with S counts
                        // as SRecord, and an Intel line needs an even byte count after the colon.
                        if (line.StartsWith("S"))
                        {
                            read_format = Format.SRecord;
                        }
                        else if (System.Text.RegularExpressions.Regex.IsMatch(line, Intel_Hex_Line_Pattern))
                        {
                            read_format = Format.IntelHex;
                        }
                        else
                        {
                            throw new GeneralException("File format not recognized.");
                        }
                    }
                    catch (Exception ex)
                    {
                        // The message text is kept, but the original exception is not attached as
                        // the inner exception.
                        throw new GeneralException("Unable to read file \"{0}\". {1}", filename, ex.Message);
                    }
                    finally
                    {
                        if (sr != null) sr.Close();
                    }
                }
            }

            // Set before reading, so it is null whenever a converter was supplied.
            Format_If_Read = read_format;

            StreamReader tr = null;
            try
            {
                // For some file formats we need to convert them to Cosmac then to bix.
                String actual_filename = filename;

                // Forced Conversion
                bool convert_file_load = false;
                if (read_format != null)
                {
                    switch (read_format.Value)
                    {
                        case Format.Cosmac:
                            // Read directly.
                            converter = new Binary_File.Cosmac_Converter();
                            break;

                        // Every format except Cosmac is first converted by ImageFile.Convert into
                        // a Cosmac temporary file, which is then read with the same converter.
                        default:
                            converter = new Binary_File.Cosmac_Converter();
                            convert_file_load = true;
                            break;
                    }
                }
                if (convert_file_load)
                {
                    actual_filename = Path.GetTempFileName();
                    ImageFile.Convert(read_format.Value, filename, Binary_File.Format.Cosmac, actual_filename);
                    // An empty converter output is treated as a failure instead of importing
                    // nothing.
                    if (new FileInfo(actual_filename).Length == 0) throw new Exception("File conversion error.");
                }

                tr = File.OpenText(actual_filename);
                Addresses_Data addresses_data = new Addresses_Data();
                int line_count = 0;
                while (true)
                {
                    string line = tr.ReadLine();
                    try
                    {
                        if (line == null) break;
                        ++line_count;
                        converter.Convert_String_To_Text_Preserving_Address_HEAP(line, line_count, addresses_data);
                    }
                    catch (Exception ex1)
                    {
                        throw new GeneralException("At line {0} in file {1}, unable to decode line: {2}. Text of the file at that line is: {3}.", line_count, actual_filename, Util.Get_Exception_Message(ex1), line);
                    }
                }

                if (addresses_data.Data.Count == 0) throw new Exception("The input file was imported successfully, but there were no hex instructions in the file.");
                // Add_To builds blocks only from addresses that hold data; Sort after this
                // confirms they do not overlap.
                addresses_data.Add_To(this);
            }
            catch (Exception ex)
            {
                throw new GeneralException(ex, "Unable to read file \"{0}\".", filename);
            }
            finally
            {
                if (tr != null)
                {
                    tr.Close();
                    tr.Dispose();
                }
            }

            Sort();
        }

        /// <summary>Returns the blocks either as stored or ordered by starting address.</summary>
        private IEnumerable<Block> Get_Ordered_Blocks(Block_Order order_by)
        {
            if (order_by == Block_Order.InOrder) return Block_List;
            return Block_List.OrderBy(x => x.Starting_Address);
        }

        /// <summary>Holds the addresses and data read from a file.</summary>
        public class Addresses_Data
        {
            public long End_Address = 0;
            public long Start_Address = 0;
            /// <summary>
            /// Starts at long.MaxValue so the first address written becomes the minimum.
            /// </summary>
            public long Starting_Sort_Target_Address = long.MaxValue;
            public Dictionary<long, byte> Data = new Dictionary<long, byte>();

            public void Set_Byte(string data_string)
            {
                Set_Byte(Start_Address.ToString("X"), data_string);
            }

            public void Set_Byte(string address_string, string data_string)
            {
                long address = address_string.To_Integer_Parse();
                byte[] data = data_string.Get_BPHex_Bytes(false, false);

                // Extend the begin, current end addresses.
                if (address < Starting_Sort_Target_Address) Starting_Sort_Target_Address = address;
                // Start_Address moves to one past the data just written, so a following data-only
                // line continues from there.
                Start_Address = address + data.Length;
                long new_end_addresss = Start_Address - 1;
                if (new_end_addresss > End_Address) End_Address = new_end_addresss;

                for (int i = 0; i < data.Length; ++i)
                {
                    // A repeated address overwrites the earlier byte, so the last value in the
                    // file wins.
                    Data[address + i] = data[i];
                }
            }

            public void Add_To(Binary_File target_file)
            {
                long address = Starting_Sort_Target_Address;
                // Walks from the lowest to the highest address written, turning each run of
                // consecutive addresses into one block; gaps end a block. For bytes at 0x10 to
                // 0x12 and 0x20, two blocks result.
                while (address <= End_Address)
                {
                    if (!Data.ContainsKey(address)) ++address;
                    else
                    {
                        long look = address;
                        int len = 0;
                        while (look <= End_Address && Data.ContainsKey(look))
                        {
                            ++len;
                            ++look;
                        }
                        byte[] data = new byte[len];
                        for (int i = 0; i < len; ++i)
                        {
                            data[i] = Data[address + i];
                        }
                        // The cast to uint truncates addresses above uint.MaxValue.
                        target_file.Add_Data((uint)address, data);
                        address += len;
                    }
                }
            }
        }

        /// <summary>Order in which the blocks are visited.</summary>
        public enum Block_Order
        {
            AddressAscending = 0,
            InOrder = 1
        }

        /// <summary>How to handle addresses inside a block that hold no value.</summary>
        public enum Empty_Fill
        {
            Disregard = 0,
            FillWithOnes = 1,
            FillWithZeros = 2,
            Exception = 3
        }

        [Serializable] public enum Format { IntelHex, SRecord, Binary, HexDump, Cosmac }
        public enum ToStr { Full = 0, Data = 1, HexDump = 2, Summary = 3 }

        private const string Intel_Hex_Line_Pattern = "^:[0-9a-fA-F][02468ACEace][0-9a-fA-F]+$";
        private const string Address_Data_Line_Pattern = "\"?(?<address>[0-9a-fA-F]{6,12}) (?<data>[0-9a-fA-F]{1,})\"";
        private const string Zero_Line_Pattern = "\"?" + "0[xX]([0-9A-Fa-f][0-9A-Fa-f])" + "[^] \\r\\n]*" + "\"?";
        private const string Data_Line_Pattern = "\"?([0-9a-fA-F]+) \"?((?:[0-9a-fA-F]{2}[^0-9a-fA-F]?)+)(?: #[^0-9a-fA-F]*)?\"?,?";
    }
}
