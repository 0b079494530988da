using System;
using System.Diagnostics;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;


namespace Com.ValmeRix.Timing.Device.OPNServiceAndReport{
    internal class EncryptedStrings{ internal static readonly byte[] Data = null;
        

        
        /// <summary>
        /// The static constructor runs once per AppDomain, so Data is only null on that single run
        /// and the check never skips the load.
        /// </summary>
        static EncryptedStrings(){ if ( Data == null ){ String base64 = "Q29tLlNpTGFicy5UaW1pbmcuRGV2aWNlLk9QTiQ=";

                byte[] arr = Convert.FromBase64String(base64);
                base64 = System.Text.Encoding.UTF8.GetString( arr, 0, arr.Length );

                // The resource name is the decoded text above. If no resource matches, the stream
                // is null and the read fails inside this constructor, so every later use of the
                // class fails too.
                System.IO.Stream cs = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream( base64 );


                // The tag reaches Decode only on the fallback path; ReadLocked always passes 97
                // itself.
                Data = ResourceDecoder.Read(97, cs);
            }
        }
        
        internal static String Get(int offset){ int length = 0;
            // The length prefix is big-endian and variable in size. If the top bit is clear, it is
            // one byte (0 to 127). Top bits 10 mean two bytes with 14 usable bits. Top bits 11
            // mean four bytes with 30 usable bits. For example, bytes 0x81 0x02 give (0x01 << 8) |
            // 0x02 = 258, and the text starts two bytes later.
            if ( (EncryptedStrings.Data[offset] & 128) == 0 ) {
                    length = EncryptedStrings.Data[offset];    offset += 1;
                }
                else if ( (EncryptedStrings.Data[offset] & 64) == 0 ) {
                        length = (EncryptedStrings.Data[offset] & 0x7F) << 8;
                        length |= EncryptedStrings.Data[offset+1];
                        offset += 2;
                    }
                    else {
                        length = (EncryptedStrings.Data[offset] & 0x3F) << 24;
                        length |= EncryptedStrings.Data[offset+1] << 16;
                        length |= EncryptedStrings.Data[offset+2] << 8;
                        length |= EncryptedStrings.Data[offset+3];
                        offset += 4;
                    }

            // A zero length returns String.Empty without reading any payload bytes.
            if ( length < 1 )
                return string.Empty;
                else {
                    // The length counts bytes, not characters, because UTF-16 uses two bytes per
                    // char, so a length of 258 yields 129 characters.
                    String str = System.Text.Encoding.Unicode.GetString(EncryptedStrings.Data, offset, length);

                    // Interning makes repeated calls with the same offset share one string
                    // instance.
                    return String.Intern( str );
                }
        }
    }

    internal class ResourceDecoder{ private static readonly Object SyncRoot = new Object();

    
    private static readonly System.IO.MemoryStream DecryptBuffer = null;
    
    private static readonly System.IO.MemoryStream DecompressBuffer = null;

        /// <summary>
        /// Both buffers are shared by every call and only rewound by Position, so Decode must not
        /// run twice at once; ReadLocked holds SyncRoot for that.
        /// </summary>
        static ResourceDecoder(){ DecryptBuffer = new System.IO.MemoryStream(0);
            DecompressBuffer = new System.IO.MemoryStream(0); }

        private static byte[] GetPublicKeyToken(System.Reflection.Assembly assembly){   try {
                    String fullName = assembly.FullName;
                    int tokenIndex = fullName.IndexOf( "PublicKeyToken=" );

                    if ( tokenIndex < 0 )
                        tokenIndex = fullName.IndexOf( "publickeytoken=" );

                    // Bail early if strong name is not present.
                    if ( tokenIndex < 0 )
                        return null;

                    // 15 is the length of "PublicKeyToken=", so the index now points at the first
                    // hex digit.
                    tokenIndex += 15;

                    // A token that reads "null" means the assembly is not strong-named.
                    if ( fullName[tokenIndex] == 'n' || fullName[tokenIndex] == 'N' )
                        return null;

                    // The token is 16 hex digits, which is 8 bytes, the same size as a DES key.
                    String pKey = fullName.Substring(tokenIndex, 16);

                    // Parse the token from strongname, convert it to long and get the big endian byte array.
                    long nKey = Int64.Parse(pKey, System.Globalization.NumberStyles.HexNumber);
                    // BitConverter gives little-endian bytes here, so the reversal below restores
                    // the order the digits appear in the text.
                    byte[] kT = BitConverter.GetBytes(nKey);


                    // Convert to big endian
                    Array.Reverse(kT);
                    return kT;
                }
                catch {
                }
            
            // Any parse failure yields null, and assigning a null key to DES then throws.
            return null;
        }

        
        internal static byte[] ReadLocked(System.IO.Stream input){ byte[] result;
            System.Threading.Monitor.Enter(ResourceDecoder.SyncRoot);
            try {
                result = ResourceDecoder.Decode(97, input);
            }
            finally {
                System.Threading.Monitor.Exit(ResourceDecoder.SyncRoot);
            }
            return result; }

