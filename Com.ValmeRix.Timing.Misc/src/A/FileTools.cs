using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Threading;
using System.Text.RegularExpressions;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Core;

namespace A {
	//	****************************************************************
	//	****************************************************************
	//	****************************************************************
	//	****************************************************************
	//	****************************************************************

	public static class VT {
		/// <summary>
		/// Runs the action on every item in order; an exception from the action stops the loop and
		/// propagates.
		/// </summary>
		public static void E<T>( this IEnumerable<T> items, Action<T> action ) {
			foreach ( T item in items ) {
				action( item );
			}
		}
		/// <summary>
		/// Non-generic form: each element is cast to T, so an element of another type throws
		/// InvalidCastException partway through. The enumerator is disposed when it implements
		/// IDisposable, even if the action throws.
		/// </summary>
		public static void E<T>( this System.Collections.IEnumerable items, Action<T> action ) {
			var enumerator = items.GetEnumerator();
			try {
				while ( enumerator.MoveNext() ) {
					T item = (T)enumerator.Current;
					action( item );
				}
			} finally {
				IDisposable disposable = enumerator as IDisposable;
				if ( disposable != null ) {
					disposable.Dispose();
				}
			}
		}
		/// <summary>
		/// Insert an element into an array after another element
		/// </summary>
		/// <param name="items">Array</param>
		/// <param name="insert">Element to insert</param>
		/// <param name="after">Find the element to insert after here</param>
		public static T[] H<T>( this T[] items, T insert, T after ) {
			// The new element goes at index + 1, right after the matched element. The result is
			// always a new array one element longer, and the input array is left as it was.
			int index = YV.U( items, after );
			List<T> list = items.ToList();
			list.Insert( index + 1, insert );	//	insert after
			T[] result = list.ToArray();
			return result;
		}
		/// <summary>
		/// Yields the list from last to first, one item at a time. It throws if the list's Count
		/// changes between yields, so the caller must not add or remove items while iterating.
		/// </summary>
		public static IEnumerable<T> K<T>( this IList<T> list ) {
			int count = list.Count;
			int index = count - 1;
			while ( index >= 0 ) {
				if ( count != list.Count ) {
					throw new InvalidOperationException( LN.H(26342) );
				}
				T item = list[index];
				yield return item;
				--index;
			}
		}
		/// <summary>
		/// Yields the last count items. Count() walks the sequence once and Skip walks it again, so
		/// a sequence that can only be read once will not work. A count larger than the sequence
		/// yields everything.
		/// </summary>
		public static IEnumerable<T> Q<T>( this IEnumerable<T> items, int count ) {
			return items.Skip( Math.Max( 0, items.Count() - count ) );
		}
		public static T[] U<T>( this IEnumerable<T> items ) {
			return items.Reverse().ToArray();
		}
		/// <summary>
		/// Removes every occurrence of exclude. Like Except, it also drops duplicates from the
		/// result.
		/// </summary>
		public static IEnumerable<T> L<T>( this IEnumerable<T> items, T exclude ) {
			return items.Except( Enumerable.Repeat( exclude, 1 ) );
		}
		public static bool T<T>( this IEnumerable<T> items, T item ) {
			if ( !items.Any() ) { return false; }
			return items.Contains( item );
		}
		/// <summary>
		/// Returns -1 for null so a null string can be told apart from an empty one, which gives 0.
		/// </summary>
		public static int J( this string text ) {
			return text == null ? -1 : text.Length;
		}
		/// <summary>
		/// Both bounds are inclusive: first 2, last 4 yields items 2, 3 and 4.
		/// </summary>
		public static IEnumerable<T> O<T>( this IList<T> list, int first, int last ) {
			for ( int index = first; index <= last; ++index ) {
				yield return list[index];
			}
		}
		/// <summary>
		/// With no indexes, the whole list is yielded. Indexes out of range are skipped without
		/// error, and repeated indexes yield the same item again.
		/// </summary>
		public static IEnumerable<T> V<T>( this IList<T> list, params int[] indexes ) {
			if ( indexes == null || indexes.Length == 0 ) {
				foreach ( T item in list ) {
					yield return item;
				}
			} else {
				int[] selected = indexes;
				for ( int position = 0; position < selected.Length; ++position ) {
					int index = selected[position];
					if ( index >= 0 && index < list.Count ) {
						yield return list[index];
					}
				}
			}
			yield break;
		}
		/// <summary>
		/// Copies length items starting at start into a new array. A range past the end throws from
		/// Array.Copy.
		/// </summary>
		public static T[] F<T>( this T[] items, int start, int length ) {
			T[] result = new T[length];
			Array.Copy( items, start, result, 0, length );
			return result;
		}
		/// <summary>
		/// Return only non-null members of the IEnumerable
		/// </summary>
		public static IEnumerable<TSource> I<TSource>( this IEnumerable<TSource> source ) {
			return from item in source where item != null select item;
		}
		public static string P( this string text, bool append, string suffix ) {
			return append ? ( text + suffix ) : text;
		}
		public static IEnumerable<string> W( this string text ) {
			// Splits only on Environment.NewLine, so on Windows a bare "\n" stays inside a line.
			// Empty lines are kept.
			return text.Split( new string[] { Environment.NewLine }, StringSplitOptions.None );
		}
		public static void SX<TKey, TValue>( this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value ) {
			key = pair.Key;
			value = pair.Value;
		}
	}

