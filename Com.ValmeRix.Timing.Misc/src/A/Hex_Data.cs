using System;
using System.IO;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Core;
using System.Text.RegularExpressions;
using System.Linq;
using System.Security.Cryptography;
using Com.ValmeRix.Timing.Misc;

namespace A
{
    public class Hex_Data : ICloneable
    {
        [System.Serializable]
        public class Block : IComparable<Block>, ICloneable
        {
            public uint Starting_Address;
            public byte?[] Data;
            /// <summary>
            /// Address of the last data in this block.
            /// Inclusive data of the address range for this block.
            /// </summary>
            public uint Ending_Address
            {
                // Computed through a wider type so a block at address 0 with length 1 gives 0.
                // With length 0 the result is Starting_Address - 1, wrapped to uint.
                get
                {
                    ulong A = this.Starting_Address;
                    int Len = this.Length;
                    return (uint)((long)A + Len - 1);
                }
            }
            /// <summary>
            /// Return true if all nulls.
            /// </summary>
            public bool Is_All_Nulls
            {
                get
                {
                    return Data.All(x => x == null);
                }
            }

            public Block()
            { }

            public Block(uint starting_address, byte[] data)
                : this(starting_address, data, (uint)data.Length)
            { }
            /// <param name="count">number of bytes to take</param>
            public Block(uint starting_address, byte[] data, uint count)
            {
                if (count > data.Length)
                    throw new ArgumentException("Count " + count.ToString() + " is larger than array of size " + data.Length.ToString());
                this.Starting_Address = starting_address;
                this.Data = new byte?[count];
                for (int j = 0; j < count; j++)
                    this.Data[j] = data[j];
            }

            public Block(uint starting_address, byte?[] data, uint count)
            {
                if (count > data.Length)
                    throw new ArgumentException("Count " + count.ToString() + " is larger than array of size " + data.Length.ToString());
                this.Starting_Address = starting_address;
                this.Data = new byte?[count];
                for (int j = 0; j < count; j++)
                    this.Data[j] = data[j];
            }

            public Block(Block B) : this(B, B.Length) { }

            public Block(Block B, int Length) : this(B.Starting_Address, B.Data, (uint) Length) { }


            public Block(uint starting_address, uint ending_address, byte init_val)
            {
                this.Starting_Address = starting_address;
                this.Data = new byte?[ending_address - starting_address + 1];
                for (int j = 0; j < this.Data.Length; j++)
                    this.Data[j] = init_val;
            }

            /// <summary>
            /// Data at index i within the block.
            /// </summary>
            /// <param name="i"></param>
            public byte? this[uint i]
            {
                get
                {
                    return this.Data[(int)i];
                }
                set
                {
                    this.Data[(int)i] = value;
                }
            }

            /// <summary>
            /// Data at index i within the block.
            /// </summary>
            /// <param name="i"></param>
            public byte? this[int i]
            {
                get
                {
                    return this.Data[i];
                }
                set
                {
                    this.Data[i] = value;
                }
            }

            public int Length
            {
                get
                {
                    return Data.Length;
                }
            }

            /// <summary>
            /// Return null if E not within bounds.
            /// </summary>
            public byte? Get(uint E)
            {
                // Ending_Address is inclusive. For an empty block at 0 the end wraps to
                // 0xFFFFFFFF, and reading any address then indexes out of range.
                if (E < Starting_Address || E > Ending_Address)
                    return null;
                return Data[(int)(E - Starting_Address)];
            }

            /// <summary>
            /// Return null if E not within bounds.
            /// </summary>
            public byte? Get(int E)
            {
                return this.Get((uint)E);
            }

            /// <summary>
            /// Return array of length H where null field in ones not specified in the block.
            /// </summary>
            public byte?[] Get(int E, int H)
            {
                byte?[] ret = new byte?[H];
                for (int j = 0; j < H; j++)
                    ret[j] = this[j + E];
                return ret;
            }

            /// <summary>
            /// Return array of length H where element 0 holds the data at index E of the block.
            /// Use the Fill value where the data is null.
            /// </summary>
            public byte[] Get(int E, int H, byte Fill)
            {
                byte[] ret = new byte[H];
                for (int j = 0; j < H; j++)
                    ret[j] = this[j + E] ?? Fill;
                return ret;
            }

