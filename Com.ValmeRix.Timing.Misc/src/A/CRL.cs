/*
 * Wraps a stream so that data written to or read from it is DES-encrypted or decrypted, optionally
 * with Deflate compression layered on top, and adds small helpers used around that: frequency
 * range lists, register-write step lists with table and script output, progress events, a text
 * writer, an external hex-file converter and a temp-file cleaner. In FileCrypter, `Initialize`
 * builds the chain: base stream, then CryptoStream, then an optional DeflateStream. Callers go
 * through `DataStream`, and must call `Close` afterwards so the chain is flushed and closed in the
 * right order. The other classes stand alone and share no state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.ComponentModel;
using Com.ValmeRix.Timing.Misc;

namespace A
{
    /// <summary>
    /// Handles the encryption and decryption of data streams.
    /// </summary>
    public class FileCrypter : IDisposable
    {
        /// <summary>
        /// Set once by `Initialize` and read by `Close` and `Dispose` to choose the order in which
        /// the stream chain is shut down.
        /// </summary>
        private CryptMode mode;
        /// <summary>
        /// The stream handed to the constructor, or opened by it. FileCrypter closes it in `Close`
        /// and `Dispose`, so a caller's stream does not stay open afterwards.
        /// </summary>
        private Stream baseStream;
        /// <summary>
        /// Null unless compression was requested; `UseZip` is derived from this, so no separate
        /// flag is kept.
        /// </summary>
        private DeflateStream zipStream;
        private CryptoStream cryptoStream;

        /// <summary>
        /// Used to specify the cipher mode of an encryptor/decryptor.
        /// </summary>
        public enum CryptMode
        {

            /// <summary>
            /// Encrypts an input stream.
            /// </summary>
            Encrypt,


            /// <summary>
            /// Decrypts an input stream.
            /// </summary>
            Decrypt
        }

        /// <summary>
        /// Creates a new instance of an encryptor/decryptor.
        /// </summary>
        /// <param name="mode">The desired mode.</param>
        /// <param name="key">The password used to generate the encryption key.</param>
        /// <param name="targetFile">The path to the source/destination file.</param>
        /// <param name="useZip">Indicates that the data should also be zipped/unzipped.</param>
        public FileCrypter(CryptMode mode, string key, string targetFile, bool useZip)
        {
            // With a path, the file mode follows the cipher mode: Encrypt creates the file or
            // truncates an existing one, while Decrypt opens an existing file and throws if it is
            // missing.
            Stream stream;
            if (mode == CryptMode.Encrypt)
            {
                stream = new FileStream(targetFile, FileMode.Create, FileAccess.Write);
            }
            else
            {
                stream = new FileStream(targetFile, FileMode.Open, FileAccess.Read);
            }
            Initialize(mode, key, stream, useZip);
        }

        /// <summary>
        /// Creates a new instance of an encryptor/decryptor.
        /// </summary>
        /// <param name="mode">The desired mode.</param>
        /// <param name="key">The password used to generate the encryption key.</param>
        /// <param name="targetFile">An already open stream to be read from/written to depending on the specified mode.</param>
        /// <param name="useZip">Indicates that the data should also be zipped/unzipped.</param>
        public FileCrypter(CryptMode mode, string key, Stream targetFile, bool useZip)
        {
            // The given stream must be writable for Encrypt and readable for Decrypt, because the
            // CryptoStream is built in the matching direction.
            Initialize(mode, key, targetFile, useZip);
        }
        
        /// <summary>
        /// Gets the underlying data stream.
        /// </summary>
        public Stream DataStream
        {
            get
            {
                // When compression is on, callers must use the Deflate layer, so that data passes
                // through compression before encryption, or through decryption before
                // decompression.
                if (UseZip)
                {
                    return zipStream;
                }
                return cryptoStream;
            }
        }

        /// <summary>
        /// Gets the cipher mode of the operator.
        /// </summary>
        public CryptMode Mode
        {
            get
            {
                return mode;
            }
            private set
            {
                mode = value;
            }
        }

        /// <summary>
        /// Whether the encryptor/decryptor will compress the data.
        /// </summary>
        public bool UseZip
        {
            get
            {
                return zipStream != null;
            }
        }

        /// <summary>
        /// Creates a new encryptor.
        /// </summary>
        /// <param name="key">The password used to generate the encryption key.</param>
        /// <param name="targetFile">The path to the encrypted output file.</param>
        /// <param name="useZip">Indicates that the data should also be zipped.</param>
        /// <returns>A new encryptor instance.</returns>
        public static FileCrypter CreateEncryptor(string key, string targetFile, bool useZip)
        {
            return new FileCrypter(CryptMode.Encrypt, key, targetFile, useZip);
        }

        /// <summary>
        /// Creates a new encryptor.
        /// </summary>
        /// <param name="key">The password used to generate the encryption key.</param>
        /// <param name="outputStream">An already open stream that the encrypted data will be written to.</param>
        /// <param name="useZip">Indicates that the data should also be zipped.</param>
        /// <returns>A new encryptor instance.</returns>
        public static FileCrypter CreateEncryptor(string key, Stream outputStream, bool useZip)
        {
            return new FileCrypter(CryptMode.Encrypt, key, outputStream, useZip);
        }

        /// <summary>
        /// Creates a new decryptor.
        /// </summary>
        /// <param name="key">The password used to generate the encryption key.</param>
        /// <param name="targetFile">The path to the encrypted file.</param>
        /// <param name="useZip">Indicates that the data should also be unzipped.</param>
        /// <returns>A new decryptor instance.</returns>
        public static FileCrypter CreateDecryptor(string key, string targetFile, bool useZip)
        {
            return new FileCrypter(CryptMode.Decrypt, key, targetFile, useZip);
        }

        /// <summary>
        /// Creates a new decryptor.
        /// </summary>
        /// <param name="key">The password used to generate the encryption key.</param>
        /// <param name="inputStream">An already open stream that the encrypted data will be read from.</param>
        /// <param name="useZip">Indicates that the data should also be unzipped.</param>
        /// <returns>A new decryptor instance.</returns>
        public static FileCrypter CreateDecryptor(string key, Stream inputStream, bool useZip)
        {
            return new FileCrypter(CryptMode.Decrypt, key, inputStream, useZip);
        }

        /// <summary>
        /// Closes the encryptor/decryptor.
        /// </summary>
        public void Close()
        {
            // When encrypting, the outer layers close first: Deflate writes its last compressed
            // bytes into the CryptoStream, the CryptoStream then writes its final padded block,
            // and only then is the base stream closed. Closing in any other order would lose the
            // tail of the output.
            if (Mode == CryptMode.Encrypt)
            {
                if (UseZip)
                {
                    zipStream.Close();
                }
                cryptoStream.Close();
                baseStream.Close();
            }
            else
            {
                // When decrypting, nothing needs flushing, so the base stream is closed first.
                // Closing the CryptoStream afterwards may raise an exception, so the cases below
                // decide which errors are ignored.
                baseStream.Close();
                try
                {
                    cryptoStream.Close();
                }
                catch (ObjectDisposedException)
                {

                }
                catch (Exception e)
                {
                    // An error from closing the decrypting stream is swallowed only when HRL.VZ
                    // maps it to this exact code. Any other error is rethrown unchanged.
                    if (HRL.VZ(e, "") != -2146893819)
                    {
                        throw;
                    }
                }
                if (UseZip)
                {
                    zipStream.Close();
                }
            }
        }
        public void Dispose()
        {
            if (Mode == CryptMode.Encrypt)
            {
                if (UseZip)
                {
                    zipStream.Dispose();
                }
                cryptoStream.Dispose();
            }
            baseStream.Dispose();
            cryptoStream.Dispose();
            if (UseZip)
            {
                zipStream.Dispose();
            }
        }

        private static Rfc2898DeriveBytes CreateKeyGenerator(SymmetricAlgorithm algorithm, string password)
        {
            // The salt is a fixed constant, so the same password always yields the same key and
            // IV. This is what lets a later decryptor reproduce the encryptor's settings.
            byte[] salt = System.Text.Encoding.ASCII.GetBytes("6515".PadLeft(8, '6'));
             // The password is first padded or cut to the algorithm's key length by FitKeyLength,
             // and only then passed to PBKDF2 (Rfc2898DeriveBytes) as its password input.
             return new Rfc2898DeriveBytes(FitKeyLength(algorithm, password), salt);
        }

        private static DESCryptoServiceProvider CreateAlgorithm(string password)
        {
            DESCryptoServiceProvider algorithm = new DESCryptoServiceProvider();

            Rfc2898DeriveBytes keyGenerator = CreateKeyGenerator(algorithm, password);

            // For DES, KeySize and BlockSize are both 64 bits, so the first 8 derived bytes become
            // the key and the next 8 become the IV. Both values come from one generator, so the
            // order of these two calls matters.
            algorithm.Key = keyGenerator.GetBytes(algorithm.KeySize / 8);
            algorithm.IV = keyGenerator.GetBytes(algorithm.BlockSize / 8);
            return algorithm;
        }

        private static ICryptoTransform GetEncryptor(string password)
        {
            // A new DES instance is derived on each call; encryptor and decryptor agree only
            // because the derivation is deterministic.
            return CreateAlgorithm(password).CreateEncryptor();
        }

        private static ICryptoTransform GetDecryptor(string password)
        {
            return CreateAlgorithm(password).CreateDecryptor();
        }

        private static string FitKeyLength(SymmetricAlgorithm algorithm, string key)
        {

            // Only the first legal key-size range is used. For DES this range has MinSize and
            // MaxSize both equal to 64 bits, so every password is brought to exactly 8 characters.
            if (algorithm.LegalKeySizes.Length != 0)
            {
                // Length is counted as 8 bits per character. For example, "abc" gives 24 bits,
                // which is below 64, so it is padded with '*' to "abcd*****"-style length 8
                // ("abc*****"). A 10-character password gives 80 bits and is cut to its first 8
                // characters. An 8-character password is returned unchanged.
                int length = key.Length * 8;
                int minSize = algorithm.LegalKeySizes[0].MinSize;
                int maxSize = algorithm.LegalKeySizes[0].MaxSize;
                int skipSize = algorithm.LegalKeySizes[0].SkipSize;
                if (length > maxSize)
                {
                    key = key.Substring(0, maxSize / 8);
                    return key;
                }
                if (length < maxSize)
                {
                    // If the key is at or below the minimum size, the minimum is used; otherwise
                    // the size is rounded up to the next multiple of skipSize above the current
                    // length.
                    int validSize = length <= minSize ? minSize : length - (length % skipSize) + skipSize;
                    if (length < validSize)
                    {
                        key = key.PadRight(validSize / 8, '*');
                        return key;
                    }
                }

            }
            return key;
        }

        private void Initialize(CryptMode mode, string key, Stream targetStream, bool useZip)
        {
            Mode = mode;
            if (mode == CryptMode.Encrypt)
            {
                ICryptoTransform encryptor = GetEncryptor(key);
                this.baseStream = targetStream;
                this.cryptoStream = new CryptoStream(this.baseStream, encryptor, CryptoStreamMode.Write);
                if(useZip)
                {
                    // Deflate sits outside the CryptoStream, so plaintext is compressed before it
                    // is encrypted. Because leaveOpen is false, closing the Deflate layer also
                    // closes the CryptoStream.
                    this.zipStream = new DeflateStream(this.cryptoStream, CompressionMode.Compress, false);
                }
            }
            else
            {
                ICryptoTransform decryptor = GetDecryptor(key);
                this.baseStream = targetStream;
                this.cryptoStream = new CryptoStream(this.baseStream, decryptor, CryptoStreamMode.Read);
                if(useZip)
                {
                    // When decrypting, Deflate reads from the CryptoStream, so bytes are decrypted
                    // first and then decompressed, which mirrors the encrypt chain.
                    this.zipStream = new DeflateStream(this.cryptoStream, CompressionMode.Decompress, false);
                }
            }
        }
    }

    public class PropertyValueChangedEventArgs : PropertyChangedEventArgs
    {
        /// <summary>
        /// Carries the property's new value along with its name, so handlers do not have to read
        /// the property back.
        /// </summary>
        public readonly object Value;
        public PropertyValueChangedEventArgs(object value, string propertyName) : base(propertyName) 
        {
            this.Value = value;
        }

    }
    /// <summary>
    /// Holds the path of a file and its product version.
    /// </summary>
    public class FileVersionEntry
    {
        public string FilePath;
        public System.Version ProductVersion;

        /// <summary>
        /// Class constructor.
        /// </summary>
        public FileVersionEntry()
        {
        }

        public FileVersionEntry(string filePath)
        {
            this.FilePath = filePath;
            // Reads the version resource of the file on disk. new Version throws if ProductVersion
            // is null or is not in dotted numeric form.
            string version = FileVersionInfo.GetVersionInfo(filePath).ProductVersion;
            this.ProductVersion = new Version(version);
        }
    }

    public class RangeDoubleList : List<RangeDouble>
    {
        public RangeDoubleList(){}

        public RangeDoubleList(IEnumerable<RangeDouble> ranges) { AddRange(ranges); }

        /// <summary>
        /// Lowest and Highest use LINQ Min and Max, so they throw InvalidOperationException on an
        /// empty list.
        /// </summary>
        public double Lowest { get { return this.Min(x => x.Min); } }
        public double Highest { get { return this.Max(x => x.Max); } }
        public static RangeDoubleList Merge(IEnumerable<RangeDouble> ranges)
        {
            RangeDoubleList result = new RangeDoubleList();
            if (!ranges.Any())
                return result;
 
            // The merged bounds come from QGL.RZ. Every resulting range takes its units and
            // decimal-place formatting from the first input range, so mixed formatting in the
            // input is not kept.
            var merged = QGL.RZ<double>(ranges);
            var first = ranges.First();
            foreach (var x in merged)
                result.Add(new RangeDouble(first.Format_Units, first.Format_Max_Decimal_Places, x.Min, x.Max));
            return result;
        }
        public RangeDoubleList Merge() { return RangeDoubleList.Merge(this); }
        public RangeDoubleList Merge_Overlapping() { return Merge(); }

        public override string ToString()
        {
            return QGL.LZ(this.Select(x => x.ToString()), ", ");
        }

        public bool Contains(double value)
        {
            // Both bounds are inclusive. For example, a value of 5 is contained in a range from 2
            // to 5.
            return this.Any(x => value >= x.Min && value <= x.Max);
        }

        public RangeDoubleList TrimBelow(double value)
        {
            
            // Works on a clone, so the ranges in this list are never modified.
            RangeDoubleList result = this.Clone();
            foreach(var x in result)
            {
                // A range is raised to start at the value, but never past its own Max. With the
                // range [2,5], a value of 3 gives [3,5], a value of 7 collapses it to [5,5], and a
                // value of 1 leaves it unchanged. Ranges are kept even when they become empty.
                if(value > x.Min)
                    x.Min = Math.Min(value, x.Max);
            }
            return result;
        }

        public RangeDoubleList TrimAbove(double value)
        {
            RangeDoubleList result = this.Clone();
            foreach(var x in result)
            {
                // This mirrors TrimBelow. With the range [2,5], a value of 4 gives [2,4], and a
                // value of 0 collapses it to [2,2].
                if(value < x.Max)
                    x.Max = Math.Max(value, x.Min);
            }
            return result;
        }

        public static RangeDoubleList FromBounds(params double[] bounds)
        {
            // Bounds are read as min,max pairs. For example, (1,2,5,6) gives the ranges [1,2] and
            // [5,6], each a HertzRangeDouble. An odd count of bounds throws.
            if (bounds.Length % 2 != 0) throw new Exception("bounds.Length % 2 must == 0");
            RangeDoubleList result = new RangeDoubleList();
            for (int i = 0; i < bounds.Length; i += 2)
                result.Add(new HertzRangeDouble(bounds[i + 0], bounds[i + 1]));
            return result;
        }

        public static RangeDoubleList FromFrequencies(IEnumerable<double> frequencies)
        {
            RangeDoubleList result = new RangeDoubleList();
            // Each frequency becomes a zero-width range with Min equal to Max, so Contains matches
            // only that exact value.
            foreach (var x in frequencies)
                result.Add(new HertzRangeDouble(x, x));
            return result;
        }
        public static RangeDoubleList FromFrequencies(IEnumerable<RationalFraction> frequencies) { return FromFrequencies(frequencies.Select(x => (double)x)); }

        public RangeDoubleList Clone() //deep copy
        {
            RangeDoubleList result = new RangeDoubleList();
            // Each element is replaced by its own Clone(), so trimming the result does not touch
            // the ranges in this list.
            foreach (var x in this)
                result.Add(x.Clone());
            return result;
        }
    }

    public class RegisterWrite
    {
        /// <summary>
        /// Address and Value are public fields, so callers may set them without going through the
        /// masking in Create.
        /// </summary>
        public uint Address;
        public byte Value;

        public RegisterWrite()
        { }

        public RegisterWrite(uint address, byte value)
        {
            this.Address = address;
            this.Value = value;
        }

        /// <summary>The write of the value's bits that the mask selects.</summary>
        public static RegisterWrite Create(uint address, byte value, byte mask) { return new RegisterWrite(address, (byte)(value & mask)); }

        public override string ToString()
        {
            // The address is printed as at least three lowercase hex digits and the value as two.
            // For example, address 0x1A with value 7 prints as "Address=0x01a, Value=0x07".
            return HYL.GZ("Address=0x{0:x3}, Value=0x{1:x2}", new object[] { Address, Value });
        }
    }

    public class RegisterStep : RegisterWrite
    {
        public enum StepKind { Register, Delay, Comment };
        public enum AccessKind { Read, Mask, Direct };

        public StepKind Kind;
        public byte Mask;
        public string Comment;
        public int DelayMs;

        public RegisterStep()
        {
            // A default Mask of 0xFF makes a new register step a Direct write. The factory methods
            // build steps through this constructor, so they inherit the default unless a mask is
            // passed.
            Mask = 0xFF;
        }

        public AccessKind Access
        {
            get
            {
                // Delay and Comment steps report Read. A mask of 0 marks a register read, 0xFF
                // marks a whole-byte write, and any other mask marks a partial write, for example
                // 0x0F.
                if (Kind != StepKind.Register) return AccessKind.Read;
                if (Mask == 0) return AccessKind.Read;
                if (Mask == 0xFF) return AccessKind.Direct;
                return AccessKind.Mask;
            }
        }

        public string DelayText
        {
            get
            {
                if (Kind != RegisterStep.StepKind.Delay)
                    throw new Exception("not bd");
                // Only valid for Delay steps; any other kind throws. The number is written in
                // decimal with the invariant culture.
                return "0x" + DelayMs.ToString(CultureInfo.InvariantCulture) + ";";
            }
        }

        public static RegisterStep NewDelay(int delayMs) { return new RegisterStep { Kind = RegisterStep.StepKind.Delay, DelayMs = delayMs }; }
        public static RegisterStep NewComment(string comment) { return new RegisterStep { Kind = RegisterStep.StepKind.Comment, Comment = comment }; }
        /// <summary>
        /// The value is stored as given, without applying the mask. Only RegisterWrite.Create masks
        /// the value.
        /// </summary>
        public static RegisterStep NewRegister(uint address, byte value, byte mask = 0xFF) { return new RegisterStep { Kind = RegisterStep.StepKind.Register, Address = address, Value = value, Mask = mask }; }
        public static RegisterStep NewRegister(RegisterWrite write, byte mask = 0xFF) { return NewRegister(write.Address, write.Value, mask); }

        public override string ToString()
        {
            switch (Kind)
            {
                case StepKind.Comment: return "comment " + Comment;
                // The delay is printed in uppercase hex with an "h" suffix. For example, 250 ms
                // prints as "FAh".
                case StepKind.Delay: return DelayMs.ToString("X") + "h";
                case StepKind.Register:
                    switch (Access)
                    {
                        case AccessKind.Direct: return "direct " + base.ToString();
                        case AccessKind.Mask: return "mask " + base.ToString() + ", val=" + Mask.ToString("x");
                        case AccessKind.Read: return "read " + base.ToString();
                        default:
                            throw new NotImplementedException();
                    }
                default:
                    throw new NotImplementedException();
            }
        }
    }

    public class RegisterStepList : List<RegisterStep>
    {
        public RegisterStepList() {}

        public RegisterStepList(IEnumerable<RegisterWrite> writes)
        {
            foreach (var x in writes)
            {
                // Items that are already RegisterSteps are added as the same instances, keeping
                // their kind and mask. Plain writes become Direct register steps with mask 0xFF.
                var step = x as RegisterStep;
                if (step != null)
                    Add(step);
                else
                    AddRegister(x);
            }
        }

        public RegisterStep AddDelay(int delayMs)
        {
            var step = RegisterStep.NewDelay(delayMs);
            Add(step);
            return step;
        }
        public RegisterStep AddComment(string comment) { var step = RegisterStep.NewComment(comment); Add(step); return step; }
        public RegisterStep AddRegister(uint address, byte value, byte mask = 0xFF) { var step = RegisterStep.NewRegister(address, value, mask); Add(step); return step; }
        public RegisterStep AddRegister(RegisterWrite write, byte mask = 0xFF) { var step = RegisterStep.NewRegister(write, mask); Add(step); return step; }
        public void RecoverFromReset()
        {
            // Each of these helpers only appends a Comment step with a fixed text.
            var step = AddComment("recover from reset");
        }

        public void EnableSoftRegisterControl()
        {
            var step = AddComment("enable soft register control");            
        }

        public void EraseBurnMask()
        {
            var step = AddComment("erase burn mask");            
        }

        public void SoftProtectOnly()
        {
            var step = AddComment("soft protect only");
        }

        public void SetOffPage()
        {
            var step = AddComment("SREG->OFFPAGE=1");
        }

        public void EraseControlPage()
        {
            AddComment("erase CTL page");            
        }



        public override string ToString()
        {
            // The default output has a header, no prefix, Coder hex formatting and an address
            // width of 2.
            return ToString(2);
        }

        public string ToString(int addressWidth)
        {
            return ToString(true, "", Com.ValmeRix.Timing.Misc.HexFormat.Coder, addressWidth);
        }

        public string ToString(bool withHeader, string prefix, Com.ValmeRix.Timing.Misc.HexFormat hexFormat, int addressWidth, Com.ValmeRix.Timing.Misc.AddressFormat addressFormat = Com.ValmeRix.Timing.Misc.AddressFormat.Hex)
        {
            MGL table = new MGL();
            // Each row is one string with columns separated by ';', matching the three header
            // columns: comments, address, expected value.
            if (withHeader) table.GZ("Comments;Address;Expected Value");
            foreach (var x in this)
            {
                switch (x.Kind)
                {
                    case RegisterStep.StepKind.Comment:
                        // Comment and delay rows put the prefix in the first column and the text
                        // in the second.
                        table.GZ(prefix + ";" + x.Comment); break;
                    case RegisterStep.StepKind.Delay:
                        table.GZ(prefix + ";" + x.DelayText); break;
                    case RegisterStep.StepKind.Register:
                        string address = addressFormat == Com.ValmeRix.Timing.Misc.AddressFormat.Decimal
                            ? x.Address.ToString()
                            : VXK.KZ(hexFormat, VXK.XZ(addressWidth, x.Address));
                        string value = VXK.KZ(hexFormat, new[] { x.Value });
                        table.GZ("{0};{1}", new object[] { address, value });
                        break;
                }
            }
            return table.ToString();
        }
        public static string ToScript(IEnumerable<RegisterStep> steps)
        {
            StringBuilder script = new StringBuilder();
            foreach (var x in steps)
            {
                switch (x.Kind)
                {
                    case RegisterStep.StepKind.Comment:
                        // Double quotes in a comment are replaced by two single quotes, so the
                        // comment still forms one quoted line.
                        string comment = x.Comment.Replace("\"", "''");
                        script.AppendLine("\"" + comment + "\"");
                        break;
                    case RegisterStep.StepKind.Delay:
                        // Milliseconds become seconds as a float, formatted with the current
                        // culture. For example, 1500 becomes break("1.5 sec").
                        script.AppendLine(string.Format("break(\"{0} sec\")", (float)x.DelayMs / 1000));
                        break;
                    case RegisterStep.StepKind.Register:
                        // For example, address 5 with value 7 becomes "0x005, 0x07".
                        script.AppendLine(string.Format("0x{0:x3}, 0x{1:x2}", x.Address, x.Value));
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }
            return script.ToString();
        }
    }

    /// <summary>
    /// Defines the methods that are required for an EventSender class.
    /// </summary>
    public abstract class EventSender
    {
        /// <summary>
        /// Event to signal the start of a process.
        /// </summary>
        public event EventHandler<ProcessBegunEventArgs> Process_Begun;

        /// <summary>
        /// Event to signal the completion of a step.
        /// </summary>
        public event EventHandler<ProcessProgressEventArgs> Some_Progress;

        /// <summary>
        /// Event to signal a change of status in the work in progress.
        /// </summary>
        public event EventHandler<StatusChangedEventArgs> Status_Changed;

        /// <summary>
        /// Signals a cancellation in ongoing work.
        /// </summary>
        public event EventHandler Work_Cancelled;

        /// <summary>
        /// Stored by Raise_Process_Begun and copied into every later progress event. If progress is
        /// raised before a process has begun, both values stay at 0.
        /// </summary>
        private double progressMinimum;
        private double progressMaximum;
 
        protected double Last_Progress_Position { get; private set; }

        /// <summary>
        /// Raises event "Process_Begun"
        /// </summary>
        /// <param name="minimum">Minimum value in completion units</param>
        /// <param name="maximum">Maximum value in completion units</param>
        /// <param name="process_description">Describes what process is beginning.</param>
        protected void Raise_Process_Begun(double minimum, double maximum, String process_description)
        {
            progressMinimum = minimum;
            progressMaximum = maximum;

            // publish to whoever signed up for it
            var handler = Process_Begun;
            if (handler != null)
            {
                ProcessBegunEventArgs args = new ProcessBegunEventArgs();
                args.Minimum = minimum;
                args.Maximum = maximum;
                args.Description = process_description;
                // Handlers receive a null sender. Only Work_Cancelled passes this instance as the
                // sender.
                handler(null, args);
            }
        }

        /// <summary>
        /// Raises an event called Some_Progress
        /// </summary>
        /// <param name="new_progress_position">Progress made since last notification.</param>
        // The short names the Si538x DUT analyzer raises them by.
        protected void YA(string process_description, double minimum, double maximum) { Raise_Process_Begun(minimum, maximum, process_description); }
        /// <summary>
        /// These wrappers forward to the Raise methods. Note that YA takes the description first,
        /// while Raise_Process_Begun takes it last.
        /// </summary>
        protected void IA(double new_progress_position) { Raise_Some_Progress(new_progress_position); }
        protected void DA(string status) { Raise_Status_Changed(status); }

        protected void Raise_Some_Progress(double new_progress_position)
        {
            // Recorded even when no handler is attached, so subclasses can always read the latest
            // position.
            Last_Progress_Position = new_progress_position;

            var handler = Some_Progress;
            if (handler != null)
            {
                ProcessProgressEventArgs args = new ProcessProgressEventArgs() { Position = new_progress_position, Minimum = progressMinimum, Maximum = progressMaximum };
                handler(null, args);
            }
        }

        /// <summary>
        /// Raises an event called Status_Changed
        /// </summary>
        /// <param name="status">Text describing the new status.</param>
        protected void Raise_Status_Changed(string status)
        {
            var handler = Status_Changed;
            if (handler != null)
            {
                StatusChangedEventArgs args = new StatusChangedEventArgs();
                args.Status = status;
                handler(null, args);
            }
        }

        /// <summary>
        /// Raises an event called Work_Cancelled
        /// </summary>
        protected virtual void Raise_Work_Cancelled()
        {
            EventHandler handler = Work_Cancelled;
            if (handler != null) 
            {
                handler(this, new EventArgs());
            } 
        }
    }

    public class TextFileWriter : IDisposable
    {
        public readonly string FileName;
        public bool AutoFlush;
        private StreamWriter writer;

        public TextFileWriter(string fileName, bool autoFlush = false)
        {
            this.FileName = fileName;
            this.AutoFlush = autoFlush;
            // File.CreateText creates the file or overwrites an existing one, and the file stays
            // open until Close.
            writer = File.CreateText(fileName);
        }

        public void Write(string format, params object[] args)
        {
            if (writer == null) throw new Exception("file already closed");
            // The format and its arguments are combined by HYL.GZ before writing. Once the file is
            // closed, Write and Flush throw.
            writer.Write(HYL.GZ(format, args));
            if (this.AutoFlush) Flush();
        }

        public void WriteLine(string format, params object[] args)
        {
            // The newline is added to the format string, not to the output, so it goes through the
            // same formatting call.
            Write(format + Environment.NewLine, args);
        }

        public void Close()
        {
            // Close can be called more than once; after the first call the writer is null and
            // later calls do nothing.
            if(writer != null)
            {
                writer.Close();
                writer = null;
            }
        }
        public void Flush() { if (writer == null) throw new Exception("file already closed"); writer.Flush(); }

        /// <summary>
        /// Dispose is implemented explicitly, so it is reached only through IDisposable, for
        /// example by a using block. It simply calls Close.
        /// </summary>
        void IDisposable.Dispose() { Close(); }
    }

    public static class HexFileConverter
    {
        public static void Run(params string[] arguments)
        {
            // The converter executable is found by IBL.KK from this assembly's location, and the
            // arguments are joined into one command line by IBL.HZ.
            var toolPath = IBL.KK(Assembly.GetExecutingAssembly(), "C", "WindowsApplication4.exe");
            var commandLine = IBL.HZ(arguments);

            var task = Free.Misc.ProcessRunner.RunAsync(toolPath, commandLine, null);
            // Blocks until the tool exits. A non-zero exit code throws, with the tool's standard
            // output lines joined by newlines as the message.
            task.Wait();
            if (task.Result.Process.ExitCode != 0)
                throw new Exception(QGL.LZ(task.Result.StandardOutput, "\n"));
        }

        public static void ConvertFile(FirmwareImage.Format inputFormat, string inputFile, FirmwareImage.Format outputFormat, string outputFile)
        {
            // The argument order is: input file, its format, "--output", output file, then the
            // output format.
            Run(inputFile, "--format=" + FormatName(inputFormat), "--output", outputFile, "--format=" + FormatName(outputFormat));
        }

        public static string FormatName(FirmwareImage.Format format)
        {
            switch (format)
            {
                case FirmwareImage.Format.HexDump: return "hex";
                case FirmwareImage.Format.IntelHex: return "intel";
                case FirmwareImage.Format.SRecord: return "srecord";
                case FirmwareImage.Format.Binary: return "binary";
                case FirmwareImage.Format.Cosmac: return "cosmac";
                default:
                    // Formats without a name in this switch throw AGL instead of passing an
                    // unknown name to the tool.
                    throw new AGL("{0} not supported", new object[] { format });
            }
        }
    }

    public class DisposeFiles : IDisposable
    {
        public readonly bool Verbose;
        public readonly bool KeepFiles;
        readonly List<string> files = new List<string>();

        public DisposeFiles(bool verbose, bool keepFiles=false)
        {
            this.Verbose = verbose;
            this.KeepFiles = keepFiles;
        }

        /// <summary>
        /// create a new temp file managed by this class. dispose will delete all the files
        /// </summary>
        /// <returns></returns>
        public string CreateTempFile()
        {
            // GetTempFileName already creates an empty file on disk, so the path is recorded at
            // once for deletion.
            var path = Path.GetTempFileName();
            files.Add(path);
            return path;
        }

        public void Dispose()
        {
            // With KeepFiles set, every created temp file is left on disk.
            if (KeepFiles) return;
            foreach (var x in files)
            {
                // Each delete is tried on its own, so one locked or failing file does not stop the
                // others from being removed. Failures are reported only when Verbose is set.
                try
                {
                    if (File.Exists(x))
                        File.Delete(x);
                }
                catch (Exception)
                {
                    if(Verbose)
                        EPK.YZ("exception at Dispose of DisposeFiles trying to delete file {0}, ignoring", new object[] { x });
                }
            }
        }
    }

}