	//	****************************************************************
	//	****************************************************************
	//	****************************************************************
	//	****************************************************************
	//	****************************************************************

	public class FileTools {

		public FileTools() { }

		/// <summary>
		/// Remove the filetype extension from the path
		/// </summary>
		/// path	/foo/bar.baz
		/// result	/foo/bar
		public static string E( string path ) { 
			// GetDirectoryName returns null for a root path, so the path then comes back
			// unchanged. For example, "/foo/bar.baz" gives "\foo\bar" on Windows, because Combine
			// uses that separator.
			string result = path;
			string directory = Path.GetDirectoryName( path );
			if ( directory != null ) {
				string name = Path.GetFileNameWithoutExtension( path );
				result = Path.Combine( directory, name );
			}
			return result;
		}

		/// <summary>
		/// *.foobar --> *.foobar
		/// *\bar\*.foobar --> *.foobar //(dir2)
		/// /foo/bar/*.foobar --> *.foobar//(dir)
		/// /foo/bar/baz --> /foo/bar/baz
		/// </summary>
		public static string H( string path ) {
			// A bare name is returned as is. Otherwise the name comes first and its directory is
			// appended after a separator string.
			string name = Path.GetFileName( path );
			if ( name == path ) { return path; }
			return name + LN.H(26397) + Path.GetDirectoryName( path );
		}

		/// <summary>
		/// Get just the file extension, lower case and without the dot
		/// </summary>
		/// path	/foo/bar.baz
		/// result	baz
		public static string K( string path ) {
			// Null or empty input gives "". "a.TXT" gives "txt".
			String extension = "";
			if ( !String.IsNullOrEmpty( path ) ) {
				extension = Path.GetExtension( path ).ToLower().TrimStart( new char[] { '.' } );
			}
			return extension;
		}