            /// <summary>
            /// Return array of length H where null field in ones not specified in the block.
            /// </summary>
            public byte?[] Get(uint starting_address, int H)
            {
                byte?[] ret = new byte?[H];
                for (int j = 0; j < H; j++)
                    ret[j] = Get((uint)(starting_address + j));
                return ret;
            }

            /// <summary>
            /// Return array of length H where element 0 holds the data at starting_address.
            /// Use the Fill value if outside of Data range.
            /// </summary>
            public byte[] Get(uint starting_address, int H, byte Fill)
            {
                byte[] ret = new byte[H];
                for (int j = 0; j < H; j++)
                    ret[j] = Get((uint)(starting_address + j)) ?? Fill;
                return ret;
            }

            /// <summary>
            /// Return array of length K where null field in ones not specified in the block.
            /// </summary>
            public byte?[] Get(uint starting_address, uint ending_address)
            {
                return Get(starting_address, (int)(ending_address - starting_address + 1));
            }
            /// <summary>
            /// Return array where element 0 holds the data at starting_address.
            /// </summary>
            public byte[] Get(uint starting_address, uint ending_address, byte Fill)
            {
                return Get(starting_address, (int)(ending_address - starting_address + 1), Fill);
            }

            /// <summary>
            /// Assign the value to an address within the block that already holds data.
            /// </summary>
            public void Set(uint E, byte val)
            {
                // Only an address that already holds a non-null byte may be written. The block is
                // never grown or filled here.
                if (!(Get(E) is byte X))
                    throw new IO("Address 0x{0:X4} not found or null.", E);
                Data[(int)(E - Starting_Address)] = val;
            }

            /// <summary>
            /// Shift address block up or down by the specified amoun (i.e. positive integer increases address, negative decreases address)
            /// </summary>
            /// <param name="E"></param>
            public void Shift(long E)
            {
                // The new address is checked in long, so a downward shift below zero is caught
                // before the cast back to uint would wrap.
                if ((long)Starting_Address + E < 0)
                    throw new IO("Shifting by {0} causes address {1} to be negative!", E, Starting_Address);
                this.Starting_Address = (uint)(this.Starting_Address + E);
            }

            public int CompareTo(Block other)
            {
                return this.Starting_Address.CompareTo(other.Starting_Address);
            }

            /// <summary>
            /// The plain sum of all bytes, with nulls counted as Filler. Example: {0x01, null,
            /// 0x02} with Filler 0xFF gives 0x102.
            /// </summary>
            public ulong Get_Checksum(byte Filler)
            {
                ulong ret = 0;
                foreach (byte? D in Data)
                    ret += D ?? Filler;
                return ret;
            }

            public override string ToString()
            {
                return TextFunctions.Format("Address = 0x%08X, (%d) bytes of data is %s", Starting_Address, BasicTypeEx.ToHexString(Data));
            }

            /// <summary>
            /// Each byte becomes an address/value pair. A null byte is dropped, rejected, or
            /// replaced by 0x00 (Zero) or 0xFF (One), according to null_action.
            /// </summary>
            public List<RegisterData> To_List(Hex_Data.Null_Action null_action)
            {
                List<RegisterData> ret = new List<RegisterData>();
                for (int j = 0; j < this.Length; j++)
                {
                    byte? done = Data[j];
                    // Starting_Address plus the index. For example, the byte at index 3 of a block
                    // at 0x100 maps to address 0x103.
                    uint address = Convert.ToUInt32((uint) Starting_Address + j);
                    if (done == null)
                    {
                        switch (null_action)
                        {
                            case Null_Action.Remove:
                                continue;
                            case Null_Action.Error:
                                throw new IO("Address {0:X4} contains a null value that is not allowed to be null.", address);
                            case Null_Action.Zero:
                                done = 0;
                                break;
                            case Null_Action.One:
                                done = 0xFF;
                                break;
                            default:
                                throw new Exception("Unsupported null action.");
                        }
                    }
                    ret.Add(new RegisterData(address, (byte)done));
                }

                return ret;
            }

            object ICloneable.Clone()
            {
                return Clone();
            }

            public Block Clone()
            {
                // The byte array is copied, so editing the clone's data leaves the original
                // untouched.
                return new Block()
                {
                    Starting_Address = this.Starting_Address,
                    Data = (byte?[])this.Data.Clone()
                };
            }
        }