        /// <summary>
        /// If the host forbids taking the monitor, decoding goes ahead without the lock.
        /// </summary>
        internal static byte[] Read(long tag, System.IO.Stream input){   try {
                    return ReadLocked(input);
                }
                catch ( System.Security.HostProtectionException ) {
                    return Decode(tag, input);
                } }

        internal static byte[] Decode(long tag, System.IO.Stream input){ System.IO.Stream source = input;
            System.IO.MemoryStream mstrm = null;

            // Skip the leading header bytes
            for ( int i = 1; i < 4; i++ )
                input.ReadByte();

            // Read the flags byte
            int bytesRead;
            // The flags byte is stored inverted. Bit 2 selects decryption and bit 8 selects
            // decompression; when both are set, decryption runs first.
            ushort flags = (ushort)input.ReadByte();
            flags = (ushort)~flags;


            if ( (flags & 2) != 0 ) {
                    // Read the 8 byte header to be used as the IV
                    DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                    byte[] rgbIV = new Byte[8];
                    
                    // The IV and key are both 8 bytes, matching the DES block and key size.
                    input.Read(rgbIV, 0, 8);

                    des.IV = rgbIV;

                    // Try to read the key (in case if it is embedded)
                    byte[] rgbKey = new Byte[8];
                    input.Read(rgbKey, 0, 8);

                    bool isStrongNameEmpty = true;

                    // Scan to see if anything is embedded, else fall back to the default key which is
                    // the executing assembly's public key token.
                    foreach ( byte key in rgbKey ) {
                        if ( key != 0 ) {
                                isStrongNameEmpty = false;
                                break;
                            }
                    }


                    // An all-zero embedded key means the key is taken from the executing
                    // assembly's token instead.
                    if ( isStrongNameEmpty )
                        rgbKey = ResourceDecoder.GetPublicKeyToken( System.Reflection.Assembly.GetExecutingAssembly() );

                    
                    des.Key = rgbKey;

                    // Only the position is reset, so a shorter result can leave stale bytes from
                    // an earlier call past the new end.
                    DecryptBuffer.Position = 0;

                    ICryptoTransform decryptor = des.CreateDecryptor();
                    int blockSizeBytes = decryptor.InputBlockSize;
                    byte[] valueOut = new byte[decryptor.OutputBlockSize];
                    byte[] valueIn = new byte[decryptor.InputBlockSize];
                    int inOffset = (int)input.Position;

                    // The strict less-than always leaves between one byte and a full block for
                    // TransformFinalBlock, which strips the padding.
                    while ( inOffset + blockSizeBytes < input.Length ) {
                        bytesRead = input.Read(valueIn, 0, blockSizeBytes);

                        int bytesWritten = decryptor.TransformBlock(valueIn, 0, blockSizeBytes, valueOut, 0);
                        
                        DecryptBuffer.Write(valueOut, 0, bytesWritten);
                        inOffset = inOffset + blockSizeBytes;
                    }


                    {
                            // What remains is at most one block, so it fits in valueIn.
                            bytesRead = input.Read(valueIn, 0, (int)(input.Length - inOffset));
                            byte[] finalBlock = decryptor.TransformFinalBlock(valueIn, 0, (int)(input.Length - inOffset));
                            
                            DecryptBuffer.Write(finalBlock, 0, finalBlock.Length);

                            // Decompression, if flagged, reads from the decrypted bytes rather
                            // than the raw input.
                            source = DecryptBuffer;
                            source.Position = 0;
                            mstrm = DecryptBuffer;
                        }
                }



            if ( (flags & 8) != 0 ) {
                    // Make sure the position is at the beginning
                    DecompressBuffer.Position = 0;

                    // When decryption did not run, source is still the raw input positioned after
                    // the flags byte.
                    DeflateStream dfltStrm = new DeflateStream(source, CompressionMode.Decompress);
                    int copyBufferSizeBytes = 1000;
                    byte[] byteDecompBuf = new byte[copyBufferSizeBytes];

                    int bytesDecomp;
                    // The loop ends on the first read shorter than 1000 bytes, not only at end of
                    // stream.
                    do {
                        bytesDecomp = dfltStrm.Read(byteDecompBuf, 0, copyBufferSizeBytes);
                        if ( bytesDecomp > 0 )
                            DecompressBuffer.Write(byteDecompBuf, 0, bytesDecomp);
                    } while ( bytesDecomp >= copyBufferSizeBytes );

                    mstrm = DecompressBuffer;
                }

            // With neither flag set, the rest of the input after the flags byte is returned
            // unchanged.
            if ( mstrm != null )
                return mstrm.ToArray();
                else {
                    byte[] byRet = new byte[input.Length - input.Position];
                    bytesRead = input.Read(byRet, 0, byRet.Length);

                    return byRet;
                }
        }
    }