		public static void Q( string source, string destination, bool recursive, bool overwrite ) {
			DirectoryInfo sourceInfo = new DirectoryInfo( source );
			if ( !sourceInfo.Exists ) {
				throw new DirectoryNotFoundException( LN.H(9590) + source );
			}
			// The subdirectory list is taken before the destination is created. If the destination
			// is a new folder inside the source, it is therefore not copied into itself.
			DirectoryInfo[] subdirectories = sourceInfo.GetDirectories();
			if ( !Directory.Exists( destination ) ) {
				Directory.CreateDirectory( destination );
			}
			foreach ( FileInfo file in sourceInfo.GetFiles() ) {
				String target = Path.Combine( destination, file.Name );
				// With overwrite false, an existing target file makes CopyTo throw, and the copy
				// stops partway.
				FileInfo copied = file.CopyTo( target, overwrite );
			}
			if ( recursive ) {
				foreach ( DirectoryInfo subdirectory in subdirectories ) {
					String target = Path.Combine( destination, subdirectory.Name );
					FileTools.Q( subdirectory.FullName, target, recursive, overwrite );
				}
			}
		}

		public static string U( string baseDirectory, string path ) {
			String result;
			if ( Regex.IsMatch( path, LN.H(26406) ) ) {
				result = path;
			} else {
				result = Path.Combine( baseDirectory, path );
			}
			// Replaces one character string with another on the joined path, whether it came from
			// the absolute branch or the combined one.
			return result.Replace( LN.H(26435), LN.H(14994) );
		}

		/// <summary>
		/// Read a whole file together with its detected encoding
		/// </summary>
		public static FileContents L( string path ) {
			// The encoding is read only after ReadToEnd, because StreamReader detects it from the
			// byte-order mark while reading.
			using ( StreamReader reader = new StreamReader( path ) ) {
				FileContents contents =  new FileContents( reader );
				reader.Close();
				return contents;
			}
		}

		/// <summary>
		/// Use me for Release-and-rename operations.  Timeout is in ms.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="destination"></param>
		/// <param name="overwrite"></param>
		/// <param name="timeout"></param>
		public static void T( string source, string destination, bool overwrite, int timeout = 2000 ) {
			// Moving onto itself is a no-op. The comparison is exact string equality, so
			// differently written paths to the same folder are not caught.
			if ( source == destination ) {
				return;
			}
			if ( Directory.Exists( destination ) ) {
				if ( !overwrite ) {
					throw new DestinationExistsException( LN.H(26442) );
				}
				// Directory.Delete can return before the folder is really gone. The loop waits in
				// 25 ms steps, so the default 2000 ms allows up to 80 checks before a
				// TimeoutException.
				Directory.Delete( destination, true );
				int step = 25;
				int remaining = timeout;
				while ( Directory.Exists( destination ) && remaining > 0 ) {
					remaining -= step;
					Thread.Sleep( step );
				}
				if ( remaining <= 0 ) {
					throw new TimeoutException( LN.H(26648) + timeout.ToString() + LN.H(26689) + source + LN.H(26738) + destination + LN.H(26747) );
				}
				Directory.Move( source, destination );
			} else {
				Directory.Move( source, destination );
			}
		}

		public static void J( string path, bool ignoreErrors ) {
			if ( File.Exists( path ) ) {
				try {
					// Failures are swallowed only when ignoreErrors is true. A missing file is
					// never an error.
					File.Delete( path );
				} catch ( Exception X ) {
					if ( !ignoreErrors ) {
						throw X;
					}
				}
			}
		}

		/// <summary>
		/// Operates on the file directly
		/// </summary>
		/// <param name="filename"></param>
		/// <param name="replace"></param>
		/// <param name="with"></param>
		public static void O( string filename, string replace, string with ) {
			// Reads the whole file into memory and rewrites it with the default encoding for
			// WriteAllText.
			File.WriteAllText( filename, File.ReadAllText( filename ).Replace( replace, with ) );
		}

		public static void V( String directory ) {
			if ( !Directory.Exists( directory ) ) {
				Directory.CreateDirectory( directory );
			}
		}

		public static bool F( string directory ) {
			// Throws if the directory does not exist. A directory holding only subfolders counts
			// as not empty.
			return !Directory.EnumerateFileSystemEntries( directory ).Any();
		}