        /// <summary>
        /// The data blocks.
        /// </summary>
        public readonly List<Block> Data = new List<Block>();
        /// <summary>
        /// In Read(), this is the file format read, if any.  Null on data creation.
        /// </summary>
        private Format? format_if_read = null;
        public string Tag = null;
        public Hex_Data()
        {

        }

        public Hex_Data(IEnumerable<Block> blocks)
        {
            this.Data.AddRange(blocks);
            Sort();
        }
        /// <summary>
        /// Read in an IHex, SRecord or Cosmac file.
        /// </summary>
        /// <param name="Format"></param>
        /// <param name="Path"></param>
        public Hex_Data(Format? Format, string Path)
        {
            this.Read(Path, Format, null);
        }

        public Hex_Data(string Path)
        {
            this.Read(Path, null, null);
        }

        public Hex_Data(Parser parser, string Path)
        {
            this.Read(Path, null, parser);
        }

        public static Format To_Format(string format)
        {
            if (format.ToLower() == "srecord")
                return Format.SRecord;
            if (format.ToLower() == "intelhex")
                return Format.IntelHex;
            if (format.ToLower() == "binary")
                return Format.Binary;
            try
            {
                return QB.XH<Format>(false, format);
            }
            catch
            {
                throw new IO("Unknown file format specification for inut data: \"{0}\"", format);
            }
        }

        public static string To_Format_String(Format value)
        {
            switch (value)
            {
                case Format.IntelHex: return "intelhex";
                case Format.SRecord: return "srecord";
                case Format.Binary: return "binary";
                case Format.Cosmac: return "cosmac";
                case Format.HexDump: return "hexdump";
                default:
                    throw new IO("Unsupported format specification {0}", value);
            }
        }
        
        public static Format To_Format_From_File_Extension(string Path)
        {
            return Hex_Data.To_Format(System.IO.Path.GetExtension(Path).Replace(".", ""));
        }

        /// <summary>
        /// Read the data from the specified file.
        /// </summary>
        /// <param name="Path"></param>
        /// <param name="format"></param>
        /// <param name="parser"></param>
        private void Read(string Path, Format? format, Parser parser)
        {
            if (!System.IO.File.Exists(Path))
                throw new IO("File {0} does not exist", Path);
            // Format and parser are mutually exclusive. One selects conversion, the other is used
            // directly.
            if (format != null && parser != null)
                throw new Exception("Both format and parser are non null! - use one or the other.");

            // With neither a format nor a parser, the format is guessed: a .bin extension means
            // binary, and otherwise only the first line is inspected. A first line starting with S
            // is taken as S-Record, and ':' followed by ten hex digits as Intel HEX. Anything else
            // fails, so Cosmac and hex-dump files must be given an explicit format or parser.
            if (format == null && parser == null)
            {
                if (Path.ToLower().EndsWith(".bin"))
                    format = Format.Binary;
                else
                {
                    StreamReader probe = null;
                    try
                    {
                        probe = System.IO.File.OpenText(Path);
                        string first = probe.ReadLine();
                        if (first == null)
                            throw new IO("File {0} had zero lines", Path);
                        if (first.StartsWith("S"))
                            format = Format.SRecord;
                        else if (Regex.IsMatch(first, @"^:[0-9A-Fa-f]{10}"))
                            format = Format.IntelHex;
                        else
                            throw new IO("File is not S19 or HEX");
                    }
                    catch (Exception ex)
                    {
                        throw new IO("Failed while guessing file type of \"{0}\" due to {1}.", Path, ex.Message);
                    }
                    finally
                    {
                        if(probe != null)
                            probe.Close();
                    }
                }
            }

            // This is recorded before parsing. When a caller supplies a parser, it holds null.
            this.Format_If_Read = format;

            StreamReader reader = null;
            try
            {
                string source = Path;
                bool Needs_Converting = false;
                // Every explicit format gets the COSMAC parser. Any format other than Cosmac is
                // first converted to a Cosmac temp file, so the parser only ever sees Cosmac text.
                if (format != null)
                {
                    switch (format)
                    {
                        case Format.Cosmac:
                            parser = new COSMAC_Parser();
                            break;
                        default:
                            parser = new COSMAC_Parser();
                            Needs_Converting = true;
                            break;
                    }
                }
                if (Needs_Converting)
                {
                    source = System.IO.Path.GetTempFileName();

                    ST.H(format.Value, Path, Format.Cosmac, source);

                    // An empty conversion result is rejected here, before parsing, so the failure
                    // points at the source file type rather than at a parse error.
                    if (new FileInfo(source).Length == 0)
                        throw new Exception("Conversion succeeded but the result has zero length.  This is likely a source file type issue.");
                }
                reader = System.IO.File.OpenText(source);

                Block_Builder builder = new Block_Builder();
                int line_number = 0;

                for (; ;)
                {
                    // A null line is the end of file. It breaks out inside the try, so the line
                    // counter only counts real lines.
                    string line = reader.ReadLine() as string;
                    try
                    {
                        if (line == null)
                            break;
                        line_number++;
                        parser.Parse(line, line_number, builder);
                    }
                    catch (Exception ex)
                    {
                        throw new IO("Failed to parse line {0} of \"{1}\"\nError was: {2}\nLine was: \"{3}\"", line_number, source, QB.YX(ex), line);
                    }
                }

                // A file that parses without error but stores no bytes is still rejected.
                if (builder.Data.Count == 0)
                    throw new Exception("Parsing did not produce any data.");
                builder.Finish(this);
            }
            catch (Exception ex)
            {
                throw new IO(ex, "Failed while reading \"{0}\"", Path);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }
            }
            // Sorting after reading also rejects overlapping blocks produced by the builder.
            this.Sort();
        }