    internal class DebuggerDetector{ private static bool windowFound = false;

        internal delegate int EnumWindowsProc(IntPtr wnd, IntPtr lParam);

        [DllImport("kernel32.dll", EntryPoint="SetLastError", ExactSpelling=true)]
        internal static extern void SetLastError(uint errorCode);

        [DllImport("kernel32.dll", EntryPoint="CloseHandle", ExactSpelling=true)]
        internal static extern int CloseHandle(IntPtr handle);

        [DllImport("kernel32.dll", EntryPoint="OpenProcess", ExactSpelling=true)]
        internal static extern IntPtr OpenProcess(uint desiredAccess, int inheritHandle, uint processId);

        [DllImport("kernel32.dll", EntryPoint="GetCurrentProcessId", ExactSpelling=true)]
        internal static extern uint GetCurrentProcessId();

        [DllImport("kernel32.dll", EntryPoint="LoadLibrary", CharSet=CharSet.Auto, SetLastError=true)]
        internal static extern IntPtr LoadLibrary(string fileName);

        [DllImport("kernel32.dll", EntryPoint="GetProcAddress", CharSet=CharSet.Ansi, ExactSpelling=true)]
        internal static extern QueryProcessInformationDelegate GetQueryProcessInformation(IntPtr module, string procName);

        [DllImport("kernel32.dll", EntryPoint="GetProcAddress", CharSet=CharSet.Ansi, ExactSpelling=true)]
        internal static extern QueryDebugPortDelegate GetQueryDebugPort(IntPtr module, string procName);

        [DllImport("kernel32.dll", EntryPoint="GetProcAddress", CharSet=CharSet.Ansi, ExactSpelling=true)]
        internal static extern RemoteDebuggerPresentDelegate GetRemoteDebuggerPresent(IntPtr module, string procName);

        [DllImport("kernel32.dll", EntryPoint="GetProcAddress", CharSet=CharSet.Ansi, ExactSpelling=true)]
        internal static extern DebuggerPresentDelegate GetDebuggerPresent(IntPtr module, string procName);

        [DllImport("kernel32.dll", EntryPoint="GetProcAddress", CharSet=CharSet.Ansi, ExactSpelling=true)]
        internal static extern OutputDebugStringDelegate GetOutputDebugString(IntPtr module, string procName);

        

        [DllImport("kernel32.dll", EntryPoint="GetProcAddress", CharSet=CharSet.Ansi, ExactSpelling=true)]
        internal static extern EnumWindowsDelegate GetEnumWindows(IntPtr module, string procName);