		public static void I( string source, string destination ) {
			if ( !Directory.Exists( source ) ) {
				throw new ArgumentException( LN.H(26905), LN.H(7806) );
			}
			FileTools.V( destination );
			foreach ( String file in Directory.GetFiles( source ) ) {
				String name = Path.GetFileName( file );
				if ( name != null ) {
					String target = Path.Combine( destination, name );
					// Copies only the top-level files; subdirectories are not copied. Existing
					// targets are replaced.
					FileTools.P( file, target );
				}
			}
		}

		public static void P( string source, string destination ) {
			if ( !File.Exists( source ) ) {
				throw new ArgumentException( LN.H(26954), source );
			}
			if ( File.Exists( destination ) ) {
				// Any existing destination is deleted first, because File.Copy without overwrite
				// would throw.
				File.Delete( destination );
			}
			File.Copy( source, destination );
		}

		public static void J( string path ) {
			FileTools.J( path, false );
		}

		public static void W( string directory ) {
			foreach ( string file in Directory.GetFiles( directory ) ) {
				if ( !file.EndsWith( LN.H(26997) ) ) {
					File.Delete( file );
				}
			}
			foreach ( String subdirectory in Directory.GetDirectories( directory ) ) {
				if ( subdirectory != LN.H(3439) && subdirectory != LN.H(12993) ) {
					Directory.Delete( subdirectory, true );
				}
			}
		}

		/// <summary>
		/// This really shouldn't normally be used... just here for historical consistency.
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static string SX( string path ) {
			using ( Stream stream = File.Open( path, FileMode.Open, FileAccess.Read ) ) {
				string hash = SX( stream );
				stream.Close();
				return hash;
			}
		}

		public static string SX( Stream stream ) {
			// The MD5 digest is formatted as compact hex. The stream is read from its current
			// position to the end.
			System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
			return BasicTypeEx.ToHexString( HexFormat.Compact, md5.ComputeHash( stream ) );
		}

		public static int XX( Stream input, Stream output, bool leaveInputOpen ) {
			return FileTools.XX( input, output, leaveInputOpen, false );
		}

		public static int XX( Stream input, Stream output ) {
			return FileTools.XX( input, output, false, false );
		}

		/// <summary>
		/// Read a stream to its end and write it to another stream; returns the number of bytes.
		/// </summary>
		/// <param name="input">Input Stream to read from</param>
		/// <param name="output">Output Stream to write to</param>
		/// <param name="leaveInputOpen">Leave input stream open when done?</param>
		/// <param name="leaveOutputOpen">Leave output stream open when done?</param>
		public static int XX( Stream input, Stream output, bool leaveInputOpen, bool leaveOutputOpen ) {
			int total = 0;
			try {
				// read is both the request size and the count returned. After the first pass it
				// asks for at most the previous count, so a short read shrinks every later
				// request.
				int read = 2048;
				byte[] buffer = new byte[read];
				for ( ; ; ) {
					read = input.Read( buffer, 0, read );
					if ( read <= 0 ) {
						break;
					}
					total += read;
					output.Write( buffer, 0, read );
				}
				// Close runs on success. The finally block disposes on both success and failure,
				// so a stream not marked leave-open is released even when Read or Write throws.
				if ( !leaveInputOpen ) {
					input.Close();
				}
				if ( !leaveOutputOpen ) {
					output.Close();
				}
			} finally {
				if ( !leaveInputOpen && input != null ) {
					input.Dispose();
				}
				if ( !leaveOutputOpen && output != null ) {
					output.Dispose();
				}
			}
			return total;
		}

		/// <summary>
		/// Write a stream to file, returning the name of the file to which the stream was written.
		/// You *must* DELETE the file when you're done with it!
		/// </summary>
		/// <param name="input"></param>
		/// <returns></returns>
		public static string MX( Stream input ) {
			string path = null;
			// GetTempFileName creates an empty file. The input is then written over it and closed.
			// The caller owns the file and must delete it.
			path = Path.GetTempFileName();
			int written = FileTools.AX( input, path );
			return path;
		}