        /// <summary>
        /// Return the blocks, sorted over address unless the raw order is requested.
        /// </summary>
        private IEnumerable<Block> Get_Sorted_Blocks(Block_Order order)
        {
            if (order == Block_Order.Raw_And_Unsorted)
                return Data;
            return Data.OrderBy(x => x.Starting_Address);
        }

        private enum Missing_Action
        {
            Error,
            Use_Pad
        }
        public System.Collections.Generic.List<Com.ValmeRix.Timing.Misc.RegisterData> Get_Register_Data_List(Null_Action null_action, Block_Order order = Block_Order.Raw_And_Unsorted)
        {
            List<RegisterData> ret = new List<RegisterData>();
            foreach (Block B in Get_Sorted_Blocks(order))
            {
                ret.AddRange(B.To_List(null_action));
            }
            return ret;
        }

        /// <summary>
        /// Get the value at a particular address, or return null if not specified in hex file
        /// </summary>
        /// <param name="Address"></param>
        public byte? Get(uint Address)
        {
            for (int j = 0; j < Data.Count; j++)
            {
                byte? ret = Data[j].Get(Address);
                if (ret != null)
                    return ret;
            }
            return null;
        }

        /// <summary>
        /// Return true if address exists in File
        /// </summary>
        /// <param name="Address"></param>
        public bool Exists(uint Address)
        {
            return Get(Address) != null;
        }

        /// <summary>
        /// Get the specified number of bytes.  Missing bytes are replaced by Pad;
        /// an exception is thrown if one is missing and Pad is null.
        /// </summary>
        /// <param name="Starting_Address"></param>
        /// <param name="Count"></param>
        public byte[] Get(uint Starting_Address, int Count, byte? Pad)
        {
            return Get(Starting_Address, Starting_Address + (uint)(Count - 1), Pad);
        }

        /// <summary>
        /// Pad is the value returned for null values.  If Pad is null and a location of the specified
        /// address range is missing, then an excpetion occurs.
        /// </summary>
        /// <param name="Address1"></param>
        /// <param name="Address2"></param>
        /// <param name="Pad"></param>
        public byte[] Get(uint Address1, uint Address2, byte? Pad)
        {
            if (Address2 < Address1)
                throw new Exception("Address2 < Address1!  BAD");
            byte[] ret = new byte[Address2 - Address1 + 1];
            int j = 0;
            for (ulong k = Address1; k <= Address2; k++)
            {
                uint kk = Convert.ToUInt32(k);
                byte? V = this.Get(kk);
                if (V == null)
                {
                    if (Pad == null)
                        throw new IO("Address 0x{0:X4} not found or null.", kk);
                    V = Pad;
                }
                ret[j++] = (byte)V;
            }
            return ret;
        }