        [DllImport("user32.dll", EntryPoint="GetClassName", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
        internal static extern int GetClassName(IntPtr hWnd, System.Text.StringBuilder className, int maxCount);

        internal delegate int QueryProcessInformationDelegate(IntPtr ProcessHandle, int ProcessInformationClass, ProcessBasicInformation ProcessInformation, uint ProcessInformationLength, out uint ReturnLength);

        [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        internal class ProcessBasicInformation { internal IntPtr Reserved1;
            internal IntPtr PebBaseAddress;
            internal IntPtr Reserved2;
            internal IntPtr Reserved3;
            internal IntPtr UniqueProcessId;
            internal IntPtr InheritedFromUniqueProcessId; }

        internal delegate int QueryDebugPortDelegate(IntPtr ProcessHandle, int ProcessInformationClass, out uint debugPort, uint ProcessInformationLength, out uint ReturnLength);

        internal delegate int RemoteDebuggerPresentDelegate(IntPtr hProcess, ref Int32 pbDebuggerPresent);

        internal delegate void OutputDebugStringDelegate([System.Runtime.InteropServices.MarshalAs(UnmanagedType.LPStr)] string lpOutputString);

        internal delegate int EnumWindowsDelegate(DebuggerDetector.EnumWindowsProc lpEnumFunc, IntPtr lParam);

        internal delegate int DebuggerPresentDelegate();

        

        /// <summary>
        /// Returning 0 stops the enumeration at the first matching class name; 1 continues it.
        /// </summary>
        private static int EnumWindowsCallback(IntPtr hWnd, IntPtr lParam){ string [] classNames = {EncryptedStrings.Get(5337)};
            string str = GetWindowClassName(hWnd);

            foreach ( string name in classNames ) {
                    // The comparison ignores case.
                    if ( String.Compare(str, name, true) == 0 ) {
                            DebuggerDetector.windowFound = true;
                            return 0;
                        }
                }

            return 1; }

        
        /// <summary>
        /// The buffer holds 260 characters; longer class names come back truncated.
        /// </summary>
        internal static string GetWindowClassName(IntPtr hWnd){ System.Text.StringBuilder cname = new System.Text.StringBuilder(260);
            int nRet = GetClassName(hWnd, cname, cname.Capacity);
            
            return cname.ToString(); }

        internal static void ThrowIfDebugged(){   if ( IsDebugged() ) {
                    String s1 = EncryptedStrings.Get(5352);
                    throw new Exception( String.Format(EncryptedStrings.Get(5369), s1) );
                } }

        /// <summary>
        /// Any exception thrown during the checks makes the result false.
        /// </summary>
        internal static bool IsDebugged(){   try {
                    if ( Debugger.IsAttached )
                        return true;

                    // The same module handle is reused for both presence checks below.
                    IntPtr module = LoadLibrary(EncryptedStrings.Get(5496));
                    DebuggerPresentDelegate debuggerPresent = GetDebuggerPresent(module, EncryptedStrings.Get(5521));
                    if ( debuggerPresent != null )
                        if ( debuggerPresent() != 0 )
                            return true;

                    uint PID = DebuggerDetector.GetCurrentProcessId();
                    // The handle is closed in the finally block even when the check returns early.
                    IntPtr procHandle = OpenProcess(0x400, 0, PID);
                    if ( procHandle != IntPtr.Zero ) {
                            try {
                                    RemoteDebuggerPresentDelegate remoteDebuggerPresent = GetRemoteDebuggerPresent(module, EncryptedStrings.Get(5556));
                                    if ( remoteDebuggerPresent != null ) {
                                            int isDebuged = 0;
                                            // Both the call result and the flag must be non-zero
                                            // to count as debugged.
                                            if ( remoteDebuggerPresent(procHandle, ref isDebuged) != 0 && isDebuged != 0 )
                                                return true;
                                        }
                                }
                                finally {
                                    CloseHandle(procHandle);
                                }
                        }

                    // A debugger may raise an exception when an invalid handle is closed
                    bool isBadHandle = false;
                    try {
                            // The handle value is arbitrary. Only an exception counts here, and
                            // the return value is ignored.
                            CloseHandle(new IntPtr(0x12345678));
                        }
                        catch {
                            isBadHandle = true;
                        }

                    if ( isBadHandle )
                        return true;

                    // Look for a top-level window with a known class name
                    IntPtr user32;
                    EnumWindowsDelegate enumWindows;
                    try {
                            user32 = LoadLibrary(EncryptedStrings.Get(5609));
                            enumWindows = GetEnumWindows(user32, EncryptedStrings.Get(5630));
                            if ( enumWindows != null ) {
                                    // windowFound is static and reset before each enumeration, so
                                    // concurrent calls would share and overwrite it.
                                    DebuggerDetector.windowFound = false;
                                    enumWindows( new EnumWindowsProc(EnumWindowsCallback), System.IntPtr.Zero );
                                    if ( DebuggerDetector.windowFound == true )
                                        return true;
                                }
                        }
                        catch {
                        }
                }
                catch {
                }
            return false; }
    }
}