		/// <summary>
		/// Copy all lines from a reader to a writer
		/// </summary>
		/// <param name="reader">Input reader</param>
		/// <param name="writer">Output writer</param>
		/// <param name="leaveReaderOpen">Leave the reader open when done?</param>
		public static void EX( TextReader reader, TextWriter writer, bool leaveReaderOpen ) {
			FileTools.EX( reader, writer, leaveReaderOpen, false );
		}

		public static void EX( TextReader reader, TextWriter writer ) {
			FileTools.EX( reader, writer, false, false );
		}

		public static void EX( TextReader reader, TextWriter writer, bool leaveReaderOpen, bool leaveWriterOpen ) {
			try {
				for ( ; ; ) {
					// Line endings are normalised to the writer's NewLine, and a final line
					// without an ending gets one.
					string line = reader.ReadLine();
					if ( line == null ) {
						break;
					}
					writer.WriteLine( line );
				}
				if ( !leaveReaderOpen ) {
					reader.Close();
				}
				if ( !leaveWriterOpen ) {
					writer.Close();
				}
			} finally {
				if ( !leaveReaderOpen ) {
					reader.Dispose();
				}
				if ( !leaveWriterOpen ) {
					writer.Dispose();
				}
			}
		}

		/// <summary>
		/// Write the string contents to a new temporary file on disk.
		/// </summary>
		/// <param name="contents">File contents to be written.</param>
		/// <returns>Path to a file containing the contents.</returns>
		public static string HX( string contents ) {
			string path = Path.GetTempFileName();
			File.WriteAllText( path, contents );
			return path;
		}

		/// <summary>
		/// Copy a stream to a file.  An existing destination file is overwritten.
		/// </summary>
		/// <param name="input"></param>
		/// <param name="path"></param>
		/// <returns></returns>
		public static int AX( Stream input, string path ) {
			return FileTools.AX( input, path, false );
		}

		public static int AX( Stream input, string path, bool leaveInputOpen ) {
			// File.Create truncates an existing file. The output stream is always closed by XX.
			FileStream output = File.Create( path );
			return FileTools.XX( input, output, leaveInputOpen, false );
		}

		/// <summary>
		/// Copy a file to a stream.  Creates the input stream.
		/// </summary>
		/// <param name="path"></param>
		/// <param name="output"></param>
		public static void KX( string path, Stream output ) {
			FileTools.KX( path, output, false );
		}

		public static void KX( string path, Stream output, bool leaveOutputOpen ) {
			// The file stream is always closed here. Only the output's lifetime is up to the
			// caller.
			FileTools.XX( File.OpenRead( path ), output, false, leaveOutputOpen );
		}

		/// <summary>
		/// Copy an existing file to a TextWriter.  Closes the TextWriter unless asked to leave it open.
		/// </summary>
		/// <param name="path"></param>
		/// <param name="writer"></param>
		public static void YX( string path, TextWriter writer ) {
			FileTools.YX( path, writer, false );
		}

		public static void YX( string path, TextWriter writer, bool leaveWriterOpen ) {
			EX( File.OpenText( path ), writer, false, leaveWriterOpen );
		}

		/// <summary>
		/// Read a stream into a string.  Uses ASCII when no encoding is given.
		/// </summary>
		/// <param name="input"></param>
		/// <param name="leaveOpen"></param>
		/// <returns></returns>
		public static string QX( Stream input, bool leaveOpen ) {
			return FileTools.QX( input, null, leaveOpen );
		}