        /// <summary>
        /// Scans across all addresses (multiple blocks) in the hex file and aggregates the number specified.
        /// </summary>
        /// <param name="Filler">All nulls in the file are replaced with this value.  Use 0 for a null pad value.</param>
        public ulong Get_Checksum(byte Filler)
        {
            ulong ret = 0;
            foreach (Block B in this.Data)
            {
                var BB = B;
                ret += BB.Get_Checksum(Filler);
            }
            return ret;
        }
        /// <summary>
        /// Sums the data in the specified address range; null addresses are skipped.
        /// </summary>
        /// <param name="Address1"></param>
        /// <param name="Address2"></param>
        public ulong Get_Checksum(uint Address1, uint Address2)
        {
            ulong ret = 0;
            for (ulong k = Address1; k <= Address2; k++)
            {
                uint kk = Convert.ToUInt32(k);
                byte? V = this.Get(kk);
                if (V != null)
                    ret += (byte)V;
            }
            return ret;
        }

        /// <summary>
        /// Get an MD5 checksum on the data!
        /// </summary>
        public byte[] Get_MD5_Checksum()
        {
            List<byte> L = new List<byte>();
            foreach (Block B in Data)
            {
                // Each present byte, up to and including Ending_Address, contributes its 4-byte
                // address (BitConverter, machine byte order) followed by the value, so the same
                // bytes at different addresses hash differently.
                for (ulong k = B.Starting_Address; k <= B.Ending_Address; k++)
                {
                    var value = B.Get((uint)k);
                    if (value != null)
                    {
                        L.AddRange(BitConverter.GetBytes((uint)k));
                        L.Add((Byte)value);
                    }
                }
            }
            System.Security.Cryptography.MD5CryptoServiceProvider x = new System.Security.Cryptography.MD5CryptoServiceProvider();
            return x.ComputeHash(L.ToArray());
        }

        /// <summary>
        /// Modify the byte at address for the data within the file;
        /// simply hunt down the address and assign the value.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Value"></param>
        public void Set(uint Address, byte Value)
        {
            for (int j = 0; j < Data.Count; j++)
            {
                var X = Data[j];
                if (X.Get(Address) == null)
                    continue;
                X.Set(Address, Value);
                return;
            }
            throw new IO("Address 0x{0:X4} not found or null.", Address);
        }

        public void Shift(long shift_by)
        {
            foreach (Block B in Data)
                B.Shift(shift_by);
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Sort runs on the copy, so cloning an object with overlapping blocks throws.
        /// </summary>
        public Hex_Data Clone()
        {
            Hex_Data ret = new Hex_Data();
            foreach (Block B in this.Data)
                ret.Data.Add(B.Clone());
            ret.Sort();
            ret.Tag = this.Tag;
            ret.Format_If_Read = this.Format_If_Read;

            return ret;
        }

        /// <summary>
        /// Number of Hex bytes in file.
        /// </summary>
        public int Count
        {
            get
            {
                return this.Data.Sum(x => x.Length);
            }
        }

        /// <summary>
        /// Address of the first data in the lowest block
        /// </summary>
        public uint Starting_Address
        {
            // This is the lowest address only when the list is sorted. It throws on empty data.
            get
            {
                return this.Data[0].Starting_Address;
            }
        }


        /// <summary>
        /// Address of the last data in the highest block.
        /// Inclusive data.
        /// </summary>
        public uint Ending_Address
        {
            // This is the highest address only when the list is sorted, and Add does not sort.
            get
            {
                var X = this.Data.Last();
                return (uint)(X.Starting_Address + X.Length - 1);
            }
        }


        public Format? Format_If_Read { get => format_if_read; private set => format_if_read = value; }

        /// <summary>
        /// Add an IHEX file type of "block" (Data will be equal to the length string)
        /// </summary>
        /// <param name="starting_address"></param>
        /// <param name="data"></param>
        public void Add(uint starting_address, byte[] data)
        {
            var B = new Hex_Data.Block(starting_address, data);
            Data.Add(B);
        }

        public void Add(uint starting_address, byte[] data, uint count)
        {
            var B = new Hex_Data.Block(starting_address, data, count);
            Data.Add(B);
        }

        /// <summary>
        /// Add a block given as a hex byte string.
        /// </summary>
        /// <param name="starting_address"></param>
        /// <param name="data"></param>
        public void Add(uint starting_address, string data)
        {
            this.Add(starting_address, BasicTypeEx.HexStringToBytes(data, false, false));
        }

        public void Add(uint starting_address, uint ending_address, byte value)
        {
            var B = new Hex_Data.Block(starting_address, ending_address, value);
            Data.Add(B);
        }

        /// <summary>
        /// Add the other hex files
        /// </summary>
        /// <param name="other"></param>
        public void Add(params Hex_Data[] other)
        {
            foreach (Hex_Data o in other)
                this.Data.AddRange(o.Data);
        }

        /// <summary>
        /// Sort the blocks.
        /// </summary>
        public void Sort()
        {
            // Orders the blocks by starting address (Block.CompareTo), then rejects any block that
            // starts at or before the end of the previous one. so_far starts at -1 so a block at
            // address 0 is accepted. Example: 0x00..0x0F followed by a block at 0x0F throws.
            this.Data.Sort();

            long so_far = -1;

            foreach (Hex_Data.Block B in this.Data)
            {
                if (B.Starting_Address <= so_far)
                    throw new IO("Address detected twice in data.  Problem began at address 0x{0:X}", so_far);
                // Computed in long, so a block ending at 0xFFFFFFFF does not wrap.
                so_far = B.Starting_Address + B.Length - 1;
            }
        }

        /// <summary>
        /// Save the data to a file of the specified format.
        /// </summary>
        /// <param name="file_save_format"></param>
        /// <param name="file_path"></param>
        public void Save_To_File_CosmacOnly(Format file_save_format, string file_path)
        {
            if (Data.Count == 0)
                throw new Exception("No data in the ZQ object");
            Sort();
            string temp_file = System.IO.Path.GetTempFileName();
            string temp_file_cosmac = "";
            try
            {
                UZ Cosmac_Lines = new UZ();
                foreach (Block B in this.Data)
                {
                    // Break up the block into 0x10 length quantities.
                    ulong Start_Address = B.Starting_Address;
                    // Start and End are ulong, so the step past the last line of a block ending at
                    // 0xFFFFFFFF cannot wrap and loop forever.
                    while (Start_Address <= B.Ending_Address)
                    {
                        ulong End_Address = Start_Address + 0x10 - 1;
                        if (End_Address > B.Ending_Address)
                            End_Address = B.Ending_Address;

                        byte[] Bytes = B.Get((uint)Start_Address, (uint)End_Address, 0xFF);
                        Cosmac_Lines.JX("{0:X04} DATA = {1}", Start_Address, BasicTypeEx.ToHexString(HexFormat.Compact, Bytes));
                        Start_Address += 0x10;
                    }
                }

                temp_file_cosmac = System.IO.Path.GetTempFileName();

                var X = System.IO.File.CreateText(temp_file_cosmac);

                // A DATA header comes first, and a comma ends every line but the last. This
                // matches what COSMAC_Parser reads back.
                for (int i = 0; i < Cosmac_Lines.Length; i++)
                {
                    if (i == 0)
                        X.Write("DATA\r\n");
                    X.Write(Cosmac_Lines[i]);
                    if (i != Cosmac_Lines.Length - 1)
                        X.Write(",");
                    X.WriteLine();
                }
                X.Close();

                try
                {
                    ST.H(Format.Cosmac, temp_file_cosmac, file_save_format, temp_file);
                    if (!System.IO.File.Exists(temp_file))
                        throw new IO("File output did not exist.");
                    // The target is deleted first because File.Move fails if the destination
                    // exists.
                    FileTools.J(file_path, false);
                    System.IO.File.Move(temp_file, file_path);
                }
                finally
                {
                    // In some cases this will be done during the try.
                    FileTools.J(temp_file, true);
                }
            }
            catch (Exception O)
            {
                throw new IO(O, "Failed to save data to {0}", file_path);
            }
            finally
            {
                FileTools.J(temp_file_cosmac, true);
            }
        }

        public void Save_To_File_CosmacOnly(string format, string file_path)
        {
            Save_To_File_CosmacOnly(To_Format(format), file_path);
        }

        /// <summary>
        /// Display the data in Intel block format.
        /// </summary>
        public override string ToString()
        {
            return this.To_String(Hex_Data.Display_Type.Intel_Block_Format);
        }

        public string To_String(Hex_Data.Format format_desired_to_be_in_file)
        {
            string temp = System.IO.Path.GetTempFileName();
            try
            {
                this.Save_To_File_CosmacOnly(format_desired_to_be_in_file, temp);
                return System.IO.File.ReadAllText(temp);
            }
            finally
            {
                FileTools.J(temp, true);
            }
        }

        public string To_String(Display_Type display_type)
        {
            if (this.Data.Count == 0)
                return "<EMPTY>" + Environment.NewLine;
            OV lines = new OV();

            // First pass - figure out the alighment
            uint highest = this.Data.Last().Ending_Address;
            // Every address is printed with the hex width of the highest end address.
            int alignment = highest.ToString("X").Length;
            string format_sig = "{0:X" + alignment.ToString() + "}: ";

            switch (display_type)
            {
                case Hex_Data.Display_Type.Intel_Block_Format:

                    foreach (Block B in this.Data)
                    {
                        lines.J(format_sig + "Data Bytes = {1}, Length = {2} ({3} bytes)", B.Starting_Address, BasicTypeEx.ToHexString(B.Data), B.Length, TextFunctions.Pluralize(B.Length, "Byte"));
                    }
                    break;
                case Hex_Data.Display_Type.Intel_Byte_Format:
                    foreach (Block B in this.Data)
                    {
                        for (int j = 0; j < B.Length; j++)
                        {
                            lines.J(format_sig + "Data Byte = {1:X2}", B.Starting_Address + j, B.Data[j]);
                        }
                    }
                    break;
                case Hex_Data.Display_Type.Summary_Format_Version_1:
                    lines.J("StartAddr = " + format_sig, this.Starting_Address);
                    lines.J("EndAddr   = " + format_sig, this.Ending_Address);
                    lines.J("\"Length\"  = {0}", this.Count);
                    break;
                case Hex_Data.Display_Type.Dump_Of_Data:
                    string temp = System.IO.Path.GetTempFileName();
                    try
                    {
                        this.Save_To_File_CosmacOnly(Format.HexDump, temp);
                        return System.IO.File.ReadAllText(temp);
                    }
                    finally
                    {
                        FileTools.J(temp, true);
                    }
                default:
                    throw new Exception("Unsupported type");
            }
            return lines.ToString();// basically a concatenation
        }


        /// <summary>
        /// The numeric values do not follow declaration meaning: One replaces a null with 0xFF,
        /// Zero with 0x00.
        /// </summary>
        public enum Null_Action
        {
            Remove = 0,
            One = 1,
            Zero = 2,
            Error = 3
        }

        public enum Block_Order
        {
            Sorted,
            Raw_And_Unsorted
        }

        // Summary:
        //     Specifies the format of the hexadecimal file records
        [System.Serializable]
        public enum Format
        {
            IntelHex = 0,
            SRecord = 1,
            Binary = 2,
            HexDump = 3,
            Cosmac,
        }

        public enum Display_Type
        {
            Intel_Block_Format = 0,
            Intel_Byte_Format = 1, // One line per address, regardless if contiguous
            Dump_Of_Data = 2,
            Summary_Format_Version_1 = 3
        }

        public abstract class Parser
        {
            public abstract void Parse(string line, int line_number, Block_Builder builder);
        }

        public class COSMAC_Parser : Parser
        {
            bool has_address = true;

            public COSMAC_Parser()
            { }

            public override void Parse(string line, int line_number, Block_Builder B)
            {
                if (line_number == 1)
                {
                    // Only line 1 may be a header. A line that matches neither the header text nor
                    // DATA rejects the whole file.
                    Match match = Regex.Match(line, "Cosmac datafile loaded at (.{2}.{2}) increment");
                    if (match.Success)
                    {
                        // The header holds the load address and no data, so it only sets where the
                        // next store goes.
                        B.Next = (long)BasicTypeEx.ParseUInt64(match.Result("$1"));
                    }
                    else if (Regex.IsMatch(line, "DATA"))
                        has_address = true;
                    else
                        throw new Exception("This type of Cosmac parsing doesn't know this header.");
                }
                else
                {
                    if (has_address)
                    {
                        // Data lines with an address have four characters, a colon and whitespace,
                        // then the bytes, and must end with a comma. A final line without a
                        // trailing comma does not match and throws.
                        Match match = Regex.Match(line, "(.{4}):\\s(.*),");
                        if (!match.Success)
                            throw new Exception("This type of Cosmac parsing doesn't know this header.");
                        B.Store(match.Result("$1"), match.Result("$2"));
                    }
                    else
                    {
                        Match match = Regex.Match(line, "(.*),");
                        if (!match.Success)
                            throw new Exception("This type of Cosmac parsing doesn't know this header.");
                        B.Store(match.Result("$1"));
                    }
                    // Whether the next line carries its own address depends on this line
                    // containing DATA. The header check on line 1 is therefore used only for the
                    // first data line.
                    has_address = Regex.IsMatch(line, "DATA");
                }
            }
        }



        public class Compare_Result
        {
            /// <summary>
            /// True if the data in each file is equal.
            /// </summary>
            bool is_equal;
            int num_matches;
            int num_match_address_but_not_data;
            int num_address_mismatch;
            Hex_Data data1;
            Hex_Data data2;

            public readonly UZ Report = new UZ();
            uint low_address;
            uint high_address;

            public readonly List<Difference> Differences = new List<Difference>();

            public bool Is_Equal { get => is_equal; internal set => is_equal = value; }
            public int Num_Matches { get => num_matches; internal set => num_matches = value; }
            public int Num_Match_Address_But_Not_Data { get => num_match_address_but_not_data; internal set => num_match_address_but_not_data = value; }
            public int Num_Address_Mismatch { get => num_address_mismatch; internal set => num_address_mismatch = value; }
            public Hex_Data Data1 { get => data1; internal set => data1 = value; }
            public Hex_Data Data2 { get => data2; internal set => data2 = value; }
            public uint Low_Address { get => low_address; internal set => low_address = value; }
            public uint High_Address { get => high_address; internal set => high_address = value; }

            public class Difference
            {
                uint address;
                byte? byte1;
                byte? byte2;
                string summary;

                public uint Address { get => address; internal set => address = value; }
                public byte? Byte1 { get => byte1; internal set => byte1 = value; }
                public byte? Byte2 { get => byte2; internal set => byte2 = value; }
                public string Summary { get => summary; internal set => summary = value; }

                public override string ToString()
                {
                    return Summary;
                }
            }
        }


        public class Block_Builder
        {
            /// <summary>
            /// highest address.
            /// </summary>
            public long Highest;

            /// <summary>
            /// Next address to store.
            /// </summary>
            public long Next;

            /// <summary>
            /// lowest address.
            /// </summary>
            public long Lowest = long.MaxValue;

            public Dictionary<long, byte> Data = new Dictionary<long, byte>();

            /// <summary>
            /// Stores the data at the address following the previous store. The address is
            /// formatted as hex, so it is read back through the same hex path as an explicit
            /// address.
            /// </summary>
            public void Store(string data)
            {
                Store(Next.ToString("X"), data);
            }

            /// <summary>
            /// Records bytes at the given address and widens the Lowest/Highest bounds. A byte
            /// stored twice at the same address keeps the later value. Next is left just past this
            /// run, so a following address-less line continues from there.
            /// </summary>
            public void Store(string address, string data)
            {
                long start = (long)BasicTypeEx.ParseUInt64(address);
                byte[] bytes = BasicTypeEx.HexStringToBytes(data, false, false);

                if (start < Lowest)
                    Lowest = start;

                Next = start + bytes.Length;
                long last = Next - 1;
                if (last > Highest)
                    Highest = last;

                for (int j = 0; j < bytes.Length; j++)
                    Data[start + j] = bytes[j];
            }

            /// <summary>
            /// Turns the sparse address map into blocks of contiguous addresses, lowest first.
            /// Example: bytes at 0x10..0x12 and 0x20 give two blocks, 0x10 with length 3 and 0x20
            /// with length 1. If nothing was stored, Lowest stays at long.MaxValue, the loop never
            /// runs and no block is added.
            /// </summary>
            public void Finish(Hex_Data hex)
            {
                long k = Lowest;
                while (k <= Highest)
                {
                    if (Data.ContainsKey(k) == false)
                    {
                        k++;
                        continue;
                    }
                    long kk = k;
                    int l = 0;
                    // Extends the run while each following address holds a byte. The run ends at
                    // the first gap or at Highest.
                    while ((kk <= Highest) && (Data.ContainsKey(kk)))
                    {
                        l++;
                        kk++;
                    }

                    byte[] bytes = new byte[l];
                    for (int m = 0; m < l; m++)
                        bytes[m] = Data[k + m];
                    hex.Add((uint)k, bytes);

                    // Jumps past the run just emitted. The address after it is known to be a gap,
                    // or beyond Highest.
                    k += l;
                }
            }
        }
    }

}