		public static string QX( Stream input, Encoding encoding, bool leaveOpen ) {
			try {
				if ( encoding == null ) {
					// ASCII is the default, so bytes above 127 decode as '?'. Characters split
					// across chunks are joined by the decoder.
					encoding = Encoding.ASCII;
				}

				StringBuilder text = new StringBuilder();
				int read = 2048;
				byte[] buffer = new byte[2049];
				Decoder decoder = encoding.GetDecoder();
				char[] chars = new char[encoding.GetMaxCharCount( buffer.Length )];
				for ( ; ; ) {
					read = input.Read( buffer, 0, read );
					if ( read <= 0 ) {
						break;
					}
					text.Append( chars, 0, decoder.GetChars( buffer, 0, read, chars, 0 ) );
				}
				text.Append( chars, 0, decoder.GetChars( buffer, 0, 0, chars, 0, true ) );
				return text.ToString();
			} finally {
				if ( !leaveOpen ) {
					input.Close();
					input.Dispose();
				}
			}
		}

		public static byte[] UX( Stream input, bool leaveOpen ) {
			try {
				List<byte> bytes = new List<byte>();
				int read = 2048;
				byte[] buffer = new byte[2049];
				for ( ; ; ) {
					read = input.Read( buffer, 0, read );
					if ( read <= 0 ) {
						break;
					}
					// Only the first read bytes of the buffer are added; the rest holds stale data
					// from earlier reads.
					bytes.AddRange( buffer.Take( read ) );
				}
				return bytes.ToArray();
			} finally {
				if ( !leaveOpen ) {
					input.Close();
					input.Dispose();
				}
			}
		}

		public static void LX( string path ) {
			// Clears read-only and other attributes so the file can be overwritten or deleted.
			File.SetAttributes( path, FileAttributes.Normal );
		}

		public static StreamWriter TX( string path ) {
			return FileTools.TX( path, false );
		}

		public static StreamWriter TX( string path, bool append ) {
			// UTF-8 as used by this StreamWriter writes a byte-order mark at the start of a new
			// file.
			return new StreamWriter( path, append, System.Text.Encoding.UTF8 );
		}

		/// <summary>
		/// Keep the most recently accessed files in a directory and delete the rest.
		/// </summary>
		/// <param name="directory"></param>
		/// <param name="keep"></param>
		/// <returns></returns>
		public static int JX( string directory, int keep ) {
			if ( !Directory.Exists( directory ) ) {
				return 0;
			}
			PelsaRel<AccessedFile> files = new PelsaRel<AccessedFile>();
			foreach ( string file in Directory.EnumerateFiles( directory ) ) {
				try {
					// Files whose access time cannot be read are left out, so they are never
					// counted or deleted.
					AccessedFile accessed = new AccessedFile() { AccessTime = File.GetLastAccessTime( file ), FilePath = file };
					files.Add( accessed );
				} catch {
				}
			}
			// Nothing is deleted when the count is within keep. A negative keep would make the
			// loop start below zero.
			if ( files.Length <= keep ) {
				return 0;
			}
			// CompareTo is reversed, so the list sorts newest first and indexes from keep on are
			// the oldest.
			files.Sort();
			for ( int index = keep; index < files.Length; ++index ) {
				try {
					File.Delete( files[index].FilePath );
				} catch {
				}
			}
			// Counts the files it tried to delete, including ones whose delete failed. For
			// example, 10 files with keep 3 returns 7.
			return files.Length - keep;
		}

		/// <summary>
		/// Return the first path at which the file is found.
		/// </summary>
		/// <param name="file">File to search for</param>
		/// <param name="directories">First set of paths to look in</param>
		/// <param name="searchPath">Also look in the directories of the system path, after the first set</param>
		/// <returns></returns>
		public static string CX( string file, IEnumerable<string> directories, bool searchPath ) {
			string found = null;
			if ( !string.IsNullOrEmpty( file ) ) {
				// The given directories are searched first, then the system path, split on ';'
				// with empty entries dropped. Environment variables in each entry are expanded,
				// and the first existing file wins. A null or empty name returns null.
				IEnumerable<string> candidates = directories ?? Enumerable.Empty<string>();
				if ( searchPath ) {
					string path = Environment.GetEnvironmentVariable(LN.H(15732));
					char[] separators = new char[] { ';' };
					candidates = candidates.Concat( path.Split( separators, StringSplitOptions.RemoveEmptyEntries ) );
				}
				found = candidates.Select( directory => Path.Combine( Environment.ExpandEnvironmentVariables( directory ), file ) ).FirstOrDefault( System.IO.File.Exists );
			}
			return found;
		}

		/// <summary>
		/// Expand a path with wildcards into its fully-expanded files.
		/// If no wildcards are found, returns a single element which is just passed through.
		/// If no actual files are expanded from given wildcards, throws an exception.
		/// </summary>
		/// <param name="pattern"></param>
		/// <returns></returns>
		public static string[] OX( string pattern ) {
			List<string> files = new List<string>();
			// Variables are expanded before the wildcard test. A pattern without wildcards is
			// passed through even if no such file exists.
			pattern = Environment.ExpandEnvironmentVariables( pattern );
			if ( !Regex.IsMatch( pattern, LN.H(27016) ) ) {
				return new string[] { pattern };
			}
			// Wildcards work only in the file-name part. An empty directory part is replaced by a
			// fixed default directory.
			string directory = Path.GetDirectoryName( pattern );
			if ( directory.Length == 0 ) {
				directory = LN.H(3439);
			}
			string name = Path.GetFileName( pattern );
			foreach ( string file in Directory.GetFiles( directory, name ) ) {
				files.Add( file );
			}
			if ( files.Count == 0 ) {
				// A wildcard that matches nothing throws rather than returning an empty array.
				throw new IO( LN.H(27029), new object[] { pattern } );
			}
			return files.ToArray();
		}

		/// <summary>
		/// Run an external comparison of two files; throws with its output on a non-zero exit code.
		/// </summary>
		/// <param name="first"></param>
		/// <param name="second"></param>
		public static void VX( string first, string second ) {
			// Both paths are rewritten in the same way before being quoted into the argument
			// string.
			first = first.Replace( LN.H(933), LN.H(14994) );
			second = second.Replace( LN.H(933), LN.H(14994) );
			string arguments = QB.MX( new string[] { first, second } );
			Free.Misc.ProcessResult result = Free.Misc.ProcessRunner.Run( new ProcessStartInfo( LN.H(27086), LN.H(27093) + arguments ) {
				UseShellExecute = false
			}, null );
			// Only a non-zero exit code throws. The message joins both output collections, with
			// matching lines blanked by the multiline regex.
			if ( result.Process.ExitCode != 0 ) {
				throw new Exception( Regex.Replace( YV.J( result.StandardOutput, Environment.NewLine ) + Environment.NewLine + YV.J( result.StandardError, Environment.NewLine ), LN.H(27108), LN.H(3439), RegexOptions.Multiline ) );
			}
		}

		/// <summary>
		/// Write each byte to a text file, one formatted line per byte.
		/// </summary>
		/// <param name="path"></param>
		/// <param name="bytes"></param>
		public static void BX( string path, IEnumerable<byte> bytes ) {
			using ( StreamWriter writer = File.CreateText( path ) ) {
				foreach ( byte value in bytes ) {
					writer.WriteLine( string.Format( LN.H(27125), value ) );
				}
				writer.Close();
			}
		}

		//	****************************************************************
		//	****************************************************************
		//	****************************************************************

		public class FileContents {
			public readonly string E;
			public readonly Encoding H;
			public FileContents( StreamReader reader ) {
				// A null reader leaves both the text and the encoding null.
				if ( reader != null ) {
					this.E = reader.ReadToEnd();
					this.H = reader.CurrentEncoding;
				}
			}
		}

		//	****************************************************************
		//	****************************************************************
		//	****************************************************************

		public class DestinationExistsException : Exception {
			public DestinationExistsException( String message ) : base( message ) { }
		}

		//	****************************************************************
		//	****************************************************************
		//	****************************************************************

		private class AccessedFile : IComparable<AccessedFile> {
			public DateTime AccessTime;
			public string FilePath;
			public override string ToString() {
				return TextFunctions.Format( LN.H(27142), new object[] { AccessTime, FilePath } );
			}
			public int CompareTo( AccessedFile other ) {
				// other is compared with this, giving descending order, newest access first.
				return other.AccessTime.CompareTo( AccessTime );
			}
		}
	}

	//	****************************************************************
	//	****************************************************************
	//	****************************************************************
	//	****************************************************************
	//	****************************************************************

	public class FileChangePoller {
		/// <summary>
		/// K is the delay before each event is raised. Q is the polling interval, 2 seconds by
		/// default.
		/// </summary>
		public TimeSpan K = new TimeSpan( 0 );
		public TimeSpan Q = new TimeSpan( 0, 0, 2 );
		public event EventHandler<FileChangedEventArgs> E;
		private string filename;
		private DateTime lastWriteTime;
		private string lastHash;
		private bool fileExists;
		public string Filename {
			get { return this.filename; }
			set { this.filename = value; }
		}
		public enum ChangeKind {
			E,
			H,
			K
		}
		public class FileChangedEventArgs : EventArgs {
			public string E;
			public ChangeKind H;
		}
		public FileChangePoller() { }
		public FileChangePoller( string filename ) {
			this.Filename = filename;
		}
		public void O() {
			Log.O(LN.H(27157), new object[] {
				this.Filename
			} );
			// The baseline is taken before polling starts, so a file already present raises no
			// event. A failure reading the baseline throws here, and polling never starts.
			this.fileExists = System.IO.File.Exists( this.Filename );
			if ( this.fileExists ) {
				try {
					this.lastWriteTime = System.IO.File.GetLastWriteTime( this.Filename );
					this.lastHash = FileTools.SX( this.Filename );
				} catch ( System.Exception X ) {
					throw new System.Exception(LN.H(27176), X);
				}
			}
			// Poll never returns, so the queued work runs for the life of the process.
			QB.EE( new Action(Poll) );
		}
		protected virtual void J( ChangeKind change ) {
			EventHandler<FileChangedEventArgs> handler = this.E;
			if ( handler != null ) {
				// The delay runs on the polling thread, so it also holds back the next check.
				// Handlers run on that thread too.
				System.Threading.Thread.Sleep( this.K );
				FileChangedEventArgs args = new FileChangedEventArgs();
				args.E = this.Filename;
				args.H = change;
				handler( this, args );
			}
		}
		private void Poll() {
			for ( ; ; ) {
				Thread.Sleep( this.Q );
				try {
					if ( System.IO.File.Exists( this.Filename ) ) {
						if ( !this.fileExists ) {
							this.lastWriteTime = System.IO.File.GetLastWriteTime( this.Filename );
							this.lastHash = FileTools.SX( this.Filename );
							this.fileExists = true;
							this.J( ChangeKind.E );
						} else {
							DateTime writeTime = System.IO.File.GetLastWriteTime( this.Filename );
							// The file is hashed only when its write time moves. Change is raised
							// only when the content really differs, so touching a file alone
							// raises nothing.
							if ( !writeTime.Equals( this.lastWriteTime ) ) {
								this.lastWriteTime = writeTime;
								string hash = FileTools.SX( this.Filename );
								if ( hash != this.lastHash ) {
									this.lastHash = hash;
									this.J( ChangeKind.K );
								}
							}
						}
					} else if ( this.fileExists ) {
						this.fileExists = false;
						this.J( ChangeKind.H );
					}
				} catch ( Exception X ) {
					Log.P(X, LN.H(27223), new object[] {
						this.Filename
					} );
				}
			}
		}
	}

	//	****************************************************************
	//	****************************************************************
	//	****************************************************************
}
